// Stands in for the phone: Silverlight's brushes, popups list and bitmaps (System.Windows.Media).
// A bitmap here reads only the picture's pixel size, at the decode size set; nothing is drawn.
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls.Primitives;
using StbImageSharp;

namespace System.Windows.Media
{
    public class SolidColorBrush
    {
    }

    public static class VisualTreeHelper
    {
        internal static readonly List<Popup> openPopups = new List<Popup>();

        public static IEnumerable<Popup> GetOpenPopups() => openPopups.ToArray();
    }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions
    {
        None,
        BackgroundCreation
    }

    public class BitmapImage
    {
        public BitmapCreateOptions CreateOptions { get; set; }
        public Uri UriSource { get; set; }
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }
        public int DecodePixelWidth { get; set; }
        public int DecodePixelHeight { get; set; }

        public void SetSource(Stream streamSource)
        {
            ImageInfo info = ImageInfo.FromStream(streamSource).Value;
            // Decoded to DecodePixelWidth or DecodePixelHeight where one is set, keeping the aspect ratio.
            double scale = DecodePixelWidth > 0 ? (double)DecodePixelWidth / info.Width
                : DecodePixelHeight > 0 ? (double)DecodePixelHeight / info.Height : 1;
            PixelWidth = (int)Math.Round(info.Width * scale);
            PixelHeight = (int)Math.Round(info.Height * scale);
        }
    }
}
