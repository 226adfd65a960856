/*
 * Pairs a loaded KeywordTable with the name it was loaded under, so KeywordDBManager can find
 * cached tables by name, reuse them, and write back the ones marked as updated.
 */
namespace valreza.Data.ScriptDB
{
    internal class DBManagerWithTable
    {
        private string tableName;
        private KeywordTable table;
        public DBManagerWithTable(KeywordTable table,string tableName)
        {
            this.tableName = tableName;
            this.table = table;
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }
        public KeywordTable Table
        {
            get { return table; }
            set { table = value; }
        }
    }
}
