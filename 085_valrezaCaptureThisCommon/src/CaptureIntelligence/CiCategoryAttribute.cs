/*
 * Tags a method with a category name; since AllowMultiple is true, one method can be placed in
 * several categories.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CiCategoryAttribute : Attribute
    {
        private string category;
        public string Category 
        { 
            get { return category; }
            set { category = value; }
        }

        public CiCategoryAttribute(string category)
        {
            this.category = category;
        }
    }
}
