/*
 * Exposes one HeaderCache and one TableCache through IGetHeaderCache and IGetTableCache, so a
 * single instance can serve both lookups. Each getter returns whatever was last assigned,
 * including null.
 */
using valreza.Recognition.Recognition.LineItems.LearningInterfaces;

namespace valreza.Recognition.LineItems.Learning
{
    internal class HeaderTableCacheGetter : IGetTableCache, IGetHeaderCache
    {
        private HeaderCache headerCache;
        private TableCache tableCache;

        public HeaderCache HeaderCache { get => headerCache; set => headerCache = value; }
        public TableCache TableCache { get => tableCache; set => tableCache = value; }

        public HeaderCache GetHeaderCache()
        {
            return this.headerCache;
        }

        public TableCache GetTableCache()
        {
            return this.tableCache;
        }
    }
}
