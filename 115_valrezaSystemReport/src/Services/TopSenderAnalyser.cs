/*
 * Ranks senders by document volume and returns the ranking as a DataTable. Each row carries the
 * sender's share of the total, the running cumulative share, the trained-rule count and the
 * dark-processing quote. One Analyze overload walks every supplier from the supplier service, and
 * the other reads counts from a caller's table. Both load trained-rule counts summed per client
 * and sender, and build one SenderAnalyzeResult per sender. They then compute shares, sort by
 * document count, and set cumulative shares and positions, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using Ninject;

namespace valreza.SystemReport.Services
{
    public class TopSenderAnalyser
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TopSenderAnalyser));

        /// <summary>
        /// One ranking row. Position and AnteilAnGesamtmengeAufsummiert are set only after sorting,
        /// and only the table-based overload fills DokumenteDerLetztenXTage.
        /// </summary>
        public class SenderAnalyzeResult
        {
            public int Position { get; set; }
            public string Mandant { get; set; }
            public string Absender { get; set; }
            public int Dokumente { get; set; }
            public int DokumenteDerLetztenXTage { get; set; }
            public int TrainierteRegeln { get; set; }
            public decimal VolldurchlaufsQuote { get; set; }
            public decimal AnteilAnGesamtmenge { get; set; }
            public decimal AnteilAnGesamtmengeAufsummiert { get; set; }

            public override string ToString()
            {
                // Lists six of the nine properties as name/value pairs. Position,
                // DokumenteDerLetztenXTage and AnteilAnGesamtmengeAufsummiert are left out.
                return string.Format("{0}: {1}, {2}: {3}, {4}: {5}, {6}: {7}, {8}: {9}, {10}: {11}", "Mandant", Mandant, "Absender", Absender, "Dokumente", Dokumente, "TrainierteRegeln", TrainierteRegeln, "VolldurchlaufsQuote", VolldurchlaufsQuote, "AnteilAnGesamtmenge", AnteilAnGesamtmenge);
            }
        }

        public class TrainingRuleOverView
        {
            public string Mandant { get; set; }
            public string Absender { get; set; }
            public int Regeln { get; set; }
            public string Trainingsbereich { get; set; }

            public override string ToString() =>
                $"{nameof(Mandant)}: {Mandant}, {nameof(Absender)}: {Absender}, {nameof(Regeln)}: {Regeln}, {nameof(Trainingsbereich)}: {Trainingsbereich}";
        }

        /// <summary>
        /// Ranks all suppliers. Documents are the Ready-state count plus the file-count history. If
        /// a supplier's lookups throw, the error is logged and the supplier is left out entirely,
        /// so it adds nothing to documentSum.
        /// </summary>
        public System.Data.DataTable Analyze(bool senderAreGlobal)
        {
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

            var allSupplier = supplierService.GetSuppliers(true, true);

            var result = new List<SenderAnalyzeResult>(allSupplier.Count);

            var trainingRuleOverViewList = TopSenderAnalyser.GetTrainingRuleOverViews(statisticService);

            var documentSum = 0;

            for (int index = 0; index < allSupplier.Count; index++)
            {
                var supplier = allSupplier[index];
                // Progress fraction for the console line: index 5 of 20 gives 0.25. It is computed
                // before the sender-group check, so skipped groups still report progress.
                var done = (decimal)index / (decimal)allSupplier.Count;

                System.Console.WriteLine($"Sender: {index}/{allSupplier.Count} {done:P}%");
                try
                {
                    var record = new SenderAnalyzeResult();

                    // Sender groups get no row of their own. The record created above is simply
                    // discarded.
                    if (supplier.IsSenderGroup)
                        continue;

                    var client = clientService.Get(supplier.ClientId);

                    record.Mandant = client.ExternalNumber;
                    record.Absender = supplier.CustomerSupplierNumber;
                    // As in the report's table: documents in the monitor plus the exported ones.
                    record.Dokumente = statisticService.GetDocumentsForSupplierByState(supplier.ClientId, supplier.Id, valreza.Workflow.Core.DocumentStatus.Ready)
                        + statisticService.GetFileCountHistory(supplier.ClientId, supplier.CustomerSupplierNumber);

                    record.VolldurchlaufsQuote = statisticService.GetDarkProcessingQuoteForSupplier(supplier.Id);


                    // Matches on the client's external number and the sender number. Every row of
                    // one group carries the same summed Regeln, so the first match is enough, and
                    // no match leaves TrainierteRegeln at 0.
                    var overViews = trainingRuleOverViewList.Where(x => x.Absender == record.Absender && x.Mandant == record.Mandant).ToList();

                    var overView = overViews.FirstOrDefault();
                    if (overView != null)
                    {
                        record.TrainierteRegeln = overView.Regeln;
                    }

                    result.Add(record);
                    documentSum += record.Dokumente;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            foreach (var item in result)
            {
                // Share in percent, guarded for a zero total. Documents 50, 30 and 20 give a sum
                // of 100 and shares of 50, 30 and 20.
                var percentage = documentSum == 0 ? (decimal)0.0 : (decimal)item.Dokumente * (decimal)100.0 / documentSum;
                item.AnteilAnGesamtmenge = percentage;
            }

            // Shares are computed before sorting, and LINQ's OrderByDescending is stable, so
            // senders with equal counts keep their supplier order.
            result = result.OrderByDescending(x => x.Dokumente).ToList();

            var percentageAnteilAnGesamtmengeAufsummiert = (decimal)0.0;
            var position = 1;
            // Running total and 1-based position in sorted order: shares of 50, 30 and 20 give
            // cumulative values of 50, 80 and 100 and positions 1, 2 and 3.
            foreach (var senderAnalyzeResult in result)
            {
                percentageAnteilAnGesamtmengeAufsummiert = percentageAnteilAnGesamtmengeAufsummiert + senderAnalyzeResult.AnteilAnGesamtmenge;
                senderAnalyzeResult.AnteilAnGesamtmengeAufsummiert = percentageAnteilAnGesamtmengeAufsummiert;
                senderAnalyzeResult.Position = position;
                position++;
            }

            var writer = new ObjectToDataTableWriter();
            System.Data.DataTable dataTable = writer.WriteToDataTable(result);

            return dataTable;
        }

        /// <summary>
        /// Ranks the rows of a caller's table, which needs the columns Mandant, Absender and
        /// Gesamtanzahl and may have LetzteXTage. Client and supplier are looked up only to fill
        /// the rule count and the quote.
        /// </summary>
        public System.Data.DataTable Analyze(bool senderAreGlobal, System.Data.DataTable dataTable)
        {
            var result = new List<SenderAnalyzeResult>(dataTable.Rows.Count);
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

            var clients = new List<int>();
            var allRules = statisticService.GetNumberOfTotalTrainedRules(clients);
            var trainingRuleOverViewList = new DataTableToObjectWriter().WriteToObjectList<TrainingRuleOverView>(allRules);

            // Builds the same summed per-client-and-sender list as GetTrainingRuleOverViews,
            // inline.
            var duplicates = trainingRuleOverViewList.GroupBy(s => $"GROUP_M{s.Mandant}_A{s.Absender}").SelectMany(s => s.Select(l => new TrainingRuleOverView
            {
                Mandant = l.Mandant,
                Absender = l.Absender,
                Trainingsbereich = "Summiert",
                Regeln = s.Sum(c => c.Regeln)

            })).ToList();

            var documentSum = 0;
            // LetzteXTage is optional. Without that column, DokumenteDerLetztenXTage stays 0.
            var containsLastXdays = dataTable.Columns.Contains("LetzteXTage");

            foreach (System.Data.DataRow dataRow in dataTable.Rows)
            {
                var current = new SenderAnalyzeResult();
                string clientNumber = dataRow["Mandant"]?.ToString() ?? "";
                current.Mandant = clientNumber;
                string senderNumber = dataRow["Absender"]?.ToString() ?? "";
                current.Absender = senderNumber;
                var gesamtanzahlObject = dataRow["Gesamtanzahl"];
                if (gesamtanzahlObject != System.DBNull.Value)
                {
                    current.Dokumente = System.Convert.ToInt32(gesamtanzahlObject);
                }

                // Rows whose Gesamtanzahl is DBNull or zero are dropped before any lookup and
                // never reach the ranking.
                if (current.Dokumente == 0)
                    continue;

                if (containsLastXdays)
                {
                    var letzteXTage = dataRow["LetzteXTage"];
                    if (letzteXTage != System.DBNull.Value)
                    {
                        current.DokumenteDerLetztenXTage = System.Convert.ToInt32(letzteXTage);
                    }
                }

                // Rows with no client number, or with an unknown client, are still ranked, just
                // with zero rules and a zero quote.
                if (current.Dokumente > 0 && !string.IsNullOrWhiteSpace(clientNumber))
                {
                    var client = clientService.GetByExternalNumber(clientNumber);
                    if (client != null)
                    {
                        var supplier = supplierService.GetSupplier(senderNumber, client.Id, AddressType.Sender);
                        // If GetSupplier returns null, the member access throws here and again in
                        // the quote block below. Both errors are logged and the row is still
                        // added.
                        try
                        {
                            // A sender inside a group takes the rule count of its parent group,
                            // matched only by the group id as Absender without the client number.
                            // A sender outside a group is matched by both numbers.
                            if (supplier.IsInSenderGroup)
                            {
                                var duplicate = duplicates.FirstOrDefault(x => x.Absender == (supplier.ParentSendergroupId.ToString() ?? ""));
                                if (duplicate != null)
                                {
                                    current.TrainierteRegeln = duplicate.Regeln;
                                }
                            }
                            else
                            {
                                var duplicate = duplicates.FirstOrDefault(x => x.Absender == senderNumber && x.Mandant == clientNumber);
                                if (duplicate != null)
                                {
                                    current.TrainierteRegeln = duplicate.Regeln;
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }

                        try
                        {
                            current.VolldurchlaufsQuote = statisticService.GetDarkProcessingQuoteForSupplier(supplier.Id);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }

                result.Add(current);
                documentSum += current.Dokumente;
            }

            foreach (var item in result)
            {
                // Rows with zero documents were skipped above, so with positive counts documentSum
                // is above zero whenever this loop runs.
                var percentage = (decimal)item.Dokumente * (decimal)100.0 / documentSum;
                item.AnteilAnGesamtmenge = percentage;
            }

            result = result.OrderByDescending(x => x.Dokumente).ToList();

            var percentageAnteilAnGesamtmengeAufsummiert = (decimal)0.0;
            var position = 1;
            foreach (var senderAnalyzeResult in result)
            {
                percentageAnteilAnGesamtmengeAufsummiert = percentageAnteilAnGesamtmengeAufsummiert + senderAnalyzeResult.AnteilAnGesamtmenge;
                senderAnalyzeResult.AnteilAnGesamtmengeAufsummiert = percentageAnteilAnGesamtmengeAufsummiert;
                senderAnalyzeResult.Position = position;
                position++;
            }

            var writer = new ObjectToDataTableWriter();
            System.Data.DataTable dataTable2 = writer.WriteToDataTable(result);

            return dataTable2;
        }

        /// <summary>
        /// Loads trained-rule rows for an empty client list, maps them to TrainingRuleOverView and
        /// groups them by client and sender. SelectMany emits one row per input row, not one per
        /// group, and each row holds the group total. Rows (M1, A1, 5) and (M1, A1, 3) become two
        /// rows with Regeln 8 and Trainingsbereich Summiert.
        /// </summary>
        private static List<TrainingRuleOverView> GetTrainingRuleOverViews(IStatisticService statisticService)
        {
            var clients = new List<int>();
            var allRules = statisticService.GetNumberOfTotalTrainedRules(clients);
            var trainingRuleOverViewList = new DataTableToObjectWriter().WriteToObjectList<TrainingRuleOverView>(allRules);

            var duplicates = trainingRuleOverViewList.GroupBy(s => $"GROUP_M{s.Mandant}_A{s.Absender}").SelectMany(s => s.Select(l => new TrainingRuleOverView
            {
                Mandant = l.Mandant,
                Absender = l.Absender,
                Trainingsbereich = "Summiert",
                Regeln = s.Sum(c => c.Regeln)

            })).ToList();
            return duplicates;
        }
    }
}
