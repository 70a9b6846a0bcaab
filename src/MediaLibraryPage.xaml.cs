/*
 * Lets the user browse local picture albums and pick several pictures, then raises SelectComplete
 * with the picked list on submit. Loading starts on a background thread that reads each
 * local-device media library and queues UI work to the dispatcher: first the album tiles, then,
 * when a tile is chosen, that album's pictures taken from the end of the album backwards, with
 * more pages appended as the grid realizes its last item. A single selectedPics list survives
 * album switches. Grid selection changes feed it, matched by Date and name, and SetSelectedPhoto
 * re-marks it in the grid after each load. LoadAlbumByName moves the pivot to index 1, and index 2
 * rebinds the selection list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using System.Threading;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;

namespace MultiPhotoChooser
{
    public partial class MediaLibraryPage : PhoneApplicationPage
    {
        #region Event fire
        /// <summary>
        /// Album whose pictures are paged into the grid; set by LoadAlbumByName and read by
        /// LoadCameraRollAlbum and lls_camera_roll_ItemRealized.
        /// </summary>
        private PictureAlbum cameraRoll = null;
        /// <summary>
        /// Items of the album now shown; cleared and refilled on each album load, with later pages
        /// appended by lls_camera_roll_ItemRealized.
        /// </summary>
        private PictureItemList cameraRollImages = null;
        private PictureItemList albumImages = null;
        /// <summary>
        /// Pictures picked across all albums; kept when another album is opened and handed out on
        /// submit.
        /// </summary>
        private PictureItemList selectedPics = null;

        SolidColorBrush phoneAccentBrush = (SolidColorBrush)Application.Current.Resources["PhoneAccentBrush"];
        SolidColorBrush phoneBackgroundBrush = (SolidColorBrush)Application.Current.Resources["PhoneBackgroundBrush"];

        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer() { Interval = new TimeSpan(2000) };

        /// <summary>
        /// Set while lls_camera_roll_ItemRealized appends a page, so a realization during that work
        /// does not start a second page.
        /// </summary>
        public bool IsLoading = false;
        private Object loadLock = new Object();

        private int _SelectionLimit = 0;
        public int SelectionLimit
        {
            // A limit of 0 means no limit, as AddPicSampleItem reads it.
            set { if (value != _SelectionLimit) _SelectionLimit = value; }
            get { return _SelectionLimit; }
        }
        /// <summary>
        /// Index of the next picture to load, counting down from the end of cameraRoll.Pictures;
        /// after the last page it is 0, and 0 minus _loadThreshold is what
        /// lls_camera_roll_ItemRealized reads as nothing left.
        /// </summary>
        int _currentIndex = 0;
        /// <summary>
        /// Page size: how many pictures each load step works from.
        /// </summary>
        int _loadThreshold = 20;

        // Generate event
        public event OnCompleteEventHandler SelectComplete;
        public delegate void OnCompleteEventHandler(object sender, MultiPhotoResult e);
        /// <summary>
        /// Raised only from btnSubmit_Click, with TaskResult set to OK.
        /// </summary>
        protected virtual void OnSelectComplete(MultiPhotoResult e)
        {
            if (SelectComplete != null)
                SelectComplete(this, e);
        }
        #endregion
        public MediaLibraryPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MediaLibraryPage_Loaded);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
        }

        private void MediaLibraryPage_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize_UI();
        }

        private void lls_camera_roll_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes made while pivot index 0 is showing leave selectedPics alone;
            // LoadAlbumByName nulls this grid's source before it moves to index 1.
            if (pivot.SelectedIndex == 0)
                return;
            PictureItem p;
            // Only the first added and the first removed item of each event reach selectedPics.
            if (e.AddedItems.Count > 0)
            {
                p = e.AddedItems[0] as PictureItem;
                AddPicSampleItem(sender,p);
            }
            if (e.RemovedItems.Count > 0)
            {
                p = e.RemovedItems[0] as PictureItem;
                RemovePicSampleItem(p);
            }
            
        }

        private void lls_saved_picture_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Pictures are matched by Date and name, so two pictures with the same timestamp count as
        /// two.
        /// </summary>
        private void AddPicSampleItem(object sender, PictureItem p)
        {
            // An already picked picture is ignored, which also absorbs re-selections that
            // SetSelectedPhoto makes after an album reload, so no duplicate enters selectedPics.
            if (selectedPics.Items.Exists(x => x.Date.Equals(p.Date) && x.OriginalFileName == p.OriginalFileName))
                return;
            // With a limit of 3 and 3 picked, a fourth is refused and deselected in the grid that
            // raised the event; a limit of 0 never refuses.
            if (selectedPics.Items.Count < _SelectionLimit || _SelectionLimit == 0)
            {
                selectedPics.Items.Add(p);
                SetSelectionCount();
            }
            else
            {
                MessageBox.Show("You have reached selection limit: " + SelectionLimit);
                LongListMultiSelector itemsSelector = sender as LongListMultiSelector;
                // If this deselection comes back as a removal, RemovePicSampleItem finds no match
                // for p and leaves selectedPics as it is.
                itemsSelector.SelectedItems.Remove(p);
            }
        }

        

        private void RemovePicSampleItem(PictureItem p)
        {
            // Find returns null when nothing matches, and List.Remove(null) then changes nothing,
            // so removing an unpicked picture leaves the list unchanged.
            PictureItem selectedPic = selectedPics.Items.Find(x => x.Date.Equals(p.Date) && x.OriginalFileName == p.OriginalFileName);
            selectedPics.Items.Remove(selectedPic);
            SetSelectionCount();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // An empty selection never completes; the user gets a message instead.
            if (selectedPics.Items.Count == 0)
            {
                MessageBox.Show("Please select a photo to submit!");
            }
            else
            {
                MultiPhotoResult multiPhotoResult = new MultiPhotoResult();
                // The result holds the page's own list, not a copy, so later selection changes on
                // this page show through it.
                multiPhotoResult.ChosenPhotoList = selectedPics.Items;
                multiPhotoResult.TaskResult = TaskResult.OK;
                OnSelectComplete(multiPhotoResult);
                
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // These buttons move to index 0 or index 2; index 1 is reached through
            // LoadAlbumByName.
            if (sender == btnCameraRoll)
                pivot.SelectedIndex = 0;
            else if (sender == btnSavedPicture)
                pivot.SelectedIndex = 2;
        }
        #region helper methods!
        private void ResetUI()
        {
            
        }
        

        private void Initialize_UI()
        {
            // Forgets the last opened album; LoadAlbumByName sets it again when a tile is chosen.
            cameraRoll = null;
            // Each Loaded event runs this again; the lists are kept, and the album list is
            // emptied before it is filled once more.
            new Thread(() =>
            {
                // Lists are created once per page instance and reused on later loads, so the
                // selection outlives a reload.
                if(cameraRollImages == null)
                    cameraRollImages = new PictureItemList();
                if (albumImages == null)
                    albumImages = new PictureItemList();
                if (selectedPics == null)
                    selectedPics = new PictureItemList();

                // This is queued before MakePhotoAlbum queues its fill, so the clear runs ahead of
                // the new album tiles.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    lls_saved_picture.ItemsSource = selectedPics.Items;
                    albumImages.Items.Clear();
                });
                MediaLibrary lib = null;
                // Every local-device source adds its albums; other source types are skipped.
                foreach (MediaSource s in MediaSource.GetAvailableMediaSources())
                {
                    if (s.MediaSourceType == MediaSourceType.LocalDevice)
                    {
                        lib = new MediaLibrary(s);
                        PictureAlbumCollection albums = lib.RootPictureAlbum.Albums;
                        MakePhotoAlbum(albums);
                    }
                    
                }
            }).Start();
            
        }
        /// <summary>
        /// Adds one entry per non-empty album, using its last picture as a thumbnail decoded to 250
        /// px on the shorter side; the small thumbnail tells which side that is before the picture
        /// itself is decoded.
        /// </summary>
        private void MakePhotoAlbum(PictureAlbumCollection allAlbums)
        {
            
            // The album walk and all BitmapImage work run on the UI thread, where BitmapImage
            // objects must be created.
            this.Dispatcher.BeginInvoke(delegate() 
            {
                foreach (PictureAlbum album in allAlbums)
                {
                    if (album.Pictures.Count > 0)
                    {
                        // The last picture of each album supplies its tile.
                        Picture pic = album.Pictures[album.Pictures.Count - 1];
                        BitmapImage bmp = new BitmapImage();
                        using (var thumbnail = pic.GetThumbnail()) bmp.SetSource(thumbnail);
                        if (bmp.PixelHeight > bmp.PixelWidth)
                            bmp.DecodePixelWidth = 250;
                        else
                            bmp.DecodePixelHeight = 250;
                        using (var image = pic.GetImage()) bmp.SetSource(image);
                        albumImages.Items.Add(new PictureItem()
                        {
                            ThumbUrl = bmp,
                            OriginalFileName = album.Name
                        });
                    }
                }
                // A List raises no change notices, so binding after the loop is what makes every
                // tile show.
                lls_albums.ItemsSource = albumImages.Items;
                
            });
        }

        private void SetSelectionCount()
        {
            int c = selectedPics.Items.Count;
            tb_count.Text = c.ToString();
        }
        #endregion
        private void lls_albums_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tapping a tile opens that album, which is found again by its name.
            if (e.AddedItems.Count > 0 && e.AddedItems[0]!=null)
            {
                PictureItem album = e.AddedItems[0] as PictureItem;
                string name = album.OriginalFileName;
                LoadAlbumByName(name);
            }
            // Clearing the selection lets a second tap on the same tile raise a new selection
            // change.
            lls_albums.SelectedItem = null;
        }

        private void LoadAlbumByName(string albumName)
        {
            // The grid is detached before the background thread clears cameraRollImages, so it is
            // not bound to the list while that list is emptied off the UI thread.
            lls_camera_roll.ItemsSource = null;
            AlbumNameHeader.Text = albumName;
            progressString.Visibility = Visibility.Visible;
            pivot.SelectedIndex = 1;
            new Thread(() =>
            {
                MediaLibrary lib = null;
                cameraRollImages.Items.Clear();
                foreach (MediaSource s in MediaSource.GetAvailableMediaSources())
                {
                    if (s.MediaSourceType == MediaSourceType.LocalDevice)
                    {
                        lib = new MediaLibrary(s);
                        PictureAlbumCollection albums = lib.RootPictureAlbum.Albums;
                        // The loop has no break, so with two albums of the same name the last
                        // match wins.
                        foreach (var v in albums)
                        {
                            if (v.Name == albumName)
                            {
                                cameraRoll = v;
                            }
                        }
                        if (cameraRoll != null)
                        {
                            // Paging reads cameraRoll.Pictures and binds the grid, so it is sent
                            // to the UI thread.
                            Dispatcher.BeginInvoke(LoadCameraRollAlbum);
                        }
                    }
                    
                }
            }).Start();
        }

        private void LoadCameraRollAlbum()
        {
            // With 100 pictures the first load walks indices 99 down to 81 and leaves
            // _currentIndex at 80; with 20 or fewer, _endIndex becomes -1 and the loop takes the
            // whole album.
            _currentIndex = cameraRoll.Pictures.Count;
            int _endIndex = 0;
            if (_currentIndex > _loadThreshold)
            {
                _endIndex = _currentIndex - _loadThreshold;
            }
            else
            {
                _endIndex = _currentIndex;
                _endIndex = _currentIndex - _endIndex - 1;
            }
                for (int i = _currentIndex - 1; i > _endIndex; i--)
                {
                    Picture pic = cameraRoll.Pictures[i];
                    BitmapImage bmp = new BitmapImage();
                    // BackgroundCreation decodes the thumbnail off the UI thread.
                    bmp.CreateOptions = BitmapCreateOptions.BackgroundCreation;
                    bmp.SetSource(pic.GetThumbnail());
                    // Besides the thumbnail decoded into ThumbUrl, each item opens a second
                    // thumbnail stream and the full image stream.
                    cameraRollImages.Items.Add(new PictureItem()
                    {
                        ThumbUrl = bmp,
                        ThumbStream = pic.GetThumbnail(),
                        ImageStream = pic.GetImage(),
                        OriginalFileName = pic.Name,
                        Date = pic.Date
                    });
                }
                // For an album of 20 or fewer this leaves 0 or less, and the next realization then
                // loads nothing.
                _currentIndex = _currentIndex - _loadThreshold;
                progressString.Visibility = Visibility.Collapsed;

                lls_camera_roll.ItemsSource = cameraRollImages.Items;
                // With nothing picked there is nothing to re-mark.
                if (selectedPics.Items.Count == 0)
                    return;
                SetSelectedPhoto();

        }

        /// <summary>
        /// Re-marks in the grid the loaded pictures whose Date and name match a selected picture,
        /// since a reloaded album holds new PictureItem objects.
        /// </summary>
        private void SetSelectedPhoto()
        {
            List<PictureItem> temp = new List<PictureItem>();
            // Every loaded item is compared with every picked one, so the cost grows with both
            // counts.
            foreach (PictureItem p in lls_camera_roll.ItemsSource)
            {
                foreach (PictureItem sp in selectedPics.Items)
                {
                    if (p.Date == sp.Date && p.OriginalFileName == sp.OriginalFileName)
                    {
                        temp.Add(p);
                    }
                }
            }
            // Clearing and then refilling makes the grid's marks equal the matches found; loaded
            // pictures that are not in selectedPics end up unmarked.
            lls_camera_roll.SelectedItems.Clear();
            foreach (PictureItem p in temp)
            {
                lls_camera_roll.SelectedItems.Add(p);
            }
        }

        private void pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pivot.SelectedIndex == 2)
            {
                // The source is reset to null first because a List gives no change notice;
                // rebinding the same list makes the grid read it afresh.
                lls_saved_picture.ItemsSource = null;
                lls_saved_picture.ItemsSource = selectedPics.Items;
            }
        }

        private void lls_camera_roll_ItemRealized(object sender, ItemRealizationEventArgs e)
        {
            // IsLoading is checked under loadLock and set before the page is added, so only one
            // append runs at a time.
            lock (loadLock)
            {
                if (!IsLoading)
                {
                    if (e.ItemKind == LongListSelectorItemKind.Item)
                    {
                        // Only the realization of the grid's last item asks for another page.
                        if ((e.Container.Content as PictureItem).Equals(lls_camera_roll.ItemsSource[lls_camera_roll.ItemsSource.Count - 1]))
                        {
                            IsLoading = true;

                            ProgressIndicator ProgressIndicator = new ProgressIndicator();
                            SystemTray.ProgressIndicator = ProgressIndicator;
                            ProgressIndicator.Text = "Loading...";
                            ProgressIndicator.IsIndeterminate = true;
                            ProgressIndicator.IsVisible = true;

                            // Continuing the 100-picture example: at _currentIndex 80 and 60 the
                            // next index is 60 and 40, so this branch loads 80 to 61 and then 60
                            // to 41; at 40 the next index, 20, is not above the threshold, so the
                            // second branch loads 40 down to 0.
                            int _nextIndex = _currentIndex - _loadThreshold;
                                                                       
                            if (_nextIndex > _loadThreshold)
                            {
                                for (int i = _currentIndex; i > _currentIndex - _loadThreshold; i--)
                                {
                                    Picture pic = cameraRoll.Pictures[i];
                                    BitmapImage bmp = new BitmapImage();
                                    bmp.CreateOptions = BitmapCreateOptions.BackgroundCreation;
                                    bmp.SetSource(pic.GetThumbnail());
                                    cameraRollImages.Items.Add(new PictureItem()
                                    {
                                        ThumbUrl = bmp,
                                        ThumbStream = pic.GetThumbnail(),
                                        ImageStream = pic.GetImage(),
                                        OriginalFileName = pic.Name,
                                        Date = pic.Date
                                    });
                                }
                                _currentIndex = _currentIndex - _loadThreshold;
                            }
                            else if (_nextIndex != -_loadThreshold)
                            {
                                for (int i = _currentIndex; i > -1; i--)
                                {
                                    Picture pic = cameraRoll.Pictures[i];
                                    BitmapImage bmp = new BitmapImage();
                                    bmp.CreateOptions = BitmapCreateOptions.BackgroundCreation;
                                    bmp.SetSource(pic.GetThumbnail());
                                    cameraRollImages.Items.Add(new PictureItem()
                                    {
                                        ThumbUrl = bmp,
                                        ThumbStream = pic.GetThumbnail(),
                                        ImageStream = pic.GetImage(),
                                        OriginalFileName = pic.Name,
                                        Date = pic.Date
                                    });
                                }
                                // With 0 here, the next realization computes -_loadThreshold and
                                // loads nothing.
                                _currentIndex = 0;
                            }
                                // The new items are re-marked, so pictures picked earlier in this
                                // album stay selected after the page is added.
                                SetSelectedPhoto();
                                ProgressIndicator.IsVisible = false;
                                IsLoading = false;                            
                        }
                    }
                }
            }
        }        
    }
}
