/*
 * Builds a flat DataTable of file cabinets across a given list of DocuWare organizations. Each
 * cabinet that passes the cabinet-type filter becomes one row holding the organization name, the
 * cabinet name twice and the cabinet Id. Its column names match those DocuwareRepository reads:
 * Nummer, Beschriftung and Firma Organisationseinheit 3. Any failure during the walk is logged and
 * rethrown, so callers get either the full table or an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using DocuWare.Platform.ServerClient;

namespace valreza.DocuWare.Tools
{
    internal class StampFormFieldDataHandler
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StampFormFieldDataHandler));

        readonly List<Organization> _organizations;

        public StampFormFieldDataHandler(List<Organization> organizations)
        {
            _organizations = organizations;
        }

        public DataTable GetValuesDataTable(
            string sourceName,
            string formFieldLabel,
            FileCabinetHandler.CabinetType cabinetType = FileCabinetHandler.CabinetType.All)
        {
            // sourceName becomes the table's name; the five columns use the default string type,
            // and Type is never filled, so it stays DBNull.
            var forCabinetTypeResult = new DataTable(sourceName);
            forCabinetTypeResult.Columns.Add(new DataColumn("Firma Organisationseinheit 2"));
            forCabinetTypeResult.Columns.Add(new DataColumn("Firma Organisationseinheit 3"));
            forCabinetTypeResult.Columns.Add(new DataColumn("Beschriftung"));
            forCabinetTypeResult.Columns.Add(new DataColumn("Nummer"));
            forCabinetTypeResult.Columns.Add(new DataColumn("Type"));
            DataRow forCabinetTypeResultRow;
            List<FileCabinet> sourceFileCabinets;

            try
            {
                // Alle Organisationen
                foreach (var org in _organizations)
                {
                    //Alle CabinetTypen
                    sourceFileCabinets = org.GetFileCabinetsFromFilecabinetsRelation().FileCabinet;

                    // Alle FileCabinets durchlaufen
                    foreach (var sourceCabinet in sourceFileCabinets)
                    {
                        // Nur ListCabinets oder nur BasketCabinets oder alle FileCabinets verarbeiten
                        switch (cabinetType)
                        {
                            // This continue applies to the enclosing foreach and skips the
                            // cabinet, while break only leaves the switch; CabinetType.All matches
                            // no case and keeps every cabinet.
                            case FileCabinetHandler.CabinetType.BasketOnly:
                                if (!sourceCabinet.IsBasket) continue;
                                break;
                            case FileCabinetHandler.CabinetType.ListOnly:
                                if (sourceCabinet.IsBasket) continue;
                                break;
                        }

                        forCabinetTypeResultRow = forCabinetTypeResult.NewRow();
                        forCabinetTypeResultRow["Firma Organisationseinheit 2"] = org.Name;
                        // The cabinet name goes into both columns; DocuwareRepository later
                        // overwrites org unit 3 with a mapped value and keeps Beschriftung as the
                        // name.
                        forCabinetTypeResultRow["Firma Organisationseinheit 3"] = sourceCabinet.Name;
                        forCabinetTypeResultRow["Beschriftung"] = sourceCabinet.Name;
                        // The Id is stored in a string column, so it is held as text.
                        forCabinetTypeResultRow["Nummer"] = sourceCabinet.Id;
                        forCabinetTypeResult.Rows.Add(forCabinetTypeResultRow);

                        // The stamps are fetched for each cabinet but stay in this local and never
                        // reach the table.
                        var s = sourceCabinet.GetStampsFromStampsRelation();


                    }
                }

                // Marks every added row as Unchanged, so RowState-based change tracking sees no
                // Added rows.
                forCabinetTypeResult.AcceptChanges();
            }
            catch (Exception e)
            {
                // The partially built table is discarded; the log carries the full exception text
                // before it is rethrown.
                _log.Error($"Es konnten keine FileCabinets abgrufen werden: Details: {e}");
                throw;
            }

            return forCabinetTypeResult;
        }
    }
}
