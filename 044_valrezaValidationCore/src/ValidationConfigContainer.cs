/*
 * Holds settings: rounding flags, tolerances, date windows, feature switches and up to six tax
 * rates with their matching tax keys. CreateDefault builds an instance from a Profile, combining
 * fixed defaults with the profile's custom settings. It leaves tax rates, tax keys and the
 * repository for the caller to assign afterwards. Each tax-rate setter also keeps a factor copy in
 * step, and the two list properties and GetTaxRates collect whichever of the six rates are set.
 * GetDefaultTaxRateKeyForTaxRate maps a rate, given as percent or as factor, back to the tax key
 * whose value matches, and logs when none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Constants;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Validation.IRepositories;
using valreza.Workflow.Core.Common.Dependency;

namespace valreza.Validation.Core
{
    public class ValidationConfigContainer
    {
        #region variables and constants
        /// <summary>
        /// Shared by all instances; written to when CreateDefault caps a tolerance and when a tax
        /// rate finds no matching key.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationConfigContainer));
        #endregion

        #region properties

        public IValidationRepository ValidationRepository { get; set; }

        /// <summary>
        /// Set to 0.01 by CreateDefault.
        /// </summary>
        public decimal DiscountRateCalculationThreshold { get; set; }

        #region Rounding
        /// <summary>
        /// CreateDefault turns on sum, product and rate rounding, with two decimals for products
        /// and rates.
        /// </summary>
        public Boolean RoundSums { get; set; }

        public Boolean RoundProduct { get; set; }
        public int RoundProductDecimals { get; set; }

        /// <summary>
        /// Both tolerances come from profile settings in CreateDefault, with 0.019 and 0.03 given
        /// as defaults, and are capped at 0.99 when the setting is 1 or more.
        /// </summary>
        public decimal SumTolerance { get; set; }
        public decimal ProductTolerance { get; set; }
        public Boolean RoundRate { get; set; }
        public int RoundRateDecimals { get; set; }
        #endregion


        /// <summary>
        /// Fixed at 400 by CreateDefault; no profile setting is read for it.
        /// </summary>
        public int MaximumMillisecondsForSumCalculation { get; set; }

        /// <summary>
        /// CreateDefault fills this with a single entry.
        /// </summary>
        public IEnumerable<string> InvalidBookingCodes { get; set; }

        /// <summary>
        /// CreateDefault assigns this from the profile with 0.1 given as default, while
        /// ReleaseMileageTolerance beside it is fixed at 500.
        /// </summary>
        public decimal? ReleaseTotalValueTolerancePercent { get; set; }

        public int ReleaseMileageTolerance { get; set; }

        /// <summary>
        /// Filled from profile settings in CreateDefault, with 0.1 for order and job amounts and
        /// 1.0 for unit prices given as defaults.
        /// </summary>
        public decimal? OrderCheckAmountToleranceInPercent { get; set; }
        public decimal? JobCheckAmountToleranceInPercent { get; set; }
        public decimal? UnitPriceAmountToleranceInPercent { get; set; }


        #region TaxRates

        /// <summary>
        /// Backing value in percent; only the BaseTaxRate1 setter writes it, together with its
        /// factor field.
        /// </summary>
        private decimal? _baseTaxRate1;

        /// <summary>
        /// Setting a percent also stores value / 100 as the factor, e.g. 19 gives 0.19; null clears
        /// both, since lifted division yields null.
        /// </summary>
        public decimal? BaseTaxRate1
        {
            get { return _baseTaxRate1; }
            set { _baseTaxRate1 = value; _baseTaxRate1AsFactor = value / 100.0m; }
        }

        private decimal? _baseTaxRate1AsFactor;

        /// <summary>
        /// Read-only, so the factor can change only through BaseTaxRate1 and the two never drift
        /// apart; rates 2 and 3 and the three alternative rates follow the same pairing.
        /// </summary>
        public decimal? BaseTaxRate1AsFactor
        {
            get { return _baseTaxRate1AsFactor; }

        }
        private decimal? _baseTaxRate2;

        public decimal? BaseTaxRate2
        {
            get { return _baseTaxRate2; }
            set { _baseTaxRate2 = value; _baseTaxRate2AsFactor = value / 100.0m; }
        }

        private decimal? _baseTaxRate2AsFactor;

        public decimal? BaseTaxRate2AsFactor
        {
            get { return _baseTaxRate2AsFactor; }

        }
        private decimal? _baseTaxRate3;

        public decimal? BaseTaxRate3
        {
            get { return _baseTaxRate3; }
            set { _baseTaxRate3 = value; _baseTaxRate3AsFactor = value / 100.0m; }
        }
        private decimal? _baseTaxRate3AsFactor;

        public decimal? BaseTaxRate3AsFactor
        {
            get { return _baseTaxRate3AsFactor; }

        }
        /// <summary>
        /// Keys whose DecimalValue is compared, in percent, against a rate in
        /// GetDefaultTaxRateKeyForTaxRate; CreateDefault leaves all six null.
        /// </summary>
        public IValueRow BaseTaxKey1 { get; set; }
        public IValueRow BaseTaxKey2 { get; set; }
        public IValueRow BaseTaxKey3 { get; set; }

        private decimal? _baseTaxRate1AlternativeAsFactor;

        public decimal? BaseTaxRate1AlternativeAsFactor
        {
            get { return _baseTaxRate1AlternativeAsFactor; }

        }
        private decimal? _baseTaxRate1Alternative;

        public decimal? BaseTaxRate1Alternative
        {
            get { return _baseTaxRate1Alternative; }
            set { _baseTaxRate1Alternative = value; _baseTaxRate1AlternativeAsFactor = value / 100.0m; }
        }

        private decimal? _baseTaxRate2AlternativeAsFactor;

        public decimal? BaseTaxRate2AlternativeAsFactor
        {
            get { return _baseTaxRate2AlternativeAsFactor; }

        }
        private decimal? _baseTaxRate2Alternative;

        public decimal? BaseTaxRate2Alternative
        {
            get { return _baseTaxRate2Alternative; }
            set { _baseTaxRate2Alternative = value; _baseTaxRate2AlternativeAsFactor = value / 100.0m; }
        }

        private decimal? _baseTaxRate3AlternativeAsFactor;

        public decimal? BaseTaxRate3AlternativeAsFactor
        {
            get { return _baseTaxRate3AlternativeAsFactor; }

        }
        private decimal? _baseTaxRate3Alternative;

        public decimal? BaseTaxRate3Alternative
        {
            get { return _baseTaxRate3Alternative; }
            set { _baseTaxRate3Alternative = value; _baseTaxRate3AlternativeAsFactor = value / 100.0m; }
        }

        public IValueRow BaseTaxKey1Alternative { get; set; }
        public IValueRow BaseTaxKey2Alternative { get; set; }
        public IValueRow BaseTaxKey3Alternative { get; set; }
        /// <summary>
        /// Builds a new list on each read from the six factors, dropping unset ones and duplicates,
        /// so two rates of 19 yield one 0.19 entry; order runs base 1 to 3, then alternatives 1 to
        /// 3.
        /// </summary>
        public IEnumerable<decimal?> TaxRatesAsFactor
        {
            get
            {
                return new[] { BaseTaxRate1AsFactor, BaseTaxRate2AsFactor, BaseTaxRate3AsFactor, BaseTaxRate1AlternativeAsFactor, BaseTaxRate2AlternativeAsFactor, BaseTaxRate3AlternativeAsFactor }.Where(x => x.HasValue).Distinct().ToList();
            }
        }
        /// <summary>
        /// Same as TaxRatesAsFactor but in percent; unlike GetTaxRates it removes duplicates and
        /// keeps the nullable type.
        /// </summary>
        public IEnumerable<decimal?> TaxRates
        {
            get
            {
                return new[] { BaseTaxRate1, BaseTaxRate2, BaseTaxRate3, BaseTaxRate1Alternative, BaseTaxRate2Alternative, BaseTaxRate3Alternative }.Where(x => x.HasValue).Distinct().ToList();
            }
        }
        #endregion

        /// <summary>
        /// CreateDefault reads both from the profile, with 31 and 365 days given as defaults.
        /// </summary>
        public double MaxDaysInFuture { get; set; }
        public double MaxDaysInPast { get; set; }

        /// <summary>
        /// The true initializers matter only for instances made with new; CreateDefault overwrites
        /// this and OrderNoCheckGoodsBooked from profile settings.
        /// </summary>
        public bool DeliveryCheckComplaint { get; set; } = true;


        public bool OrderNoCheckGoodsBooked { get; set; } = true;

        /// <summary>
        /// CreateDefault never sets RunJobNumberValidation, so it stays false there, while
        /// RunOrderPositionValidation and the ERP comparison flag are read from the profile with
        /// true as default.
        /// </summary>
        public bool RunOrderPositionValidation { get; set; }

        public bool RunJobNumberValidation { get; set; }

        public bool CheckPackagingAndDeliveryNetVsDataFromERP { get; set; }

        #endregion

        #region methods
        /// <summary>
        /// Throws ArgumentNullException for a null profile, stores the profile on the new instance,
        /// then applies fixed values and profile settings.
        /// </summary>
        public static ValidationConfigContainer CreateDefault(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            ValidationConfigContainer config = new ValidationConfigContainer();
            config.Profile = profile;
            config.DiscountRateCalculationThreshold = 0.01m;

            config.RoundProduct = true;
            config.RoundProductDecimals = 2;

            var product = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Validation_ProductTolerance, 0.03m);
            config.ProductTolerance = product;
            // A tolerance of 1 or more is logged as an error and replaced by 0.99, e.g. a setting
            // of 1.5 becomes 0.99; values below 1, negatives included, pass unchanged.
            if (config.ProductTolerance >= 1)
            {
                _log.ErrorFormat("Validation_ProductTolerance is to high! Value: {0}", config.ProductTolerance);
                config.ProductTolerance = 0.99m;
            }

            config.RoundRate = true;
            config.RoundRateDecimals = 2;

            config.RoundSums = true;

            // Same cap as the product tolerance, with 0.019 given as default.
            var sum = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Validation_SumTolerance, 0.019m);
            config.SumTolerance = sum;
            if (config.SumTolerance >= 1)
            {
                _log.ErrorFormat("Validation_SumTolerance is to high! Value: {0}", config.SumTolerance);
                config.SumTolerance = 0.99m;
            }
            config.MaximumMillisecondsForSumCalculation = 400;
            // A new list per instance, so changing one config's codes leaves other instances
            // untouched.
            config.InvalidBookingCodes = new List<string> { "----" };

            config.MaxDaysInFuture = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Validation_MaxDateDaysInFuture, 31);
            config.MaxDaysInPast = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Validation_MaxDateDaysInPast, 365);

            config.OrderCheckAmountToleranceInPercent = profile.GetCustomSettingValue(ProfileCustomSettingConstants.OrderCheckAmountToleranceInPercent, 0.1m);
            config.UnitPriceAmountToleranceInPercent = profile.GetCustomSettingValue(ProfileCustomSettingConstants.OrderCheckUnitPriceAmountToleranceInPercent, 1.0m);
            config.JobCheckAmountToleranceInPercent = profile.GetCustomSettingValue(ProfileCustomSettingConstants.JobCheckAmountToleranceInPercent, 0.1m);

            config.ReleaseTotalValueTolerancePercent = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ReleaseTotalValueTolerancePercent, 0.1m);
            config.ReleaseMileageTolerance = 500;

            config.RunOrderPositionValidation = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CheckOrderPositions, true);
            config.CheckPackagingAndDeliveryNetVsDataFromERP = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CheckPackagingAndDeliveryNetVsDataFromERP, true);
            config.OrderNoCheckGoodsBooked = profile.GetCustomSettingValue(ProfileCustomSettingConstants.OrderNoCheckGoodsBooked, true);

            config.DeliveryCheckComplaint = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DeliveryNoteCheckComplaint, true);

            return config;
        }

        /// <summary>
        /// Set by CreateDefault to the profile the instance was built from.
        /// </summary>
        public Profile Profile { get; set; }

        /// <summary>
        /// Returns the first configured key whose DecimalValue equals the rate in percent, checking
        /// base keys 1 to 3 and then the alternatives; null input or no match gives null. When
        /// nothing matches it logs, unless the rate is 0 and BaseTaxKey3 is unset.
        /// </summary>
        public IValueRow GetDefaultTaxRateKeyForTaxRate(decimal? taxRateValue)
        {
            IValueRow key = null;
            if (taxRateValue.HasValue)
            {
                decimal taxRateTmp = taxRateValue.Value; // work on a copy, the original value is used later in logging
                // Any value below 1 is read as a factor: 0.19 becomes 19 and then matches a key
                // with DecimalValue 19, while a rate of 0 stays 0.
                if (taxRateTmp < 1) // as factor? turn into percent
                {
                    taxRateTmp *= 100; // percent
                }
                // The first match wins, so if two keys share a value, the earlier one in this
                // chain is returned.
                if (BaseTaxKey1 != null && taxRateTmp == BaseTaxKey1.DecimalValue)
                {
                    key = BaseTaxKey1;
                }
                else if (BaseTaxKey2 != null && taxRateTmp == BaseTaxKey2.DecimalValue)
                {
                    key = BaseTaxKey2;
                }
                else if (BaseTaxKey3 != null && taxRateTmp == BaseTaxKey3.DecimalValue)
                {
                    key = BaseTaxKey3;
                }
                else if (BaseTaxKey1Alternative != null && taxRateTmp == BaseTaxKey1Alternative.DecimalValue)
                {
                    key = BaseTaxKey1Alternative;
                }
                else if (BaseTaxKey2Alternative != null && taxRateTmp == BaseTaxKey2Alternative.DecimalValue)
                {
                    key = BaseTaxKey2Alternative;
                }
                else if (BaseTaxKey3Alternative != null && taxRateTmp == BaseTaxKey3Alternative.DecimalValue)
                {
                    key = BaseTaxKey3Alternative;
                }
                else
                {
                    if (taxRateTmp == decimal.Zero && BaseTaxKey3 == null)
                    {
                        // don't warn when 0% is not configured, since this is not really supported yet!
                    }
                    else
                    {
                        // The message depends on whether the original, unscaled value is one of
                        // the configured percent rates: if not, the rate is reported as
                        // unsupported; otherwise the key for it is reported as missing or wrong.
                        var definedTaxRates = GetTaxRates();
                        string m;
                        if (!definedTaxRates.Contains(taxRateValue.Value))
                        {
                            m = string.Format("Unsupported Taxrate: {0}!", taxRateValue);
                            _log.ErrorFormat(m);
                        }
                        else
                        {
                            m = string.Format("DefaultTaxKey for {0} not set or DefaultTaxKey.Value is wrong", taxRateValue);
                        }
                        _log.ErrorFormat(m);
                        // The debugger hook runs only when key 1 or 2 is configured.
                        if (BaseTaxKey1 != null || BaseTaxKey2 != null)
                        {
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(m);
                        }
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// Lists the six percent rates without nulls; duplicates are kept, which does not affect
        /// the Contains check that uses it.
        /// </summary>
        private List<decimal> GetTaxRates()
        {
            var source = new List<decimal?> { _baseTaxRate1, _baseTaxRate2, _baseTaxRate3, _baseTaxRate1Alternative, _baseTaxRate2Alternative, _baseTaxRate3Alternative };
            return source.Where(x => x.HasValue).Select(x => x.Value).ToList();

        }

        #endregion
    }
}
