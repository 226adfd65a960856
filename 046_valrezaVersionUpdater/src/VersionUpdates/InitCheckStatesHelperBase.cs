/*
 * Shared lookup-or-create logic for check status and check text fields, leaving the value-list
 * setup of status fields to subclasses through InitCheckStates.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;

namespace valreza.VersionUpdater.VersionUpdates
{
    public abstract class InitCheckStatesHelperBase
    {
        /// <summary>
        /// Creates a missing status field as a Font-valued field of the Text field type, excluded
        /// from statistics, marks it UseForCustomSettings and saves it; new or existing, the field
        /// then goes through the subclass InitCheckStates, so every call rebuilds its value list.
        /// </summary>
        public Field InitStatusField(
            IServiceFactory serviceFactory,
            string internalFieldName,
            string translationKey)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");

            var field = fieldService.GetFieldByInternalName(internalFieldName);

            if (field == null)
            {
                field = CreateFieldHelper.GetOrCreateFieldByInternalName(
                    textType,
                    fieldService,
                    internalFieldName,
                    translationKey,
                    ignoreInStatistic: true,
                    valueType: FieldValueType.Value.Font
                );
                field.UseForCustomSettings = true;
                fieldService.Update(field);
            }

            InitCheckStates(serviceFactory, fieldService, field);
            return field;
        }

        /// <summary>
        /// Creates a missing text field with UseForCustomSettings cleared and saves it; an existing
        /// field is returned unchanged, and no value list is built.
        /// </summary>
        public Field InitTextField(
            IServiceFactory serviceFactory,
            string internalFieldName,
            string translationKey)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");

            var field = fieldService.GetFieldByInternalName(internalFieldName);

            if (field == null)
            {
                field = CreateFieldHelper.GetOrCreateFieldByInternalName(
                    textType,
                    fieldService,
                    internalFieldName,
                    translationKey);
                field.UseForCustomSettings = false;
                fieldService.Update(field);
            }

            return field;
        }

        /// <summary>
        /// Receives the status field after lookup or creation; both overrides shown throw when its
        /// Id is not positive.
        /// </summary>
        protected abstract void InitCheckStates(IServiceFactory serviceFactory, IFieldService fieldService, Field field);
    }
}
