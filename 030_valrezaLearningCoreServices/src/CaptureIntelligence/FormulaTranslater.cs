using valreza.CaptureThis.Common.Exceptions;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.IServices;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    /// <summary>
    /// Formula_Translation Functionality:
    /// Provides abilities to translate Formulas to Entity-IDs and back.
    /// </summary>
    public class FormulaTranslater: valreza.Learning.Core.ServiceBase.ServiceBase
    {
        /// <summary>
        /// Use <code>Get_NamedField_Formula</code> to create a Field-Formula.
        /// If you want to create a custom Formula you can directly call the Translate_NamedField_to_IdField function.
        /// </summary>
        /// <param name="field">Pass in the field for which the formula should be created.</param>
        /// <returns>Returns a Field-Formula using the internal FieldName.</returns>
        public string Get_NamedField_Formula(Field field)
        {
            // The formula is the field prefix followed by the field's name, which is the form
            // Translate_NamedField_to_IdField expects as input.
            return CiFormulaParser.fielddPrefix + field.Name.ToString();
        }


        /// <summary>
        /// Translates the Field-Names used in a Configuration-Formula into their correpsonding Field-Ids.
        /// </summary>
        /// <param name="formula">The Formula which should be translated.</param>
        /// <returns>The new formula using Field-Ids.</returns>
        public string Translate_NamedField_to_IdField(string formula)
        {
            // Only formulas that start with the field prefix can be translated; anything else is
            // rejected before any lookup.
            if (!formula.StartsWith(CiFormulaParser.fielddPrefix))
            {
                throw new CiFormulaException("Fehler. Die Formel kann nicht übersetzt werden. " + formula, null, valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.NoWriteAndDontThrow);
            }

            var fieldService = ServiceFactory.Get<IFieldService>();

            // Replace removes every occurrence of the prefix, not only the leading one, so a name
            // that itself contains the prefix text would be shortened.
            string fieldName = formula.Replace(CiFormulaParser.fielddPrefix, "");

            // The lookup is by name; a missing field gives null rather than an exception, which is
            // handled below.
            Field f = fieldService.GetField(fieldName);

            if (f == null)
            {
                throw new CiFormulaException("Fehler. Ein Feld mit dem Namen " + fieldName + "existiert nicht. " + formula, null, valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.NoWriteAndDontThrow);
            }

            // The result keeps the same prefix and swaps only the name for the numeric id, so the
            // id form can be translated back with Translate_IdField_to_NamedField.
            return CiFormulaParser.fielddPrefix + f.Id.ToString();
             
        }

        /// <summary>
        /// Translates the Field-Ids used in a Configuration-Formula into their correpsonding Field-Names.
        /// </summary>
        /// <param name="formula">The Formula which should be translated.</param>
        /// <returns>The new formula using Field-Names.</returns>
        public string Translate_IdField_to_NamedField(string formula)
        {
            if (!formula.StartsWith(CiFormulaParser.fielddPrefix))
            {
                throw new CiFormulaException("Fehler. Die Formel kann nicht übersetzt werden. " + formula, null, valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.NoWriteAndDontThrow);
            }

            // Everything after the prefix has to parse as an int; a name left in an id formula
            // ends up in the else branch.
            string strId = formula.Replace(CiFormulaParser.fielddPrefix, "");
            int id = 0;

            if (int.TryParse(strId,out id))
            {
                var fieldService = ServiceFactory.Get<IFieldService>();
                Field f = fieldService.GetField(id);

                if (f == null)
                {
                    throw new CiFormulaException("Fehler. Ein Feld mit der Id " + id + "existiert nicht. " + formula, null, valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.NoWriteAndDontThrow);
                }

                // This mirrors Translate_NamedField_to_IdField, so the two methods round-trip for
                // a field that exists.
                return CiFormulaParser.fielddPrefix + f.Name.ToString();
            }
            else
            {
                throw new CiFormulaException("Fehler. Die Feldübersetzung für die Id" + strId + "hat fehlgeschlagen. " + formula, null, valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.NoWriteAndDontThrow);
            }
   
        }
    }
}
