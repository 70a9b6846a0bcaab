/*
 * Drives MultiPhotoChooserTask through its page as a user would, with xUnit. Each test writes
 * albums of PNG copies into its own temporary folder, points PICTURES_DIR at it, shows the chooser
 * and reaches the page's controls by name through the last open popup. A tap is a selection set or
 * an OnClick call, and the dispatcher's Run pumps the queued work until the page reaches the
 * awaited state. Checks then read the page's controls, the messages written to standard output and
 * the OnComplete result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using MultiPhotoChooser;
using Xunit;

// The tests share the phone's one UI thread, its open popups and the PICTURES_DIR setting.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ChooserTests
{
    static readonly TimeSpan wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Static, so every picture of every test gets a write time one minute later than the one
    /// before; within an album, 000.png is thus the oldest and the highest number the newest.
    /// </summary>
    static DateTime taken = new DateTime(2020, 1, 1);

    // The phone app that the chooser runs in.
    static ChooserTests() => new Application();

    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts with an empty folder of its
    /// own.
    /// </summary>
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

    /// <summary>
    /// The setting must be in place before Show, since the library reads PICTURES_DIR when it is
    /// built; Last() skips any popups still open from earlier tests.
    /// </summary>
    void Show(int limit = 0)
    {
        Environment.SetEnvironmentVariable("PICTURES_DIR", pictures);
        task = new MultiPhotoChooserTask { SelectionLimit = limit };
        task.Show();
        page = (FrameworkElement)VisualTreeHelper.GetOpenPopups().Last().Child;
        // Run returns false on timeout instead of throwing, so the wait must be asserted.
        Assert.True(Deployment.Current.Dispatcher.Run(() => Find<LongListSelector>("lls_albums").ItemsSource != null, wait));
    }

    // A tap on the album's entry; returns the photos grid once the album has loaded.
    LongListMultiSelector OpenAlbum(string name)
    {
        var albums = Find<LongListSelector>("lls_albums");
        albums.SelectedItem = albums.ItemsSource.Cast<PictureItem>().Single(a => a.OriginalFileName == name);
        // Still visible right after the tap, so the album loads through queued work and not within
        // the setter.
        Assert.Equal(Visibility.Visible, Find<TextBlock>("progressString").Visibility);
        Assert.True(Deployment.Current.Dispatcher.Run(() => Find<TextBlock>("progressString").Visibility == Visibility.Collapsed, wait));
        return Find<LongListMultiSelector>("lls_camera_roll");
    }

    // Standard output, where the page's messages show here.
    static StringWriter Messages()
    {
        var messages = new StringWriter();
        // The page's MessageBox writes to standard output, so the redirect must come before the
        // tap whose message is checked.
        Console.SetOut(messages);
        return messages;
    }

    static string[] Names(System.Collections.IList items) => items.Cast<PictureItem>().Select(p => p.OriginalFileName).ToArray();

    /// <summary>
    /// Newest(3, 24) gives 024.png, 023.png and 022.png, the order in which the grid lists an
    /// album.
    /// </summary>
    static string[] Newest(int count, int from) => Enumerable.Range(0, count).Select(i => $"{from - i:D3}.png").ToArray();

    [Fact]
    public void ShowListsTheNonEmptyAlbums()
    {
        Album("Portrait", 2);
        Album("Landscape", 3, "Screenshots/2024-05-03.png");
        // An album with no pictures must not be listed.
        Directory.CreateDirectory(Path.Combine(pictures, "Empty"));
        Show();
        // The page loads again when its popup opens again, as after navigating back to it.
        var popup = VisualTreeHelper.GetOpenPopups().Last();
        popup.IsOpen = false;
        // Clearing the list first means the wait below can only succeed on a fresh load raised by
        // reopening.
        Find<LongListSelector>("lls_albums").ItemsSource = null;
        popup.IsOpen = true;
        Assert.True(Deployment.Current.Dispatcher.Run(() => Find<LongListSelector>("lls_albums").ItemsSource != null, wait));
        var albums = Find<LongListSelector>("lls_albums").ItemsSource.Cast<PictureItem>().ToList();
        Assert.Equal(new[] { "Landscape", "Portrait" }, albums.Select(a => a.OriginalFileName));
        // A portrait thumbnail is decoded to a width of 250 and a landscape one to a height of
        // 250, so the short side is 250 and the other follows the aspect ratio (333).
        Assert.Equal(250, albums[1].ThumbUrl.DecodePixelWidth);
        Assert.Equal(0, albums[1].ThumbUrl.DecodePixelHeight);
        Assert.Equal(250, albums[0].ThumbUrl.DecodePixelHeight);
        Assert.Equal(0, albums[0].ThumbUrl.DecodePixelWidth);
        Assert.Equal(new[] { 333, 250, 250, 333 }, new[] { albums[0].ThumbUrl.PixelWidth, albums[0].ThumbUrl.PixelHeight, albums[1].ThumbUrl.PixelWidth, albums[1].ThumbUrl.PixelHeight });
        Assert.True(task.IsOpen);
        Assert.Contains(VisualTreeHelper.GetOpenPopups(), p => p.Child == page && p.IsOpen);
    }

    [Fact]
    public void OpeningAnAlbumShowsItsNewestPageAndName()
    {
        Album("Holiday", 25);
        Show();
        var grid = OpenAlbum("Holiday");
        // Index 1 is the album's photos page.
        Assert.Equal(1, Find<Pivot>("pivot").SelectedIndex);
        Assert.Equal("Holiday", Find<TextBlock>("AlbumNameHeader").Text);
        // Of 25 pictures, the first page holds the 19 newest, 024.png down to 006.png.
        Assert.Equal(Newest(19, 24), Names(grid.ItemsSource));
    }

    [Theory]
    [InlineData(20)]
    [InlineData(60)]
    [InlineData(90)]
    public void ScrollingToTheLastPictureLoadsEveryOlderOneOnce(int count)
    {
        Album("Roll", count);
        Show();
        var grid = OpenAlbum("Roll");
        // An album of 20 loads whole, while 60 or 90 loads 19 first.
        Assert.Equal(count > 20 ? 19 : count, grid.ItemsSource.Count);
        // Scrolls to the last loaded picture until a scroll adds none, then checks that every
        // picture is listed newest first with none repeated.
        for (int loaded = 0; loaded != grid.ItemsSource.Count;)
        {
            loaded = grid.ItemsSource.Count;
            grid.ScrollTo(grid.ItemsSource[loaded - 1]);
        }
        Assert.Equal(Newest(count, count - 1), Names(grid.ItemsSource));
    }

    [Fact]
    public void PicksFollowTheCountUpToTheLimit()
    {
        Album("Roll", 5);
        Show(limit: 2);
        var grid = OpenAlbum("Roll");
        var messages = Messages();
        grid.SelectedItems.Add(grid.ItemsSource[0]);
        grid.SelectedItems.Add(grid.ItemsSource[1]);
        // Picks are 004.png and 003.png, then 003.png alone, so the count reads 1.
        grid.SelectedItems.Remove(grid.ItemsSource[0]);
        Assert.Equal("1", Find<TextBlock>("tb_count").Text);
        grid.SelectedItems.Add(grid.ItemsSource[2]);
        // This third pick (001.png) goes over the limit of 2: a message is written and only
        // 003.png and 002.png remain picked.
        grid.SelectedItems.Add(grid.ItemsSource[3]);
        Assert.Equal("You have reached selection limit: 2", messages.ToString().Trim());
        Assert.Equal(new[] { "003.png", "002.png" }, Names(grid.SelectedItems));
        Assert.Equal("2", Find<TextBlock>("tb_count").Text);
    }

    [Fact]
    public void ReopeningAnAlbumMarksItsPicksAndOtherAlbumsKeepThem()
    {
        Album("First", 3);
        Album("Second", 3);
        Show();
        var grid = OpenAlbum("First");
        grid.SelectedItems.Add(grid.ItemsSource[0]);
        grid.SelectedItems.Add(grid.ItemsSource[2]);
        // Close steps back from the album to the album list.
        task.Close();
        grid = OpenAlbum("Second");
        grid.SelectedItems.Add(grid.ItemsSource[1]);
        task.Close();
        grid = OpenAlbum("First");
        // ItemsSource[0] and [2] of First are 002.png and 000.png; the count of 3 includes the
        // pick made in Second.
        Assert.Equal(new[] { "002.png", "000.png" }, Names(grid.SelectedItems));
        Assert.Equal("3", Find<TextBlock>("tb_count").Text);
    }

    [Fact]
    public void TopButtonsSwitchThePivotAndSelectedListsThePicks()
    {
        Album("Roll", 3);
        Show();
        var grid = OpenAlbum("Roll");
        grid.SelectedItems.Add(grid.ItemsSource[1]);
        // Index 2 lists the current picks; the camera roll button returns to the album list at
        // index 0.
        Find<Button>("btnSavedPicture").OnClick();
        Assert.Equal(2, Find<Pivot>("pivot").SelectedIndex);
        Assert.Equal(new[] { "001.png" }, Names(Find<LongListSelector>("lls_saved_picture").ItemsSource));
        Find<Button>("btnCameraRoll").OnClick();
        Assert.Equal(0, Find<Pivot>("pivot").SelectedIndex);
    }

    [Fact]
    public void SubmitHandsThePicksToEachHandlerOnceThenStepsBack()
    {
        Album("Roll", 3);
        Show();
        var grid = OpenAlbum("Roll");
        task.Show();
        var results = new List<MultiPhotoResult>();
        MultiPhotoChooserTask.OnCompleteEventHandler handler = (sender, result) => results.Add(result);
        task.OnComplete += handler;
        task.OnComplete += handler;
        var messages = Messages();
        Find<Button>("btnSubmit").OnClick();
        // Submitting with nothing picked writes a message and raises no OnComplete.
        Assert.Equal("Please select a photo to submit!", messages.ToString().Trim());
        Assert.Empty(results);
        grid.SelectedItems.Add(grid.ItemsSource[2]);
        grid.SelectedItems.Add(grid.ItemsSource[0]);
        Find<Button>("btnSubmit").OnClick();
        MultiPhotoResult chosen = Assert.Single(results);
        Assert.Equal(TaskResult.OK, chosen.TaskResult);
        // The result lists the picks in the order they were made, and the pivot returns to the
        // album list.
        Assert.Equal(new[] { "000.png", "002.png" }, Names(chosen.ChosenPhotoList));
        Assert.Equal(0, Find<Pivot>("pivot").SelectedIndex);
    }

    [Fact]
    public void CloseStepsBackThenClosesAndShowOpensAFreshPage()
    {
        Album("Roll", 1);
        Show();
        OpenAlbum("Roll");
        Find<Button>("btnSavedPicture").OnClick();
        // Each Close steps back one page (2 to 1 to 0) and only the third closes the popup.
        task.Close();
        Assert.Equal(1, Find<Pivot>("pivot").SelectedIndex);
        task.Close();
        Assert.Equal(0, Find<Pivot>("pivot").SelectedIndex);
        task.Close();
        Assert.False(task.IsOpen);
        Assert.DoesNotContain(VisualTreeHelper.GetOpenPopups(), p => p.Child == page);
        task.Show();
        // Showing again builds a new page instead of reopening the old one.
        Assert.NotSame(page, VisualTreeHelper.GetOpenPopups().Last().Child);
    }

    [Fact]
    public void DisposingTheChosenPicturesClosesTheirStreams()
    {
        Album("Roll", 2);
        Show();
        var grid = OpenAlbum("Roll");
        grid.SelectedItems.Add(grid.ItemsSource[0]);
        grid.SelectedItems.Add(grid.ItemsSource[1]);
        List<PictureItem> chosen = null;
        task.OnComplete += (sender, result) => chosen = result.ChosenPhotoList;
        Find<Button>("btnSubmit").OnClick();
        // Disposing the list must close both streams of every chosen picture.
        new PictureItemList { Items = chosen }.Dispose();
        Assert.All(chosen, p => Assert.False(p.ImageStream.CanRead || p.ThumbStream.CanRead));
    }
}
