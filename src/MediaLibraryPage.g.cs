// What the phone's XAML build step generates from MediaLibraryPage.xaml: a field for each x:Name
// and InitializeComponent, which loads the XAML into the page.
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace MultiPhotoChooser
{
    public partial class MediaLibraryPage : PhoneApplicationPage
    {
        internal Grid LayoutRoot;
        internal Button btnCameraRoll;
        internal Button btnSavedPicture;
        internal Pivot pivot;
        internal LongListSelector lls_albums;
        internal TextBlock AlbumNameHeader;
        internal TextBlock progressString;
        internal LongListMultiSelector lls_camera_roll;
        internal LongListSelector lls_saved_picture;
        internal TextBlock tb_count;
        internal Button btnSubmit;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/MultiPhotoChooser;component/MediaLibraryPage.xaml", UriKind.Relative));
            LayoutRoot = (Grid)FindName("LayoutRoot");
            btnCameraRoll = (Button)FindName("btnCameraRoll");
            btnSavedPicture = (Button)FindName("btnSavedPicture");
            pivot = (Pivot)FindName("pivot");
            lls_albums = (LongListSelector)FindName("lls_albums");
            AlbumNameHeader = (TextBlock)FindName("AlbumNameHeader");
            progressString = (TextBlock)FindName("progressString");
            lls_camera_roll = (LongListMultiSelector)FindName("lls_camera_roll");
            lls_saved_picture = (LongListSelector)FindName("lls_saved_picture");
            tb_count = (TextBlock)FindName("tb_count");
            btnSubmit = (Button)FindName("btnSubmit");
        }
    }
}
