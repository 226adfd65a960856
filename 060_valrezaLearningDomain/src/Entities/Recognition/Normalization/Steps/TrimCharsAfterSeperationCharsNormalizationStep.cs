/*
 * Removes configured characters that directly follow a separator character. Separators are tried
 * in configured order, only the first occurrence of each one is examined, and the method returns
 * after the first separator that removed anything. Initialize requires both the Charstotrim and
 * SeperationChar parameters. DeserializeParameters returns only the trim characters. Clone
 * re-initializes from copied dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class TrimCharsAfterSeperationCharsNormalizationStep : NormalizationStep, INormalizationStep
  {
    public char[] CharsToTrim; // chars which should be trimmed
    public char[] SeperationChars; // characters which indicate the end of a word
    bool _startTrimmed;
    bool _endTrimmed;

    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      Configuration = config;
      Parameters = parameters;

      CharsToTrim = SeperationChars = null;
      CharsToTrim = Parameters[NormalizationStepKeys.Charstotrim].ToCharArray();
      SeperationChars = Parameters[NormalizationStepKeys.SeperationChar].ToCharArray();

      Configuration[NormalizationStepKeys.Type] = Type;
      IsInitialized = true;
    }

    public override object DeserializeParameters()
    {
      var chars = Parameters[NormalizationStepKeys.Charstotrim].ToCharArray();
      return chars;
    }

    public override string SerializeParameters()
    {
      throw new NotImplementedException();
    }

    public override string Normalize(string input)
    {
      if (!IsInitialized) throw new OperationCanceledException("NotInitialized!");
      var result = input;
      bool modified = false;
      // Duplicates are removed from the stored arrays themselves, so later calls reuse the reduced
      // arrays.
      CharsToTrim = CharsToTrim.Distinct().ToArray();
      SeperationChars = SeperationChars.Distinct().ToArray();

      foreach (var seperationChar in SeperationChars)
      {
        if (result.Contains(seperationChar))
        {
          // Only the first occurrence of this separator is examined, and later occurrences keep
          // their following characters.
          int indexOf = result.IndexOf(seperationChar);
          // With trim characters " 0" and separator "-", "AB- 0 7" becomes "AB-7". The loop stops
          // at the end of the string or at the first character that is not in the trim set.
          while (result.Length > indexOf + 1 && CharsToTrim.Contains(result[indexOf + 1]))
          {
            result = result.Remove(indexOf + 1, 1);
            modified = true;
          }
        }
        // The method stops at the first separator that caused a removal. A separator that is
        // absent, or that is not followed by a trim character, passes control to the next
        // separator.
        if (modified)
        {
          return result;
        }
      }
      return result;
    }

    public override object Clone()
    {
      var clone = new TrimCharsAfterSeperationCharsNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
