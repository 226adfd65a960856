/*
 * Tree-view node types: DocumentNode is a plain labelled node, while PageNode also keeps the image
 * page it was built with, which can be replaced later through its setter.
 */
using System.Windows.Forms;

namespace valreza.ImageViewer.Thumbnails
{
    public class DocumentNode : TreeNode
    {
        public DocumentNode(string text)
            : base(text)
        {
        }
    }

    public class PageNode : TreeNode
    {
        public Entities.ImagePage ImagePage { get; set; }

        public PageNode(string text, Entities.ImagePage page)
            : base(text)
        {
            ImagePage = page;
        }
    }
}
