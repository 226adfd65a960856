/*
 * Chooses the normalization for trained line-item cells and learning fields from their container
 * ids. A value of -1 means none, a positive id means that container, and 0 means the field-based
 * default rules of the base class.
 */
using System;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Core.Services
{
  public class NormalizationHelperForTraining : NormalizationHelperBase
  {

    public NormalizationHelperForTraining(INormalizationService normalizationService)
      : base(normalizationService)
		{}


    public string ApplyNormalization(TrainedLineItemCellData trainedLineItem, string text)
    {
      if (trainedLineItem == null) throw new ArgumentNullException("trainedLineItem");

      // Checks run in order: -1 returns the text, a positive own id wins, then the field type's
      // container, and then with id 0 the column id is used as a field id for the base rules. For
      // example, id 0 with no field type and ColumnId 12 normalizes as field 12. Any other
      // negative id, or 0 without a column, returns the text.
      if (trainedLineItem.NormalizationContainerId == -1)
      {
        // Keine Normalisierung
        return text;
      }
      else if (trainedLineItem.NormalizationContainerId > 0)
      {
        return NormalizationService.ApplyNormalization(trainedLineItem.NormalizationContainerId, text);
      }
      else if (trainedLineItem.FieldType != null && trainedLineItem.FieldType.NormalizationContainerId > 0)
      {
        return NormalizationService.ApplyNormalization(trainedLineItem.FieldType.NormalizationContainerId, text);
      }
      else if (trainedLineItem.NormalizationContainerId == 0 && trainedLineItem.ColumnId > 0)
      {
        //Standardnormalisierung

        //Achtung: Wir arbeiten mit der Spalte an sich. Falls es möglich sein sollte die Spalte von allen Feldern normalisiert zu haben, sollte hier die Normalisierung eines FieldTable genutzt werden
        var returnValue = base.ApplyNormalization(trainedLineItem.ColumnId, text);
        return returnValue;
      }
      else
        return text;
    }

    public string ApplyNormalization(LearningField learningField, String text)
    {
      if (learningField == null) throw new ArgumentNullException("learningField");

      // Same order without the field type step. Id 0 with a positive FieldId uses the base rules
      // for that field.
      if (learningField.NormalizationContainerId == -1)
      {
        // Keine Normalisierung
        return text;        
      }
      else if (learningField.NormalizationContainerId > 0)
      {
        return NormalizationService.ApplyNormalization(learningField.NormalizationContainerId, text);
      }
      else if (learningField.NormalizationContainerId == 0 && learningField.FieldId > 0)
      {
        //Standardnormalisierung
        var returnValue = base.ApplyNormalization(learningField.FieldId, text);
        return returnValue;
      }
      else
        return text;
    }

  }
}
