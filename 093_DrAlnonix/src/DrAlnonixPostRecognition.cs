/*
 * Shortens cost-centre values in every recognized table to their first four characters and keeps
 * the short form only if the cost-centre value list has a matching entry for the container's
 * client; otherwise the cell is cleared. The value list is resolved once from the CostCentre field
 * and cached before any table is visited. Any exception is logged and swallowed, so the
 * recognition result stays as far as processing got.
 */
using System;
using System.Linq;
using Ninject;
using valreza.AF.Common.Logging;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace DrAlnonix
{
    [Programmability("Projekt spezifisches PostRecognition für Dr. Alnonix", 999999)]
    public class DrAlnonixPostRecognition : ProgrammabilityBase, IPostRecognition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DrAlnonixPostRecognition));

        public void Process(RecognitionContainer container)
        {
            try
            {
                Initialize(container);

                var list = container.RecognitionDocument.GetPossibleTables();

                if (list.Any())
                {
                    string supplierbill = container.Supplier.CustomerSupplierNumber;

                    IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                    var costcentrefield = fieldService.GetFieldByInternalName("CostCentre");
                    IValueListService valueListservice = Kernel.Instance.Get<IValueListService>();

                    // Only the field's first value list is searched; if the field has none, First
                    // throws, and the catch below ends processing before any cell is changed.
                    int valueListId = costcentrefield.ValueListIds.First();
                    // Built once and reused for every table and row instead of being rebuilt per
                    // cell.
                    var list_val = valueListservice.CreateDatabaseSearchCache(valueListId, false);

                    foreach (var dataTable in list)
                    {
                        // Tables without a CostCentre column yield null here, so their rows are
                        // all skipped by the check below.
                        var cResColumn = dataTable.GetColumnByInternalNameOrName("CostCentre");

                        foreach (var dataRow in dataTable)
                        {
                            if (cResColumn != null)
                            {
                                var cResCell = dataRow.GetOrCreateCell(cResColumn.ColumnName);

                                if (cResCell != null && !string.IsNullOrEmpty(cResCell.Text))
                                {
                                    // Texts of four characters or fewer are left as they are; for
                                    // example, "12345678" becomes "1234", while "123" stays
                                    // unchanged.
                                    if(cResCell.Text.Length > 4)
                                    {
                                        var textSplit = cResCell.Text.Substring(0, 4);

                                        if (cResCell.Text != textSplit)
                                        {
                                            // The lookup is limited to the container's client, so
                                            // the same four-character key can match for one client
                                            // and not for another.
                                            var rows = list_val.GetEntryByKey(textSplit, container.ClientId, null, false);

                                            if (rows != null)
                                            {
                                                cResCell.Set(textSplit, rows);
                                            }
                                            else
                                            {
                                                cResCell.ClearData();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
    }
}
