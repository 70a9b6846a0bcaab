// Stands in for the phone: its picture library (Microsoft.Xna.Framework.Media), read from the
// folder that the PICTURES_DIR setting names. Each subfolder is an album, its image files are the
// album's pictures, oldest first by file time.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaSourceType
    {
        LocalDevice
    }

    public class MediaSource
    {
        public MediaSourceType MediaSourceType => MediaSourceType.LocalDevice;

        public static IList<MediaSource> GetAvailableMediaSources() => new[] { new MediaSource() };
    }

    public class MediaLibrary
    {
        public MediaLibrary(MediaSource mediaSource)
        {
            RootPictureAlbum = new PictureAlbum(new DirectoryInfo(Environment.GetEnvironmentVariable("PICTURES_DIR")));
        }

        public PictureAlbum RootPictureAlbum { get; }
    }

    public class PictureAlbum
    {
        static readonly string[] imageTypes = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };
        readonly DirectoryInfo folder;
        PictureCollection pictures;

        internal PictureAlbum(DirectoryInfo folder)
        {
            this.folder = folder;
        }

        public string Name => folder.Name;

        // Listed once, when first asked for: finding an album by name lists no pictures.
        public PictureCollection Pictures => pictures ??= new PictureCollection(folder.GetFiles()
            .Where(f => imageTypes.Contains(f.Extension.ToLowerInvariant()))
            .OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name, StringComparer.Ordinal)
            .Select(f => new Picture(f)).ToList());

        public PictureAlbumCollection Albums => new PictureAlbumCollection(folder.GetDirectories()
            .OrderBy(d => d.Name, StringComparer.Ordinal).Select(d => new PictureAlbum(d)).ToList());
    }

    public class PictureAlbumCollection : ReadOnlyCollection<PictureAlbum>
    {
        internal PictureAlbumCollection(IList<PictureAlbum> albums) : base(albums)
        {
        }
    }

    public class PictureCollection : ReadOnlyCollection<Picture>
    {
        internal PictureCollection(IList<Picture> pictures) : base(pictures)
        {
        }
    }

    public class Picture
    {
        readonly FileInfo file;

        internal Picture(FileInfo file)
        {
            this.file = file;
        }

        public string Name => file.Name;

        public DateTime Date => file.LastWriteTime;

        public Stream GetImage() => file.OpenRead();

        // The phone keeps a smaller copy; here the thumbnail is the picture itself.
        public Stream GetThumbnail() => file.OpenRead();
    }
}
