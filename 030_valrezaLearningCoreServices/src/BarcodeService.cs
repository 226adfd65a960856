using System.Threading;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Barcode;
using valreza.AF.Core.Services;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using valreza.AF.Data.UnitOfWork;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// \ingroup Services
    /// Service for handle BarcodeConfigs
    /// </summary>
    public class BarcodeService : valreza.Learning.Core.ServiceBase.ServiceBase, IBarcodeService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(BarcodeService));

        /// <summary>
        /// Creates globally a barcode.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public string CreateBarcode(IGetFieldText data = null)
        {
            // "Global" is used for both the client and the scope, and barcode id 0 means the
            // config is resolved by client and scope.
            return CreateBarcode("Global", "Global", 0, data);
        }

        /// <summary>
        /// Creates a barcode by the passed parameter externalClientNumber and scope.
        /// </summary>
        /// <param name="externalClientNumber">The external client number.</param>
        /// <param name="scope">The scope (Global, Email, Mobile, ...).</param>
        /// <param name="data">Interface to get data from barcodeConfig</param>
        /// <returns></returns>
        public string CreateBarcode(string externalClientNumber, string scope, IGetFieldText data = null)
        {
            return CreateBarcode(externalClientNumber, scope, 0, data);
        }
        /// <summary>
        /// Creates a barcode by the passed parameter externalClientNumber and scope.
        /// </summary>
        /// <param name="externalClientNumber">The external client number.</param>
        /// <param name="scope">The scope (Global, Email, Mobile, ...).</param>
        /// <param name="barcodeId">The barcodeId</param>
        /// <param name="data">Interface to get data from barcodeConfig</param>
        /// <returns></returns>
        public string CreateBarcode(string externalClientNumber, string scope, int barcodeId, IGetFieldText data = null)
        {

            // A blank scope falls back to "Global" so that the config lookup always has a scope.
            if (string.IsNullOrWhiteSpace(scope))
            {
                scope = "Global";
            }

            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var barcodeRepository = RepositoryFactory.Get<IBarcodeRepository>(uow);
                BarcodeConfig config = GetBarcodeConfig(externalClientNumber, scope, barcodeRepository, barcodeId: barcodeId);
                if (config == null)
                    throw new OperationCanceledException("Es wurde keine BarcodeConfiguration gefunden!");
                if (!config.IsActive) throw new OperationCanceledException("BarcodeConfiguration ist nicht aktiv!");


                // On machines whose name contains this text, the year postfix of the loaded config
                // is overridden to "-".
                if (EnvironmentTools.MachineName.Contains("testserver.example"))
                {
                    config.BarcodeYearPostfix = "-";
                }

                BigInteger currentCounterValue = 0;

                //get counter
                if (config.IsCounterActive)
                {
                    // Reading the last number, incrementing it and writing it back all happen in
                    // one unit of work. Committing at the end is what makes the new number stick.
                    var localCounterValue = barcodeRepository.GetLastBarcodeNumber(config.Id);
                    if (config.ResetCounterOnYearChange)
                    {
                        // The reset applies only when the stored date's year is earlier than the
                        // current year, so the first barcode of a new year gets 1.
                        if (config.DateOfCurrentValue.Year < DateTime.Now.Year)
                        {
                            localCounterValue = 0;
                        }
                    }
                    currentCounterValue = localCounterValue + 1;
                    // ValueTo must parse as an int. A non-numeric value throws FormatException,
                    // and the upper limit can never exceed int.MaxValue even though the counter is
                    // a BigInteger.
                    if (currentCounterValue > int.Parse(config.ValueTo))
                    {
                        var format = string.Format("Keine gültigen Zahlen mehr für Barcode {0} vorhanden", config.Id);
                        throw new OperationCanceledException(format);
                    }
                }

                var barcode = new BarcodeFactory().CreateBarcode(config, currentCounterValue, data);
                // The number is written back even when the counter is inactive. In that case 0 is
                // stored.
                barcodeRepository.SetLastBarcodeNumber(config.Id, currentCounterValue.ToString());

                uow.Commit();

                if (!config.IsCounterActive)
                {
                    // Without a counter, two barcodes made in the same second could be identical.
                    // The one-second pause runs after the commit and before the return.
                    Thread.Sleep(1000);
                }
                return barcode;
            }
        }

        /// <summary>
        /// Returns the list of all BarcodeConfigs with email group name
        /// </summary>
        /// <returns></returns>
        public List<BarcodeConfig> GetBarcodeConfigsWithEmailGroup()
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var barcodeRepository = RepositoryFactory.Get<IBarcodeRepository>(uow);
                List<BarcodeConfig> barcodeConfigs =
                    barcodeRepository.GetAll().Where(
                        c => !string.IsNullOrWhiteSpace(c.Name) && (c.Scope == "Email" || c.Scope == "Global")).ToList();
                uow.Commit();
                return barcodeConfigs;
            }
        }

        public BarcodeConfig GetBarcodeConfig(string externalClientNumber, string scope,
                                              IBarcodeRepository barcodeRepository)
        {
            // Delegates with barcodeId 0, so only the client/scope lookup and its fallbacks are
            // used.
            return GetBarcodeConfig(externalClientNumber, scope, barcodeRepository, barcodeId: 0);
        }

        /// <summary>
        /// Returns the correct Barcodeconfiguration based on the parameter
        /// externalClientNumber and Scope, or if not found, based on Global parameter
        /// </summary>
        /// <param name="externalClientNumber">The external client number.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="barcodeRepository">The barcode repository.</param>
        /// <returns></returns>
        public BarcodeConfig GetBarcodeConfig(string externalClientNumber,
                                              string scope,
                                              IBarcodeRepository barcodeRepository,
                                              int barcodeId)
        {
            //check given ClientNumber
            
            if (string.IsNullOrWhiteSpace(externalClientNumber)) externalClientNumber = "Global";
            BarcodeConfig barcodeConfig = null;

            if (barcodeId > 0) {
                // An explicit id wins over client and scope, and an unknown id throws instead of
                // falling back. A config found this way is returned as is, even when inactive.
                barcodeConfig = barcodeRepository.GetAll().FirstOrDefault(c => c.Id == barcodeId);
                if (barcodeConfig == null) {
                    throw new EntityNotFoundException($"Barcode with {barcodeId} not found!");
                }
                return barcodeConfig;
            }


            if (barcodeConfig == null) { 
                barcodeConfig = barcodeRepository.GetByExternalClientNumberAndScope(externalClientNumber, scope);
            }

            // Fallback order: (client, scope), then (client, Global), then ("", scope), then ("",
            // Global). A step is taken only while no active config has been found.
            if (barcodeConfig == null || !barcodeConfig.IsActive)
            {
                //check the scope Global with actual ClientNumber
                barcodeConfig = barcodeRepository.GetByExternalClientNumberAndScope(externalClientNumber,
                                                                                    "Global"
                                                                                    );
                //If given ClientNumber is null, we should use the given Scope
                if ((barcodeConfig == null || !barcodeConfig.IsActive) && externalClientNumber != string.Empty)
                {
                    barcodeConfig = barcodeRepository.GetByExternalClientNumberAndScope(string.Empty, scope);

                    //at least the barcode Global with Global externalClientnumber
                    if ((barcodeConfig == null || !barcodeConfig.IsActive)&& scope!="Global")
                    {
                        barcodeConfig = barcodeRepository.GetByExternalClientNumberAndScope(string.Empty,
                                                                                            "Global");
                        if (barcodeConfig == null || !barcodeConfig.IsActive)
                        {
                            _log.ErrorFormatOrConsole("No active Barcode Config found!");
                            // Only the last fallback clears an inactive result to null. Callers
                            // such as CreateBarcode also check IsActive themselves.
                            barcodeConfig = null;
                        }
                    }
                }
            }
            return barcodeConfig;
        }

        /// <summary>
        /// Determines whether [is barcode match] [the specified barcode] by [the specified external client
        /// number and scope].
        /// </summary>
        /// <param name="barcode">The barcode.</param>
        /// <param name="externalClientNumber">The external client number.</param>
        /// <param name="scope">The scope.</param>
        /// <returns></returns>
        public bool IsBarcodeMatch(string barcode, string externalClientNumber, string scope)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var barcodeRepository = RepositoryFactory.Get<IBarcodeRepository>(uow);

                BarcodeConfig config = barcodeRepository.GetByExternalClientNumberAndScope(externalClientNumber, scope);
                if (config == null)
                {
                    throw new OperationCanceledException("Es wurde keine BarcodeConfiguration gefunden!");
                }


                // A sample barcode built with counter 1 gives the expected length. The year and
                // field texts come from the current clock and null data.
                var barcodeExample = new BarcodeFactory().CreateBarcode(config, 1);
                if (barcodeExample.Length != barcode.Length)
                    return false;
                // Prefix and postfix are compared as raw config text, without field-text
                // substitution.
                if (!barcode.StartsWith(config.BarcodePrefix))
                    return false;
                if (!barcode.EndsWith(config.BarcodePostfix))
                    return false;
                // An early return false skips Commit. Nothing is written on this path.
                uow.Commit();
            }

            return true;
        }

        /// <summary>
        /// retrieves the barcode from the first documentfile, which was selected in th file open dialog
        /// </summary>
        /// <param name="documentContainer"></param>
        /// <returns></returns>
        public string LoadBarcodeFromFileNameAndSetToContainer(DocumentContainer documentContainer)
        {
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");

            // The barcode is the first document file's name without extension, e.g. "A1234.pdf"
            // gives "A1234".
            var barcode = Path.GetFileNameWithoutExtension(documentContainer.GetFirstDocumentFile().FileName);

            var documentField = new DocumentField();
            documentField.FieldName = "Barcode";
            documentField.InternalNameOfField = "Barcode";
            documentField.InternalValue = barcode;
            documentField.Text = barcode;
            // The barcode is stored both as a document field and on the container, so readers of
            // either see the same value.
            documentContainer.AddOrReplaceDocumentField(documentField);
            documentContainer.Barcode = barcode;
            return barcode;
        }

        /// <summary>
        /// gets the barcode config
        /// </summary>
        /// <param name="barcodeConfigId"></param>
        /// <returns></returns>
        /// <type version="4.6.0.0" date="12.03.2018">Created</type>
        public BarcodeConfig GetById(int barcodeConfigId)
        {
            // Ids of zero or below are rejected, with ArgumentNullException even though the value
            // is not null.
            if (barcodeConfigId <= 0) throw new ArgumentNullException("barcodeConfigId");
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var barcodeRepository = RepositoryFactory.Get<IBarcodeRepository>(uow);
                var config = barcodeRepository.GetById(barcodeConfigId);
                uow.Commit();
                return config;
            }
        }
        /// <summary>
        /// Inserts the barcode config
        /// </summary>
        /// <param name="barcodeConfig"></param>
        /// <returns></returns>
        /// <type version="4.6.0.0" date="12.03.2018">Created</type>
        public bool Create(BarcodeConfig barcodeConfig)
        {
            if (barcodeConfig == null) throw new ArgumentNullException("barcodeConfig");

            //make sure that the barcode config gets a new row in the database
            barcodeConfig.Id = -1;

            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var barcodeRepository = RepositoryFactory.Get<IBarcodeRepository>(uow);
                var success = barcodeRepository.Insert(barcodeConfig);
                uow.Commit();
                return success;
            }
        }
        /// <summary>
        /// Updates the barcode config
        /// </summary>
        /// <param name="barcodeConfig"></param>
        /// <returns></returns>
        /// <type version="4.6.0.0" date="12.03.2018">Created</type>
        public bool Update(BarcodeConfig barcodeConfig)
        {
            if (barcodeConfig == null) throw new ArgumentNullException("barcodeConfig");

            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var barcodeRepository = RepositoryFactory.Get<IBarcodeRepository>(uow);
                var success = barcodeRepository.Update(barcodeConfig);
                uow.Commit();
                return success;
            }
        }

        /// <summary>
        /// deletes the barcode config
        /// </summary>
        /// <param name="barcodeConfigId"></param>
        /// <returns></returns>
        /// <type version="4.6.0.0" date="12.03.2018">Created</type>
        public bool Delete(int barcodeConfigId)
        {
            // Ids of zero or below are rejected before a unit of work is opened.
            if (barcodeConfigId <= 0) throw new ArgumentNullException("barcodeConfigId");

            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var barcodeRepository = RepositoryFactory.Get<IBarcodeRepository>(uow);
                var success = barcodeRepository.Delete(barcodeConfigId);
                uow.Commit();
                return success;
            }
        }
        /// <summary>
        /// Gets all barcode configs
        /// </summary>
        /// <returns></returns>
        /// <type version="4.6.0.0" date="12.03.2018">Created</type>
        public List<BarcodeConfig> GetAll()
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var barcodeRepository = RepositoryFactory.Get<IBarcodeRepository>(uow);
                var config = barcodeRepository.GetAll();
                uow.Commit();
                return config;
            }
        }
    }
}
