using System.Collections.Generic;
using System.IO;

namespace valreza.Import.PostFileActions
{
    /// <summary>
    /// Post action for moving files to another location
    /// </summary>
    public class Move : IPostFileAction
    {

        /// <summary>
        /// Destination where to move the files
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// <see cref="IPostFileAction"/>
        /// </summary>
        /// <param name="folder">folder path of files to move</param>
        public void Execute(string folder)
        {
            if (folder == null) throw new System.ArgumentNullException("folder");
            // Moves the folder itself to Destination, which must not yet exist.
            Directory.Move(folder, Destination);
        }

        /// <summary>
        /// <see cref="IPostFileAction"/>
        /// </summary>
        /// <param name="filenames">file paths of files to move</param>
        public void Execute(List<string> filenames)
        {
            if (filenames == null) throw new System.ArgumentNullException("filenames");

            foreach (var filename in filenames)
            {
                // Destination is joined by plain concatenation, so it needs a trailing separator,
                // e.g. "C:\done\" plus "a.pdf".
                File.Copy(filename, Destination + Path.GetFileName(filename));
                // Copy happens before delete, so a failed copy keeps the source; an existing
                // target makes the copy throw.
                File.Delete(filename);
            }
         }
    }
}
