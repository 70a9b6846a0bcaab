// The example: opens the chooser on the pictures in PICTURES_DIR and, since no phone runs here,
// does the phone's part and taps through it as a user would.
// Arguments: <album> <limit> [<n>...], n being a picture of the album, 0 the newest.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using MultiPhotoChooser;

new Application();
var chooser = new MultiPhotoChooserTask { SelectionLimit = int.Parse(args[1]) };
chooser.OnComplete += (sender, result) =>
{
    Console.WriteLine(result.TaskResult);
    foreach (PictureItem picture in result.ChosenPhotoList)
        Console.WriteLine($"{picture.OriginalFileName} {picture.Date}");
};
chooser.Show();

var loop = Deployment.Current.Dispatcher;
var page = (FrameworkElement)VisualTreeHelper.GetOpenPopups().Single().Child;
var albums = (LongListSelector)page.FindName("lls_albums");
loop.Run(() => albums.ItemsSource != null, TimeSpan.FromSeconds(30));
var entries = albums.ItemsSource.Cast<PictureItem>().ToList();
Console.WriteLine("Albums: " + string.Join(", ", entries.Select(a => a.OriginalFileName)));
PictureItem album = entries.Find(a => a.OriginalFileName == args[0]);
if (album == null)
{
    Console.WriteLine($"No album named {args[0]}.");
    return 1;
}

albums.SelectedItem = album;
var progress = (TextBlock)page.FindName("progressString");
loop.Run(() => progress.Visibility == Visibility.Collapsed, TimeSpan.FromSeconds(30));
var photos = (LongListMultiSelector)page.FindName("lls_camera_roll");
foreach (int n in args.Skip(2).Select(int.Parse))
{
    for (int loaded = 0; photos.ItemsSource.Count <= n && loaded != photos.ItemsSource.Count;)
    {
        loaded = photos.ItemsSource.Count;
        photos.ScrollTo(photos.ItemsSource[loaded - 1]);
    }
    photos.SelectedItems.Add(photos.ItemsSource[n]);
}
Console.WriteLine("Count: " + ((TextBlock)page.FindName("tb_count")).Text);
((Button)page.FindName("btnSubmit")).OnClick();
return 0;
