/*
 * Normalization step that replaces substrings using source/target pairs from an XML parameter.
 * Initialize parses the CharsToReplace fragment into a dictionary. SerializeParameters writes the
 * same shape back: a param element whose replacement children each hold a source and a target.
 * Normalize applies the pairs one after another to the same string.
 */
namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;
  using System.Xml.Linq;

  /// <summary>
  /// replaces all occurences of a char in a string with a replacement char
  /// </summary>
  public class ReplaceCharsNormalizationStep : NormalizationStep, INormalizationStep
  {
    /// <summary>
    /// Keys are the source strings and values are the targets. Keys are unique because they come
    /// from Dictionary.Add.
    /// </summary>
    public Dictionary<String, String> CharsToReplace;

    #region Initialization

    public override void Initialize(IDictionary<String, String> config, IDictionary<String, String> parameters)
    {
      // Checks the key before storing anything. Parsing errors in the XML are thrown from
      // DeserializeParameters during Initialize.
      if (!parameters.ContainsKey(NormalizationStepKeys.Charstoreplace))
        throw new KeyNotFoundException();

      Configuration = config;
      Parameters = parameters;

      CharsToReplace = DeserializeParameters() as Dictionary<String, String>;

      Configuration[NormalizationStepKeys.Type] = Type;
      IsInitialized = true;
    }

    /// <summary>
    /// Reads every child of the root, whatever the root's name. A child with no element children is
    /// skipped. A missing source or target child leaves that side as "". A repeated source makes
    /// Dictionary.Add throw. Whitespace is preserved, so a single space works as a source or
    /// target.
    /// </summary>
    public override object DeserializeParameters()
    {
      var replacementPairs = new Dictionary<String, String>();
      String replacementParameter = Parameters[NormalizationStepKeys.Charstoreplace];

      XElement replacementParameterRoot = XElement.Parse(replacementParameter, LoadOptions.PreserveWhitespace);
      foreach (XElement replacementPair in replacementParameterRoot.Elements())
      {
        if (replacementPair.HasElements)
        {
          String replacementSource = "";
          String replacementTarget = "";
          foreach (XElement xElement in replacementPair.Elements())
          {
            String name = xElement.Name.LocalName;

            if (name.Equals(NormalizationStepKeys.ReplacementSource))
            {
              replacementSource = xElement.Value;
            }

            if (name.Equals(NormalizationStepKeys.ReplacementTarget))
            {
              replacementTarget = xElement.Value;
            }
          }


          // A pair whose source is "" is accepted here. String.Replace then throws for it in
          // Normalize.
          replacementPairs.Add(replacementSource, replacementTarget);
        }
      }
      return replacementPairs;
    }

    /// <summary>
    /// Builds param, with paramkey="CharsToReplace", containing one replacement element with a
    /// source and a target per pair. DeserializeParameters can parse this output, because it reads
    /// the root's children without checking the root's name.
    /// </summary>
    public override string SerializeParameters()
    {
      var parameter = new XElement(NormalizationStepKeys.StepParameterNodeName);
      parameter.SetAttributeValue(NormalizationStepKeys.StepParameterKey, NormalizationStepKeys.Charstoreplace);
      foreach (var pair in CharsToReplace)
      {
        var pairNode = new XElement(NormalizationStepKeys.ReplacementPair);
        var sourceNode = new XElement(NormalizationStepKeys.ReplacementSource);
        var targetNode = new XElement(NormalizationStepKeys.ReplacementTarget);
        sourceNode.SetValue(pair.Key);
        targetNode.SetValue(pair.Value);
        pairNode.Add(sourceNode);
        pairNode.Add(targetNode);
        parameter.Add(pairNode);
      }
      return (parameter.ToString());
    }

    #endregion

    #region Normalize

    /// <exception cref="OperationCanceledException">NotInitialized</exception>
    public override String Normalize(String input)
    {
      // Throws until Initialize has loaded CharsToReplace.
      if (!IsInitialized)
        throw new OperationCanceledException("NotInitialized!");

      String normalizedInput = input;

      //replace each char
      foreach (var charToReplaceWith in CharsToReplace)
      {
        input = input.Replace(charToReplaceWith.Key, charToReplaceWith.Value);

        normalizedInput = input;
      }

      return normalizedInput;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new ReplaceCharsNormalizationStep();
      // The clone parses its own copy of the parameter XML.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
