/*
 * Collects completion controls into four lists, one per interface or base type they match, and
 * ControlInitializer.CollectControls fills them by walking a control tree. The lookups search
 * these lists one entry at a time by field name or internal name. Reset and Clear act on the whole
 * set of controls.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class CompletionControlContainer
    {
        private List<ICompletionControl> _allCompletionControls;

        /// <summary>
        /// The list is created on first access, so none of these getters ever returns null and
        /// Clear can run before anything was added.
        /// </summary>
        public List<ICompletionControl> AllCompletionControls => _allCompletionControls ?? (_allCompletionControls = new List<ICompletionControl>());

        private List<CompletionControlBase> _allControlBaseControls;

        public List<CompletionControlBase> AllControlBaseControls => _allControlBaseControls ?? (_allControlBaseControls = new List<CompletionControlBase>());

        private List<IFieldCompletionControl> _allFieldControls;

        public List<IFieldCompletionControl> AllFieldControls => _allFieldControls ?? (_allFieldControls = new List<IFieldCompletionControl>());

        private List<ICanBeMappedForValidation> _canBeMappedForValidationControls;

        public List<ICanBeMappedForValidation> AllCanBeMappedValidationControls => _canBeMappedForValidationControls ?? (_canBeMappedForValidationControls = new List<ICanBeMappedForValidation>());

        public void ResetCompletionControls()
        {
            // Only entries in AllCompletionControls are reset. A control held only in the
            // base-type or validation lists is not reset here.
            foreach (ICompletionControl control in AllCompletionControls)
            {
                control.Reset();
            }
        }

        public void Clear()
        {
            AllCompletionControls.Clear();
            AllControlBaseControls.Clear();
            AllFieldControls.Clear();
            AllCanBeMappedValidationControls.Clear();
        }

        public ICanBeMappedForValidation GetMappedControlByInternalNameOfField(string internalName)
        {
            // Returns the first match in list order, or null if nothing matches. A later duplicate
            // with the same internal name is never returned.
            return AllCanBeMappedValidationControls.FirstOrDefault(x => x.InternalNameOfField == internalName);
        }

        public IFieldCompletionControl GetByInternalNameOfField(string internalName)
        {
            return AllFieldControls.FirstOrDefault(x => x.InternalNameOfField == internalName);
        }

        public IFieldCompletionControl Get(string fieldName)
        {
            // Matches on FieldName, not on InternalNameOfField as the two methods above do.
            return AllFieldControls.FirstOrDefault(x => x.FieldName == fieldName);
        }
    }
}
