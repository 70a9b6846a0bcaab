using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace MultiPhotoChooser
{
    public class PictureItem:IDisposable
    {
        // Url for ThumbImage
        public BitmapImage ThumbUrl { get; set; }

        // Stream for thumbStream
        public Stream ThumbStream { get; set; }

        // Stream for imagestream
        public Stream ImageStream { get; set; }

        // Original Filename
        public string OriginalFileName { get; set; }

        // Returns an image filename built from the current date and time
        public string FileNameFromDateTime
        {
            get
            {
                // Each read gives a new name from local time as 100-nanosecond ticks since 1601,
                // so two reads within one tick give the same name.
                return System.DateTime.Now.ToFileTime() + ".jpg";
            }
        }

        // Date the image was created if possible
        public DateTime Date { get; set; }

        public void Dispose()
        {
            if (ThumbUrl != null)
            {
                ThumbUrl.UriSource = null;
                ThumbUrl = null;
            }
            // Closed streams stay referenced, so a second Dispose closes them again.
            if (ThumbStream != null) ThumbStream.Close();
            if (ImageStream != null) ImageStream.Close();
        }

        
    }
}
