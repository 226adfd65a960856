/*
 * Checks that a row model has a value in the key column of the value list behind a given field.
 * The constructor resolves the field and value-list services from the Ninject kernel, and the
 * validator then looks up the field's first value list. It reads the key column's name, with
 * spaces removed, from the row by reflection. A blank value yields an invalid result with a
 * message naming the column.
 */
using System.Linq;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.ValueListEntities;
using Ninject;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    public class CompanyOrganizationalUnitRowModelValidator
    {
        private IValueListService _valueListService;
        private IFieldService _fieldService;
        /// <summary>
        /// Resolves both services once from the shared kernel, so the kernel must be configured
        /// before a validator is created.
        /// </summary>
        public CompanyOrganizationalUnitRowModelValidator()
        {
            _valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        }

        public class ValidatonResult
        {
            public bool IsValid { get; set; }
            public string Message { get; set; }
        }

        public ValidatonResult ValidateFilledKeyColumn(CompanyOrganizationalUnitRowModel model, string internalFieldName)
        {
            var validationResult = new ValidatonResult() { IsValid = true };

            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            // First throws when the field has no value list ids.
            var valueListId = field.ValueListIds.First();
            var valueList = _valueListService.GetValueList(valueListId);

            var keyColumnName = valueList.GetKeyColumnName();

            if (string.IsNullOrWhiteSpace(keyColumnName)) return validationResult;
            
            // Spaces are removed so a column name such as "Number 2" matches the property Number2.
            keyColumnName = keyColumnName.Replace(" ", "");
            object valueOfKeyColumn = null;
            if(!string.IsNullOrWhiteSpace(keyColumnName))
            {
                // Appending string.Empty turns a null value or a missing property into "", which
                // the next check treats as blank.
                valueOfKeyColumn = GetPropertyValue(model, keyColumnName) + string.Empty;
            }

            if (string.IsNullOrWhiteSpace((string)valueOfKeyColumn))
            {
                validationResult.IsValid = false;
                validationResult.Message =
                    string.Format("Wert für Schlüsselspalte '{0}' muss angegeben werden", keyColumnName);

                return validationResult;
            }

            return validationResult;   
        }

        private static object GetPropertyValue(object source, string propertyName)
        {
            var result = source.GetType().GetProperty(propertyName);
            if (result != null)
            {
                return result.GetValue(source, null);
            }

            return null;
        }
    }
}
