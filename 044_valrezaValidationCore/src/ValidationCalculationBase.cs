namespace valreza.Validation.Core
{
    using System;
    using AF.Common.IoC_Kernel;
    using AF.Common.Logging;
    using Learning.Domain.Validation;
    using Ninject;
    using Translation;
    using Validation.IRepositories;

	/// <summary>
	///     Base class for <see cref="IValidationCalculation" />-Implementations
	/// </summary>
	public abstract class ValidationCalculationBase : IValidationCalculation
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ValidationCalculationBase));

        /// <summary>
        /// Name of the calculation - should be unique
        /// </summary>
        public string Name
        {
            // Falls back to the runtime type name and caches it; a derived class can override it
            // through the protected setter, but a null assignment reverts to the type name on the
            // next read.
            get { return _name ?? (_name = GetType().Name); }
            protected set { _name = value; }
        }

        /// <summary>
        /// Configuration which should be used during the calculation - should be set during Initialize
        /// </summary>
        protected ValidationConfigContainer Config { get; set; }

        /// <summary>
        /// Repository to load additional calculation information - the config's, else resolved from the kernel
        /// </summary>
        public IValidationRepository ValidationRepository
        {
            get { return Config?.ValidationRepository as IValidationRepository ?? Kernel.Instance.Get<IValidationRepository>(); }
        }

        /// <summary>
        /// Has the calclation been initialized?
        /// </summary>
        public bool Initialized { get; protected set; }

        #region Methods

        /// <summary>
        /// Check, if all internal preconditions are satisfied (e.g. Config != null)
        /// </summary>
        protected virtual void CheckInitialization()
        {
            if (!Initialized) throw new InvalidOperationException("Call Initialize first");
        }

        /// <summary>
        /// Perform all preliminary checks - e.g. if necessary necessary components are initialized
        /// </summary>
        /// <param name="container"><see cref="ValidationInputContainer" /> which should be used to calculate the probabilities</param>
        /// <returns>true if calculation should be performed</returns>
        /// <remarks>Don't throw an exception here, just return false</remarks>
        protected virtual bool CheckPreCalculation(ValidationInputContainer container)
        {
            return true;
        }

        /// <summary>
        /// Calculate the probabilities - this has to be implemented by inheritors
        /// </summary>
        /// <param name="container"><see cref="ValidationInputContainer" /> which should be used to calculate the probabilities</param>
        protected abstract void Calculate(ValidationInputContainer container);

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="configContainer">The <see cref="ValidationConfigContainer"/> holding all information required for the configuration.</param>
        /// <exception cref="ArgumentNullException">configContainer</exception>
        public virtual void Initialize(ValidationConfigContainer configContainer)
        {
            if (configContainer == null) throw new ArgumentNullException("configContainer");
            // The repository is resolved from the kernel on every access, so both checks may talk
            // to different instances if the binding is not a singleton.
            if (ValidationRepository != null && !ValidationRepository.Initialized)
                throw new InvalidOperationException("Initialize Validation Repository first");

            Config = configContainer;

            // Set last, so a failed check above leaves the instance uninitialized and Execute
            // keeps returning unchanged copies.
            Initialized = true;
        }


        /// <summary>
        /// Executes the calculation on a copy of the input container
        /// </summary>
        /// <param name="inputContainer"><see cref="ValidationInputContainer" /> which should be used to calculate the probabilities</param>
        /// <exception cref="System.ArgumentNullException">inputContainer is null</exception>
        /// <returns> container with probabilites</returns>
        public ValidationInputContainer Execute(ValidationInputContainer inputContainer)
        {
            Log.InfoFormat("ValidationCalculation {0}: Starting Calculation", Name);

            // A null input is the only failure that reaches the caller as an exception; everything
            // after the copy is caught below.
            if (inputContainer == null)
            {
                Log.ErrorFormat("ValidationCalculation {0}: InputContainer is null", Name);
                throw new ArgumentNullException("inputContainer");
            }

            // Work on a copy so the caller's container is never changed, whether the calculation
            // succeeds, is skipped or fails.
            var tempResult = inputContainer.DeepCopy();

            try
            {
                // Inside the try, so a call before Initialize is logged and answered with an
                // unchanged copy instead of throwing to the caller.
                CheckInitialization();

                // A false result skips Calculate and still returns the copy, which then equals the
                // input.
                if (CheckPreCalculation(tempResult))
                {
                    Log.InfoFormat("ValidationCalculation {0}: PreCheck successful, executing", Name);

                    Calculate(tempResult);

                    Log.InfoFormat("ValidationCalculation {0}: executed", Name);
                }
                else
                {
                    Log.InfoFormat("ValidationCalculation {0}: PreCheck unsuccessful, not executed", Name);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat(
                    "ValidationCalculation {0}: Error during execution" + Environment.NewLine + "Message: {1}" +
                    Environment.NewLine + "StackTrace: {2}"
                    , Name, ex.Message, ex.StackTrace);

                //in case of exception, the complete calulation is not done and the tempResult must be discarded
                tempResult = inputContainer.DeepCopy();
            }


            Log.InfoFormat("ValidationCalculation {0}: Execution complete", Name);

            return tempResult;
        }

        public override string ToString()
        {
            // Name never returns null through the getter, so this normally yields Name.
            return Name ?? base.ToString();
        }

        protected ValidationCalculationBase() { }
        #endregion
        #region Fields
        private string _name;

        #endregion
        #region Properties

        public virtual ValidationEnvironment ValidationEnvironment
        {
            // Defaults to Any; derived calculations override this to restrict where they apply.
            get { return ValidationEnvironment.Any; }
        }

        public ValidationEnvironment CurrentValidationEnvironment { get; set; }

        #endregion
    }
}
