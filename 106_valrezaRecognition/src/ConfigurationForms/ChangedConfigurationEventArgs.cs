/*
 * Event data carrying the name of a changed property and its new value as an untyped object. The
 * constructor stores both as given, without checks, and both stay settable afterwards.
 */
using System;

namespace valreza.Recognition.ConfigurationForms
{
    public class ChangedConfigurationEventArgs : EventArgs
    {
        private object newValue;
        private string propertyName;
        
        public object NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }

        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        public ChangedConfigurationEventArgs(string propertyName, object newValue)
        {
            this.newValue = newValue;
            this.propertyName = propertyName;
        }
    }
}
