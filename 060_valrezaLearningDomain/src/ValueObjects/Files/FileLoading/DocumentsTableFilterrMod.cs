/*
 * Filter mod named "DocumentsTable", with mod type DoumentsTable, that carries a table name given
 * at construction and still settable later; it starts active, and ToString returns the fixed name
 * rather than the table.
 */
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading {
    public class DocumentsTableFilterrMod : IFileFilterMod {
        private bool active = true;

        public string TableName { get; set; }

        public string Name { get { return "DocumentsTable"; } }

        public bool Active { get { return this.active; } set { this.active = value; } }

        public FileLoadingModType modType { get { return FileLoadingModType.DoumentsTable; } }

        public DocumentsTableFilterrMod(string tableName) {
            this.TableName = tableName;
        }

        public override string ToString() {
            return this.Name;
        }
    }
}
