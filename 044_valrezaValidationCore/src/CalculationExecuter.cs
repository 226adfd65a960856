/*
 * Runs a fixed chain of calculation steps over a validation input container. Initialize must be
 * given a config before CalculateLineItemAmountRelations is called. That method builds fresh steps
 * on each call and initializes each with the config. It runs, in list order, the steps whose
 * environment matches, passing each step's output on as the next step's input. Finally it marks
 * unset amount validity states as wrong. A step that throws is logged and skipped.
 * CalculateAmounts and CalculateLineItems return their input unchanged.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Calculations;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace valreza.Validation.Core
{
    public class CalculationExecuter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CalculationExecuter));

        private ValidationConfigContainer _config;
        private bool _initialized = false;

        public ValidationConfigContainer Config { get { return _config; } }

        public bool Initialized { get { return _initialized; } }

        public void Initialize(ValidationConfigContainer config)
        {
            // Cleared first so that a rejected null config leaves Initialized false, even after an
            // earlier successful call whose config still sits in _config.
            _initialized = false;
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            _config = config;
            _initialized = true;
        }

        public ValidationInputContainer CalculateAmounts(ValidationInputContainer input)
        {
            return input;
        }

        public ValidationInputContainer CalculateLineItems(ValidationInputContainer input)
        {
            return input;
        }

        public ValidationInputContainer CalculateLineItemAmountRelations(ValidationInputContainer input, ValidationEnvironment environment = ValidationEnvironment.Any)
        {
            if (!_initialized)
            {
                throw new InvalidOperationException("Call Initialize first");
            }
            // New step instances are built and initialized on every call, so each run of the chain
            // gets its own step objects.
            List<IValidationCalculation> validationCalculations = CreateLineItemAmountRelationCalculaters();

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // Only these identity fields are copied up front. If no step runs, or every step
            // throws, this nearly empty container is returned instead of the input.
            ValidationInputContainer output = new ValidationInputContainer();

            output.Mode = input.Mode;
            output.DocumentId = input.DocumentId;
            output.Barcode = input.Barcode;
            output.CreationDate = input.CreationDate;
            output.ClientId = input.ClientId;
            bool inputConsumed = false;

            for (int i = 0; i < validationCalculations.Count; i++)
            {
                IValidationCalculation validationCalculation = validationCalculations[i];
                // A step runs only when its ValidationEnvironment flags contain every bit of the
                // requested environment.
                if ((validationCalculation.ValidationEnvironment & environment) == environment)
                {
                    Log.InfoFormat("ValidationCalculationExecuter: Executing ValidationCalculation {0}", validationCalculation.Name);
                    try
                    {
                        // The first calculation that runs without error sees the input. Later
                        // steps build on the output of the step before them.
                        var calcInput = inputConsumed ? output : input;
                        output = validationCalculation.Execute(calcInput);
                        // Set only after Execute returns, so if the first matching step throws,
                        // the next step still reads the original input.
                        inputConsumed = true;
                    }
                    catch (Exception e)
                    {
                        // The error is swallowed, and output keeps the result of the last step
                        // that succeeded.
                        Log.ErrorFormat("ValidationCalculationExecuter: Unexpected Error during execution of ValidationCalculation {0}{1}Message: {2}{1}StackTrace: {3}", validationCalculation.Name, Environment.NewLine, e.Message, e.StackTrace);
                    }
                }
            }


            // Applied to whatever container the chain produced, however many steps ran.
            output.SetAmountValidityStatesToWrongIfNotSet();

            stopwatch.Stop();
            Log.InfoFormat("Run Calculations in {0}ms", stopwatch.ElapsedMilliseconds);
            return output;
        }

        private List<IValidationCalculation> CreateLineItemAmountRelationCalculaters()
        {
            // Order matters because each step reads the previous step's output. SumGoodwill is
            // listed twice, so it runs at two points in the chain.
            List<IValidationCalculation> validationCalculations = new List<IValidationCalculation>()
            {
                new CalculateLineItemValuesByUser(),
                new SumWages(),
                new SumAdditionalCost(),
                new SumGoodwill(),
                new SumPaint(),
                new SumParts(),
                new WageSumAdditionCosts(),
                new WageSumPaint(),
                new WageSumParts(),
                new WageSumWages(),
                new UsedPartTax(),
                new Vat1(),
                new Vat7(),
                new SumDiscount(),
                new Expenditures(),
                new SumGoodwill(),
                new Net1(),
                new Net2(),
                new NetTotal(),
                new GrossTotal(),
                new LineItemNetTotals(),
                new CalcLineItemNetTotalsWithDiscount(),
                new CalcLineItemNetUnitPricesWithDiscount(),
                new LineItemGrossTotals(),
                new TaxRateByTaxRateKey(),
                new TaxRateKeyByTaxRate(),
                new PostingNetAndPostingGrossByTaxRate(),
                new PostingNetAndPostingGrossByTaxRateKey(),
                new PostingNetAndPostingGrossEqual(),
                new RemittanceAdvideCalculateMissingValues()
            };

            foreach (IValidationCalculation validationCalculation in validationCalculations)
            {
                Log.InfoFormat("ValidationCalculationExecuter: Initializing ValidationCalculation {0}", validationCalculation.Name);
                try
                {
                    validationCalculation.Initialize(_config);
                }
                catch (InvalidOperationException e)
                {
                    // Only InvalidOperationException is caught here, so other initialization
                    // errors leave this method and CalculateLineItemAmountRelations. A step whose
                    // initialization failed stays in the list and is still executed later.
                    Log.ErrorFormat("ValidationCalculationExecuter: Error during Initialization of ValidationCalculation {0}{1}Message: {2}{1}StackTrace: {3}", validationCalculation.Name, Environment.NewLine, e.Message, e.StackTrace);
                }
            }

            return validationCalculations;
        }
    }
}
