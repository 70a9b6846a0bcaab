/*
 * Presents MediaLibraryPage in a Popup instead of navigating to it, acting as a chooser whose
 * result is a list of pictures. Show builds or reuses the popup and page, passes SelectionLimit,
 * centres the popup and subscribes to the page's SelectComplete. That event is forwarded to
 * OnComplete, and then Close runs. Close steps the page's pivot back one index per call, and only
 * from index 0 does it close the popup and set the popup and page to null, so the next Show starts
 * with a new page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;
using Microsoft.Phone.Shell;

namespace MultiPhotoChooser
{
    public class MultiPhotoChooserTask : ChooserBase<MultiPhotoResult>
    {
        #region Event fire
        public bool IsOpen = false;
        public int SelectionLimit = 0;

        public double Width = 480;
        public double Height = 800;
        private Popup popup;
        private MediaLibraryPage mediaContentPage;

        private event OnCompleteEventHandler _OnComplete;
        public event OnCompleteEventHandler OnComplete
        {
            add
            {
                // A handler that is already subscribed is not added twice.
                if (_OnComplete == null || !_OnComplete.GetInvocationList().Contains(value))
                {
                    _OnComplete += value;
                }
            }
            remove
            {                
                _OnComplete -= value;
            }
        }
        public delegate void OnCompleteEventHandler(object sender, MultiPhotoResult e);
        protected virtual void OnSelectComplete(MultiPhotoResult e)
        {
            if (_OnComplete != null)
                _OnComplete(this, e);
            // Close runs after the handlers; from pivot index 1 or 2 it only steps the pivot back.
            Close(); 
        }
        public class Container
        {
            public MediaLibraryPage.OnCompleteEventHandler Event { get; set; }
            public int SelectionLimit { get; set; }
            public double Width { get; set; }
            public double Height { get; set; }
        }
        #endregion

        
        public override void Show()
        {
            if(popup == null)
                popup = new Popup();
            popup.Width = Width;
            popup.Height = Height;
            IsOpen = true;
            popup.IsOpen = true;
            
            if (mediaContentPage == null)
                mediaContentPage = new MediaLibraryPage();

            // The popup is centred from LayoutRoot's declared Width and Height, not from its
            // measured size.
            Grid LayoutRoot = (Grid)mediaContentPage.FindName("LayoutRoot");
            // This is copied on every Show, so a limit changed between calls takes effect.
            mediaContentPage.SelectionLimit = SelectionLimit;
            popup.Child = mediaContentPage;
            // Unhooked first, so a page that a second Show reuses keeps one subscription; Close
            // unhooks it before the page is dropped.
            mediaContentPage.SelectComplete -= content_SelectComplete;
            mediaContentPage.SelectComplete += new MediaLibraryPage.OnCompleteEventHandler(content_SelectComplete);
            popup.VerticalOffset = (Application.Current.Host.Content.ActualHeight - LayoutRoot.Height) /2;
            popup.HorizontalOffset = (Application.Current.Host.Content.ActualWidth - LayoutRoot.Width)/2;
            
        }

        private void content_SelectComplete(object sender, MultiPhotoResult e)
        {
            OnSelectComplete(e);
        }
        public void Close()
        {
            Pivot pivot = mediaContentPage.FindName("pivot") as Pivot;
            if (pivot.SelectedIndex == 1)
            {
                pivot.SelectedIndex = 0;
            }
            else if (pivot.SelectedIndex == 2)
            {
                pivot.SelectedIndex = 1;
            }
            else
            {
                IsOpen = false;
                popup.IsOpen = false;
                // With both dropped, the next Show creates a new page, and its Loaded runs
                // Initialize_UI with empty lists.
                popup = null;
                mediaContentPage.SelectComplete -= content_SelectComplete;
                mediaContentPage = null;
            }
            


        }
    }
}
