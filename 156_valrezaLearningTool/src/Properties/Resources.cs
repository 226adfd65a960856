// The resources of CaptureThis!: the images are blank placeholders made in code (the original image files are not in the tree);
// the two reset scripts are the plain SQL that the admin reset (ProfilEditingControl.RunReset) runs.
using System.Collections.Generic;
using System.Drawing;

namespace valreza.LearningTool.Properties
{
    /// <summary>
    /// Holds only static members. Every image and icon is built in code the first time it is read,
    /// and after that the same instance is handed out on each read.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Maps the name passed to Blank to the bitmap created for it. Entries are never removed,
        /// so each bitmap is held here for the life of the process and shared by every caller that
        /// reads its property.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> _images = new Dictionary<string, Bitmap>();
        /// <summary>
        /// Stays null until captureThis is first read, then holds the icon returned from then on.
        /// </summary>
        private static Icon _captureThis;

        internal Resources()
        {
        }

        /// <summary>A blank (transparent) placeholder image of the given size, one per name.</summary>
        private static Bitmap Blank(string name, int width = 16, int height = 16)
        {
            // Locking the dictionary makes the lookup and the add one step, so two threads asking
            // for the same name get the same bitmap rather than two.
            lock (_images)
            {
                Bitmap bitmap;
                // Only the first call for a name uses width and height; later calls return the
                // cached bitmap whatever size they pass.
                if (!_images.TryGetValue(name, out bitmap))
                {
                    bitmap = new Bitmap(width, height);
                    _images[name] = bitmap;
                }
                return bitmap;
            }
        }

        /// <summary>A blank (transparent) 32-bit icon, written as an icon file in memory.</summary>
        private static Icon BlankIcon(int size)
        {
            // Byte counts of the two pixel blocks of an icon image. The colour block has 4 bytes
            // per pixel, and the 1-bit mask pads every row to a multiple of 32 bits. For size 16
            // that is 16*16*4 = 1024 colour bytes and ((16+31)/32)*4*16 = 64 mask bytes.
            int xorBytes = size * size * 4;
            int andBytes = ((size + 31) / 32) * 4 * size;
            using (var stream = new System.IO.MemoryStream())
            using (var writer = new System.IO.BinaryWriter(stream))
            {
                // Icon file header: reserved 0, type 1 for an icon, and a count of one image.
                writer.Write((short)0); writer.Write((short)1); writer.Write((short)1);
                // Directory entry: width and height as single bytes, so size has to fit in a byte,
                // then no palette and a reserved zero.
                writer.Write((byte)size); writer.Write((byte)size); writer.Write((byte)0); writer.Write((byte)0);
                // One colour plane and 32 bits per pixel. Next comes the image data length, the
                // 40-byte header plus both blocks (1128 for size 16), then its offset 22, which is
                // the 6-byte file header plus the 16-byte entry.
                writer.Write((short)1); writer.Write((short)32); writer.Write(40 + xorBytes + andBytes); writer.Write(22);
                // Bitmap info header: its own size 40, the width, and the height doubled because
                // the colour block and the mask block are stored one after the other.
                writer.Write(40); writer.Write(size); writer.Write(size * 2); writer.Write((short)1); writer.Write((short)32);
                // No compression, then the data size, followed by zero resolutions and zero colour
                // counts.
                writer.Write(0); writer.Write(xorBytes + andBytes); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
                // All-zero colour pixels have alpha 0, and mask bits of 1 mark every pixel as
                // transparent.
                writer.Write(new byte[xorBytes]);
                for (int i = 0; i < andBytes; i++) writer.Write((byte)0xFF);
                writer.Flush();
                // Rewinds so Icon reads the file from its first byte; the icon is built before the
                // using blocks dispose the stream.
                stream.Position = 0;
                return new Icon(stream);
            }
        }

        /// <summary>
        /// Always a 16x16 icon, built by BlankIcon on the first read and reused for every read
        /// after that.
        /// </summary>
        internal static Icon captureThis
        {
            get
            {
                if (_captureThis == null)
                {
                    _captureThis = BlankIcon(16);
                }
                return _captureThis;
            }
        }

        /// <summary>
        /// Each image property calls Blank with its own name, so the first read creates the bitmap
        /// and later reads return that same object. Where a property passes a size, such as 32x32
        /// for the arrows, that size applies; otherwise it is 16x16.
        /// </summary>
        internal static Bitmap _109_AllAnnotations_Info_16x16_72 => Blank(nameof(_109_AllAnnotations_Info_16x16_72));
        internal static Bitmap _109_AllAnnotations_Warning_16x16_72 => Blank(nameof(_109_AllAnnotations_Warning_16x16_72));
        internal static Bitmap _1288796476_arrow_large_down => Blank(nameof(_1288796476_arrow_large_down), 32, 32);
        internal static Bitmap _1288797300_arrow_large_left => Blank(nameof(_1288797300_arrow_large_left), 32, 32);
        internal static Bitmap _1288797339_arrow_large_right => Blank(nameof(_1288797339_arrow_large_right), 32, 32);
        internal static Bitmap _1288797387_arrow_large_up => Blank(nameof(_1288797387_arrow_large_up), 32, 32);
        internal static Bitmap _1289225112_add_small => Blank(nameof(_1289225112_add_small));
        internal static Bitmap _1291824208_check => Blank(nameof(_1291824208_check));
        /// <summary>
        /// 42x42 here, while the next image is 32x32; the size is fixed by whichever read comes
        /// first.
        /// </summary>
        internal static Bitmap CAD_Piktogramm_RGB_dunkelgrau_Sprechblase_1_42x42 => Blank(nameof(CAD_Piktogramm_RGB_dunkelgrau_Sprechblase_1_42x42), 42, 42);
        internal static Bitmap CAD_Piktogramm_RGB_orange_Sprechblase_1_32x32 => Blank(nameof(CAD_Piktogramm_RGB_orange_Sprechblase_1_32x32), 32, 32);
        internal static Bitmap Cancel => Blank(nameof(Cancel));
        internal static Bitmap Cancel_color => Blank(nameof(Cancel_color));
        /// <summary>
        /// A wide 200x40 bitmap, the only one here that is not square or 120x160.
        /// </summary>
        internal static Bitmap FileDirector_capturethis_top => Blank(nameof(FileDirector_capturethis_top), 200, 40);
        /// <summary>
        /// The key is written as a literal; it is the same text nameof gives for this property.
        /// </summary>
        internal static Bitmap @global => Blank("global");
        internal static Bitmap ico_del => Blank(nameof(ico_del));
        internal static Bitmap ico_edit => Blank(nameof(ico_edit));
        internal static Bitmap ico_sort => Blank(nameof(ico_sort));
        internal static Bitmap icon_Data => Blank(nameof(icon_Data));
        internal static Bitmap icon_eye => Blank(nameof(icon_eye));
        internal static Bitmap icon_FF => Blank(nameof(icon_FF));
        internal static Bitmap icon_Import => Blank(nameof(icon_Import));
        internal static Bitmap icon_R => Blank(nameof(icon_R));
        internal static Bitmap icon_T => Blank(nameof(icon_T));
        internal static Bitmap icon_warning => Blank(nameof(icon_warning));
        internal static Bitmap password => Blank(nameof(password));
        internal static Bitmap SaveAllHS => Blank(nameof(SaveAllHS));
        internal static Bitmap saveHS => Blank(nameof(saveHS));
        internal static Bitmap StatistikIcon_16x16 => Blank(nameof(StatistikIcon_16x16));
        /// <summary>
        /// The four thumbnails share one size, 120x160, each under its own cache key.
        /// </summary>
        internal static Bitmap thumbnail_blue2 => Blank(nameof(thumbnail_blue2), 120, 160);
        internal static Bitmap thumbnail_green => Blank(nameof(thumbnail_green), 120, 160);
        internal static Bitmap thumbnail_red => Blank(nameof(thumbnail_red), 120, 160);
        internal static Bitmap thumbnail_white => Blank(nameof(thumbnail_white), 120, 160);
        internal static Bitmap user => Blank(nameof(user));
        internal static Bitmap waitcursor1 => Blank(nameof(waitcursor1));

        /// <summary>Deletes all trained data: the learned rules and line items, the DMS classification and the trained marks.</summary>
        internal static string DeleteTrainedData => DeleteTrainedDataKeepDMS + @"
DELETE FROM DmsFingerprints;";

        /// <summary>Deletes the trained data like <see cref="DeleteTrainedData"/>, but keeps the DMS classification.</summary>
        internal static string DeleteTrainedDataKeepDMS => @"DELETE FROM Fieldtable_Files;
DELETE FROM Fieldtable_Supplier;
DELETE FROM Fieldtable_Cloud;
DELETE FROM TrainedLineItemSetLineItemData;
DELETE FROM TrainedLineItemData;
DELETE FROM TrainedLineItemSets;
UPDATE Files SET Trained = 0;
UPDATE Documents SET Trained = 0;";
    }
}
