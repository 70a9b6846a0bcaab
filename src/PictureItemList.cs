/*
 * Holds a list of PictureItem objects, which the constructor creates empty. Dispose disposes every
 * item and then sets Items to null, so Items reads null afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Xna.Framework.Media;

namespace MultiPhotoChooser
{
    public class PictureItemList : IDisposable
    {
        private List<PictureItem> items;
        public PictureItemList()
        {
            if (Items == null)
                Items = new List<PictureItem>();
        }

        public List<PictureItem> Items
        {
            get { return items; }
            set { items = value; }
        }
        public void Dispose()
        {
            Dispose(true);
            Items = null;
        }

        /// <summary>
        /// The flag is not read; both paths dispose the items.
        /// </summary>
        private void Dispose(bool disposing)
        {
            foreach (PictureItem pic in Items)
                pic.Dispose();
        }
    }
}
