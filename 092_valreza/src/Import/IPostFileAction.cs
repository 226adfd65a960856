/*
 * Action executed either on a folder path or on a list of filenames.
 */
using System.Collections.Generic;

namespace valreza.Import
{
    public interface IPostFileAction
    {
        void Execute(string folder);
        void Execute(List<string> filenames);
    }
}
