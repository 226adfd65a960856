/*
 * Base of each validation: it holds the name, config, mandatory flag and relevant fields, and runs
 * a validation through Execute. Initialize must be called with a config first. Execute checks
 * that, runs PreValidationCheck, then the abort check and the subclass's Validate. On an abort or
 * a failed Validate of a mandatory validation, it marks the relevant fields failed. Exceptions
 * inside Execute are logged and swallowed, and the same container object is returned, changed in
 * place. Protected helpers cover default tax keys, display names, nullable absolute values, log
 * service entries and gross/net equality.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Validation;
using valreza.Validation.IRepositories;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace valreza.Validation.Core
{
    public abstract class ValidationBase : IValidation
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationBase));

        /// <summary>
        /// Null until Name is read or set. The getter then falls back to the runtime type name.
        /// </summary>
        private string _name = null;

        /// <summary>
        /// Returns true on success. False, like a met abort criterion, makes Execute call
        /// SetMandatoryFieldsFailed, but only when IsMandatory is set.
        /// </summary>
        protected abstract bool Validate(ValidationInputContainer container);

        public IValidationRepository ValidationRepository
        {
            get
            {
                // The config's repository (set by a plug-in's factory), else resolved from the container on every access.
                return Config?.ValidationRepository as IValidationRepository ?? Kernel.Instance.Get<IValidationRepository>();
            }
        }

        public virtual ValidationEnvironment ValidationEnvironment { get { return ValidationEnvironment.Any; } }

        public ValidationEnvironment CurrentValidationEnvironment { get; set; }

        protected ILog Log { get { return _log; } }

        public string Name
        {
            get
            {
                // Cached on first read. Setting the name to null makes the next read fall back to
                // the type name again.
                if (_name == null)
                    _name = this.GetType().Name;
                return _name;
            }

            protected set
            {
                _name = value;
            }
        }

        protected ValidationConfigContainer Config { get; set; }

        public bool Initialized { get; protected set; }

        /// <summary>
        /// May stay null, in which case SetMandatoryFieldsFailed does nothing.
        /// </summary>
        protected List<IInputFieldBaseInformation> RelevantFields { get; set; }

        protected virtual void CheckInitialization()
        {
            if (!Initialized)
            {
                throw new InvalidOperationException("Call Initialize first");
            }
        }

        protected virtual bool PreValidationCheck(ValidationInputContainer container)
        {
            return true; // Default: Always execute
        }

        public virtual void Initialize(ValidationConfigContainer configContainer)
        {
            if (configContainer == null)
            {
                throw new ArgumentNullException("configContainer");
            }

            Config = configContainer;
            Initialized = true;
        }

        /// <summary>
        /// Example: GrossTotal -0.50 triggers the abort, while 0 or 1.00 do not. A learned
        /// recognition source on either total cancels the abort.
        /// </summary>
        public virtual bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            if ((container.NetTotal.Value.HasValue && container.NetTotal.Value.Value != decimal.Zero && Math.Abs(container.NetTotal.Value.Value) < decimal.One) ||
                (container.GrossTotal.Value.HasValue && container.GrossTotal.Value.Value != decimal.Zero && Math.Abs(container.GrossTotal.Value.Value) < decimal.One))
            {
                if (container.NetTotal.RecognitionSource.IsLearning() || container.GrossTotal.RecognitionSource.IsLearning())
                {
                    return false;
                }

                if (_log.IsWarnEnabled)
                {
                    _log.WarnFormat("Net or Gross Amount is less than 1");
                }

                return true;
            }

            return false;
        }

        public ValidationInputContainer Execute(ValidationInputContainer inputContainer)
        {
            _log.InfoFormat("Validation {0}: Starting Validation", Name);
            // This check sits before the try, so a null container throws to the caller, unlike the
            // errors handled below.
            if (inputContainer == null)
            {
                _log.ErrorFormat("Validation {0}: InputContainer is null", Name);
                throw new ArgumentNullException("inputContainer");
            }
            try
            {
                // Inside the try, so a validation that was never initialized is only logged, and
                // the container comes back unchanged.
                CheckInitialization();

                if (PreValidationCheck(inputContainer))
                {
                    _log.DebugFormat("Validation {0}: PreCheck successful, executing", Name);
                    Stopwatch watch = new Stopwatch();
                    watch.Start();

                    bool abortCriteriaMet = ValidationAbortCriteriaMet(inputContainer);
                    // When the abort is met, the || below short-circuits and Validate is skipped
                    // entirely. Without an abort, Validate runs even for non-mandatory
                    // validations, which matters for those that write values as a side effect.
                    if (abortCriteriaMet)
                    {
                        _log.WarnFormat("Validation {0}: Abortion Criteria met", Name);
                    }

                    // Automatically set Validationstatus to mandatory failed if mandatory and failed without
                    // explicitly setting it
                    if ((abortCriteriaMet || !Validate(inputContainer)) && IsMandatory)
                    {
                        _log.DebugFormat("Validation {0}: Validation unsuccessful", Name);
                        SetMandatoryFieldsFailed(inputContainer);
                    }

                    watch.Stop();
                    _log.DebugFormat("{0}ms for {1}", watch.ElapsedMilliseconds, Name);
                    // Runs longer than one second are additionally logged as a warning.
                    if (watch.ElapsedMilliseconds > 1000)
                    {
                        _log.WarnFormat("Validation for '{0}' takes {1}ms", Name, watch.ElapsedMilliseconds);
                    }
                    _log.DebugFormat("Validation {0}: executed", Name);
                }
                else
                {
                    _log.DebugFormat("Validation {0}: PreCheck unsuccessful, not executed", Name);
                }
            }
            catch (Exception e)
            {
                // Swallowed, so any changes Validate made before throwing stay in the returned
                // container.
                _log.ErrorFormat("Validation {0}: Error during execution{1}Message: {2}{1}StackTrace: {3}", Name, Environment.NewLine, e.Message, e.StackTrace);
            }


            _log.InfoFormat("Validation {0}: Execution complete", Name);
            return inputContainer;
        }

        public override string ToString()
        {
            return Name ?? base.ToString();
        }

        /// <summary>
        /// Every relevant field is flagged, then the list is cleared, so a later run of the same
        /// instance flags nothing unless RelevantFields is filled again.
        /// </summary>
        protected virtual void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            if (RelevantFields != null)
            {
                foreach (var inputField in RelevantFields)
                {
                    inputField.MandatoryValidationFailed = true;
                }
                RelevantFields.Clear();
            }
        }
        public bool IsMandatory { get; set; }

        public void SetDefaultTaxRateKey(ValidationInputRow row, ValidationInputField<IValueRow> taxRateKeyField, IValueRow defaultTaxRateKey)
        {
            // Example: a field holding a different key that was not typed by the user keeps its
            // key. An empty field, or one already equal to the default, gets the default written
            // to row.TaxRateKey and marked safe by calculation.
            if (defaultTaxRateKey != null && taxRateKeyField != null)
            {   // Standard-Mehrwertsteuer-Satz wird nur zugewiesen, wenn nicht bereits ein Satz geleint ist
                // und nicht schon ein Wert hinterlegt ist.
                if (!taxRateKeyField.IsUserInput && (taxRateKeyField.Value == null || taxRateKeyField.Value.Equals(defaultTaxRateKey)))
                {
                    row.TaxRateKey.Value = defaultTaxRateKey;
                    row.TaxRateKey.Validity = ValidityContainer.SafeByCalculation;
                }
            }
        }

        protected void UpdateDisplayName(ISimpleValidationInputField validationInputField, IInternalNameFieldDisplayNameHelper internalNameFieldDisplayNameHelper)
        {
            // The display name is looked up by the field's internal name through the given helper.
            string displayName = internalNameFieldDisplayNameHelper.GetDisplayNameForInternalNameOfField(validationInputField.Name);

            // Update display name of validationInputField
            validationInputField.DisplayName = displayName;
        }

        protected decimal? Abs(decimal? value)
        {
            // Null stays null; for example, -2.5 becomes 2.5.
            return value == null ? (decimal?)null : Math.Abs((decimal)value);
        }

        protected void WriteLog(ValidationInputContainer container, string message, string logEntryType = "Info")
        {
            if (container == null) throw new ArgumentNullException(nameof(container));
            // A whitespace-only message is rejected as well, with ArgumentNullException.
            if (string.IsNullOrWhiteSpace(message)) throw new ArgumentNullException(nameof(message));

            // The log service is resolved from the kernel on each call, and the entry carries the
            // document id, barcode, current user and the station derived from the container's
            // mode.
            var logService = Kernel.Instance.Get<ILogService>();

            var user = CurrentUserHelper.GetCurrentUserName(true);

            var documentId = container.DocumentId.ToString() ?? "";

            var station = LogServiceStationNames.GetStationNameByManagerMode(container.Mode);

            logService.Insert(documentId, message, container.Barcode, logEntryType, user, station);
        }

        protected bool GrossTotalEqualNetTotal(ValidationInputContainer container)
        {
            // True only when GrossTotal has a value from a training or safe source and equals
            // NetTotal, or otherwise Net3. For example, GrossTotal 100, NetTotal 95 and Net3 100
            // give true.
            if (container.GrossTotal.HasValue && container.GrossTotal.RecognitionSource.IsTrainingOrSafeSource())
            {
                if (container.NetTotal.HasValue && container.GrossTotal.ValueOrCalculatedValue == container.NetTotal.ValueOrCalculatedValue)
                {
                    return true;
                }

                var net3Value = container.Net3.HasValue && container.GrossTotal.ValueOrCalculatedValue == container.Net3.ValueOrCalculatedValue;
                return net3Value;
            }
            return false;
        }
    }
}
