/*
 * A dialog that lists ProgrammabilityType entries in a checked list so the user can tick one or
 * several of them and, optionally, reorder them. Every Initialize overload ends in the
 * config-based one. That overload fills the candidate list if it is empty, translates the
 * descriptions and sorts them. It then adds the preselected types as checked items at the top and
 * all other types unchecked below them. After the dialog closes with OK, callers read
 * SelectedProgrammabilityTypes or SelectedFullTypeNames. Single-selection mode is enforced in the
 * ItemCheck handler and is also marked by a suffix on the window title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Translation;
using Ninject;

namespace valreza.LearningTool
{
    public partial class frmChooseType : FormBaseWithServices
    {
        #region Class Variables
        /// <summary>
        /// The title suffix used in single mode. The SingleSelectionMode setter finds this exact
        /// text in order to add or remove it, so its value must not change while it is appended to
        /// the title.
        /// </summary>
        private string _nurEineAuswahlErlaubtText = " - Nur eine Auswahl erlaubt";

        private bool _singleMode = false;

        /// <summary>
        /// The full candidate list, sorted by SortIndex and then by translated Description. It is
        /// filled by Initialize.
        /// </summary>
        private List<ProgrammabilityType> _allTypes = null;
        #endregion Class Variables

        #region Constructor

        public frmChooseType()
        {
            InitializeComponent();

            // ReSharper disable AssignNullToNotNullAttribute
            if (!DebugTools.IsVisualStudio && !DesignMode)
            // ReSharper restore AssignNullToNotNullAttribute
            {
                // Translation runs only when neither DebugTools.IsVisualStudio nor DesignMode is
                // true.
                Translate();
            }
        }

        private void Translate()
        {
            // This runs in the constructor, before SingleSelectionMode is set, so the suffix
            // appended to the title and later searched for is the translated text.
            _nurEineAuswahlErlaubtText = TranslationService.Translate(TranslationKeys.Nur_eine_Auswahl_erlaubt, _nurEineAuswahlErlaubtText);

            TranslationService.Translate(btnCancel);
            TranslationService.Translate(btnDown);
            TranslationService.Translate(btnOK);
            TranslationService.Translate(btnUp);

            TranslationService.Translate(this);
        }
        #endregion Constructor

        /// <summary>
        /// A null or blank name gives an empty preselection. This overload always turns on
        /// single-selection mode.
        /// </summary>
        public void Initialize(string selectedTypeName, Type type, List<Assembly> assembl = null)
        {
            List<string> types = new List<string>();

            if (!string.IsNullOrWhiteSpace(selectedTypeName))
            {
                types.Add(selectedTypeName);
            }

            Initialize(true, types, type, assembl);
        }

        public void Initialize(List<string> selectedTypeNames, Type type, List<Assembly> assembl = null)
        {
            Initialize(false, selectedTypeNames, type, assembl);
        }

        public void Initialize(bool singleSelectionMode, List<string> selectedTypeNames, Type type, List<Assembly> assembl = null)
        {
            // Types are fetched from IAssemblyService through the IoC kernel. The config overload
            // sorts them again after translating them.
            var assemblyService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
            var programmabilityTypes = assemblyService.GetProgrammabilityTypes(type, assembl).OrderBy(x => x.SortIndex).ThenBy(x => x.Description).ToList();

            Initialize(singleSelectionMode, selectedTypeNames, type, programmabilityTypes);
        }

        public void Initialize(bool singleSelectionMode, List<string> selectedTypeNames, Type type, List<ProgrammabilityType> programmabilityTypes)
        {
            // Assemblies and AllowSort keep whatever values the config gives them by default.
            valreza.Learning.WinForms.Tools.frmChooseTypeConfig config = new valreza.Learning.WinForms.Tools.frmChooseTypeConfig();
            config.Type = type;
            config.ProgrammabilityTypes = programmabilityTypes;
            config.SelectedTypeNames = selectedTypeNames;
            config.SingleSelectionMode = singleSelectionMode;

            Initialize(config);
        }

        public void Initialize(valreza.Learning.WinForms.Tools.frmChooseTypeConfig frmChooseTypeConfig)
        {
            // Certain FormChooseType usages require to populate ProgrammabilityTypes based on Assemblies.
            if (!frmChooseTypeConfig.ProgrammabilityTypes.Any())
            {
                // The list is filled only when the caller passed an empty one.
                // ProgrammabilityTypes must therefore not be null, or Any() above throws.
                var assemblyService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                var programmabilityTypes =
                    assemblyService.GetProgrammabilityTypes(frmChooseTypeConfig.Type, frmChooseTypeConfig.Assemblies)
                        .OrderBy(x => x.Description)
                        .ToList();
                frmChooseTypeConfig.ProgrammabilityTypes = programmabilityTypes;
            }

            foreach (var programmabilityType in frmChooseTypeConfig.ProgrammabilityTypes)
            {
                // Descriptions are overwritten in place on the passed objects, each using its own
                // text as the translation key and the fallback.
                programmabilityType.Description = this.TranslationService.Translate(programmabilityType.Description,
                                                                            programmabilityType.Description);
            }

            // Sorting happens after translation, so items with equal SortIndex appear in
            // alphabetical order of the translated text.
            _allTypes = frmChooseTypeConfig.ProgrammabilityTypes.OrderBy(x => x.SortIndex).ThenBy(x => x.Description).ToList();
            SingleSelectionMode = frmChooseTypeConfig.SingleSelectionMode;
            upDownPanel.Visible = frmChooseTypeConfig.AllowSort;

            // Suspends repainting until EndUpdate below, while every item is added.
            chkAssemblies.BeginUpdate();

            // Preselected names are matched by AssemblyQualifiedName, and names with no matching
            // type are ignored. In single mode the loop stops at the first match.
            var chosenTypeNames = frmChooseTypeConfig.SelectedTypeNames.Distinct().ToArray();
            var checkedTypes = new List<ProgrammabilityType>(chosenTypeNames.Length);
            foreach (var programmabilityType in chosenTypeNames)
            {
                var checkedType = _allTypes.FirstOrDefault(x => x.Type.AssemblyQualifiedName == programmabilityType);
                if (checkedType != null)
                {
                    bool doAdd = checkedTypes.All(x => x.Type.AssemblyQualifiedName != checkedType.Type.AssemblyQualifiedName);
                    if (doAdd)
                    {
                        checkedTypes.Add(checkedType);
                    }

                    if (frmChooseTypeConfig.SingleSelectionMode)
                    {
                        break;
                    }
                }
            }

            foreach (var selectedType in checkedTypes)
            {
                chkAssemblies.Items.Add(selectedType, true);
                if (frmChooseTypeConfig.SingleSelectionMode)
                {
                    break;
                }
            }

            // Every type whose name is not in SelectedTypeNames is appended unchecked, keeping the
            // order of _allTypes.
            foreach (ProgrammabilityType programmabilityType in _allTypes)
            {
                if (!frmChooseTypeConfig.SelectedTypeNames.Any(x => x == programmabilityType.Type.AssemblyQualifiedName))
                    chkAssemblies.Items.Add(programmabilityType, false);
            }

            chkAssemblies.EndUpdate();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Callers should read the selection only when DialogResult is OK. Cancel closes the
            // form without setting it.
            DialogResult = DialogResult.OK;
            Close();
        }

        public List<string> SelectedFullTypeNames
        {
            get
            {
                return SelectedProgrammabilityTypes.Select(x => x.Type.AssemblyQualifiedName).ToList();
            }
        }

        /// <summary>
        /// Returns the checked items in their current list order, so moves made with Up/Down change
        /// the order of the result.
        /// </summary>
        public List<ProgrammabilityType> SelectedProgrammabilityTypes
        {
            get
            {
                var result = new List<ProgrammabilityType>();

                foreach (var programmabilityType in chkAssemblies.Items)
                {
                    if (chkAssemblies.CheckedItems.Contains(programmabilityType))
                    {
                        var result2 = (ProgrammabilityType)programmabilityType;
                        result.Add(result2);
                    }
                }

                return result;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        public void MoveSelectedItem(bool moveUp)
        {
            var selectedItem = chkAssemblies.SelectedItem;
            // The check state is read before the item is removed, because reinserting it adds it
            // unchecked.
            var isSelectedItemChecked = chkAssemblies.CheckedItems.Contains(selectedItem);

            // ReSharper disable once RedundantJumpStatement
            if (selectedItem == null) return;

            // For example, in a list of five items, moving index 2 up removes it and reinserts it
            // at 1. Moving it down reinserts it at 3.
            int selectedIndex = chkAssemblies.Items.IndexOf(chkAssemblies.SelectedItem);
            chkAssemblies.Items.Remove(chkAssemblies.SelectedItem);
            if (moveUp)
            {
                if (selectedIndex > 0)   //is item above list top
                {
                    chkAssemblies.Items.Insert(selectedIndex - 1, selectedItem);
                }
                else
                {
                    chkAssemblies.Items.Insert(0, selectedItem);
                }
            }
            else
            {
                // Count here is taken after the removal. Moving down the last item of five (index
                // 4) gives Count 4, so it goes back in at 4 and stays last.
                if (selectedIndex < chkAssemblies.Items.Count)  //is item behind list end
                {
                    chkAssemblies.Items.Insert(selectedIndex + 1, selectedItem);
                }
                else
                {
                    chkAssemblies.Items.Insert(chkAssemblies.Items.Count, selectedItem);
                }
            }

            selectedIndex = chkAssemblies.Items.IndexOf(selectedItem);
            // Reselects the moved item and restores its check. In single mode that check fires
            // ItemCheck, which unchecks the others.
            chkAssemblies.SetSelected(selectedIndex, true);  //Selected item was removed from list
            if (isSelectedItemChecked)
                chkAssemblies.SetItemChecked(selectedIndex, isSelectedItemChecked);
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(true);
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(false);
        }

        public bool SingleSelectionMode
        {
            get { return _singleMode; }
            set
            {
                _singleMode = value;
                // The suffix is appended only once, however often the property is set to true.
                if (value && !Text.EndsWith(_nurEineAuswahlErlaubtText))
                {
                    Text = Text + _nurEineAuswahlErlaubtText;
                }
                if (!value && Text.Contains(_nurEineAuswahlErlaubtText))
                {
                    Text = Text.Replace(_nurEineAuswahlErlaubtText, "");
                }
            }
        }

        private void chkAssemblies_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void chkAssemblies_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                // ItemCheck fires before the new state is applied. In single mode every other item
                // is unchecked, whichever way item e.Index is changing.
                if (_singleMode)
                {
                    // can't use "i.value == check", as we also are in change event of list
                    for (int i = 0; i < chkAssemblies.Items.Count; i++)
                    {
                        if (i != e.Index)
                            chkAssemblies.SetItemChecked(i, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions go to the base class's HandleException with an empty message.
                HandleException(ex, "");
            }
        }
    }
}
