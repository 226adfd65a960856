/*
 * Looks up DocuWare file cabinets across a given list of organizations, told apart into baskets
 * and lists by IsBasket. Each query asks every organization for its cabinets afresh, in list
 * order, so a by-name or by-id search returns the match from the earliest organization. Lookup
 * failures are logged and rethrown; one method also lays the cabinets out as a DataTable.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.Logging;
using DocuWare.Platform.ServerClient;

namespace valreza.DocuWare.Tools
{
    public class FileCabinetHandler
    {
        /// <summary>
        /// All, the default of GetFileCabinetsDataTable, applies no filter; BasketOnly keeps
        /// baskets and ListOnly keeps the rest.
        /// </summary>
        public enum CabinetType
        {
            All = 0,
            BasketOnly,
            ListOnly
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(FileCabinetHandler));
        private readonly List<Organization> _organizations;

        /// <summary>
        /// Column names of the table built by GetFileCabinetsDataTable, public so callers can read
        /// its cells by the same names.
        /// </summary>
        public const string OrganizationLVL2ColumnName = "Firma Organisationseinheit 2";
        public const string OrganizationLVL3ColumnName = "Firma Organisationseinheit 3";
        public const string FileCabinetIdColumnName = "Nummer";
        public const string FileCabinetNameColumnName = "Beschriftung";
        public const string FileCabinetTypeColumnName = "Type";


        public FileCabinetHandler(List<Organization> organizations)
        {
            _organizations = organizations;
        }

        public List<FileCabinet> GetBaskets()
        {
            return GetFileCabinets(true);
        }

        /// <summary>
        /// Sucht auf allen verplüftgaren Organisationsbereiche (Verknüpfung durch Verknüfungsbenutzer) nach Listen
        /// und gibt alle dort vorhanden Listen zurück
        /// </summary>
        /// <returns></returns>
        public List<FileCabinet> GetLists()
        {
            return GetFileCabinets(false);
        }

        /// <summary>
        /// Collects the cabinets whose IsBasket equals the flag from every organization; true
        /// yields baskets, false yields lists.
        /// </summary>
        private List<FileCabinet> GetFileCabinets(bool isBasket)
        {
            var fileCabinets = new List<FileCabinet>();


            // A failure at any organization aborts the whole collection, and nothing gathered so
            // far is returned.
            try
            {
                foreach (var organization in _organizations)
                {
                    // Each pass adds the matching cabinets of that organization to the list.
                    fileCabinets.AddRange(organization.GetFileCabinetsFromFilecabinetsRelation().FileCabinet
                        .Where(f => f.IsBasket == isBasket));
                }
            }
            catch (System.Exception)
            {
                _log.Error("");
                throw;
            }

            return fileCabinets;
        }

        /// <summary>
        /// Returns every cabinet of every organization unfiltered and prints each name and basket
        /// flag to the console.
        /// </summary>
        public List<FileCabinet> GetFileCabinetsAll()
        {
            List<FileCabinet> fileCabinets = new List<FileCabinet>();
            try
            {
                foreach (var organization in _organizations)
                {
                    // Each organization's cabinets are added to the list.
                    fileCabinets.AddRange(organization.GetFileCabinetsFromFilecabinetsRelation().FileCabinet);
                }
            }
            catch (System.Exception)
            {
                _log.Error("Es konnten keine FileCabinets abgrufen werden");
                throw;
            }

            foreach (var c in fileCabinets)
            {
                System.Console.WriteLine($@"{c.Name} {c.IsBasket}");
            }

            return fileCabinets;
        }

        /// <summary>
        /// Builds a table named sourceName with one row per cabinet that passes the type filter.
        /// The first column holds the organization name, while the second organization column and
        /// the name column both hold the cabinet name. AcceptChanges marks all rows unchanged
        /// before the table is returned.
        /// </summary>
        public DataTable GetFileCabinetsDataTable(string sourceName, CabinetType cabinetType = CabinetType.All)
        {
            var result = new DataTable(sourceName); // Quelle

            result.Columns.Add(OrganizationLVL2ColumnName); // orgLvL2
            result.Columns.Add(OrganizationLVL3ColumnName); // orgLvL3            
            result.Columns.Add(FileCabinetNameColumnName); // cabinetName
            result.Columns.Add(FileCabinetIdColumnName); // cabinetIdRelation
            result.Columns.Add(FileCabinetTypeColumnName); // type


            try
            {
                foreach (var organization in _organizations)
                {
                    var allCabinets = organization.GetFileCabinetsFromFilecabinetsRelation().FileCabinet;

                    foreach (var cabinet in allCabinets)
                    {
                        // continue skips to the next cabinet, break only leaves the switch, and
                        // All matches no case, so every cabinet passes.
                        switch (cabinetType)
                        {
                            case CabinetType.BasketOnly:
                                if (!cabinet.IsBasket)
                                    continue;
                                break;
                            case CabinetType.ListOnly:
                                if (cabinet.IsBasket)
                                    continue;
                                break;
                        }

                        var newRow = result.NewRow();

                        newRow[OrganizationLVL2ColumnName] = organization.Name;
                        newRow[OrganizationLVL3ColumnName] = cabinet.Name;

                        newRow[FileCabinetNameColumnName] = cabinet.Name;
                        newRow[FileCabinetIdColumnName] = cabinet.Id;
                        newRow[FileCabinetTypeColumnName] = GetBasketString(cabinet.IsBasket);

                        result.Rows.Add(newRow);

                        var stamps = cabinet.GetStampsFromStampsRelation();
                    }
                }

                result.AcceptChanges();
            }
            catch (System.Exception e)
            {
                _log.Error($"Es konnten keine FileCabinets abgrufen werden: Details: {e}");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Sucht nach dem Namen des Korbes unter allen zugeordneten Organisatioenn und liefert
        /// den ersten gefundenen Korb mit dem Namen als Ergebnis
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public FileCabinet GetBasketByName(string name)
        {
            return GetSingleFileCabinet(name, true);
        }

        /// <summary>
        /// Sucht nach der Liste unter allen zugeordneten Organisatioenn und liefert
        /// die erste gefundene Liste mit dem Namen als Ergebnis
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public FileCabinet GetListByName(string name)
        {
            return GetSingleFileCabinet(name, false);
        }

        /// <summary>
        /// A blank name throws before any lookup. Names must match exactly, and among several
        /// matches the first in organization order wins. With none, the error is logged and First
        /// then throws InvalidOperationException outside the catch.
        /// </summary>
        private FileCabinet GetSingleFileCabinet(string name, bool isBasket)
        {
            var cabinets = (List<FileCabinet>)null;
            try
            {
                if (!string.IsNullOrWhiteSpace(name))
                {
                    cabinets = GetFileCabinets(isBasket);
                    cabinets = cabinets.Where(f => f.Name == name).ToList();
                    if (cabinets.Count == 0)
                    {
                        var orderType = isBasket ? "Korb" : "Liste";
                        _log.Error("Es konnte kein(e) " + orderType + " mit dem namen " + name + " gefunden werden");
                    }
                }
                else
                {
                    throw new System.Exception("Kein Name zum Abruf übertragen");
                }
            }
            catch (System.Exception e)
            {
                _log.Error("Probleme beim Abruf von FileCabinets");
                _log.Error(e);
                throw;
            }

            var result = cabinets.First();
            return result;
        }

        /// <summary>
        /// Fetches all cabinets, then picks the first whose Id equals id exactly. A miss throws an
        /// exception naming the id, which is logged and rethrown.
        /// </summary>
        public FileCabinet GetCabinetById(string id)
        {
            var cabinetsAll = GetFileCabinetsAll();
            FileCabinet result = null;
            try
            {
                result = cabinetsAll.FirstOrDefault(f => f.Id == id);
                if (result == null)
                {
                    throw new System.Exception("Es konnte keine Liste oder Korb mit der ID " + id + " gefunden werden");
                }
            }
            catch (System.Exception e)
            {
                _log.Error("Es konnten keine FileCabinets abgrufen werden", e);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Baskets show "Briefkorb" in the type column and all other cabinets an empty string.
        /// </summary>
        private string GetBasketString(bool isBasket)
        {
            return isBasket ? "Briefkorb" : "";
        }
    }
}
