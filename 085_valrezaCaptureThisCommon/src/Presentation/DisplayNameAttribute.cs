using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

// ReSharper disable once CheckNamespace
// ReSharper disable once IdentifierTypo
namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// <see cref="DisplayNameAttribute"/> zum Auslesen von Anzeigenamen für Eigenschaften eines Objektes.
    /// </summary>
    public class DisplayNameAttribute : Attribute
    {
        /// <summary>
        /// Ruft den Wert der Eigenschaft ab.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DisplayNameAttribute"/>-Klasse.
        /// </summary>
        /// <param name="displayName">Der Anzeigename.</param>
        public DisplayNameAttribute(string displayName)
        {
            this.DisplayName = displayName;
        }
    }

    /// <summary>
    /// <see cref="DisplayNameAttributeHelper"/>, um den in der <see cref="DisplayNameAttribute"/> gepflegten Anzeigenamen zugreifen zu können.
    /// </summary>
    public static class DisplayNameAttributeHelper
    {
        /// <summary>
        /// Liefert den <see cref="DisplayNameAttribute.DisplayName"/>, welcher in der <see cref="DisplayNameAttribute"/> gepflegt ist.
        /// </summary>
        /// <param name="type">Typ.</param>
        /// <param name="memberName">Der Membername.</param>
        /// <returns>Der in der Attribute-Klasse gepflegte Anzeigename.</returns>
        public static string GetDisplayName(Type type, string memberName)
        {
            // This assumes at least one member with this name exists. An unknown name gives an
            // empty array, and info[0] then throws.
            var info = type.GetMember(memberName);

            // Only the first match is used, so with overloads only the first returned overload's
            // attribute counts.
            var memberInfo = info[0];
            // This is the attribute declared in this namespace, not
            // System.ComponentModel.DisplayNameAttribute. Passing false skips inherited
            // attributes.
            var attributes = memberInfo.GetCustomAttributes(typeof(DisplayNameAttribute), false);
            if (attributes.Any())
            {
                var displayNameAttribute = attributes[0] as DisplayNameAttribute;
                if (displayNameAttribute != null)
                {
                        return displayNameAttribute.DisplayName;
                }
            }
            // Null means the member has no such attribute.
            return null;
        }

        /// <summary>
        /// Liefert den <see cref="DisplayNameAttribute.DisplayName"/>, welcher in der <see cref="DisplayNameAttribute"/> gepflegt ist.
        /// </summary>
        /// <param name="type">Typ.</param>
        /// <param name="memberName">Der Membername.</param>
        /// <returns>Der in der Attribute-Klasse gepflegte Anzeigename.</returns>
        public static string GetTranslatedName(Type type, string memberName)
        {
            // The service is resolved with Get rather than TryGet, so a missing binding throws
            // instead of yielding null.
            var translationManager = Kernel.Instance.Get<ITranslationService>();

            var displayName = GetDisplayName(type, memberName);
            if (!string.IsNullOrEmpty(displayName))
            {
                // The member name is the translation key and the attribute text is the fallback,
                // so an untranslated key still shows the display name.
                var translatedText = translationManager.Translate(memberName, displayName);
                return translatedText;
            }

            // A missing or empty display name is logged as a warning and the raw member name is
            // returned, so callers always get text.
            var warningText = translationManager.Translate(TranslationKeys.Attribut_nicht_vorhanden) + " " + memberName;
            var logger = LogManager.GetLogger(typeof(DisplayNameAttributeHelper));
            logger.Warn(warningText);
            return memberName;
        }
    }
}
