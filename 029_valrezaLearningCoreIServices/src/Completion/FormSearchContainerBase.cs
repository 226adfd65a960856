/*
 * Base for the search containers of the completion forms: holds a field id, a search value, the
 * field's internal name and the ShowIfConditionNotExists flag. SetField fills the id, name and
 * flag from a Field entity, while Value comes only from the constructor or its setter.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Completion
{
    public abstract class FormSearchContainerBase
    {
        private string _buildstack;
        protected FormSearchContainerBase()
        { }
        protected FormSearchContainerBase(int fieldId, string value)
            : this()
        {

            FieldId = fieldId;
            Value = value;
        }

        public int FieldId { get; set; }
        public string Value { get; set; }

        public bool ShowIfConditionNotExists { get; set; }

        public void SetField(Field field)
        {
            if (field != null)
            {
                FieldId = field.Id;

                // True only for the five listed internal names, compared case-sensitively with ==;
                // any other field resets it to false.
                ShowIfConditionNotExists = field.InternalName == "PersonalAccount"
                    || field.InternalName == "SupplierRefId"
                    || field.InternalName == "SenderGroup"
                    || field.InternalName == "ExternalClientNumber"
                    || field.InternalName == "CompanyOrganizationvalreZa3";

                internalNameOfField = field.InternalName;
            }
            else
            {
                // A null field gives id -1 and clears the flag, but keeps the previous
                // InternalNameOfField and Value.
                FieldId = -1;
                ShowIfConditionNotExists = false;
            }
        }
        private string internalNameOfField;
        public string InternalNameOfField
        {
            get { return internalNameOfField; }
            set { internalNameOfField = value; }
        }

        public override string ToString()
        {
            return $"FieldId: {FieldId}, Value: {Value}";
        }
    }
}
