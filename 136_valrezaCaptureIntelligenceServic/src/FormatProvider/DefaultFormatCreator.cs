/*
 * Builds the predefined Format list from an XML document, preferring a DefaultFormats.xml in the
 * current working directory and falling back to the embedded resource. Each FormatGroup element
 * names a provider type and name prefixes. Every Format element inside it gets a fresh instance of
 * that type, which the date, text, license-plate and amount builders try in turn; each builder
 * returns null unless the provider is its type. The matching builder copies the element's
 * attributes onto the provider, sets its InternalName and wraps it with CreateFormat, after which
 * Translate fills the display-name translations. A missing required attribute or an unknown
 * provider type throws and stops the whole load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.CI;
using valreza.CaptureIntelligence.Services.Properties;
using valreza.Learning.Core.IServices;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    public class DefaultFormatCreator
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(DefaultFormatCreator));

        public List<Format> CreateDefaultFormats()
        {
            // The path is joined with a backslash to the process's current directory, so a file
            // placed there takes precedence over the built-in resource.
            string currentDirectory = Directory.GetCurrentDirectory();
            string xmlFile = currentDirectory + "\\DefaultFormats.xml";
            if (File.Exists(xmlFile))
            {
                _log.InfoFormat("Read XML from existing File {0}", xmlFile);
                return LoadFormatsFromXMLFile(xmlFile);
            }

            _log.InfoFormat("Read XML from Resources ({0} not found)", xmlFile);
            return LoadFormatsFromXMLString(Resources.DefaultFormats);
        }

        public List<Format> LoadFormatsFromXMLFile(string xmlFile)
        { 
            XElement xmlDefaultFormats = XElement.Load(xmlFile);
            return LoadFormatsFromXml(xmlDefaultFormats);
        }

        public List<Format> LoadFormatsFromXMLString(string xmlString)
        { 
            XElement xmlDefaultFormats = XElement.Parse(xmlString);
            return LoadFormatsFromXml(xmlDefaultFormats);
        }

        private List<Format> LoadFormatsFromXml(XElement xElement)
        {
            var formats = new List<Format>();

            // Only direct FormatGroup children of the root are read, and their formats are
            // appended in document order.
            var xFormatGroups = xElement.Elements("FormatGroup");
            foreach (var xFormatGroup in xFormatGroups)
            {
                var formatGroups = CreateFormatsForGroup(xFormatGroup);

                formats.AddRange(formatGroups);
            }
            return formats;
        }

        private IList<Format> CreateFormatsForGroup(XElement groupElement)
        {
            var result = new List<Format>();

            // Missing group attributes become empty strings through TryGetValue.
            string internalNamePrefix = TryGetValue(groupElement, "InternalNamePrefix");
            string fullName = TryGetValue(groupElement, "FormatProviderFullname");
            string displayname = TryGetValue(groupElement, "DisplayNamePrefix");

            var xFormats = groupElement.Elements("Format");
            foreach (var xFormat in xFormats)
            {
                var format = CreateFormatFromXML(xFormat, internalNamePrefix, displayname, fullName);
                // Formats that come back null or without a name are logged and skipped. Exceptions
                // from CreateFormatFromXML are not caught here and abort the load.
                if (format != null && string.IsNullOrEmpty(format.Name) == false)
                {
                    result.Add(format);
                }
                else
                {
                    
                    string message = string.Format("Can not load {0} as Format", xFormat);
                    _log.Error(message);
                }
            }

            return result;
        }

        private Format CreateFormatFromXML(XElement formatElement, string internalNamePrefix, string displayNamePrefix, string providerFullname)
        {
            // Type.GetType resolves the name given in FormatProviderFullname, and an unresolvable
            // or empty name throws. Activator.CreateInstance needs a public parameterless
            // constructor, and a new provider is created for each Format element, so each format
            // keeps its own settings.
            Type t = Type.GetType(providerFullname);
            if (t == null)
                throw new InvalidOperationException("Defined FormatProvider does not exist");

            var formatProvider = ((IFormatProvider)Activator.CreateInstance(t));

            // Each builder returns null for a provider of another type, so the first match wins.
            // The text builder takes its two prefixes in swapped order, matching its own parameter
            // list. A provider of none of the four types throws below.
            Format newFormat = CreateDateProviderFormatFromXML(formatElement, formatProvider, internalNamePrefix, displayNamePrefix)??
                               CreateTextProviderFormatFromXML(formatElement, formatProvider, displayNamePrefix, internalNamePrefix)??
                               CreateLicensePlateProviderFormatFromXML(formatElement, formatProvider, internalNamePrefix, displayNamePrefix)??
                               CreateAmountProviderFormatFromXML(formatElement, formatProvider, internalNamePrefix, displayNamePrefix);

            if (newFormat == null)
                throw new InvalidOperationException("Error in xml file");

            // Replaces any DisplayNameTranslationCSV that CreateFormat set from the display name
            // prefix.
            newFormat.DisplayNameTranslationCSV = Translate(newFormat);
            
            return newFormat;
        }


        private string Translate(Format format)
        {
            string textEN;
            string textDE;
            string textFR="";

            // Produces a CSV keyed by 1031, 2057 and 1036. A name such as "A oder B" gives "1031=A
            // oder B;2057=A or B;1036=A ou B"; any other name is used unchanged for all three
            // keys.
            string translateCSV = "1031={0};2057={1};1036={2}";
            if (format.Name.Contains(" oder "))
            {
                textDE = format.Name;
                textEN = format.Name.Replace(" oder ", " or ");
                textFR = format.Name.Replace(" oder ", " ou ");
            }
            else
            {
                string defaultText =format.Name;
                textFR = defaultText;
                textDE = defaultText;
                textEN = defaultText;
            }

            translateCSV = string.Format(translateCSV, textDE, textEN, textFR);

            return translateCSV;
        }


        private Format CreateFormat(string internalNamePrefix, string displayNamePrefix, IFormatProvider formatProvider)
        {
            Format format = new Format();
            format.InternalNamePrefix = internalNamePrefix;
            format.FormatProvider = formatProvider;
            // RefreshInternalName is called only after FormatProvider is assigned, with
            // allowThrowExceptions set to false.
            format.RefreshInternalName(allowThrowExceptions: false);
            format.IsPredefinedFormat = true;


            if (string.IsNullOrWhiteSpace(displayNamePrefix) == false)
            {
                format.DisplayNameTranslationCSV = displayNamePrefix;
            }

            return format;
        }

        private Format CreateAmountProviderFormatFromXML(XElement formatElement, IFormatProvider provider, string internalNamePrefix, string displayNamePrefix)
        {
            var amountProvider = provider as AmountFormatProvider;
            if (amountProvider == null) return null;

            // Convert.ToInt32 and Convert.ToBoolean throw FormatException on the empty string that
            // TryGetValue returns for a missing attribute, so every numeric and boolean attribute
            // here must be present. Attribute names, EndWithNegativSign included, must match the
            // XML exactly.
            amountProvider.Lcid = Convert.ToInt32(TryGetValue(formatElement, "Lcid"));
            amountProvider.AllowPercent = Convert.ToBoolean(TryGetValue(formatElement, "AllowPercent"));
            amountProvider.PercentSymbol = TryGetValue(formatElement, "PercentSymbol");                 
            amountProvider.CurrencySymbol = TryGetValue(formatElement, "CurrencySymbol");                
            amountProvider.DecimalDigits = Convert.ToInt32(TryGetValue(formatElement, "DecimalDigits"));     
            amountProvider.EndsWithNegativeSign = Convert.ToBoolean(TryGetValue(formatElement, "EndWithNegativSign"));
            amountProvider.NegativeSign = TryGetValue(formatElement, "NegativeSign");         
            amountProvider.HasThousands = Convert.ToBoolean(TryGetValue(formatElement, "HasThousands"));     
            amountProvider.StartWithNegativeSign = Convert.ToBoolean(TryGetValue(formatElement, "StartWithNegativeSign"));     

            amountProvider.StartsWithPercentSymbol = Convert.ToBoolean(TryGetValue(formatElement, "StartsWithPercentSymbol"));     
            amountProvider.EndsWithPercentSymbol = Convert.ToBoolean(TryGetValue(formatElement, "EndsWithPercentSymbol"));     
            amountProvider.PercentSymbolOptional = Convert.ToBoolean(TryGetValue(formatElement, "PercentSymbolOptional"));     
            amountProvider.NoDigitsBeforeSeperator = Convert.ToBoolean(TryGetValue(formatElement, "NoDigitsBeforeSeperator"));     

            // Separator attributes are optional; an absent or empty one leaves the provider's
            // current separator unchanged.
            var vCurrencyGroupSeparator = TryGetValue(formatElement, "CurrencyGroupSeparator");
            if (!string.IsNullOrEmpty(vCurrencyGroupSeparator)) amountProvider.CurrencyGroupSeparator= vCurrencyGroupSeparator;

            var vCurrencyDecimalSeparator = TryGetValue(formatElement, "CurrencyDecimalSeparator");
            if (!string.IsNullOrEmpty(vCurrencyDecimalSeparator)) amountProvider.CurrencyDecimalSeparator = vCurrencyDecimalSeparator;

            var vNumberGroupSeparator = TryGetValue(formatElement, "NumberGroupSeparator");
            if (!string.IsNullOrEmpty(vNumberGroupSeparator)) amountProvider.NumberGroupSeparator = vNumberGroupSeparator;

            var vNumberDecimalSeparator = TryGetValue(formatElement, "NumberDecimalSeparator");
            if (!string.IsNullOrEmpty(vNumberDecimalSeparator)) amountProvider.NumberDecimalSeparator = vNumberDecimalSeparator;

            // The culture is built from Lcid only after all attributes are applied, and Initialize
            // runs before InternalName is composed from Name.
            amountProvider.CultureInfo = new System.Globalization.CultureInfo(amountProvider.Lcid);
            
            amountProvider.Initialize();

            

            amountProvider.InternalName = internalNamePrefix + "_" + amountProvider.Name + "_FormatProvider";
            Format format = CreateFormat(internalNamePrefix, displayNamePrefix, amountProvider);
            return format;
        }

        private Format CreateDateProviderFormatFromXML(XElement formatElement, IFormatProvider provider, string internalNamePrefix, string displayNamePrefix)
        {
            var dateTimeFormatProvider = provider as DateTimeFormatProvider;
            if (dateTimeFormatProvider == null) return null;

            // Lcid is required, while FormatString and Sample fall back to empty strings.
            // InternalName uses the derived Name: prefix "Date", FormatString "dd.MM.yyyy" and
            // Lcid 1031 give "Date_dd.MM.yyyy 1031_FormatProvider", because CultureInfo is not set
            // here and InvariantCulture stays false on a new instance.
            dateTimeFormatProvider.Lcid = Convert.ToInt32(TryGetValue(formatElement, "Lcid"));
            dateTimeFormatProvider.FormatString = TryGetValue(formatElement, "FormatString");
            dateTimeFormatProvider.Sample = TryGetValue(formatElement, "Sample");
            var description = TryGetValue(formatElement, "Description");
            if (description != null) dateTimeFormatProvider.Description = description;
            var completionMask= TryGetValue(formatElement, "CompletionMask");
            if (completionMask != null) dateTimeFormatProvider.CompletionMask= completionMask;

                dateTimeFormatProvider.InternalName = internalNamePrefix + "_" + dateTimeFormatProvider.Name +
                                                      "_FormatProvider";
                // IsDefault is optional and defaults to false; any value given must parse as a
                // boolean.
                dateTimeFormatProvider.IsDefault = Convert.ToBoolean(TryGetValue(formatElement, "IsDefault", "False"));
                var format = CreateFormat(internalNamePrefix, displayNamePrefix, dateTimeFormatProvider);
                return format;
        }

        private Format CreateTextProviderFormatFromXML(XElement formatElement, IFormatProvider provider, string displayNamePrefix, string internalNamePrefix)
        {
            var textFormatProvider = provider as TextFormatProvider;
            if (textFormatProvider == null) return null;

            // Lcid is required and Sample falls back to an empty string; InternalName is composed
            // before IsDefault is read.
            textFormatProvider.Lcid = Convert.ToInt32(TryGetValue(formatElement, "Lcid"));
            textFormatProvider.Sample = TryGetValue(formatElement, "Sample");
            textFormatProvider.InternalName = internalNamePrefix + "_" + textFormatProvider.Name + "_FormatProvider";
            textFormatProvider.IsDefault = Convert.ToBoolean(TryGetValue(formatElement, "IsDefault", "False"));

            return CreateFormat(internalNamePrefix, displayNamePrefix, textFormatProvider);
        }

        private static string TryGetValue(XElement formatElement, string attributeName, string defaultValue = "")
        {
            // Attributes are looked up by exact, case-sensitive name. A missing attribute returns
            // the default value, an empty string unless one is given, rather than null.
            var attribute = formatElement.Attribute(attributeName);
            if (attribute != null)
                return attribute.Value;

            return defaultValue;
        }

        private Format CreateLicensePlateProviderFormatFromXML(XElement formatElement, IFormatProvider provider, string internalNamePrefix, string displayNamePrefix)
        {
            var licensePlateNoFormatProvider = provider as LicensePlateNoFormatProvider;
            if (licensePlateNoFormatProvider == null) return null;
            
            licensePlateNoFormatProvider.Lcid = Convert.ToInt32(TryGetValue(formatElement, "Lcid"));
            licensePlateNoFormatProvider.Sample = TryGetValue(formatElement, "Sample");
            licensePlateNoFormatProvider.Description = TryGetValue(formatElement, "Description");
            licensePlateNoFormatProvider.CompletionMask = TryGetValue(formatElement, "CompletionMask");
            licensePlateNoFormatProvider.InternalName = internalNamePrefix + "_" + licensePlateNoFormatProvider.Name + "_FormatProvider";
            licensePlateNoFormatProvider.IsDefault = Convert.ToBoolean(TryGetValue(formatElement, "IsDefault", "False"));
            // IsAt and IsSw have no default and must be present. FormatType must name a member of
            // LicensePlateNoFormatType, and Enum.Parse throws for a missing or unknown value.
            licensePlateNoFormatProvider.IsAt = Convert.ToBoolean(TryGetValue(formatElement, "IsAt"));
            licensePlateNoFormatProvider.IsSw = Convert.ToBoolean(TryGetValue(formatElement, "IsSw"));
            licensePlateNoFormatProvider.FormatType = (LicensePlateNoFormatProvider.LicensePlateNoFormatType)Enum.Parse(typeof(LicensePlateNoFormatProvider.LicensePlateNoFormatType), TryGetValue(formatElement, "FormatType"));
            return CreateFormat(internalNamePrefix, displayNamePrefix, licensePlateNoFormatProvider);
        }
    }
}
