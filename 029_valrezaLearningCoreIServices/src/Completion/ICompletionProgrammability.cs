using System.Collections.Generic;
using System.Windows.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Completion
{
    /// <summary>
    /// Script-facing API for completion. It combines the base programmability contract with field
    /// result access.
    /// </summary>
    public interface ICompletionProgrammability : IProgrammabilityBase, IGetFieldResult
    {
        /// <summary>
        /// completionControlContainer is typed as object, so implementations must cast it to the
        /// layout type they expect.
        /// </summary>
        void Initialize(DocumentContainer documentContainer, object completionControlContainer,
                        ICompletionSession completionSession);

        ICompletionSession Session { get; set; }
        
        /// <summary>
        /// Unfortunately User level scripts cannot access historic container methods of the compatibility layer. 
        /// Therefore a method is needed that decides if the script has access to likewise named methods.
        /// that users can code.
        /// </summary>
        InitializationState InitializationState { get; }
        
        // compatibility method for compatibility with old scripting API
        bool CheckValueList(string checkValue, string columnName, string valueListName,
                            out List<string> keys);

        // compatibility method for compatibility with old scripting API    
        bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2,
                            string valueListName, out List<string> keys);

        // compatibility method for compatibility with old scripting API    
        List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1,
            string checkValue2, string columnName2,
            string valueListName, string returnColumn);

        object GetFieldValue(string fieldName);

        /// <summary>
        /// Workaround method for gettings a fields value when GetFieldValue(string fieldName)
        /// is not available due to DbService access when not a PocessScript.
        /// </summary>
        object GetFieldValueUnsafe(string fieldName);
        
        /// <summary>
        /// rowId and tableId default to -1 when the caller does not give a row or table.
        /// </summary>
        object GetFieldValue(int fieldId, int rowId = -1, int tableId = -1);
        
        object GetFieldValueByInternalName(string internalName);
        
        DocumentField GetFieldValue(Field field, int rowId = -1, int tableId = -1);

        /// <summary>
        /// When state is omitted it defaults to null.
        /// </summary>
        void SetFieldValue(int fieldId, string text, ValidityContainer state = null);

        void SetFieldValue(string fieldName, string text, ValidityContainer state = null);

        /// <summary>
        /// Writes the value only when the field is not already completed.
        /// </summary>
        void SetFieldValueIfNotAlreadyCompleted(int fieldId, string value); 

        void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1
                           , int tableId = -1, LookupViewResultForCompletion lookupViewResult = null);

        /// <summary>
        /// With onlyIfNotCompleted set to true, this gives the same skip behaviour as
        /// SetFieldValueIfNotAlreadyCompleted for a Field object.
        /// </summary>
        void SetFieldValue(Field field, string text, object internalValue = null,
            bool onlyIfNotCompleted = false, ValidityContainer validity = null, int rowId = -1
            , int tableId = -1, LookupViewResultForCompletion lookupViewResult = null);

        void SetFieldValidity(Field field, ValidityContainer validity, int rowId = -1, int tableId = -1);

        void SetTabStatus(string tabPageName, ValidityContainer validity);

        Control GetControl(int fieldId);

        /// <summary>
        /// The argument is the id of the line-item table whose rows are counted.
        /// </summary>
        int GetRowCount(int tableIdFromCondition);

        object GetCompletionControl(string namePart);

        void ClearContainer();

        LineItemDataTable GetTable(int tableId);
    }
}
