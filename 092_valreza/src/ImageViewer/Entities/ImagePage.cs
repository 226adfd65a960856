/*
 * Represents one page of an ImageFile, holding its bitmap, page number, orientation and a deleted
 * flag. Deleted and Bitmap raise PropertyChanged only when the new value differs, so bound views
 * are not refreshed for no change. Dispose releases the bitmap and detaches every listener.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace valreza.ImageViewer.Entities
{
    public class ImagePage : INotifyPropertyChanged, IDisposable
    {
        public ImageFile ParentFile { get;
            set; }
        public int Page { get;
            set; }
        private bool _deleted = false;
        public bool Deleted { get
            {
                return _deleted;
            }
            set
            {
                if (value != _deleted)
                {
                    _deleted = value;
                    NotifyPropertyChanged("Deleted");
                }
            }
        }
        private Bitmap _bitmap = null;
        public Bitmap Bitmap { get
            {
                return _bitmap;
            }
              set
            {
                // Bitmap does not overload the operator, so this is a reference comparison:
                // assigning the same instance again raises no event.
                if (value != _bitmap)
                {
                    _bitmap = value;
                    NotifyPropertyChanged("Bitmap");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                // Subscribers run synchronously on whichever thread set the property.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public int Orientation { get; set; }

        #region IDisposable

        public void Dispose()
        {
            // Listeners are cleared first, so nulling Bitmap below raises no PropertyChanged to
            // them.
            this.PropertyChanged = null;
            if (this.Bitmap != null)
            {
                this.Bitmap.Dispose();
                this.Bitmap = null;
            }
        }

        #endregion IDisposable
    }

}
