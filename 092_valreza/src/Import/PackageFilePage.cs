/*
 * A page number, used to pick pages when merging images and to name files.
 */
namespace valreza.Import
{
    public class PackageFilePage
    {
        public int Page { get; set; }
    }
}
