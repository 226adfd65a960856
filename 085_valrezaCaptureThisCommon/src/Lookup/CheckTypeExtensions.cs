/*
 * Extension methods on the CheckType enum and on strings. Two switches classify check types, and
 * the remaining methods map between enum values, their member names and the names stored in
 * CheckTypeAttribute. GetTranslatedName finds the attribute by reflection, passes member name and
 * attribute name to the translation service taken from the Ninject kernel, and caches the result
 * per value in a static dictionary. The reverse lookups walk Enum.GetValues. They throw
 * ArgumentNullException for null or empty input, and InvalidOperationException with a translated
 * message when nothing matches.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using Ninject;
using valreza.Translation;
using valreza.Translation.Service;
using System.Linq;

namespace valreza.CaptureThis.Common.Lookup
{
  /// <summary>
  /// Erweiterungsmethoden für LookupRuleCheckType
  /// </summary>
  public static class CheckTypeExtensions
  {
    /// <summary>
    /// Filled by GetTranslatedName; once a value is stored here, its text is returned without
    /// asking the translation service again.
    /// </summary>
    private static readonly Dictionary<CheckType, string> _translatedChecktypes = new Dictionary<CheckType, string>();

    /// <summary>
    /// Ist angabe des Wertes erforderlich für diesen Pruefungstyp
    /// </summary>
    /// <param name="checkType"></param>
    /// <returns></returns>
    public static bool RequiresCheckValue(this CheckType checkType)
    {
      // The fourteen types listed need a user-given value to compare against; every other
      // CheckType returns false.
      switch (checkType)
      {
        case CheckType.Greater:
        case CheckType.GreaterEqual:
        case CheckType.Equal:
        case CheckType.Less:
        case CheckType.LessOrEqual:
        case CheckType.Contains:
        case CheckType.ContainsNot:
        case CheckType.Regex:
        case CheckType.NotInSelection:
        case CheckType.StartsWith:
        case CheckType.EndsWith:
        case CheckType.NotEquals:
        case CheckType.Format:
        case CheckType.InSelection:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Ist dieser Pruefungstyp eine Pruefung gegen eine Werteliste
    /// </summary>
    /// <param name="checkType"></param>
    /// <returns></returns>
    public static bool IsValueListExistenceCheck(this CheckType checkType)
    {
      // Only these four test against a list of values; each of them also returns true from
      // RequiresCheckValue.
      switch (checkType)
      {
        case CheckType.Equal:            
        case CheckType.NotEquals:        
        case CheckType.InSelection:      
        case CheckType.NotInSelection:   
          return true;        
        default:
          return false;                  
      }

    }

    /// <summary>
    /// Übersetzten Namen holen
    /// </summary>
    /// <param name="checkType"></param>
    /// <returns></returns>
    public static string GetTranslatedName(this CheckType checkType)
    {
      if (_translatedChecktypes.ContainsKey(checkType))
      {
        return _translatedChecktypes[checkType];
      }
      else
      {

        string memberName = checkType.ToString();
        Type enumType = checkType.GetType();
        // A value may stand under several names; the one that carries the attribute gives the key and text.
        System.Reflection.MemberInfo m = enumType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
          .FirstOrDefault(field => Equals(field.GetValue(null), checkType) && field.IsDefined(typeof(CheckTypeAttribute), false))
          ?? enumType.GetMember(memberName)[0];
        object[] attributes = m.GetCustomAttributes(typeof(CheckTypeAttribute), false);
        if (attributes.Any())
        {
          CheckTypeAttribute a = attributes[0] as CheckTypeAttribute;
          // The member name is passed as the key and the attribute's Name as the text argument;
          // the result is stored before returning, so later calls for this value hit the cache.
          string translatedName = Kernel.Instance.Get<ITranslationService>().Translate(m.Name, a.Name);
          _translatedChecktypes[checkType] = translatedName;
          return translatedName;
        }
        // Every CheckType value must carry a CheckTypeAttribute under one of its names; otherwise this throws.
        throw new InvalidOperationException(Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Attribut_nicht_vorhanden, "Attribut nicht vorhanden:") + " " + memberName);
      }
    }


    [Obsolete("Nur für Updater verwenden!")]
    public static string GetNameOld(this CheckType checkType)
    {
      // Unlike GetTranslatedName, this takes the member that ToString names and returns the raw
      // attribute text, untranslated and uncached.
      string memberName = checkType.ToString();
      Type enumType = checkType.GetType();
      System.Reflection.MemberInfo[] memberInfo = enumType.GetMember(memberName);
      System.Reflection.MemberInfo m = memberInfo[0];
      object[] attributes = m.GetCustomAttributes(typeof(CheckTypeAttribute), false);
      if (attributes.Any())
      {
        CheckTypeAttribute a = attributes[0] as CheckTypeAttribute;
        return a.Name;
      }
      throw new InvalidOperationException(Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Attribut_nicht_vorhanden, "Attribut nicht vorhanden:") + " " + memberName);
    }


    [Obsolete("Nur für Updater verwenden!")]
    public static CheckType GetCheckTypeFromOldName(this string nameFromAttribute)
    {
      if (string.IsNullOrEmpty(nameFromAttribute)) throw new ArgumentNullException();
      // Enum.GetValues lists values sorted by value, so the first value whose attribute name or
      // member name equals the input wins; GetNameOld throws for a value without the attribute,
      // which ends the search with that exception.
      foreach (CheckType checkType in Enum.GetValues(typeof(CheckType)))
      {
        string name = checkType.GetNameOld();
        if (name == nameFromAttribute)
        {
          return checkType;
        }else if ((checkType.ToString()??"") == nameFromAttribute)
        {
          return checkType;
        } 
      }

      throw new InvalidOperationException(Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Attribut_nicht_vorhanden, "Attribut nicht vorhanden:") + " " + nameFromAttribute.ToString());
    }

    public static CheckType GetCheckTypeFromTranslatedName(this string translatedName)
    {
      if (string.IsNullOrEmpty(translatedName)) throw new ArgumentNullException();
      // Calls GetTranslatedName for each value until one matches, which also fills the cache for
      // every value visited; the comparison is exact and case-sensitive.
      foreach (CheckType checkType in Enum.GetValues(typeof(CheckType)))
      {
        string name = checkType.GetTranslatedName();
        if (name == translatedName)
        {
          return checkType;
        }
      }

      throw new InvalidOperationException(Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Attribut_nicht_vorhanden, "Attribut nicht vorhanden:") + " " + translatedName.ToString());
    }

    public static CheckType GetCheckTypeFromString(this string checkTypeText)
    {
      if (string.IsNullOrEmpty(checkTypeText)) throw new ArgumentNullException();
      // Case-sensitive match against the names ToString produces: "Regex" maps to CheckType.Regex,
      // while "regex" or a numeric string ends in InvalidOperationException.
      foreach (CheckType checkType in Enum.GetValues(typeof(CheckType)))
      {
        string name = checkType.ToString();
        if (name == checkTypeText)
        {
          return checkType;
        }
      }
      throw new InvalidOperationException(Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Attribut_nicht_vorhanden, "Attribut nicht vorhanden:") + " " + checkTypeText.ToString());
    }


  }
}
