using System;
using valreza.CaptureThis.Common.Forms;

namespace valreza.CaptureThis.Common.Forms
{
    [Serializable()]
    public class TemplateImage : ICloneable
    {
        private byte[] image;
        private string extension;

        public byte[] Image
        {
            get { return image; }
            set { image = value; }
        }

        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        /// <summary>
        /// Copies the bytes into a new array so the clone never shares the buffer; a null image
        /// stays null.
        /// </summary>
        public object Clone()
        {
            TemplateImage ti = new TemplateImage();

            if (image != null)
            {
                ti.image = new byte[image.Length];
                for (int i = 0; i < image.Length; i++)
                {
                    ti.Image[i] = image[i];
                }
            }

            ti.extension = this.extension;

            return ti;
        }

        /// <summary>
        /// Vergleicht ein anderes TemplateImage auf Gleichheit dieses Instanz.
        /// </summary>
        /// <param name="other">Die andere Instanz</param>
        /// <returns>Ergebnis des Vergleiches</returns>
        internal bool CompareTo(TemplateImage other)
        {
            // Plain string equality, so two null extensions match, but a null and an empty
            // extension do not.
            if (this.extension != other.extension)
            {
                return false;
            }

            // wenn this Bild null ist aber das andere nicht
            // sind die Instanzen nicht gleich
            else if (this.image == null && other.image != null)
            {
                return false;
            }

            // wenn this Bild nicht null ist aber das andere schon
            // sind die Instanzen nicht gleich
            else if (this.image != null && other.image == null)
            {
                return false;
            }

            // Wenn beide Instanzen Bilder beinhalten
            // Werden die Arrays auf ihre Länge geprüft
            // und das jeweilige Byte auf gleichheit geprüft
            else
            {
                // Both images are null here when this is false, and two null images count as
                // equal.
                if (this.image != null)
                {
                    if (other.image.Length != this.image.Length)
                    {
                        return false;
                    }

                    else
                    {
                        for (int i = 0; i < this.image.Length; i++)
                        {
                            if (other.image[i] != this.image[i])
                            {
                                return false;
                            }
                        }
                    }
                }
            }

             return true;
        }
    }
}
