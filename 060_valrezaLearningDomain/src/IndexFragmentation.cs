/*
 * Plain data holder for one index's fragmentation figures, identified by schema, table and index
 * name; ToString lists every value after its label.
 */
namespace valreza.Learning.Domain
{
    public class IndexFragmentation
    {
        public string Schema { get; set; }

        public string Table { get; set; }

        public string Index { get; set; }

        public decimal FragmentationInPercent { get; set; }

        public int PageCount { get; set; }

        public override string ToString()
        {
            return string.
                Format("{0}: {1}, {2}: {3}, {4}: {5}, {6}: {7}, {8}: {9}",
                    "Schema", Schema, "Table", Table, "Index", Index, "FragmentationInPercent", FragmentationInPercent,
                    "PageCount", PageCount);
        }
    }
}
