/*
 * Maps a field to the normalization containers it names and runs the text through them via the
 * injected INormalizationService, which derived helpers reach through NormalizationService. A
 * field id is first resolved to a Field through the IoC kernel's IFieldService, and then the same
 * rules apply.
 */
using System;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services
{
  public abstract class NormalizationHelperBase
  {

    #region Felder

    private readonly INormalizationService _normalizationService;

    protected INormalizationService NormalizationService { get { return _normalizationService; } }
    #endregion

    #region ctor

    protected NormalizationHelperBase(INormalizationService normalizationService)
    {
      if (normalizationService == null) throw new ArgumentNullException("normalizationService");
      _normalizationService = normalizationService;
    }

    #endregion

    public string ApplyNormalization(int fieldId, string text)
    {
      if(fieldId<=0) throw new ArgumentOutOfRangeException("fieldId");

      var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
      var field = fieldService.GetField(fieldId);
      var result = ApplyNormalization(field, text);
      return result;
    }

    /// <summary>
    /// The field's own container wins. Otherwise every field type with a container is applied in
    /// turn, each taking the previous output, so types with containers 3, 0 and 7 send the text
    /// through 3 and then 7.
    /// </summary>
    public string ApplyNormalization(Field field, String text)
    {
      if (field == null) throw new ArgumentNullException("field");

      var containerFound = false;
      string result = text;
      if (field.NormalizationContainerId > 0)
      {
        containerFound = true;
        result = _normalizationService.ApplyNormalization(field.NormalizationContainerId, result);
      }
      else
      {
        foreach (var item in field.FieldTypes)
        {
          if (item.NormalizationContainerId > 0)
          {
            containerFound = true;
            result = _normalizationService.ApplyNormalization(item.NormalizationContainerId, result);
          }
        }
      }

      // Only when no container was found does a CurrencyUnit field get these characters stripped,
      // turning "E.U R" into "EUR".
      if (!containerFound && field.InternalName == "CurrencyUnit")
      {
        char[] removeChars = { '—', '•', '-', ':', ',', '.', '\\', '#', '\'', ';', ' ','#'};//LEARNING-1496
        foreach (char c in removeChars)
        {
          result = result.Replace(c.ToString(), "");
        }

      }

      return result;
    }

  }
}
