/*
 * Applies text replacements given as source→target pairs in an XML parameter. Initialize requires
 * either the TextsToReplace key or the Charstoreplace key. It then calls DeserializeParameters to
 * parse the XML into TextsToReplace and reads the optional AbortAfterFirstMatch flag.
 * SerializeParameters writes the map back as XML with a root, pair, source and target structure.
 * Normalize either chains every replacement over the whole input or, in abort mode, replaces only
 * the first occurrence of the first pair that matches. Clone re-runs Initialize on copied
 * dictionaries, which parses the XML again.
 */
using valreza.AF.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class ReplaceTextNormalizationStep : NormalizationStep, INormalizationStep
  {
    public Dictionary<string, string> TextsToReplace;
    private bool _abortAfterFirstMatch;

    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      if ((!parameters.ContainsKey(NormalizationStepKeys.TextsToReplace)) && (!parameters.ContainsKey(NormalizationStepKeys.Charstoreplace)))
        throw new KeyNotFoundException();
      Configuration = config;
      Parameters = parameters;
      // DeserializeParameters reads the Parameters property, so it must come after the assignment
      // above.
      TextsToReplace = DeserializeParameters() as Dictionary<String, String>;
      Configuration[NormalizationStepKeys.Type] = Type;

      _abortAfterFirstMatch = false;
      if (Parameters.ContainsKey(NormalizationStepKeys.AbortAfterFirstMatch))
      {
        string abortString = Parameters[NormalizationStepKeys.AbortAfterFirstMatch];
        // TryParse leaves the flag false when the value cannot be parsed.
        bool.TryParse(abortString, out _abortAfterFirstMatch);
      }

      IsInitialized = true;
    }

    public override object DeserializeParameters()
    {
      var dic = new Dictionary<String, String>();
      var xmlString = String.Empty;

      if (Parameters.ContainsKey(NormalizationStepKeys.TextsToReplace))
      {
        xmlString = Parameters[NormalizationStepKeys.TextsToReplace];
      }

      // The fallback key is used when TextsToReplace is missing or holds an empty string.
      if (!xmlString.Any() && Parameters.ContainsKey(NormalizationStepKeys.Charstoreplace))
      { // Fallback
        xmlString = Parameters[NormalizationStepKeys.Charstoreplace];
      }

      // An empty or malformed string makes XElement.Parse throw. This happens, for example, when
      // TextsToReplace is empty and the fallback key is absent.
      XElement xml = XElement.Parse(xmlString, LoadOptions.PreserveWhitespace);      
      // Neither the root's name nor the pair elements' names are checked. Only pair elements that
      // have child elements are read.
      foreach (var outerNode in xml.Elements())
      {
        if (outerNode.HasElements)
        {
          string source = "";
          string target = "";

          // Source and target can appear in either order. A missing one stays "", and a repeated
          // one keeps the last value.
          foreach (var element in outerNode.Elements())
          {
            var name = element.Name.LocalName;

            if (name.Equals(NormalizationStepKeys.ReplacementSource))
            {
              source = element.Value;
            }
            if (name.Equals(NormalizationStepKeys.ReplacementTarget))
            {
              target = element.Value;
            }
            name = "";
          }

          // A source that appears twice makes Add throw. A pair without a source element is stored
          // under the key "".
          dic.Add(source, target);
        }
      }

      return dic;
    }

    public override string SerializeParameters()
    {
      // The pair elements written here carry the source and target children that
      // DeserializeParameters looks for.
      var rootNode = new XElement(NormalizationStepKeys.StepParameterNodeName);
      rootNode.SetAttributeValue(NormalizationStepKeys.StepParameterKey, NormalizationStepKeys.TextsToReplace);
      foreach (var replacement in TextsToReplace)
      {
        var replacementNode = new XElement(NormalizationStepKeys.ReplacementPair);
        var source = new XElement(NormalizationStepKeys.ReplacementSource);
        var target = new XElement(NormalizationStepKeys.ReplacementTarget);

        source.SetValue(replacement.Key);
        target.SetValue(replacement.Value);

        replacementNode.Add(source);
        replacementNode.Add(target);

        rootNode.Add(replacementNode);
      }

      var result = rootNode.ToString();

      return result;
    }

    public override string Normalize(string input)
    {
      if (!IsInitialized) throw new OperationCanceledException("NotInitialized!");

      var result = input;

      // With the pairs "a"→"b" then "b"→"c" and input "ab", chaining gives "bb" and then "cc",
      // while abort mode gives "bb".
      foreach (var replacePair in TextsToReplace)
      {
        var searchText = replacePair.Key;
        var replaceText = replacePair.Value;

        // In this mode each pair is applied to the original input, and the first matching pair
        // wins. Pairs do not chain.
        if (_abortAfterFirstMatch)
        {
          // An empty source matches at index 0, so in this mode its target is inserted at the
          // start of the input.
          var indexOfSearchText = input.IndexOf(searchText);
          if (indexOfSearchText >= 0)
          {
            var segment1 = input.Substring(0, indexOfSearchText);
            var segment2 = input.Substring(indexOfSearchText + searchText.Length);
            result = segment1 + replaceText + segment2;
            break;
          }
        }
        else
        {
          // Each replacement works on the output of the previous one. string.Replace throws for an
          // empty source string.
          input = input.Replace(searchText, replaceText);
          result = input;
        }
      }

      return result;
    }

    public override object Clone()
    {
      var clone = new ReplaceTextNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
