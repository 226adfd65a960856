/*
 * Declares how completion checks custom settings for a field value and starts custom setting
 * training at a screen position.
 */
using System.Collections.Generic;
using System.Drawing;
using valreza.Learning.Core.IServices.Events;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ICustomSettingCompletionService
    {
        void Initialize();

        /// <summary>
        /// rowId and tableId default to -1 when they are not given.
        /// </summary>
        void CheckCustomSettings(int fieldId, object internalValue, int rowId = -1, int tableId = -1);

        event OnCustomSettingTableForTrainingChosenEventHandler CustomSettingTableForTrainingChosen;

        /// <summary>
        /// initContainers and runSearch are passed on with the field position and rule id for the
        /// training step.
        /// </summary>
        void ChooseTableForCustomSettingTraining(int fieldId, int tableId, int rowId,
                                                 Point screenPosition, int CustomSettingRuleId,
                                                 List<CustomSettingFormSearchContainer> initContainers, bool runSearch);

        void TryToAddCustomSetting(int fieldId, Point screenPosition, int rowId, int tableId);
    }
}
