/*
 * Builds a context menu of lookup-rule actions for one field and sends a clicked entry to lookup
 * training. ShowContextMenu stores the given completion service in a static field and wires the
 * click handler once per strip. It then resolves the lookup and translation services from the
 * kernel and appends entries: the rule that recognized the field, a search over all rules for the
 * current value, and one new-rule entry per lookup table containing the field. The click handler
 * later reads that static field, so it uses the service passed by the most recent ShowContextMenu
 * call. Exceptions raised during a click are logged and handed to the kernel's exception handler.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public static class LookupContextMenuService
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupContextMenuService));

        /// <summary>
        /// Shared by every menu. It is overwritten on each ShowContextMenu call and read only by
        /// contextMenuStrip_ItemClicked, so a click uses the service from the latest call,
        /// whichever strip was clicked.
        /// </summary>
        private static ILookupCompletionService
            _lookupCompletionService = null;

        #endregion Fields

        #region Methods

        public static void ShowContextMenu(LookupViewResultForCompletion lookupRuleView,
            Field field, System.Drawing.Point pt, string fieldValue, Control control,
            ILookupCompletionService lookupCompletionService,
            ContextMenuStrip contextMenuStripForLookup = null, bool show = true)
        {
            _lookupCompletionService = lookupCompletionService;

            // A caller may pass an existing strip to reuse it; items are appended to whatever it
            // already holds and nothing is cleared here.
            if (contextMenuStripForLookup == null)
            {
                contextMenuStripForLookup = new ContextMenuStrip();
            }

            // Removing before adding keeps exactly one subscription when the same strip is passed
            // again. Delegates to the same static method compare equal, so the removal finds the
            // earlier one; without it, each reuse would add one more training call per click.
            contextMenuStripForLookup.ItemClicked -= new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);
            contextMenuStripForLookup.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);

            var lookupTableService = Kernel.Instance.Get<ILookupTableService>();
            var translationService = Kernel.Instance.Get<ITranslationService>();

            if (lookupRuleView != null)
            {
                ILookupRuleService lookupService = Kernel.Instance.Get<ILookupRuleService>();
                LookupRule lookupRule = lookupService.GetById(lookupRuleView.LookupRuleId, false);

                // A view that points to a deleted rule only shows a message. No used-rule entry is
                // added, but the rest of the menu is still built.
                if (lookupRule == null)
                {
                    string message = string.Format(translationService.Translate(TranslationKeys.Regel_existiert_nicht_mehr, "Achtung: Die Regel #{0} die zum Erkennen des Feldes geführt hat exisitiert nicht mehr!"), lookupRuleView.LookupRuleId);
                    MessageBoxAdapter.Show(message);
                }

                if (lookupRule != null)
                {
                    var lookupTable = lookupTableService.GetLookupTable(lookupRule.LookupTable.Id);
                    var menuItemText1 = string.Format(translationService.Translate(TranslationKeys.Verwendete_Regel_anzeigen, "Verwendete Regel  #{0} anzeigen"), lookupRule.Id);
                    // Only this entry passes a real rule id; the others pass -1 in that position.
                    LookupTableMenuItem item1 = new LookupTableMenuItem(lookupTable, field.Id, -1, -1, menuItemText1, lookupRule.Id, null, true);
                    contextMenuStripForLookup.Items.Add(item1);
                }
            }

            // The all-rules entry needs a value and appears only when exactly one lookup table is
            // returned for the field. With zero or several tables it is left out.
            if (!string.IsNullOrEmpty(fieldValue))
            {
                var lookupTablesForField = CompletionSession.Instance.LookupCompletionService.GetLookupTables(field.Id);
                if (lookupTablesForField.Count == 1)
                {
                    List<LookupFormSearchContainer> lookupFormSearchContainer = new List<LookupFormSearchContainer>();
                    LookupFormSearchContainer formSearchContainer = new LookupFormSearchContainer()
                    {
                        FieldId = field.Id,
                        Value = fieldValue,
                        ShowIfConditionNotExists = field.InternalName == "SupplierRefId" || field.InternalName == "ExternalClientNumber"
                    };
                    lookupFormSearchContainer.Add(formSearchContainer);
                    LookupTableMenuItem item1 = new LookupTableMenuItem(lookupTablesForField.ElementAt(0), field.Id, -1, -1,
                        string.Format(translationService.Translate(TranslationKeys.Alle_Regeln_anzeigen,
                            "Alle Regeln für {0} anzeigen"), fieldValue), -1, lookupFormSearchContainer, true);
                    contextMenuStripForLookup.Items.Add(item1);
                }
            }


            // Every lookup table whose regular or virtual fields include this field adds its own
            // new-rule entry. For example, a field used by two tables adds two entries. Here
            // fieldValue may be null or empty and is passed on unchanged.
            var lookupTables = lookupTableService.GetLookupTables();
            foreach (var lookupTable in lookupTables)
            {
                var usesField = lookupTable.Fields.Any(c => c.Id == field.Id) || lookupTable.VirtualFields.Any(c => c.Id == field.Id);
                if (usesField)
                {
                    List<LookupFormSearchContainer> lookupFormSearchContainer = new List<LookupFormSearchContainer>();
                    LookupFormSearchContainer formSearchContainer = new LookupFormSearchContainer()
                    {
                        FieldId = field.Id,
                        Value = fieldValue,
                        ShowIfConditionNotExists = field.InternalName == "SupplierRefId" || field.InternalName == "ExternalClientNumber"
                    };
                    lookupFormSearchContainer.Add(formSearchContainer);
                    LookupTableMenuItem item1 = new LookupTableMenuItem(lookupTable, field.Id, -1, -1,
                        string.Format(translationService.Translate(TranslationKeys.Neue_Regel_anlegen, "Neue Regel für {0} anlegen"), lookupTable.DisplayName),
                        -1, lookupFormSearchContainer, false);
                    contextMenuStripForLookup.Items.Add(item1);
                }
            }

            // With show set to false the items are only added, and the caller decides when or
            // whether the strip is displayed.
            if (show) contextMenuStripForLookup.Show(control, pt);
        }

        private static void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // Items of any other type are ignored.
                LookupTableMenuItem menuItem = e.ClickedItem as LookupTableMenuItem;
                if (menuItem != null)
                {
                    // Cursor.Position is read at click time in screen coordinates. All other
                    // arguments come from the item as it was built in ShowContextMenu.
                    _lookupCompletionService.ChooseTableForLookupTraining(menuItem.LookupTable, menuItem.FieldId,
                        menuItem.TableId, menuItem.RowId, System.Windows.Forms.Cursor.Position, menuItem.LookupRuleId,
                        menuItem.SearchContainers, menuItem.RunSearch);
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps a failing training call from escaping the WinForms event.
                HandleException(ex);
            }
        }

        private static void HandleException(Exception ex)
        {
            // The exception is logged before it is passed to the kernel-resolved
            // IExceptionHandler.
            _log.Error(ex);
            var ehandler = Kernel.Instance.Get<IExceptionHandler>();
            ehandler.HandleException(ex);
        }
        #endregion Methods
    }
}
