using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using MultiPhotoChooser;
using Xunit;

// The tests share the phone's one UI thread, its open popups and the PICTURES_DIR setting.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ChooserTests
{
    static readonly Application app = new Application();
    static readonly TimeSpan wait = TimeSpan.FromSeconds(10);
    static DateTime taken = new DateTime(2020, 1, 1);

    readonly string pictures = Directory.CreateTempSubdirectory().FullName;
    MultiPhotoChooserTask task;
    FrameworkElement page;

    // An album of count pictures named 000.png upwards, each taken a minute after the one before,
    // copied from the sample picture last (the last one) and the portrait sample (the others).
    void Album(string name, int count, string last = "Camera/2024-06-05.png")
    {
        Directory.CreateDirectory(Path.Combine(pictures, name));
        for (int i = 0; i < count; i++)
        {
            string file = Path.Combine(pictures, name, $"{i:D3}.png");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Pictures", i == count - 1 ? last : "Camera/2024-06-05.png"), file);
            File.SetLastWriteTime(file, taken = taken.AddMinutes(1));
        }
    }

    T Find<T>(string name) => (T)page.FindName(name);

    void Show(int limit = 0)
    {
        Environment.SetEnvironmentVariable("PICTURES_DIR", pictures);
        task = new MultiPhotoChooserTask { SelectionLimit = limit };
        task.Show();
        page = (FrameworkElement)VisualTreeHelper.GetOpenPopups().Last().Child;
        Assert.True(Deployment.Current.Dispatcher.Run(() => Find<LongListSelector>("lls_albums").ItemsSource != null, wait));
    }

    [Fact]
    public void ShowListsTheNonEmptyAlbums()
    {
        Album("Portrait", 2);
        Album("Landscape", 3, "Screenshots/2024-05-03.png");
        Directory.CreateDirectory(Path.Combine(pictures, "Empty"));
        Show();
        var albums = Find<LongListSelector>("lls_albums").ItemsSource.Cast<PictureItem>().ToList();
        Assert.Equal(new[] { "Landscape", "Portrait" }, albums.Select(a => a.OriginalFileName));
        Assert.Equal(250, albums[1].ThumbUrl.DecodePixelWidth);
        Assert.Equal(0, albums[1].ThumbUrl.DecodePixelHeight);
        Assert.Equal(250, albums[0].ThumbUrl.DecodePixelHeight);
        Assert.Equal(0, albums[0].ThumbUrl.DecodePixelWidth);
        Assert.True(task.IsOpen);
        Assert.Contains(VisualTreeHelper.GetOpenPopups(), p => p.Child == page && p.IsOpen);
    }
}
