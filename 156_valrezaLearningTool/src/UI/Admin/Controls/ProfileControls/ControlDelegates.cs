using System;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    /// <summary>
    /// Holds only delegate types for the profile controls' change events; an instance carries no
    /// state.
    /// </summary>
    public class ControlDelegates
    {
        public ControlDelegates()
        {
        }

        /// <summary>
        /// Wird aufgerufen, wenn sich der AutomaticCreate-Parameter ändert
        /// </summary>
        public delegate void AutomaticCreateChangedEventHandler(object sender, AutomaticCreateChangedEventArgs e);

        /// <summary>
        /// Wird aufgerufen, wenn sich der SupplierIsFolder-Parameter ändert
        /// </summary>
        public delegate void SupplierIsFolderChangedEventHandler(object sender, SupplierInFolderChangedEventArgs e);
    }

    /// <summary>
    /// Eventargs für das Event, welches aufgerufen wird, wenn sich der AutomaticCreate-Parameter ändert.
    /// </summary>
    public class AutomaticCreateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The args are mutable, so a handler can alter the value that later handlers of the same
        /// event see.
        /// </summary>
        private bool _automaticCreate;

        public bool AutomaticCreate
        {
            get { return _automaticCreate; }
            set { _automaticCreate = value; }
        }

        public AutomaticCreateChangedEventArgs() { }
    }

    /// <summary>
    /// Eventargs für das Event, welches aufgerufen wird, wenn sich der SupplierIsFolder-Parameter ändert.
    /// </summary>
    public class SupplierInFolderChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Same rule as AutomaticCreateChangedEventArgs: the value can be set after construction
        /// and is shared by all handlers.
        /// </summary>
        private bool _supplierIsFolder;

        public bool SupplierIsFolder
        {
            get { return _supplierIsFolder; }
            set { _supplierIsFolder = value; }
        }

        public SupplierInFolderChangedEventArgs() { }
    }
}
