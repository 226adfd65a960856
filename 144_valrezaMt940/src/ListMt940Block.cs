/*
 * Holds the statement blocks parsed from one file, together with that file's FileInfo.
 */
using System.Collections.Generic;
using System.IO;

namespace valreza.Mt940
{
    public class ListMt940Block
    {
        public List<Mt940Block> Mt940Blocks;

        public FileInfo Mt940File;

        public ListMt940Block()
        {
            Mt940Blocks = new List<Mt940Block>();
        }
    }
}
