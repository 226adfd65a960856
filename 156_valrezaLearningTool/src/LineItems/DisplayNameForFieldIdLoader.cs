/*
 * Resolves the display name of a field. It prefers the per-doctype setting from the completion
 * field behavior service and falls back to the field's own display name. The two-argument overload
 * takes the doctype from the current training session and delegates to the three-argument one.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.LearningTool.LineItems
{
  public class DisplayNameForFieldIdLoader : IDisplayNameForFieldIdLoader
  {
    #region Implementation of IDisplayNameForFieldIdLoader

    public string GetDisplayName(int fieldId, int? tableId)
    {
      // Ids of zero or below are rejected before any service is queried.
      if (fieldId <= 0)
      {
        throw new ArgumentNullException("fieldId");
      }
      TrainingSession objCurrentTrainingSession = TrainingSession.Instance;
      Doctype objCurrentDoctype = objCurrentTrainingSession.ChosenDoctype;
      // With no doctype chosen, 0 is passed on, which the overload reads as "use the first
      // setting".
      int intCurrentDoctypeId = objCurrentDoctype != null
        ? objCurrentDoctype.Id
        : 0;
      string displayFieldName = this.GetDisplayName(fieldId, intCurrentDoctypeId, tableId);
      return displayFieldName;
    }

    public string GetDisplayName(int fieldId, int doctypeId, int? tableId)
    {
      ICompletionFieldBehaviorService objCompletionFieldBehaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
      DoctypeDisplaySettingContainer objSettingContainer = objCompletionFieldBehaviorService.GetSettingContainer(fieldId, tableId);
      if (objSettingContainer == null)
      {
        return null;
      }
      DoctypeDisplaySetting objDoctypeSetting;
      // For doctypeId 5 the container is indexed by 5. For 0 the first doctype setting in the
      // container is taken, if there is one.
      if (doctypeId > 0)
      {
        objDoctypeSetting = objSettingContainer[doctypeId];
      }
      else
      {
        objDoctypeSetting = objSettingContainer.DoctypeSettings.FirstOrDefault();
      }
      if (objDoctypeSetting != null)
      {
        return objDoctypeSetting.DisplayName;
      }
      // Reached only when a container exists but yields no doctype setting. Null is returned if
      // the field is not found either.
      IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
      Field field = fieldService.GetField(fieldId);
      if (field != null)
      {
        string displayName = field.DisplayName;
        return displayName;
      }
      return null;
    }

    #endregion
  }
}
