/*
 * Tags a type with a key description and reads it back through an extension method on any object,
 * looking at the object's runtime type rather than the instance.
 */
using System;
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.BaseControls;

namespace valreza.CompletionV2.WinForm.Programmability
{
    public class KeyDescriptionAttribute : Attribute
    {
        private string _description;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public KeyDescriptionAttribute(string description)
        {
            _description = description;
        }
    }

    public static class KeyDescriptionExtensions
    {

        public static string GetKeyEventDescription(this object input)
        {
            // A null input returns null, the same result as a type without the attribute.
            if (input == null)
                return null;

            // Passing true also finds the attribute on base classes.
            var attributes = input.GetType().GetCustomAttributes(typeof(KeyDescriptionAttribute), true);
            if (attributes.Length > 0)
            {
                // Only the first match is used.
                var attribute = (KeyDescriptionAttribute)attributes[0];

                return attribute.Description;
            }
            return null;
        }

    }
}
