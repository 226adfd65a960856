/*
 * Keeps one process-wide list of tax rate containers and fills a caller's list either from it or
 * from a tab-separated file. The constructor is private, so Instance is the only object. When
 * Instance.Data has entries, Fill copies them into the caller's list. When it is empty, the file
 * is read line by line into the caller's list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;

namespace valreza.Recognition.Analyzer
{
    using System.IO;

    public class FreeFormTaxRateContainerList
    {
        private readonly List<TaxRateContainer> _data = new List<TaxRateContainer>();
        private int _clientId;
        private DateTime _initDate;
        private static readonly ILog _log = LogManager.GetLogger(typeof(FreeFormTaxRateContainerList));
        public static FreeFormTaxRateContainerList Instance = new FreeFormTaxRateContainerList();

        private FreeFormTaxRateContainerList()
        {
        }

        public List<TaxRateContainer> Data => this._data;

        public int ClientId
        {
            get => this._clientId;
            set => this._clientId = value;
        }

        public DateTime InitDate
        {
            get => _initDate;
            set => this._initDate = value;
        }

        /// <summary>
        /// A line is used only with at least three tab-separated columns and the third exactly 1;
        /// the first is the account text, the second must parse as int. Example: 4400, 19, 1 adds a
        /// container with rate 19 and account 4400.
        /// </summary>
        public void Fill(List<TaxRateContainer> validTaxRates, string taxRateFileFullPath = null)
        {
            if (!Instance.Data.Any())
            {
                if (!string.IsNullOrWhiteSpace(taxRateFileFullPath) && File.Exists(taxRateFileFullPath))
                {
                    // The caller's list is cleared only once the file is known to exist; for a
                    // blank or missing path it stays as it was and an error is logged.
                    validTaxRates.Clear();

                    _log.InfoFormat("Load {0}", taxRateFileFullPath);
                    using (var file = new StreamReader(taxRateFileFullPath))
                    {
                        string line;
                        while ((line = file.ReadLine()) != null)
                        {
                            // An exception on one line is logged and reading continues with the
                            // next line.
                            try
                            {
                                var parts = line.Split('\t');

                                if (parts.Length > 2)
                                {
                                    var isProductionKeyAccountWithValue1 = parts[2];
                                    if (isProductionKeyAccountWithValue1 == "1")
                                    {
                                        var accStr = parts[0];
                                        var taxRateStr = parts[1];
                                        if (int.TryParse(taxRateStr, out var taxRate))
                                        {

                                            if (!string.IsNullOrEmpty(accStr))
                                            {
                                                var taxRateContainer = new TaxRateContainer(taxRate, accStr);
                                                validTaxRates.Add(taxRateContainer);
                                                _log.InfoFormat("Loaded TaxRate: {0}", taxRateContainer);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }
                }
                else
                {
                    _log.ErrorFormat("{0} does not exist", taxRateFileFullPath);
                }
            }
            else
            {
                validTaxRates.Clear();
                validTaxRates.AddRange(Instance.Data);
            }
        }
    }
}
