/*
 * Holds the settings for a master data import: which data kinds, client numbers, supplier numbers
 * and import tables to sync, and whether created and updated records are checked.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
    public class ImportMasterDataConfig
    {
        private DataToSyncList _dataToSync = new DataToSyncList();

        public List<string> ImportTablesToSync { get; } = new List<string>();

        private List<string> _clientNumbersToSync;
        public List<string> ClientNumbersToSync
        {
            // Assigning null is allowed, and the next read replaces it with a new empty list, so
            // readers never see null. SupplierNumbersToSync follows the same rule.
            get { if (_clientNumbersToSync == null) _clientNumbersToSync = new List<string>(); return _clientNumbersToSync; }
            set { _clientNumbersToSync = value; }
        }

        public DataToSyncList DataToSync
        {
            get { return _dataToSync; }
            set { _dataToSync = value; }
        }

        private List<string> _supplierNumbersToSync;
        public List<string> SupplierNumbersToSync
        {
            get { if (_supplierNumbersToSync == null) _supplierNumbersToSync = new List<string>(); return _supplierNumbersToSync; }
            set { _supplierNumbersToSync = value; }
        }

        public bool CheckCreatedAndUpdated { get; set; }

        public override string ToString()
        {
            // Only client numbers and DataToSync are printed. Client numbers are joined with
            // semicolons, as in "ClientNumbersToSync: 1;2, DataToSync: ...", and DataToSync is
            // formatted by its own ToString.
            string clients = ClientNumbersToSync.Count > 0 ? string.Join(";", ClientNumbersToSync) : "";
            return string.Format("ClientNumbersToSync: {0}, DataToSync: {1}", clients, _dataToSync);
        }
    }
}
