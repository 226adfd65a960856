/*
 * Strips special characters through the RemoveSpecialChars string extension. As a rule it returns
 * the result directly. As a normalization it passes ProcessCi to the inherited
 * ProcessNormalizdationDelegate to apply to the given target.
 */
using System;
using System.Xml.Serialization;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
  [Serializable]
  public class RemoveSpecialChars : CaptureIntelligenceBase
  {
    /// <summary>
    /// The service is kept in the inherited CiClassBase.
    /// </summary>
    public RemoveSpecialChars(CiClassBaseService classBase)
    {
      CiClassBase = classBase;
    }

    /// <summary>
    /// Display name for the class.
    /// </summary>
    public override string ToString()
    {
      return "Sonderzeichen entfernen";
    }

    [CiMainMethod(CiType.Rule)]
    [CiMethodValidity(CiMethodValidity.CellFieldFieldFormat, CiMethodValidity.RowFieldFixed, CiMethodValidity.RowFieldFixed
      )]
    [CiCategory("Datum")]
    [CiDescription("Entfernt Sonderzeichen")]
    [CiArgument("text", "text", "text", CiFormulaValidity.Fixed, true, null)]
    public string SONDERZEICHEN2(string text)
    {
      // Unlike ProcessCi, this passes its input to the extension with no empty check.
      return text.RemoveSpecialChars(true);
    }

    [CiMainMethod(CiType.Normalization)]
    [CiMethodValidity(CiMethodValidity.CellFieldFieldFormat, CiMethodValidity.RowFieldFixed, CiMethodValidity.RowFieldFixed, CiMethodValidity.Table
      )]
    [CiArgument("text", "text", "text", CiFormulaValidity.Expression | CiFormulaValidity.Value, true, null)]
    [CiCategory("Datum")]
    [CiDescription("Entfernt Sonderzeichen")]
    public void SONDERZEICHEN(object text)
    {
      // A null target is ignored.
      if (text != null)
      {
        ProcessNormalizdationDelegate(text, ProcessCi);           
      }
    }

    public string ProcessCi(string input)
    {
      // Null and empty input both give an empty string, without calling the extension.
      if (string.IsNullOrEmpty(input)) return "";
      return input.RemoveSpecialChars(true);
    }
  }
}
