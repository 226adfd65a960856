/*
 * Class attribute, at most one per class, storing a category, an array of LearningFieldType2
 * values, a user control name as a string and a name, all passed to the constructor.
 */
using System;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CiFormatAttribute : Attribute
    {  
        private LearningFieldType2[] fieldTypes;
        private string category;
        private string userControl;
        private string name;
        /// <summary>
        /// Code that reads or sets FieldTypes gets an obsolete warning, not an error; the
        /// constructor writes the field directly and so raises none.
        /// </summary>
        [Obsolete("Mit MK Besprechen ob diese Klasse überhaupt noch verwendet wird!")]
        public LearningFieldType2[] FieldTypes 
        { 
            get { return fieldTypes; }
            set { fieldTypes = value; }
        }

        public string Category 
        { 
            get { return category; }
            set { category = value; }
        }

        public string UserControl 
        { 
            get { return userControl; }
            set { userControl = value; }
        }

        public string Name 
        { 
            get { return name; }
            set { name = value; }
        }

        public CiFormatAttribute(string category, LearningFieldType2[] fieldTypes, string userControl, string name)
        {
            this.category = category;   
            // The array is stored by reference, not copied.
            this.fieldTypes = fieldTypes;
            this.userControl = userControl;
            this.name = name;
        }
    }
}
