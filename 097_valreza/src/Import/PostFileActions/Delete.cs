using System.Collections.Generic;
using System.IO;

namespace valreza.Import.PostFileActions
{
    /// <summary>
    /// Post file action for deleting files
    /// </summary>
    public class Delete : IPostFileAction
    {
        /// <summary>
        /// <see cref="IPostFileAction"/>
        /// </summary>
        /// <param name="folder">folder path of files to delete</param>
        public void Execute(string folder)
        {
            if (folder == null) throw new System.ArgumentNullException("folder");
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// <see cref="IPostFileAction"/>
        /// </summary>
        /// <param name="filenames">filenames of files to delete</param>
        public void Execute(List<string> filenames)
        {
            if (filenames == null) throw new System.ArgumentNullException("filenames");

            foreach (var filename in filenames)
            {
                // A failure stops the loop, leaving later files in place.
                File.Delete(filename);
            }
        }
    }
}
