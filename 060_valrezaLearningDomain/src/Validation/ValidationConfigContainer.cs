/*
 * Holds the settings that validation steps read: rounding, tolerances, date windows, feature
 * switches and up to six tax rates, each paired with a tax key row. CreateDefault is the usual way
 * in: it fills most values from the profile's custom settings and uses built-in defaults where a
 * setting is absent. Tax rates and tax keys are not set there, so callers assign them afterwards.
 * Setting a percentage rate also stores its factor form, and the collection properties read those
 * stored values. GetDefaultTaxRateKeyForTaxRate maps a rate back to its configured key row and
 * logs when it finds no match.
 */
namespace valreza.Learning.Domain.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Tools;
    using valreza.Learning.Domain.Entities.Profiles;

    public class ValidationConfigContainer
    {
        /// <summary>
        /// One logger shared by all instances; both CreateDefault and the tax key lookup write to
        /// it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationConfigContainer));

        /// <summary>
        /// Cached factor forms of the six rates. Only the matching percentage setters write them,
        /// so they stay in step with the percentage fields below.
        /// </summary>
        private decimal? _baseTaxRate1AsFactor;
        private decimal? _baseTaxRate2AsFactor;
        private decimal? _baseTaxRate3AsFactor;

        private decimal? _baseTaxRate1AlternativeAsFactor;
        private decimal? _baseTaxRate2AlternativeAsFactor;
        private decimal? _baseTaxRate3AlternativeAsFactor;

        /// <summary>
        /// All three switches start false, and CreateDefault sets only the packaging one from the
        /// profile. Order position and job number validation therefore stay off unless a caller
        /// turns them on.
        /// </summary>
        private bool _runOrderPositionValidation = false;
        private bool _checkPackagingAndDeliveryNetVsDataFromErp = false;
        private bool _runJobNumberValidation = false;

        /// <summary>
        /// Tax rates in percent form, such as 19 for nineteen percent. Null means that slot is not
        /// configured.
        /// </summary>
        private decimal? _baseTaxRate1;
        private decimal? _baseTaxRate2;
        private decimal? _baseTaxRate3;

        private decimal? _baseTaxRate1Alternative;
        private decimal? _baseTaxRate2Alternative;
        private decimal? _baseTaxRate3Alternative;

        public ValidationConfigContainer()
        {
        }

        /// <summary>
        /// CreateDefault sets this to 0.01.
        /// </summary>
        public decimal DiscountRateCalculationThreshold { get; set; }

        public bool RoundSums { get; set; }

        #region ProductValidation

        public bool RoundProduct { get; set; }

        public int RoundProductDecimals { get; set; }

        /// <summary>
        /// CreateDefault takes this from the profile with a default of 0.019 and caps any value of
        /// 1 or more at 0.99.
        /// </summary>
        public decimal SumTolerance { get; set; }

        #endregion

        /// <summary>
        /// CreateDefault takes this from the profile with a default of 0.07 and caps any value of 1
        /// or more at 0.99.
        /// </summary>
        public decimal ProductTolerance { get; set; }

        #region RateValidation

        public bool RoundRate { get; set; }

        public int RoundRateDecimals { get; set; }

        /// <summary>
        /// CreateDefault fixes this at 400 and reads no profile setting for it.
        /// </summary>
        public int MaximumMillisecondsForSumCalculation { get; set; }

        /// <summary>
        /// The IValidationRepository (075, above this part) that a plug-in's factory sets up; the validations (044) prefer it to the kernel's.
        /// </summary>
        public object ValidationRepository { get; set; }

        /// <summary>
        /// CreateDefault fills this with a one-entry list.
        /// </summary>
        public IEnumerable<string> InvalidBookingCodes { get; set; }

        /// <summary>
        ///   Prozentualer Toleranzbetrag im Bereich Warenübernahme.
        /// </summary>
        public decimal? ReleaseTotalValueTolerancePercent { get; set; }

        /// <summary>
        /// CreateDefault fixes this at 500 and reads no profile setting for it.
        /// </summary>
        public int ReleaseMileageTolerance { get; set; }

        public decimal? OrderQuantityToleranceInPercent { get; set; }

        public decimal? OrderCheckAmountToleranceInPercent { get; set; }

        public decimal? JobCheckAmountToleranceInPercent { get; set; }

        public decimal? UnitPriceAmountToleranceInPercent { get; set; }

        /// <summary>
        /// Setting a percentage also refreshes its factor: 19 gives 0.19. Null gives a null factor,
        /// because decimal? division is lifted.
        /// </summary>
        public decimal? BaseTaxRate1
        {
            get
            {
                return _baseTaxRate1;
            }

            set
            {
                _baseTaxRate1 = value;
                _baseTaxRate1AsFactor = value / 100M;
            }
        }

        /// <summary>
        /// Read-only, so the factor can change only through the BaseTaxRate1 setter.
        /// </summary>
        public decimal? BaseTaxRate1AsFactor
        {
            get
            {
                return _baseTaxRate1AsFactor;
            }
        }

        public decimal? BaseTaxRate2
        {
            get
            {
                return _baseTaxRate2;
            }

            set
            {
                _baseTaxRate2 = value;
                _baseTaxRate2AsFactor = value / 100M;
            }
        }

        public decimal? BaseTaxRate2AsFactor
        {
            get
            {
                return _baseTaxRate2AsFactor;
            }
        }

        public decimal? BaseTaxRate3
        {
            get
            {
                return _baseTaxRate3;
            }

            set
            {
                _baseTaxRate3 = value;
                _baseTaxRate3AsFactor = value / 100M;
            }
        }

        public decimal? BaseTaxRate3AsFactor
        {
            get
            {
                return _baseTaxRate3AsFactor;
            }
        }

        /// <summary>
        /// These key rows are what GetDefaultTaxRateKeyForTaxRate returns. A key is matched by its
        /// DecimalValue, which is compared with the rate in percent form.
        /// </summary>
        public IValueRow BaseTaxKey1 { get; set; }

        public IValueRow BaseTaxKey2 { get; set; }

        public IValueRow BaseTaxKey3 { get; set; }

        /// <summary>
        /// Same setter-driven cache as the primary rates: it holds the alternative rate divided by
        /// 100, or null.
        /// </summary>
        public decimal? BaseTaxRate1AlternativeAsFactor
        {
            get
            {
                return _baseTaxRate1AlternativeAsFactor;
            }
        }

        public decimal? BaseTaxRate1Alternative
        {
            get
            {
                return _baseTaxRate1Alternative;
            }

            set
            {
                _baseTaxRate1Alternative = value;
                _baseTaxRate1AlternativeAsFactor = value / 100M;
            }
        }

        public decimal? BaseTaxRate2AlternativeAsFactor
        {
            get
            {
                return _baseTaxRate2AlternativeAsFactor;
            }
        }

        public decimal? BaseTaxRate2Alternative
        {
            get
            {
                return _baseTaxRate2Alternative;
            }

            set
            {
                _baseTaxRate2Alternative = value;
                _baseTaxRate2AlternativeAsFactor = value / 100M;
            }
        }

        public decimal? BaseTaxRate3Alternative
        {
            get
            {
                return _baseTaxRate3Alternative;
            }

            set
            {
                _baseTaxRate3Alternative = value;
                _baseTaxRate3AlternativeAsFactor = value / 100M;
            }
        }

        public decimal? BaseTaxRate3AlternativeAsFactor
        {
            get
            {
                return _baseTaxRate3AlternativeAsFactor;
            }
        }

        /// <summary>
        /// The alternative keys are checked only after all three primary keys fail to match.
        /// </summary>
        public IValueRow BaseTaxKey1Alternative { get; set; }

        public IValueRow BaseTaxKey2Alternative { get; set; }

        public IValueRow BaseTaxKey3Alternative { get; set; }
        
        /// <summary>
        /// Builds a new list on each read. Unset slots are dropped and repeats are removed, keeping
        /// the first occurrence in slot order. For example, primary rates 19 and 7 with alternative
        /// 19 give 0.19 and 0.07.
        /// </summary>
        public IEnumerable<decimal?> TaxRatesAsFactor
        {
            get
            {
                return
                    new decimal?[]
                        {
                            BaseTaxRate1AsFactor, BaseTaxRate2AsFactor, BaseTaxRate3AsFactor,
                            BaseTaxRate1AlternativeAsFactor, BaseTaxRate2AlternativeAsFactor,
                            BaseTaxRate3AlternativeAsFactor
                        }
                        .Where(x => x.HasValue)
                        .Distinct()
                        .ToList();
            }
        }

        /// <summary>
        /// Same filtering as TaxRatesAsFactor, but on the percentage values. Primary 19 and 7 with
        /// alternative 19 give 19 and 7.
        /// </summary>
        public IEnumerable<decimal?> TaxRates
        {
            get
            {
                return
                    new decimal?[]
                        {
                            BaseTaxRate1, BaseTaxRate2, BaseTaxRate3,
                            BaseTaxRate1Alternative, BaseTaxRate2Alternative,
                            BaseTaxRate3Alternative
                        }
                        .Where(x => x.HasValue)
                        .Distinct()
                        .ToList();
            }
        }

        public double MaxDaysInFuture { get; set; }

        public double MaxDaysInPast { get; set; }

        /// <summary>
        /// Starts true so an instance built with the constructor keeps the check on. CreateDefault
        /// overwrites it with the profile value, which also defaults to true.
        /// </summary>
        private bool _deliveryCheckComplaint = true;

        public bool DeliveryCheckComplaint
        {
            get
            {
                return _deliveryCheckComplaint;
            }
            set
            {
                _deliveryCheckComplaint = value;
            }
        }

        /// <summary>
        /// Starts true. CreateDefault overwrites it from the profile, with true as the fallback.
        /// </summary>
        private bool _orderNoCheckGoodsBooked = true;

        public bool OrderNoCheckGoodsBooked
        {
            get
            {
                return _orderNoCheckGoodsBooked;
            }
            set
            {
                _orderNoCheckGoodsBooked = value;
            }
        }

        public bool RunOrderPositionValidation
        {
            get
            {
                return _runOrderPositionValidation;
            }
            set
            {
                _runOrderPositionValidation = value;
            }
        }

        public bool RunJobNumberValidation
        {
            get
            {
                return _runJobNumberValidation;
            }
            set
            {
                _runJobNumberValidation = value;
            }
        }

        public bool CheckPackagingAndDeliveryNetVsDataFromERP
        {
            get
            {
                return _checkPackagingAndDeliveryNetVsDataFromErp;
            }
            set
            {
                _checkPackagingAndDeliveryNetVsDataFromErp = value;
            }
        }

        #endregion

        /// <summary>
        /// Builds a config from a profile's custom settings. Each GetCustomSettingValue call
        /// supplies the fallback used when the setting is absent. Tax rates, tax keys and ClientId
        /// are left at null or 0 for the caller to fill.
        /// </summary>
        public static ValidationConfigContainer CreateDefault(Profile profile)
        {
            // A null profile is rejected before anything is created, so the returned config always
            // has Profile set.
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }

            var config = new ValidationConfigContainer();

            config.Profile = profile;

            config.DiscountRateCalculationThreshold = 1 / 100M;

            config.RoundProduct = true;
            config.RoundProductDecimals = 2;
            // A profile value of 1 or more is replaced by 0.99 and logged as an error. Values
            // below 1 are kept, including zero and negatives.
            config.ProductTolerance = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Validation_ProductTolerance, 7 / 100M);
            if (config.ProductTolerance >= 1M)
            {
                _log.ErrorFormat("Validation_ProductTolerance is to high! Value: {0}", config.ProductTolerance);
                config.ProductTolerance = 0.99M;
            }

            config.RoundRate = true;
            config.RoundRateDecimals = 2;

            config.RoundSums = true;
            // Clamped the same way as ProductTolerance: 1.5 becomes 0.99 and is logged.
            config.SumTolerance = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Validation_SumTolerance, 19 / 1000M);
            if (config.SumTolerance >= 1M)
            {
                _log.ErrorFormat("Validation_SumTolerance is to high! Value: {0}", config.SumTolerance);
                config.SumTolerance = 0.99M;
            }

            // Fixed values follow: the sum calculation time limit, the invalid booking code list
            // and the mileage tolerance are not read from the profile.
            config.MaximumMillisecondsForSumCalculation = 400;

            config.InvalidBookingCodes = new List<string> { "----" };

            // Profile-driven date window with fallbacks of 31 days ahead and 365 days back.
            config.MaxDaysInFuture = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Validation_MaxDateDaysInFuture, 31);
            config.MaxDaysInPast = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Validation_MaxDateDaysInPast, 365);

            // Fallbacks for these tolerances: order amount 0.1, order quantity 0.001, unit price
            // 1, job amount 0.1, release total value 0.1.
            config.OrderCheckAmountToleranceInPercent =
                profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.OrderCheckAmountToleranceInPercent, 1 / 10M);
            config.OrderQuantityToleranceInPercent =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.OrderQuantityToleranceInPercent, 1 / 1000M);
            config.UnitPriceAmountToleranceInPercent =
                profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.OrderCheckUnitPriceAmountToleranceInPercent, 1M);

            config.JobCheckAmountToleranceInPercent =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.JobCheckAmountToleranceInPercent, 1 / 10M);
            config.ReleaseTotalValueTolerancePercent =
                profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.ReleaseTotalValueTolerancePercent, 1 / 10M);
            config.ReleaseMileageTolerance = 500;

            // These three switches fall back to true when the profile has no value.
            config.CheckPackagingAndDeliveryNetVsDataFromERP =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.CheckPackagingAndDeliveryNetVsDataFromERP, true);

            config.OrderNoCheckGoodsBooked =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.OrderNoCheckGoodsBooked, true);
            config.DeliveryCheckComplaint =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.DeliveryNoteCheckComplaint, true);

            return config;
        }

        /// <summary>
        /// Set by CreateDefault to the profile that supplied the settings.
        /// </summary>
        public Profile Profile { get; set; }

        /// <summary>
        /// CreateDefault does not set this, so it stays 0 until a caller assigns it.
        /// </summary>
        public int ClientId { get; set; }

        /// <summary>
        /// Returns the first configured key whose DecimalValue equals the rate in percent form, or
        /// null. A null input returns null without logging.
        /// </summary>
        public IValueRow GetDefaultTaxRateKeyForTaxRate(decimal? taxRateValue)
        {
            IValueRow result = null;

            if (taxRateValue != null)
            {
                decimal checkValue = taxRateValue.Value;

                // Accepts either form: a value below 1 is treated as a factor and scaled, so 0.19
                // becomes 19 and 19 stays 19. A percentage below 1, such as 0.5, is also scaled
                // and becomes 50.
                if (checkValue < 1M)
                {
                    checkValue *= 100M;
                }

                // Checks run in a fixed order, primary keys 1 to 3 and then alternatives 1 to 3,
                // so the first match wins when two keys share a value. Unset keys are skipped. A
                // zero rate with BaseTaxKey3 unset falls through to an empty branch and returns
                // null without logging.
                if (BaseTaxKey1 != null && checkValue == BaseTaxKey1.DecimalValue)
                {
                    result = BaseTaxKey1;
                }
                else if (BaseTaxKey2 != null && checkValue == BaseTaxKey2.DecimalValue)
                {
                    result = BaseTaxKey2;
                }
                else if (BaseTaxKey3 != null && checkValue == BaseTaxKey3.DecimalValue)
                {
                    result = BaseTaxKey3;
                }
                else if (BaseTaxKey1Alternative != null && checkValue == BaseTaxKey1Alternative.DecimalValue)
                {
                    result = BaseTaxKey1Alternative;
                }
                else if (BaseTaxKey2Alternative != null && checkValue == BaseTaxKey2Alternative.DecimalValue)
                {
                    result = BaseTaxKey2Alternative;
                }
                else if (BaseTaxKey3Alternative != null && checkValue == BaseTaxKey3Alternative.DecimalValue)
                {
                    result = BaseTaxKey3Alternative;
                }
                else if (checkValue == 0M && BaseTaxKey3 == null)
                {
                }
                else
                {
                    // Reached only when no key matched. The message level depends on whether the
                    // rate exists among the configured percentage rates.
                    var _taxRates = GetTaxRates();

                    string errorMessage;
                    // Compares the value as passed, not the scaled checkValue. An Error is logged
                    // when the rate is not configured at all, and a Warn when it is configured but
                    // no key matches it.
                    if (!_taxRates.Contains(taxRateValue.Value))
                    {
                        errorMessage = string.Format("Unsupported Taxrate: {0}!", taxRateValue);
                        _log.Error(errorMessage);
                    }
                    else
                    {
                        errorMessage = string.Format("DefaultTaxKey for {0} not set or DefaultTaxKey.Value is wrong", taxRateValue);
                        _log.Warn(errorMessage);
                    }

                    // The debugger break is skipped when neither of the first two primary keys is
                    // set.
                    if (BaseTaxKey1 != null || BaseTaxKey2 != null)
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorMessage);
                    }
                }
            }

            // Null here means no match: the input was null, the rate was zero with no third key,
            // or the rate matched no key.
            return result;
        }

        /// <summary>
        /// Returns the configured percentage rates in slot order. Unlike TaxRates, duplicates are
        /// kept, which does not affect the Contains check that uses it.
        /// </summary>
        private List<decimal> GetTaxRates()
        {
            var taxRates = new List<decimal?>();
            taxRates.Add(_baseTaxRate1);
            taxRates.Add(_baseTaxRate2);
            taxRates.Add(_baseTaxRate3);
            taxRates.Add(_baseTaxRate1Alternative);
            taxRates.Add(_baseTaxRate2Alternative);
            taxRates.Add(_baseTaxRate3Alternative);

            return taxRates.Where(x => x.HasValue).Select(x => x.Value).ToList();
        }
    }
}
