/*
 * Supplies the per-user folder for cached data and a serializable record of a form's size, window
 * state and location.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Programmability
{
    public static class CacheExtensions
    {
        /// <summary>
        /// Returns a fixed folder under the roaming application-data folder, creating it first if
        /// it is missing. The returned path has no trailing separator.
        /// </summary>
        public static string GetCachePath()
        {
            string appDataValreza = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + "VALREZA GMBH";
            if (!Directory.Exists(appDataValreza))
            {
                Directory.CreateDirectory(appDataValreza);
            }
            return appDataValreza;
        }
    }

    /// <summary>
    /// Marked Serializable so BinaryFormatter can store it. That formatter records the private
    /// fields by name, so renaming one changes what saved data it expects.
    /// </summary>
    [Serializable]
    public class SizeContainerCompletion
    {
        private System.Drawing.Size formSize;
        private FormWindowState state;
        private System.Drawing.Point location;

        public System.Drawing.Size FormSize
        {
            get { return formSize; }
            set { formSize = value; }
        }

        public FormWindowState State
        {
            get { return state; }
            set { state = value; }
        }

        public System.Drawing.Point Location
        {
            get { return location; }
            set { location = value; }
        }
    }
}
