/*
 * Dictionary of bitmaps under any key type whose Dispose, like DisposeImagesAndClear, disposes
 * every stored bitmap and then empties itself, releasing all images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace valreza.Learning.Domain.ValueObjects.Anonymization
{
    public class BitmapDictionary<TKey> : Dictionary<TKey, Bitmap>, IDisposable
    {
        public void DisposeImagesAndClear()
        {
            foreach (var bitmap in Values)
            {
                bitmap.Dispose();
            }

            Clear();
        }

        public void Dispose()
        {
            DisposeImagesAndClear();
        }
    }
}
