/*
 * String keys for the XML tags, step attributes and parameter entries used by the normalization
 * steps, plus two replacement tables. The shown steps read their parameters from a dictionary
 * using these exact strings, and write their own Type under the "type" key. The fields are public
 * static and not readonly, so any code can reassign them for the whole process.
 * OnlyDigitsStandardCharReplacements maps characters that look like digits to those digits.
 * OnlyCharsStandardCharReplacements goes the other way. Its source keys are not unique ("1"
 * appears twice), and several sources share a target ("3", "&", "8" and "9" all give "B"), so
 * neither table can be inverted into the other.
 */
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;

  public class NormalizationStepKeys
  {
    // xml tags
    public static String Type = "type";

    /// <summary>
    /// Attribute keys stored beside "type" in a step's configuration.
    /// </summary>
    public static String Priority = "priority";

    public static String DisplayName = "displayname";

    /// <summary>
    /// The casing differs from the lower-case tag keys. Lookups need the exact string.
    /// </summary>
    public static String MultipleUsageAllowed = "MultipleUsageAllowed";

    /// <summary>
    /// Container and element names for the step list in XML.
    /// </summary>
    public static String StepsNodeName = "steps";

    public static String StepNodeName = "step";

    // key of step parameter. Not xml type.
    public static String StepParameterKey = "paramkey";
    /// <summary>
    /// Element name that ReplaceCharsNormalizationStep.SerializeParameters writes, with the
    /// StepParameterKey attribute holding the parameter's key.
    /// </summary>
    public static String StepParameterNodeName = "param";

    // parameter step names
    public static String Firstcharcount = "firstcharcount";
    /// <summary>
    /// Parsed with Int32.Parse by UseLastCharsNormalizationStep, so its value has to be an integer.
    /// </summary>
    public static String Lastcharcount = "lastcharcount";
    /// <summary>
    /// The value under this key is an XML fragment, parsed and written back by
    /// ReplaceCharsNormalizationStep.
    /// </summary>
    public static String Charstoreplace = "CharsToReplace";
    public static String TextsToReplace = "TextsToReplace";
    /// <summary>
    /// Element names for one pair inside the CharsToReplace fragment: a replacement element holding
    /// one source and one target child.
    /// </summary>
    public static String ReplacementPair = "replacement";
    public static String ReplacementSource = "source";
    public static String ReplacementTarget = "target";
    public static String AbortAfterFirstMatch = "AbortAfterFirstMatch";
    /// <summary>
    /// Each character of this value is removed on its own by RemoveCharsNormalizationStep. The
    /// value is not treated as one substring.
    /// </summary>
    public static String Charstoremove = "charstoremove";
    /// <summary>
    /// Each character of this value is trimmed from both ends by TrimCharsNormalizationStep.
    /// </summary>
    public static String Charstotrim = "charstotrim";
    public static String LevenshteinPercentage = "LevenshteinPercentage";
    public static String LevenshteinReference = "LevenshteinReference";

    //trim options for use step trim string  
    public static String TrimWhiteSpaces = "TrimWhiteSpaces";
    /// <summary>
    /// The value matches the step's class name, unlike the other option keys.
    /// </summary>
    public static String TrimSpecialChars = "TrimSpecialCharsNormalizationStep";

    public static String RemoveSpecialChars = "RemoveSpecialCharsNormalizationStep";
    public static String RemoveWhiteSpaces = "RemoveWhiteSpaces";
    public static String RemoveGermanicSpecialCharacters = "RemoveGermanicSpecialCharacters";
    public static String UseStandardCharReplacement = "UseStandardCharReplacement";

    /// <summary>
    /// Shared by both separator steps. The whole value is passed to IndexOf, so it may be longer
    /// than one character.
    /// </summary>
    public static String SeperationChar = "seperationchar";

    public static String FillChar = "FillChar";
    public static String PaddingDirection = "PaddingDirection";
    /// <summary>
    /// Allowed values for the PaddingDirection entry.
    /// </summary>
    public static String Left = "Left";
    public static String Right = "Right";
    public static String TargetLength = "TargetLength";

    /// <summary>
    /// Key for a step's conditions. ReadFromSeperationCharNormalizationStep sets CanHaveConditions
    /// to false.
    /// </summary>
    public static String Conditions = "conditions";
    public static String RegexToMatch = "RegexToMatch";
    /// <summary>
    /// Parameter keys for the regex step and the format step.
    /// </summary>
    public static String TargetFormat = "TargetFormat";

    //standard numbers chars replacement for use numbers symbol
    public static Tuple<string, string>[] OnlyDigitsStandardCharReplacements = new Tuple<string, string>[]
    {
      new Tuple<string, string>("o", "0"),
      new Tuple<string, string>("Q", "0"),
      new Tuple<string, string>("O", "0"),
      new Tuple<string, string>("U", "0"),
      new Tuple<string, string>("D", "0"),
      new Tuple<string, string>("|", "1"),
      new Tuple<string, string>("l", "1"),
      new Tuple<string, string>("i", "1"),
      new Tuple<string, string>("I", "1"),
      new Tuple<string, string>("?", "2"),
      new Tuple<string, string>("z", "2"),
      new Tuple<string, string>("Z", "2"),
      new Tuple<string, string>("A", "4"),
      new Tuple<string, string>("s", "5"),
      new Tuple<string, string>("S", "5"),
      new Tuple<string, string>("G", "6"),
      new Tuple<string, string>("b", "6"),
      new Tuple<string, string>("T", "7"),
      new Tuple<string, string>("B", "8"),
      new Tuple<string, string>("E", "8"),
      new Tuple<string, string>("&", "8"),
      new Tuple<string, string>("q", "9")
    };

    //standard chars chars replacement for use chars symbol
    public static Tuple<string, string>[] OnlyCharsStandardCharReplacements = new Tuple<string, string>[]
    {
      new Tuple<string, string>("0", "O"),
      new Tuple<string, string>("1", "l"),
      new Tuple<string, string>("1", "I"),
      new Tuple<string, string>("|", "I"),
      new Tuple<string, string>("2", "Z"),
      new Tuple<string, string>("3", "B"),
      new Tuple<string, string>("&", "B"),
      new Tuple<string, string>("4", "A"),
      new Tuple<string, string>("5", "S"),
      new Tuple<string, string>("6", "G"),
      new Tuple<string, string>("7", "T"),
      new Tuple<string, string>("8", "B"),
      new Tuple<string, string>("9", "B"),
    };
  }
}
