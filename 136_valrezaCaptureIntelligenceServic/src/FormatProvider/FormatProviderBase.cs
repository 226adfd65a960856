using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Caching;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.CI;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// Base for OCR field formats: subclasses decide matching, parsing and formatting, while this
    /// class runs the OCR normalizations before them and caches their results.
    /// </summary>
    [Serializable]
    public abstract class FormatProviderBase : IFormatProvider
    {
        #region variables

        private List<OcrNormalizationBase> defaultOcrNormalizations = new List<OcrNormalizationBase>();
        /// <summary>
        /// Shared by every format instance in the process through MemoryCache.Default, so entries
        /// written by one format can be read by another that has the same input and the same
        /// normalization hash codes.
        /// </summary>
        private static ObjectCache normalizationCache = MemoryCache.Default;
        private bool runDefaultOcrNormalizations = true;
        private string completionMask;
        private CultureInfo cultureInfo;
        private string description;
        private bool isDefault;
        private int lcid;
        private string name;
        private string sample;

        #endregion

        #region abstract methods

        public abstract object Parse(object input);
        public abstract FormatResult IsMatch(object input);
        public abstract object Clone();
        public abstract string CreateSampleString(object input);
        public abstract bool CompareTo(IFormatProvider other);

        public bool CompareTo(IFormatProviderBase other)
        {
            return CompareTo(other as IFormatProvider);
        }
        public abstract string ToString(object internalObject);
        public abstract IFormatProviderBase Translate();

        #endregion

        #region ctors

        protected FormatProviderBase()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Property for Lcid
        /// </summary>
        public int Lcid
        {
            get
            {
                // An Lcid of 1000 or less counts as not set, so the culture's LCID is used instead
                // and stored back into the field.
                if (lcid <= 1000 && cultureInfo != null)
                {
                    lcid = cultureInfo.LCID;
                }
                return lcid;
            }
            set
            {
                lcid = value;
                // A culture is only built for values above 1000; smaller values leave any existing
                // CultureInfo unchanged, so Lcid and CultureInfo can disagree until one of them is
                // read.
                if (lcid > 1000)
                {
                    cultureInfo = new CultureInfo(lcid);
                }
            }
        }

        /// <summary>
        ///     Property for CultureInfo
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                // The culture is created lazily from a valid Lcid, for example when only Lcid was
                // set or after deserialization.
                if (cultureInfo == null && lcid > 1000)
                {
                    cultureInfo = new CultureInfo(lcid);
                }
                return cultureInfo;
            }
            set
            {
                cultureInfo = value;
                // Setting null clears the culture but keeps the old lcid, so the getter will
                // rebuild the culture from it if that lcid is above 1000.
                if (cultureInfo != null)
                {
                    lcid = cultureInfo.LCID;
                }
            }
        }


        /// <summary>
        /// Internenbezeichnung
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Id of the ValueList. Determines wether format represents a ValueList or not or any ValueList.
        /// </summary>
        public int ValueListId { get; set; }

        /// <summary>
        /// Not used
        /// </summary>
        public int ParentFormatId { get; set; }

        public string Sample
        {
            get { return sample; }
            set { sample = value; }
        }

        /// <summary>
        /// Description of the instanced format
        /// </summary>
        public virtual string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        ///     Definiert den Vervollständigungsstring
        /// </summary>
        public string CompletionMask
        {
            get { return completionMask; }
            set { completionMask = value; }
        }

        /// <summary>
        ///     Gibt einen nicht-lokalisierten Namen für das Format zurück.
        /// </summary>
        public virtual string Name
        {
            get
            {
                try
                {
                    // The name is taken from the sample as formatted by the subclass; when that
                    // gives null or whitespace, the last stored name is returned.
                    var safeName = CreateSampleString(sample);

                    if (!string.IsNullOrWhiteSpace(safeName))
                    {
                        name = safeName;
                        return safeName;
                    }
                }
                catch (Exception)
                {
                    // When formatting the sample throws, the type name is used, but only if no
                    // name has been stored yet.
                    if (string.IsNullOrEmpty(name))
                        name = GetType().Name;
                }

                return name;
            }
            set { name = value; }
        }
       

        /// <summary>
        /// Gibt an, ob diese Instanz des Formates das Default-Format ist.
        /// </summary>
        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; }
        }

        /// <summary>
        /// Gibt die Attribute der Formatklasse zurück (CiFormatAttribute).
        /// </summary>
        /// <returns></returns>
        public CiFormatAttribute GetAttribute()
        {
            var attrib = GetType().GetCustomAttributes(typeof(CiFormatAttribute), false);

            if (attrib.Length > 0)
            {
                return (CiFormatAttribute)attrib[0];
            }
            return null;
        }

        /// <summary>
        /// Im default Construktor gibt es keinen Zugriff auf
        /// Datenbasislogik usw.
        /// Um Services zu initialisieren, lassen diese Methode
        /// überschreiben.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Standard Normalisierung der Eingabewerte bevor Format.IsMatch oder Format.Parse
        /// ausgeführt wird. Die Normalisierungen sind nicht spezialisiert.
        /// </summary>
        public List<OcrNormalizationBase> DefaultOcrNormalizations
        {
            get { return defaultOcrNormalizations; }
            set { defaultOcrNormalizations = value; }
        }

        /// <summary>
        /// Führt auf Basis der Default-Normalisierungen und einer Liste von Normalizations
        /// den Normalisierungsvorgang durch.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="attachedNormalizations">Resultat der DB-Abbildung. Meist solche Normalizations, die nur in einer bestimmten Situation Sinn machen,
        /// wie z.B. Normalizations auf Basis OCR-Schriften.</param>
        /// <returns></returns>
        public string RunNormalizations(string input, IEnumerable<OcrNormalizationBase> attachedNormalizations)
        {
            // Default normalizations always run first, and the attached ones then work on their
            // output, so the order of the two lists matters.
            var result = RunDefaultNormalizations(input);

            if (attachedNormalizations != null)
            {
                result = RunNormalizationList(result, attachedNormalizations);
            }

            return result;
        }

        /// <summary>
        /// Standardnormalisierung anschalten und ausschalten.
        /// </summary>
        public bool RunDefaultOcrNormalizations
        {
            get { return runDefaultOcrNormalizations; }
            set { runDefaultOcrNormalizations = value; }
        }

        /// <summary>
        /// Gibt an, ob die Formatinstanz nur ein Hilfsservice ist oder für den OCR-Trainingsvorgang
        /// mit in Betracht kommt.
        /// </summary>
        public bool IsFormatForTraining
        {
            get
            {
                // Invariant-culture date and amount formats are helper formats and are left out of
                // OCR training.
                if ((this is DateTimeFormatProvider) && ((DateTimeFormatProvider)this).InvariantCulture) return false;
                if ((this is AmountFormatProvider) && ((AmountFormatProvider)this).InvariantCulture) return false;
                return true;
            }
        }

        /// <summary>
        /// Gibt den Wert des Objektes in einer String-Repräsentation zurück. So wie z.B. das erste
        /// Beispiel des Formates auch lauten würde.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion

        /// <summary>
        /// It can be necessary to override this method to get access to ciService methods.
        /// </summary>
        /// <param name="ciService"></param>
        public virtual void Initialize(ICIService ciService)
        {
            if (ciService == null) throw new ArgumentNullException("ciService");
            // Any lcid below 1000, including unset zero, maps to the invariant culture. The Lcid
            // property treats 1000 as unset too, but here 1000 goes to the service.
            cultureInfo = lcid < 1000 ? CultureInfo.InvariantCulture : ciService.GetCultureInfo(lcid);
        }

        private string RunDefaultNormalizations(string input)
        {
            if (!runDefaultOcrNormalizations)
            {
                return input;
            }

            return RunNormalizationList(input, defaultOcrNormalizations);
        }

        private string RunNormalizationList(string input, IEnumerable<OcrNormalizationBase> normalizations)
        {
            // Null or empty input and an empty list skip both the normalizations and the cache.
            if (string.IsNullOrEmpty(input)) return input;
            if (normalizations == null) return input;
            if (!normalizations.Any()) return input;

            // The key depends on the input and on each normalization's GetHashCode in list order,
            // so reordering the list or using instances whose hash codes differ gives a separate
            // cache entry.
            var err = string.Join("_", normalizations.Select(normalization => normalization.GetHashCode()));
            var cacheKey = "RunNormalizationList_" + input + "_" + err;

            // cache improves performance
            if (normalizationCache.Contains(cacheKey))
            {
                // The lookup result is cast with as, so a non-string entry stored under the same
                // key would come back as null.
                return normalizationCache[cacheKey] as string;
            }

            // run normalizations
            var result = input;
            foreach (var normalization in normalizations)
            {
                var currentResult = result;
                // TryNormalize can overwrite result even when it returns false, so the value from
                // before this step is put back in that case.
                var normalizeResult = normalization.TryNormalize(currentResult, this, out result);

                // no modification, take value of input
                if (!normalizeResult)
                {
                    result = currentResult;
                }
            }

            // store in cache
            var cachingPolicy = new CacheItemPolicy {AbsoluteExpiration = DateTimeOffset.Now.AddMinutes(1)};
            normalizationCache.Set(cacheKey, result, cachingPolicy);

            return result;
        }
    }
}
