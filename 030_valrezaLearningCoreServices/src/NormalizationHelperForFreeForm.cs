/*
 * Normalizes one recognition result in place, looking up its field first when none is passed.
 */
using System;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.CaptureThis.Common.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services
{
  public class NormalizationHelperForFreeForm : NormalizationHelperBase
  {

    public NormalizationHelperForFreeForm(INormalizationService normalizationService)
      : base(normalizationService)
		{}

    public void ApplyNormalization(RecognitionResult recognitionResult, Field field = null)
    {
      if (recognitionResult == null) throw new ArgumentNullException("recognitionResult");

      // The lookup order is FieldId when it is positive, then the internal name, then the display
      // name. If all three are blank, field stays null.
      if (field == null)
      {
        var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        if (recognitionResult.FieldId > 0)
        {
          field = fieldService.GetField(recognitionResult.FieldId);
        }
        else if (!String.IsNullOrWhiteSpace(recognitionResult.InternalNameOfField))
        {
          field = fieldService.GetFieldByInternalName(recognitionResult.InternalNameOfField);
        }
        else if (!string.IsNullOrWhiteSpace(recognitionResult.FieldName))
        {
          field = fieldService.GetField(recognitionResult.FieldName);
        }
      }
      
      // A found field writes its id and both names back onto the result before normalizing its
      // Text. Without a field, nothing on the result changes.
      if (field != null)
      {
        recognitionResult.FieldId = field.Id;
        recognitionResult.InternalNameOfField = field.InternalName;
        recognitionResult.FieldName = field.Name;

        string inputValue = recognitionResult.Text;
        string result = ApplyNormalization(field, inputValue);
        
        // Set is called only when normalization changed the text, so an unchanged result is left
        // as it was.
        if(inputValue != result)
        {
          recognitionResult.Set(result);
        }
      }
      else
      {
        //keine PositionMap, keine Normalisierung im Internen Vorschlag
      }
    }
  }
}
