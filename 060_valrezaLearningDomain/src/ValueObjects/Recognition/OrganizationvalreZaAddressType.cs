/*
 * Models the five address kinds of a contact number as shared instances, each identified by a
 * one-letter prefix, and classifies contact numbers by their first character. The implicit string
 * conversion lets an instance stand in for its letter, and that is how the prefix arrays and the
 * keys of the GetAll dictionary are built. The Trim methods strip a leading prefix from document
 * values. The Get...Statement helpers return SQL-style filter fragments for a key column named by
 * the caller. Equality and the == operators compare prefixes, not references.
 */
using valreza.CaptureThis.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class OrganizationvalreZaAddressType
    {
        /// <summary>
        /// Each fragment uses the literal word KeyColumn as a placeholder that the matching Get
        /// method replaces. The outer-company fragment holds it twice, so both occurrences are
        /// replaced: a key column of A.Nr gives " (A.Nr NOT LIKE 'K%' AND A.Nr NOT LIKE 'D%') ".
        /// </summary>
        private const string ProhibitOuterCompanyStatement = " (KeyColumn NOT LIKE 'K%' AND KeyColumn NOT LIKE 'D%') ";
        private const string ProhibitInterCompanyStatement = " (KeyColumn NOT LIKE 'M%') ";
        private const string AllowedForEmptyAdressesStatement = " (KeyColumn LIKE 'M%') ";

        /// <summary>
        /// The constructor is private, so the five static instances below are the only ones
        /// created.
        /// </summary>
        private OrganizationvalreZaAddressType(string prefix)
        {
            Prefix = prefix;
        }

        public string Prefix { get; }

        public static readonly OrganizationvalreZaAddressType Creditor = new OrganizationvalreZaAddressType("K");
        public static readonly OrganizationvalreZaAddressType Debitor = new OrganizationvalreZaAddressType("D");
        public static readonly OrganizationvalreZaAddressType Client = new OrganizationvalreZaAddressType("M");
        public static readonly OrganizationvalreZaAddressType Formular = new OrganizationvalreZaAddressType("F");
        public static readonly OrganizationvalreZaAddressType SenderGroup = new OrganizationvalreZaAddressType("G");

        /// <summary>
        /// These arrays are built through the implicit string conversion, so they hold the letters
        /// K, D, M, F and G, and ReceiverPrefixes leaves out G. They must stay below the instance
        /// fields, because static initializers run in textual order and an instance read earlier
        /// would still be null.
        /// </summary>
        public static readonly string[] AddressPrefixes = { Creditor, Debitor, Client, Formular, SenderGroup };
        public static readonly string[] SenderPrefixes = { Creditor, Debitor, Client, Formular, SenderGroup };
        public static readonly string[] ReceiverPrefixes = { Creditor, Debitor, Client, Formular };

        public static string GetProhibitOuterCompanyStatement(string keyColumnName)
        {
            // string.Replace substitutes every occurrence and matches case-sensitively.
            // keyColumnName is inserted verbatim into the fragment.
            return ProhibitOuterCompanyStatement.Replace("KeyColumn", keyColumnName);
        }

        public static string GetProhibitInterCompanyStatement(string keyColumnName)
        {
            return ProhibitInterCompanyStatement.Replace("KeyColumn", keyColumnName);
        }

        public static string GetAllowedForEmptyAdressesStatement(string keyColumnName)
        {
            return AllowedForEmptyAdressesStatement.Replace("KeyColumn", keyColumnName);
        }

        /// <summary>
        /// Maps each prefix letter to its label. Without a translation service, the raw
        /// TranslationKeys value is the label. A new dictionary is built, and all five labels are
        /// translated, on every call.
        /// </summary>
        public static Dictionary<string, string> GetAll(ITranslationService translationService = null)
        {
            bool isTranslationNeeded = translationService != null;

            return new Dictionary<string, string>
            {
                { Creditor, isTranslationNeeded ? translationService.Translate(TranslationKeys.Kreditor) : TranslationKeys.Kreditor },
                { Debitor, isTranslationNeeded ? translationService.Translate(TranslationKeys.Debitor) : TranslationKeys.Debitor },
                { Client, isTranslationNeeded ? translationService.Translate(TranslationKeys.Firma) : TranslationKeys.Firma },
                { Formular, isTranslationNeeded ? translationService.Translate(TranslationKeys.Formular) : TranslationKeys.Formular },
                { SenderGroup, isTranslationNeeded ? translationService.Translate(TranslationKeys.Absendergruppe) : TranslationKeys.Absendergruppe }
            };
        }

        /// <summary>
        /// Looks up the label for the contact number's first character, so "K100" gives the
        /// Kreditor label. The result is an empty string when no first character can be taken or
        /// the letter is not one of the five. That includes a lowercase "k100", because dictionary
        /// keys are compared exactly.
        /// </summary>
        public static string GetAddressTypeText(string contactNumber, ITranslationService translationService = null)
        {
            if (!contactNumber.TryGetFirstCharAsString(out string addressTypePrefix))
                return "";

            return GetAll(translationService).TryGetValue(addressTypePrefix, out string addressTypeText) ? addressTypeText : "";
        }

        /// <summary>
        /// Returns null when the contact number's first character matches no address type.
        /// </summary>
        public static OrganizationvalreZaAddressType GetAddressType(string contactNumber)
        {
            TryGetAddressType(contactNumber, out OrganizationvalreZaAddressType adressType);
            return adressType;
        }

        /// <summary>
        /// The checks run in a fixed order, but the five letters differ, so at most one can match.
        /// Each Is method extracts the first character again.
        /// </summary>
        public static bool TryGetAddressType(string contactNumber, out OrganizationvalreZaAddressType addressType)
        {
            if (IsCreditor(contactNumber))
            {
                addressType = Creditor;
                return true;
            }

            if (IsDebitor(contactNumber))
            {
                addressType = Debitor;
                return true;
            }

            if (IsClient(contactNumber))
            {
                addressType = Client;
                return true;
            }

            if (IsForm(contactNumber))
            {
                addressType = Formular;
                return true;
            }

            if (IsSenderGroup(contactNumber))
            {
                addressType = SenderGroup;
                return true;
            }

            addressType = null;
            return false;
        }

        /// <summary>
        /// Compares only the first character against the given list, using exact, case-sensitive
        /// string comparison. A contact number with no first character yields false.
        /// </summary>
        public static bool HasPrefix(string contactNumber, string[] prefixes)
        {
            if (!contactNumber.TryGetFirstCharAsString(out string addressTypePrefix))
            {
                return false;
            }

            bool hasPrefix = prefixes.Contains(addressTypePrefix);

            return hasPrefix;
        }

        /// <summary>
        /// All five Is methods share this shape: they take the first character as a string and
        /// compare it case-sensitively with one instance's Prefix. So "M7" is a client and "m7" is
        /// not.
        /// </summary>
        public static bool IsClient(string contactNumber)
        {
            if (!contactNumber.TryGetFirstCharAsString(out string addressTypePrefix))
            {
                return false;
            }

            bool isClient = addressTypePrefix == Client.Prefix;

            return isClient;
        }

        public static bool IsCreditor(string contactNumber)
        {
            if (!contactNumber.TryGetFirstCharAsString(out string addressTypePrefix))
            {
                return false;
            }

            bool isCreditor = addressTypePrefix == Creditor.Prefix;

            return isCreditor;
        }

        public static bool IsDebitor(string contactNumber)
        {
            if (!contactNumber.TryGetFirstCharAsString(out string addressTypePrefix))
            {
                return false;
            }

            bool isDebitor = addressTypePrefix == Debitor.Prefix;

            return isDebitor;
        }

        public static bool IsForm(string contactNumber)
        {
            if (!contactNumber.TryGetFirstCharAsString(out string addressTypePrefix))
            {
                return false;
            }

            bool isForm = addressTypePrefix == Formular.Prefix;

            return isForm;
        }

        public static bool IsSenderGroup(string contactNumber)
        {
            if (!contactNumber.TryGetFirstCharAsString(out string addressTypePrefix))
            {
                return false;
            }

            bool isSenderGroup = addressTypePrefix == SenderGroup.Prefix;

            return isSenderGroup;
        }

        /// <summary>
        /// True for the letters K, D or F; clients (M) and sender groups (G) give false.
        /// </summary>
        public static bool IsCreditorOrDebitorOrForm(string contactNumber)
        {
            return IsCreditor(contactNumber) || IsDebitor(contactNumber) || IsForm(contactNumber);
        }

        /// <summary>
        /// Tests whether key starts with this instance's own letter by dispatching to the matching
        /// Is method. So Creditor.CheckKey("K1") is true and Creditor.CheckKey("D1") is false.
        /// </summary>
        public bool CheckKey(string key)
        {
            if (Prefix == Creditor.Prefix)
                return IsCreditor(key);
            if (Prefix == Debitor.Prefix)
                return IsDebitor(key);
            if (Prefix == Client.Prefix)
                return IsClient(key);
            if (Prefix == Formular.Prefix)
                return IsForm(key);
            if (Prefix == SenderGroup.Prefix)
                return IsSenderGroup(key);
            return false;
        }

        public override int GetHashCode()
        {
            return Prefix.GetHashCode();
        }

        /// <summary>
        /// Prefixes are compared ordinally, ignoring case. An object of any other type, or null, is
        /// never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is OrganizationvalreZaAddressType addressType)
            {
                return string.Equals(Prefix, addressType.Prefix, StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        // serialize to string, not to class
        public override string ToString()
        {
            return Prefix;
        }

        // derive implicit from class to string
        public static implicit operator string(OrganizationvalreZaAddressType addressType)
        {
            // A null instance cannot be converted, because reading Prefix here dereferences it.
            return addressType.Prefix;
        }

        // equal operator
        public static bool operator ==(OrganizationvalreZaAddressType addressType1, OrganizationvalreZaAddressType addressType2)
        {
            // ReferenceEquals and is null are used so these checks do not call this operator
            // again. Two nulls are equal; a single null is not.
            if (ReferenceEquals(addressType1, addressType2))
                return true;
            if (addressType1 is null)
                return false;
            if (addressType2 is null)
                return false;

            return addressType1.Equals(addressType2);
        }


        public static bool operator !=(OrganizationvalreZaAddressType addressType1, OrganizationvalreZaAddressType addressType2)
        {
            return !(addressType1 == addressType2);
        }

        public static string TrimSenderAdressType(string documentValue, params string[] prefixesToTrim)
        {
            // An empty params list falls back to SenderPrefixes, which include the sender-group
            // letter G.
            string[] prefixes = prefixesToTrim.Length > 0 ? prefixesToTrim : SenderPrefixes;

            return TrimAdressType(documentValue, prefixes);
        }

        public static string TrimReceiverAdressType(string documentValue, params string[] prefixesToTrim)
        {
            // The receiver default omits G, so "G77" comes back unchanged while "K77" becomes
            // "77".
            string[] prefixes = prefixesToTrim.Length > 0 ? prefixesToTrim : ReceiverPrefixes;

            return TrimAdressType(documentValue, prefixes);
        }

        public static string TrimAdressType(string documentValue, params string[] prefixesToTrim)
        {
            // Null, empty or whitespace-only values are returned as they are.
            if (string.IsNullOrWhiteSpace(documentValue))
                return documentValue;

            string[] prefixes = prefixesToTrim.Length > 0 ? prefixesToTrim : AddressPrefixes;

            // Only the first prefix in list order that matches is removed, and only once, so "KK5"
            // becomes "K5". StartsWith(string) compares case-sensitively, so "k5" is not trimmed.
            foreach (string prefix in prefixes)
            {
                if (documentValue.StartsWith(prefix))
                    return documentValue.Substring(prefix.Length);
            }

            return documentValue;
        }

        public static bool IsValidPrefix(string prefix)
        {
            // Uppercasing first makes "m" valid as well as "M". Any string longer than one
            // character returns false, because the list holds only single letters.
            return AddressPrefixes.Contains(prefix.ToUpper());
        }
    }
}
