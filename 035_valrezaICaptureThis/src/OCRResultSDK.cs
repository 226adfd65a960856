/*
 * Holds one recognized text fragment with its text, bounding rectangle, page number and line
 * number, exposed through plain read-write properties.
 */
using System;
using System.Drawing;

namespace valreza.ICaptureThis
{
    /// <summary>
    /// Runtime serialization stores the private fields, so renaming them breaks reading previously
    /// serialized instances.
    /// </summary>
    [Serializable]
    public class OCRResultSDK
    {
        private int _line;
        private string _value;
        private Rectangle _region;
        private int _page;

        /// <summary>
        /// Leaves Value null, Region empty, and Page and Line zero until the properties are set.
        /// </summary>
        public OCRResultSDK()
        {

        }

        /// <summary>
        /// Stores the arguments without any checks, so a null value or a negative page or line is
        /// kept as given.
        /// </summary>
        public OCRResultSDK(string value, Rectangle region, int page, int line)
        {
            _value = value;
            _region = region;
            _page = page;
            _line = line;
        }
        public int Line
        {
            get
            {
                return _line;
            }
            set
            {
                _line = value;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Rectangle is a struct, so the getter returns a copy; changing a member of that copy does
        /// not alter the stored region, and a whole new rectangle must be assigned instead.
        /// </summary>
        public Rectangle Region
        {
            get
            {
                return _region;
            }
            set
            {
                _region = value;
            }
        }

        public int Page
        {
            get
            {
                return _page;
            }
            set
            {
                _page = value;
            }
        }


    }



}
