/*
 * Runs ordered chains of document validations over a ValidationInputContainer, picking the chain
 * from the document category, the tables the document contains and profile custom settings. A
 * caller must call Initialize with a configuration first, and each public Validate method except
 * Validate checks that flag. Each method builds its list through private Create helpers, which
 * call Initialize on their validations with the stored configuration, then hands the list to
 * ExecuteValidations. That method runs the validations one after another and feeds each one the
 * container returned by the previous one, so the order in which helpers add validations is the
 * order in which values get derived and checked. A failure in one validation is logged and skipped
 * rather than ending the run.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Validations;
using valreza.Validation.Core.Validations.Accounting;
using valreza.Validation.Core.Validations.DeliveryNote;
using valreza.Validation.Core.Validations.Expertise.FinalAmounts;
using valreza.Validation.Core.Validations.InvoiceData;
using valreza.Validation.Core.Validations.LineItems;
using valreza.Validation.Core.Validations.RemittanceAdvice;
using valreza.Validation.Core.Validations.TotalAmounts;
using valreza.Validation.Core.Validations.TotalAmounts.AllNet.VatTotal;
using valreza.Validation.Core.Validations.TotalAmounts.TotalNet;
using valreza.Validation.Core.Validations.TotalAmounts.Vat;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Validation.Core
{
    /// <summary>
    /// Holds one configuration per instance; after one successful Initialize call the instance can
    /// run any number of validations, and a later Initialize call replaces the configuration.
    /// </summary>
    public class ValidationExecuter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ValidationExecuter));

        /// <summary>
        /// Set only by Initialize and passed to every validation's Initialize; the factual-check
        /// and database-validation choices read custom settings from its Profile.
        /// </summary>
        private ValidationConfigContainer _config;
        /// <summary>
        /// Guard flag checked at the top of every public Validate method except Validate, which
        /// forwards to the guarded ones.
        /// </summary>
        private bool _initialized;

        private const bool _debugMode = false;

        /// <summary>
        /// Clears the flag before the null check, so a call with null leaves the instance unusable
        /// even if an earlier call had succeeded; the previous _config stays in place, but no
        /// guarded method runs until a later call succeeds.
        /// </summary>
        public void Initialize(ValidationConfigContainer config)
        {
            Log.DebugFormat("Initialize");
            _initialized = false;

            if (config == null)
                throw new ArgumentNullException("config");

            _config = config;

            _initialized = true;
        }

        /// <summary>
        /// Shared runner for every public entry point. It turns discount and charge sums into
        /// magnitudes, optionally resets change tracking, runs the list in order, then marks
        /// amounts whose validity was never set as wrong and logs the elapsed time. The container
        /// returned is whatever the last successful validation returned.
        /// </summary>
        private ValidationInputContainer ExecuteValidations(ValidationInputContainer inputContainer, List<IValidation> validations, bool resetChangeStates, ValidationEnvironment environment = ValidationEnvironment.Any)
        {
            // Input must not be null here: Barcode, Doctype, ExternalClientNumber and SenderNumber
            // are dereferenced for this log line before anything else, which is why the public
            // callers check input for null before calling.
            var logInfo = "ExecuteValidations for " + inputContainer.Barcode + " " + inputContainer.Doctype.Value + " " + inputContainer.ExternalClientNumber.Value + " " + inputContainer.SenderNumber.Value + " started ...";
            Log.Info(logInfo);
            DebugCTTools.WriteLine4Debug(logInfo, true);

            // Stores the discount and additional-charge sums as magnitudes, so a document that
            // prints a discount as -12.50 is validated with 12.50. Any exception here is only
            // logged, and validation continues with whatever values are set.
            try
            {
                if (inputContainer.SumDiscount.Value != null)
                    inputContainer.SumDiscount.Value = Math.Abs((decimal)inputContainer.SumDiscount.Value);

                if (inputContainer.SumAdditionalCharge.Value != null)
                    inputContainer.SumAdditionalCharge.Value = Math.Abs((decimal)inputContainer.SumAdditionalCharge.Value);
            }
            catch (Exception exception)
            {
                Log.Error(exception);
            }

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // Every public entry point passes true, so change states left by any earlier run are
            // cleared before the chain starts.
            if (resetChangeStates)
            {
                Log.Info("ValidationExecuter: Resetting States");
                inputContainer.ResetChangeStates();
            }

            // Starts as the input container itself; each validation then receives the result of
            // the previous one.
            var outputContainer = inputContainer;
            for (int i = 0; i < validations.Count; ++i)
            {
                var validation = validations[i];
                // Set on every validation in the list, including the ones the filter below skips.
                validation.CurrentValidationEnvironment = environment;
                // Runs a validation only if its ValidationEnvironment flags contain every bit of
                // the requested environment. For example, a validation flagged only for
                // Recognition is skipped when environment is Completion. With the default Any,
                // only validations whose flags include all of Any's bits run.
                if ((validation.ValidationEnvironment & environment) != environment)
                    continue;

                Log.InfoFormat("ValidationExecutor: Executing Validation {0}", validation.Name);
                // Catches every exception so one failing validation cannot stop the chain.
                // outputContainer is not reassigned on failure, so the next validation continues
                // from the last good result.
                try
                {
                    outputContainer = validation.Execute(outputContainer);
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Validation Executer: Unexpected Error during execution of Validation {0}" + Environment.NewLine +
                        "Message: {1}" + Environment.NewLine + "StackTrace: {2}", validation.Name, ex.Message, ex.StackTrace);
                }
            }

            // Runs once after the whole chain, so any amount that no validation marked ends with a
            // defined state instead of staying unset.
            outputContainer.SetAmountValidityStatesToWrongIfNotSet();

            stopwatch.Stop();
            string perfMessage = "Validation in " + environment.ToString() + " " + GetType().Name;
            // The elapsed time goes to the logger with a different set of numeric arguments for
            // each environment. Any environment other than Completion and Recognition, including
            // the Any default, takes the last branch.
            if (environment == ValidationEnvironment.Completion)
            {
                stopwatch.WriteToLogger(Log, perfMessage, 1500, 1000, 500, 100);
            }
            else if (environment == ValidationEnvironment.Recognition)
            {
                stopwatch.WriteToLogger(Log, perfMessage, 3000, 2000, 1000, 100);
            }
            else
            {
                stopwatch.WriteToLogger(Log, perfMessage, 2000, 1000, 500, 100);
            }
            // Reads the identifiers from inputContainer rather than outputContainer, so the finish
            // message names the same document as the start message even if a validation returned a
            // different container.
            var debugMsg = "ExecuteValidations finished for " + inputContainer.Barcode + " " + inputContainer.Doctype.Value + " " + inputContainer.ExternalClientNumber.Value
                + " " + inputContainer.SenderNumber.Value + " finished in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed);
            Log.Info(debugMsg);
            DebugCTTools.WriteLine4Debug(debugMsg, true);
            return outputContainer;
        }

        /// <summary>
        /// Compiled only into DEBUG builds, because the Conditional attribute removes calls to it
        /// otherwise. Even then it prints only for an interactive process on a machine that
        /// DebugTools recognizes, and the amount and line-item sections appear only on one
        /// particular machine listed in DebugTools.CompanyPc.
        /// </summary>
        [Conditional("DEBUG")]
        private static void PrintCurrentValues(ValidationInputContainer inputContainer, ValidationEnvironment environment, string vicHeaderLog, string context)
        {
            if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
            {
                Console.WriteLine("--- " + context.ToUpper() + " START ---");
                Console.WriteLine("Source: {0} Environment: {1}", inputContainer.FieldSource, environment);
                Console.WriteLine(vicHeaderLog);

                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.FBL0156ATCPEN))
                {
                    Console.WriteLine($"Net1: {inputContainer.Net1.Value}");
                    Console.WriteLine($"Net2: {inputContainer.Net2.Value}");
                    Console.WriteLine($"Net3: {inputContainer.Net3.Value}");
                    Console.WriteLine($"NetTotal: {inputContainer.NetTotal.Value}");
                    Console.WriteLine($"Vat1: {inputContainer.Vat1.Value}");
                    Console.WriteLine($"Vat2: {inputContainer.Vat2.Value}");
                    Console.WriteLine($"VatTotal: {inputContainer.VatTotal.Value}");
                    Console.WriteLine($"GrossTotal: {inputContainer.GrossTotal.Value}");
                }
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.FBL0156ATCPEN))
                {
                    // Loop all line items
                    var itemTables = inputContainer.LineItemTables;
                    // Prints each line-item table with its row count, then each row by RowId, then
                    // only those cells whose text is not blank.
                    foreach (var itemTable in itemTables)
                    {
                        Console.WriteLine($"### Table: {itemTable.Name} Rows: {itemTable.Rows.Count} ###");

                        foreach (var row in itemTable.Rows)
                        {
                            Console.WriteLine($"------ Row: {row.RowId} ------");

                            // Loop all line item fields
                            foreach (var cellResult in row.GetCellResults())
                            {
                                // Print line item field if it has a value
                                if (!string.IsNullOrWhiteSpace(cellResult.Text))
                                {
                                    Console.WriteLine(" " + cellResult.InternalNameOfField + ": " + cellResult.Text);
                                }
                            }
                        }
                    }
                }

                Console.WriteLine("--- " + context.ToUpper() + " END ---");
            }
        }

        /// <summary>
        /// Entry point by category that always uses the Recognition environment. Buchhaltung,
        /// Zahlungsavis and Postverteiler are forwarded to their methods, which enforce Initialize
        /// and non-null input. Any other category is only logged as a warning, and the input comes
        /// back unchanged without running a single validation, even if Initialize was never called.
        /// </summary>
        public ValidationInputContainer Validate(ValidationInputContainer input, ValidationCategory category)
        {
            ValidationEnvironment environment = ValidationEnvironment.Recognition;
            switch (category)
            {
                case ValidationCategory.Buchhaltung:
                    return ValidateBuchhaltung(input, environment);

                case ValidationCategory.Zahlungsavis:
                    return ValidateZahlungsavis(input, environment);

                case ValidationCategory.Postverteiler:
                    return ValidatePostverteiler(input, environment);

                default:
                    Log.WarnFormat("Kategorie {0} wird von der Validierung nicht unterstützt.", category);
                    return input;
            }
        }

        /// <summary>
        /// Builds a shorter chain than ValidateBuchhaltung: amount validators, invoice-date
        /// validators, the optional factual ERP validators, and FormalCheckValidation last. No
        /// line-item, tax, accounting or avis validators are added, whatever tables the input
        /// contains.
        /// </summary>
        public ValidationInputContainer ValidatePostverteiler(ValidationInputContainer input, ValidationEnvironment validationEnvironment)
        {
            if (!_initialized)
                throw new InvalidOperationException("Call Initialize first");

            Log.InfoFormat("ValidatePostverteiler");

            if (input == null)
                throw new ArgumentNullException("input");

            var createdValidations = CreateAmountValidators(input, validationEnvironment);

            createdValidations.AddRange(CreateInvoiceDataValidators());

            List<IValidation> factuallyValidations = null;
            // Only an IsFinal of false skips the factual check. Otherwise the profile setting
            // Task_FactualCheck decides, read with true as its fallback argument.
            if (input.IsFinal != false)
            {
                bool factualCheckAllowed = _config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, true);
                if (factualCheckAllowed)
                {
                    factuallyValidations = CreateERPValidators(validationEnvironment);
                    createdValidations.AddRange(factuallyValidations);
                }
            }

            // Added last, so it sees the values left by all amount, date and ERP validations.
            IValidation detectNewPartiesValidation = new FormalCheckValidation();
            createdValidations.Add(detectNewPartiesValidation);

            InitializeValidations(createdValidations);

            var validatedInput = ExecuteValidations(input, createdValidations, true, validationEnvironment);

            // Time tracing happens only after the chain has run, only when at least one ERP
            // validator was actually created (each depends on its own profile setting), and only
            // when the profile enables multiple factual checks. The service is resolved from the
            // Ninject kernel on each such call and given the document id as a string.
            if (factuallyValidations?.Count > 0 && _config.Profile?.FactualCheckSettings != null && _config.Profile.FactualCheckSettings.MultipleFactualChecksEnabled)
            {
                var resetService = Kernel.Instance.Get<IResetDocumentsToRecognitionService>();
                resetService.SetFactualCheckTimeTracing(input.DocumentId.ToString());
            }

            return validatedInput;
        }

        /// <summary>
        /// Builds the fullest chain. Amount and invoice-date validators come first. Groups tied to
        /// a table follow only when the input contains that table, then the optional database
        /// lookups, weight checks, price calculation, optional ERP validators, and
        /// FormalCheckValidation last. ContainsTable is given exact table names, so an input whose
        /// table carries another name gets no group for it.
        /// </summary>
        public ValidationInputContainer ValidateBuchhaltung(ValidationInputContainer input, ValidationEnvironment validationEnvironment)
        {
            if (!_initialized)
                throw new InvalidOperationException("Call Initialize first");

            Log.Info("ValidateBuchhaltung");

            if (input == null)
                throw new ArgumentNullException("input");

            var createdValidations = CreateAmountValidators(input, validationEnvironment);

            createdValidations.AddRange(CreateInvoiceDataValidators());

            // FixTaxRateSign is added ahead of the line-item value, amount-relation and tax-rate
            // groups, so every one of those runs after it.
            if (input.ContainsTable("Invoice Line Items"))
            {
                createdValidations.Add(new FixTaxRateSign());
                createdValidations.AddRange(CreateLineItemValidators());
                createdValidations.AddRange(CreateLineItemsAmountRelationValidators());
                createdValidations.AddRange(CreateTaxValidators(validationEnvironment));
            }

            if (input.ContainsTable("AccountingTable"))
            {
                createdValidations.AddRange(CreateAccountingTableValidators());
            }

            // AmountForPaymentValidation is appended right after the avis position validators, so
            // it runs after all of them.
            if (input.ContainsTable("Avis Line Items"))
            {
                createdValidations.AddRange(CreateAvisTableValidators());
                createdValidations.Add(new AmountForPaymentValidation());
            }

            // Both database validations are opt-in. Their settings are read with DISABLED as the
            // fallback argument, and any other stored value adds the validation; the value itself
            // is not passed to it here.
            var senderDatabaseType = _config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.DISABLED);
            if (senderDatabaseType != ProfileCustomSettingConstants.DISABLED)
            {
                createdValidations.Add(new SenderDatabaseValidation());
            }

            var receiverVatIdDatabaseType = _config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.RECEIVER_DATABASE_VALIDATION_TYPE_VATID, ProfileCustomSettingConstants.DISABLED);
            if (receiverVatIdDatabaseType != ProfileCustomSettingConstants.DISABLED)
            {
                createdValidations.Add(new ReceiverVatIdDatabaseValidation());
            }

            // Weight validations are added only when the delivery note table exists, while
            // ValidateCalculatedPrice below is added for every document.
            if (input.ContainsTable("Delivery note Line Items"))
            {
                createdValidations.Add(new ValidateNetWeight());
                createdValidations.Add(new ValidateGrossWeight());
            }

            createdValidations.Add(new ValidateCalculatedPrice());

            List<IValidation> factuallyValidations = null;
            // Same rule as in ValidatePostverteiler: only an IsFinal of false or a disabled
            // Task_FactualCheck leaves out the ERP validators. When present, they come after all
            // groups tied to a table.
            if (input.IsFinal != false)
            {
                bool factualCheckAllowed = _config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, true);
                if (factualCheckAllowed)
                {
                    factuallyValidations = CreateERPValidators(validationEnvironment);
                    createdValidations.AddRange(factuallyValidations);
                }
            }

            IValidation detectNewPartiesValidation = new FormalCheckValidation();
            createdValidations.Add(detectNewPartiesValidation);

            InitializeValidations(createdValidations);

            var validatedInput = ExecuteValidations(input, createdValidations, true, validationEnvironment);

            if (factuallyValidations?.Count > 0 && _config.Profile?.FactualCheckSettings != null && _config.Profile.FactualCheckSettings.MultipleFactualChecksEnabled)
            {
                var resetService = Kernel.Instance.Get<IResetDocumentsToRecognitionService>();
                resetService.SetFactualCheckTimeTracing(input.DocumentId.ToString());
            }

            return validatedInput;
        }

        /// <summary>
        /// Runs only the amount validators. CreateAmountValidators gets its default environment
        /// Any, not the environment argument, so the bits of Any decide which recognition-only and
        /// completion-only validators are added. The filter in ExecuteValidations still uses the
        /// passed environment.
        /// </summary>
        public ValidationInputContainer ValidateAmounts(ValidationInputContainer input, ValidationEnvironment environment)
        {
            if (!_initialized)
                throw new InvalidOperationException("Call Initialize first");

            Log.InfoFormat("ValidateAmounts");

            if (input == null)
                throw new ArgumentNullException("input");

            var validations = CreateAmountValidators(input);

            ValidationInputContainer validatedInput = ExecuteValidations(input, validations, true, environment);

            return validatedInput;
        }

        /// <summary>
        /// Runs only the line-item group, in the default environment Any. Unlike
        /// ValidateBuchhaltung, it adds no FixTaxRateSign and does not check whether the input
        /// contains an invoice line-item table.
        /// </summary>
        public ValidationInputContainer ValidateLineItems(ValidationInputContainer input)
        {
            if (!_initialized)
                throw new InvalidOperationException("Call Initialize first");

            Log.InfoFormat("ValidateLineItems");

            if (input == null)
                throw new ArgumentNullException("input");

            var validations = CreateLineItemValidators();

            ValidationInputContainer validatedInput = ExecuteValidations(input, validations, true);

            return validatedInput;
        }

        /// <summary>
        /// Runs the five vehicle validators in the default environment Any; no other method of this
        /// class adds them.
        /// </summary>
        public ValidationInputContainer ValidateVehicleData(ValidationInputContainer input)
        {
            if (!_initialized)
                throw new InvalidOperationException("Call Initialize first");

            Log.InfoFormat("ValidateVehicleData");

            if (input == null)
                throw new ArgumentNullException("input");

            var validations = CreateVehicleValidators();

            ValidationInputContainer validatedInput = ExecuteValidations(input, validations, true);

            return validatedInput;
        }

        /// <summary>
        /// Remittance-advice chain: amount validators, then line-item value and totals validators,
        /// category sums, and the payment amount checks last. It times itself apart from
        /// ExecuteValidations and writes that duration through Debug.WriteLine, which emits only in
        /// DEBUG builds.
        /// </summary>
        public ValidationInputContainer ValidateZahlungsavis(ValidationInputContainer input, ValidationEnvironment validationEnvironment)
        {
            if (!_initialized)
                throw new InvalidOperationException("Call Initialize first");

            Log.InfoFormat("ValidateZahlungsavis");

            if (input == null)
                throw new ArgumentNullException("input");

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var createdValidations = new List<IValidation>();
            createdValidations.AddRange(CreateAmountValidators(input, validationEnvironment));

            // These line-item validations are added directly rather than through
            // CreateLineItemValidators, so booking-code, goodwill and article-number validations
            // are not part of this chain. LineItemValuesCalculateSinglePriceWithoutDiscount is
            // already in the amount group, so this second instance runs again after all amount
            // validations.
            createdValidations.Add(new LineItemValuesCalculateSinglePriceWithoutDiscount());
            createdValidations.Add(new LineItemValuesNoDiscount());
            createdValidations.Add(new LineItemValuesDiscountRateAndValue());
            createdValidations.Add(new LineItemValuesFixedDiscount());
            createdValidations.Add(new LineItemValuesUpTo4FixedDiscounts());
            createdValidations.Add(new LineItemValuesDiscountRate());
            createdValidations.Add(new LineItemValuesDiscountCalculated());

            createdValidations.Add(new LineItemTotalsNet());
            createdValidations.Add(new LineItemTotalsGross());

            // Added here whether or not the input has an invoice line-item table, whereas
            // CreateAmountValidators adds its own instance only when that table exists.
            createdValidations.Add(new CalcSumByLineItemCategory());

            // Payment amount validations come last, so they see the totals produced by everything
            // above them.
            createdValidations.AddRange(CreateRemittanceAdviceValidators(input, validationEnvironment));

            InitializeValidations(createdValidations);

            ValidationInputContainer validatedInput = ExecuteValidations(input, createdValidations, true, validationEnvironment);

            stopwatch.Stop();

            System.Diagnostics.Debug.WriteLine("ValidateZahlungsavis: " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed));

            return validatedInput;
        }

        /// <summary>
        /// Returns the three payment-amount validations, already initialized, in the order gross
        /// total, net total, then AmountForPaymentValidation.
        /// </summary>
        private IEnumerable<IValidation> CreateRemittanceAdviceValidators(ValidationInputContainer input, ValidationEnvironment validationEnvironment)
        {
            List<IValidation> createdValidations = new List<IValidation>();

            createdValidations.Add(new AmountForPaymentGrossTotalValidation());
            createdValidations.Add(new AmountForPaymentNetTotalValidation());
            createdValidations.Add(new AmountForPaymentValidation());

            InitializeValidations(createdValidations);

            return createdValidations;
        }

        /// <summary>
        /// Calls Initialize with the stored configuration on each validation in order. Only
        /// InvalidOperationException is caught and logged; the validation that threw stays in the
        /// list and is still executed later. Any other exception type propagates out of the calling
        /// Create helper and out of the public Validate method.
        /// </summary>
        private void InitializeValidations(IEnumerable<IValidation> validations)
        {
            foreach (var validation in validations)
            {
                Log.InfoFormat("ValidationExecuter: Initializing Validation {0}", validation.Name);
                try
                {
                    validation.Initialize(_config);
                }
                catch (InvalidOperationException ex)
                {
                    Log.ErrorFormat("ValidationExecuter: Error during Initialization of Validation {0}" + Environment.NewLine +
                        "Message: {1}" + Environment.NewLine + "StackTrace: {2}", validation.Name, ex.Message, ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Five invoice-date validations, which ValidateBuchhaltung and ValidatePostverteiler both
        /// place directly after the amount validators.
        /// </summary>
        private List<IValidation> CreateInvoiceDataValidators()
        {
            var validations = new List<IValidation>
            {
                new InvoiceInvoiceDate(),
                new InvoiceDateToOld(),
                new InvoicePerformanceDate(),
                new PerformanceDateToOld(),
                new InvoiceReceiptDate()
            };

            InitializeValidations(validations);

            return validations;
        }

        /// <summary>
        /// Tax-rate validations run first, from row totals and document totals through booking-code
        /// and category based ones. The find, gross-filling and default-key steps follow.
        /// LineItemSetDefaultTaxKey is last, so it runs after every other tax validation. Only
        /// ValidateBuchhaltung uses this group, and only for documents with invoice line items.
        /// </summary>
        private List<IValidation> CreateTaxValidators(ValidationEnvironment environment)
        {
            var createdValidations = new List<IValidation>
            {
                new LineItemTaxRatesByNetRowTotalAndGrossRowTotal(),
                new LineItemTaxRatesByNetRowTotalAndGrossRowTotal2(),
                new LineItemTaxRatesByNetTotalAndGrossTotal(),
                new LineItemTaxRates2(),
                new LineItemTaxRates1(),
                new LineItemTaxRateByBookingCode(),
                new LineItemTaxRateByCategory(),
                new LineItemFindUsedPart(),
                new LineItemFindZeroTax(),
                new LineItemFindTax2(),
                new LineItemFindTax1(),
                new LineItemSetGrossIfEmpty(),
                new LineItemSetGrossIfEmpty2(),
                new LineItemSetGrossIfEmpty3(),
                new LineItemSetDefaultTaxKey(),
            };

            InitializeValidations(createdValidations);

            return createdValidations;
        }

        /// <summary>
        /// Adds one validator for each enabled factual-check area. Each of the seven profile
        /// settings is read with true as its fallback argument, so a profile without these settings
        /// gets all seven, in the order articles, orders, order positions, deliveries, delivery
        /// positions, jobs, job positions. If every setting is false the list is empty, and the
        /// callers then skip time tracing because its Count is 0.
        /// </summary>
        private List<IValidation> CreateERPValidators(ValidationEnvironment environment)
        {
            var validations = new List<IValidation>();


            if (_config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckArticlesEnabled, true))
            {
                validations.Add(new ArticlePositionValidation());
            }

            if (_config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrdersEnabled, true))
            {
                validations.Add(new OrderNoValidation());
            }

            if (_config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrderpositionsEnabled, true))
            {
                validations.Add(new OrderPositionValidation());
            }

            if (_config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliveriesEnabled, true))
            {
                validations.Add(new DeliveryValidation());
            }

            if (_config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliverypositionsEnabled, true))
            {
                validations.Add(new DeliveryPositionValidation());
            }

            if (_config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobsEnabled, true))
            {
                validations.Add(new JobNoValidation());
            }

            if (_config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobpositionsEnabled, true))
            {
                validations.Add(new JobPositionValidation());
            }

            InitializeValidations(validations);

            return validations;
        }

        /// <summary>
        /// Fixed list in a fixed order: VehicleLicensePlateExists runs first, before
        /// VehicleDataByLicense and FirstLicenseDate.
        /// </summary>
        private List<IValidation> CreateVehicleValidators()
        {
            var validations = new List<IValidation>
            {
                new VehicleLicensePlateExists(),
                new VehicleMileage(),
                new VehicleVin(),
                new VehicleDataByLicense(),
                new FirstLicenseDate()
            };

            InitializeValidations(validations);

            return validations;
        }

        /// <summary>
        /// Builds the amount chain that every category uses. The list is long and ordered: tax-rate
        /// and line-item price derivations first, then net, tax and gross combinations, totals
        /// sums, VAT relations, shipment and packaging checks, gross checks, and the gap-filling
        /// calculations last. Each validation receives the previous one's output, so moving an
        /// entry changes which values are available to the ones after it.
        /// </summary>
        private List<IValidation> CreateAmountValidators(ValidationInputContainer input, ValidationEnvironment environment = ValidationEnvironment.Any)
        {
            var createdValidations = new List<IValidation>();

            createdValidations.Add(new TaxRateFinder());
            createdValidations.Add(new UsedPartTaxValidation());
            createdValidations.Add(new OldPartsTaxBaseAmountValidation());
            createdValidations.Add(new OldPartsTaxBaseAmountTenthValidation());
            createdValidations.Add(new LineItemValuesCalculateQuantityByUnitAndTotalPrice());
            createdValidations.Add(new LineItemValuesCalculateTotalPriceByUnitPrice());
            createdValidations.Add(new LineItemValuesCalculateSinglePriceWithoutDiscount());
            createdValidations.Add(new LineItemValuesCalculateUnitPriceByQuantityAndTotalPrice());
            createdValidations.Add(new Net1Net2Switch());
            createdValidations.Add(new Net1ToNet2Switch());
            createdValidations.Add(new OnlyNetTotalAndGross());
            createdValidations.Add(new OnlyNet1AndGross());
            createdValidations.Add(new OnlyNet2AndGross());
            createdValidations.Add(new OnlyNetTotalAndNet0());
            createdValidations.Add(new TotalNetTax19());
            createdValidations.Add(new TotalNetTax19Expenditures());
            createdValidations.Add(new TotalNetTax19ExpNotIncl());
            createdValidations.Add(new TotalNetTax7());
            createdValidations.Add(new TotalNetTax7Expenditures());
            createdValidations.Add(new TotalNetTax7ExpNotIncl());
            createdValidations.Add(new TotalNetTax7Tax19());
            createdValidations.Add(new TotalNetTax7Tax19Expenditures());
            createdValidations.Add(new TotalNetTax19TaxUsedParts());
            createdValidations.Add(new TotalNetTax19TaxUsedPartsExpenditures());
            createdValidations.Add(new TotalNetTax19TaxUsedPartsExpNotIncl());
            createdValidations.Add(new TotalNetTax7TaxUsedParts());
            createdValidations.Add(new TotalNetTax7TaxUsedPartsExpenditures());
            createdValidations.Add(new TotalNetTax7TaxUsedPartsExpNotIncl());
            createdValidations.Add(new TotalNetTaxAll());
            createdValidations.Add(new TotalNetTaxAllExpenditures());
            createdValidations.Add(new NoTotalNetTax19ExpendituresOnly());
            createdValidations.Add(new NoTotalNetTax19());
            createdValidations.Add(new NoTotalNetTax19Expenditures());
            createdValidations.Add(new NoTotalNetTax19TaxUsedParts());
            createdValidations.Add(new NoTotalNetTax19TaxUsedPartsExpenditures());
            createdValidations.Add(new NoTotalNetTax7());
            createdValidations.Add(new NoTotalNetTax7Expenditures());
            createdValidations.Add(new NoTotalNetTax7TaxUsedParts());
            createdValidations.Add(new NoTotalNetTax7TaxUsedPartsExpenditures());
            createdValidations.Add(new NoTotalNetTax19Tax7());
            createdValidations.Add(new AllNetTax7Tax19());
            createdValidations.Add(new AllNetTax19ExpendituresOnly());
            createdValidations.Add(new AllNetTax19());
            createdValidations.Add(new AllNetTax19Expenditures());
            createdValidations.Add(new NoDecimalPlaceDiffValue());
            createdValidations.Add(new AllNetTax19NoDecimalPlaceDiffValue());
            createdValidations.Add(new NetTax1NoDecimalPlaceDiffValue());
            createdValidations.Add(new NetTax2NoDecimalPlaceDiffValue());
            createdValidations.Add(new NetTotalVat1And2NoDecimalPlaceDiffValue());
            createdValidations.Add(new NetTax1And2NoDecimalPlaceDiffValue());
            createdValidations.Add(new AllNetTax19TaxUsedParts());
            createdValidations.Add(new AllNetTax19TaxUsedPartsExpenditures());
            createdValidations.Add(new AllNetTax7());
            createdValidations.Add(new AllNetTax7Expenditures());
            createdValidations.Add(new AllNetTax7TaxUsedParts());
            createdValidations.Add(new AllNetTax7TaxUsedPartsExpenditures());
            createdValidations.Add(new Net0Net1VatTotalGross());
            createdValidations.Add(new TotalsSums());
            createdValidations.Add(new TotalsSumsDiscount());
            createdValidations.Add(new TotalsSumsExpenditures());
            createdValidations.Add(new TotalsSumsGoodwill());
            createdValidations.Add(new TotalsSumsDiscountExpenditures());
            createdValidations.Add(new TotalsSumsDiscountGoodwill());
            createdValidations.Add(new TotalsSumsExpendituresGoodwill());
            createdValidations.Add(new TotalsSumsAll());
            createdValidations.Add(new SumUpVatValues());
            createdValidations.Add(new TotalNetNet19Net7Net0());
            createdValidations.Add(new Vat2AndNet2());
            createdValidations.Add(new Vat1AndNet1());
            createdValidations.Add(new Vat1AndNetTotal());
            createdValidations.Add(new Vat2AndNetTotal());
            createdValidations.Add(new Vat1AndGross());
            createdValidations.Add(new Vat2AndGross());
            createdValidations.Add(new VatTotalAndGrossTotal());
            createdValidations.Add(new VatTotal());
            createdValidations.Add(new VatTotalAndNet1());
            createdValidations.Add(new VatTotalAndNet2());
            createdValidations.Add(new VatTotalAndNetTotal());
            createdValidations.Add(new VatTotalAndNets());
            createdValidations.Add(new TotalNet7Net19Tax7Tax19());
            createdValidations.Add(new TotalNet7Net19Net0Tax7Tax19());
            createdValidations.Add(new AllNetTax7Tax19Tax0());
            createdValidations.Add(new AllNetTax19ExpTotalVat());
            createdValidations.Add(new AllNetTax19TotalVat());
            createdValidations.Add(new Net1Vat1Check());
            createdValidations.Add(new Net2Vat2Check());

            // Added only when an invoice line-item table exists.
            if (input.ContainsTable("Invoice Line Items"))
            {
                createdValidations.Add(new CalcSumByLineItemCategory());
            }

            createdValidations.Add(new ShipmentAndPackagingValidation());
            createdValidations.Add(new ShipmentAndPackagingSplittedValidation());
            createdValidations.Add(new ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation());
            createdValidations.Add(new ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation2());
            createdValidations.Add(new ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation3());
            createdValidations.Add(new NetTotalAndAmountOfGoodsValidation());
            // A second TotalNetTax7Tax19 instance, so that check runs again after the shipment and
            // packaging validations.
            createdValidations.Add(new TotalNetTax7Tax19());

            createdValidations.Add(new ValidateGrossTotalNetTotalVatTotal());
            createdValidations.Add(new ValidateGrossTotalByNetsAndVats());
            createdValidations.Add(new Net0Brut());

            // LastAmountCheck is not the final entry: the household amount check, the validators
            // for a particular environment, and the gross and missing-value calculations still
            // follow it.
            createdValidations.Add(new LastAmountCheck());

            createdValidations.Add(new CheckUst35HouseholdAmount());

            // The environment is tested as a flag set. With the Recognition bit,
            // Net0Brut4Recognition and NetTotalNet0Brut4Recognition are added; with the Completion
            // bit, NetTotalNet0Brut and NetTotalEqualsGrossAndVatRelationAndNetSums are added. A
            // value carrying both bits gets all four, and the filter in ExecuteValidations can
            // still skip any of them.
            bool isRecognition = ((environment & ValidationEnvironment.Recognition) == ValidationEnvironment.Recognition);
            if (isRecognition)
            {
                createdValidations.Add(new Net0Brut4Recognition());
                createdValidations.Add(new NetTotalNet0Brut4Recognition());
            }

            bool isCompletion = ((environment & ValidationEnvironment.Completion) == ValidationEnvironment.Completion);
            if (isCompletion)
            {
                createdValidations.Add(new NetTotalNet0Brut());
                createdValidations.Add(new NetTotalEqualsGrossAndVatRelationAndNetSums());
            }

            createdValidations.Add(new CalculateGrossBySafeVat1AndVat2());
            createdValidations.Add(new CalculateGross());

            // Requires both the Recognition bit and an invoice line-item table.
            if (isRecognition && input.ContainsTable("Invoice Line Items"))
            {
                createdValidations.Add(new CalcSumByLineItemNetEqualsGross());
            }

            // These two are appended last, so they see the results of every earlier amount
            // validation.
            createdValidations.Add(new CalculateMissingValuesBySafeValues());
            createdValidations.Add(new CalculateOldPartsTaxBaseAmount());

            InitializeValidations(createdValidations);

            return createdValidations;
        }

        /// <summary>
        /// A single validation for the accounting table, which ValidateBuchhaltung adds only when
        /// AccountingTable exists.
        /// </summary>
        private List<IValidation> CreateAccountingTableValidators()
        {
            var createdValidations = new List<IValidation>
            {
                new PostingNetAndPostingGrossByTaxRate()
            };

            InitializeValidations(createdValidations);

            return createdValidations;
        }

        /// <summary>
        /// Avis position validations, which ValidateBuchhaltung follows with
        /// AmountForPaymentValidation when the avis table exists.
        /// </summary>
        private List<IValidation> CreateAvisTableValidators()
        {
            var createdValidations = new List<IValidation>
            {
                new ValidateAvisPositions(),
                new ValidateAvisBeforeCashDiscountPositions(),
                new ValidateAvisCashDiscountPositions(),
                new ValidateAvisAfterCashDiscountPositions(),
            };

            InitializeValidations(createdValidations);

            return createdValidations;
        }

        /// <summary>
        /// Line-item value chain used by ValidateBuchhaltung and ValidateLineItems. Goodwill
        /// detection and the additional-charge and discount totals come before the per-row discount
        /// calculations, booking codes and article numbers come after them, and LineItemTotalsNet
        /// closes the list. CalcSumByLineItemCategory and ShipmentAndPackagingSplittedValidation
        /// are also in the amount chain, so in ValidateBuchhaltung they run a second time here.
        /// </summary>
        private List<IValidation> CreateLineItemValidators()
        {
            var validations = new List<IValidation>
            {
                new LineItemMaxQuantity(),
                new LineItemFindGoodwill(),
                new LineItemGoodwill(),
                new ValidateAdditionalChargeAndDiscountTotals(),
                new LineItemValuesNoDiscount(),
                new LineItemValuesDiscountRateAndValue(),
                new LineItemValuesFixedDiscount(),
                new LineItemValuesCalcUnitNetAfterDiscounts(),
                new LineItemValuesCalculateTotalPriceByUnitPrice(),
                new LineItemValuesCalcNetAfterDiscounts(),
                new LineItemValuesCalculateTotalPriceNetBeforeDiscount(),
                new LineItemValuesCalculateTotalPriceNetAfterDiscount(),
                new LineItemValuesUpTo4FixedDiscounts(),
                new LineItemValuesDiscountRate(),
                new LineItemValuesDiscountCalculated(),
                new LineItemBookingCode(),
                new LineItemBookingCodeByCategory(),
                new CalcSumByLineItemCategory(),
                new ShipmentAndPackagingSplittedValidation(),
                new LineItemArticleNumberPart(),
                new LineItemArticleNumberWork(),
                new LineItemTotalsNet()
            };

            InitializeValidations(validations);

            return validations;
        }

        /// <summary>
        /// Row totals and tax lookups that ValidateBuchhaltung places between the line-item group
        /// and the tax group. FillCalculatedGross runs after both total validations and both tax
        /// lookups.
        /// </summary>
        private List<IValidation> CreateLineItemsAmountRelationValidators()
        {
            var createdValidations = new List<IValidation>();

            createdValidations.Add(new LineItemTotalsNet());
            createdValidations.Add(new LineItemTotalsGross());

            createdValidations.Add(new LineItemFindTax1());
            createdValidations.Add(new LineItemFindTax2());

            createdValidations.Add(new FillCalculatedGross());

            InitializeValidations(createdValidations);

            return createdValidations;
        }
    }
}
