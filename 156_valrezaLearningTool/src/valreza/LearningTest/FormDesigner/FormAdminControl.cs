/*
 * Shows stored forms in a list and lets the user edit the selected one. The user can rename it,
 * assign fields and line-item tables by moving them between an available list and an assigned
 * list, and manage its templates. Edits go only to the objects held in the list boxes until the
 * save button writes the form and every listed template through the form service. The save button
 * is re-enabled after each edit by comparing the edited object with a copy loaded again by Id.
 * _workingObject is read by most handlers, so Initialize must run before the user works with the
 * control. _felder and _tables cache every field and table, and the assigned and available lists
 * are rebuilt from them whenever a form is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Forms;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.LearningTool;
using DevExpress.XtraEditors;
using Ninject;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using Form = valreza.Learning.Domain.Entities.Forms.Form;
using valreza.Translation;
using System.IO;

namespace valreza.LearningTest.FormDesigner
{
    /// <summary>
    /// The constructor only builds and translates the controls; no data appears until Initialize is
    /// called.
    /// </summary>
    public class FormAdminControl : ControlBase
    {
        /// <summary>
        /// Gives access to MainManager services and LearningForm. It stays null until Initialize or
        /// the WorkingObject setter assigns it.
        /// </summary>
        private WorkingObject _workingObject;
        /// <summary>
        /// Referenz der WorkingObject
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkingObject WorkingObject
        {
            get { return _workingObject; }
            set { _workingObject = value; }
        }

        /// <summary>
        /// Eigenschaft der Felder, welche einem Formular zugewiesen werden können
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Field> Felder
        {
            get { return _felder; }
            set { _felder = value; }
        }
        /// <summary>
        /// Eigenschaft der Tabellen, welche einem Formular zugewiesen werden können
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<LineItemTable> Tables
        {
            get { return _tables; }
            set { _tables = value; }
        }

        /// <summary>
        /// These start empty and are replaced by service results in Initialize.
        /// </summary>
        private List<Field> _felder = new List<Field>();
        private List<LineItemTable> _tables = new List<LineItemTable>();

        /// <summary>
        /// InitializeComponent must run first because Translate reads the label and button fields,
        /// which are null until then.
        /// </summary>
        public FormAdminControl()
        {
            InitializeComponent();
            Translate();
        }
        /// <summary>
        /// Only labels and buttons are passed in, so list contents and text boxes keep their own
        /// text.
        /// </summary>
        private void Translate()
        {
            TranslationService.Translate(labelControl1);
            TranslationService.Translate(labelControl15);
            TranslationService.Translate(labelControl16);
            TranslationService.Translate(labelControl2);
            TranslationService.Translate(labelControl3);
            TranslationService.Translate(labelControl4);
            TranslationService.Translate(labelControl5);
            TranslationService.Translate(labelControl6);
            TranslationService.Translate(btnAddField);
            TranslationService.Translate(btnAddTable);
            TranslationService.Translate(btnChangeTemplate);
            TranslationService.Translate(btnDeleteField);
            TranslationService.Translate(btnDeleteForm);
            TranslationService.Translate(btnDeleteTemplate);
            TranslationService.Translate(btnNewForm);
            TranslationService.Translate(btnNewTemplate);
            TranslationService.Translate(btnNormalizeField);
            TranslationService.Translate(btnRemoveTable);
            TranslationService.Translate(btnUpdateFormAndTemplates);
        }

        /// <summary>
        /// The services here are resolved from the IoC kernel, not taken from
        /// _workingObject.MainManager, which the other methods use. The method refills the form
        /// list, the field list and the table list, then disables saving because nothing has been
        /// edited yet.
        /// </summary>
        public void Initialize(WorkingObject workingObject)
        {
            _workingObject = workingObject;
            IFormService formService = IoC_Kernel.Kernel.Instance.Get<IFormService>();
            List<Form> forms = formService.GetForms();
            lstSelectedForms.Items.Clear();
            foreach (Form formTemplate in forms)
            {
                // A clone goes into the list, so name and field edits made here change the list
                // item, which FormDataChanged then compares with the stored form.
                lstSelectedForms.Items.Add(formTemplate.Clone());
            }

            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // A null result becomes an empty list. UpdateFormGUI fetches fields again only when
            // the cache is null, so an empty field list stays empty until the next Initialize.
            _felder = fieldService.GetFields();
            if (_felder == null)
                _felder = new List<Field>();
            // Before a form is selected, every field sits in the available list and the assigned
            // list is empty.
            lstFields.Items.Clear();
            lstAddedFields.Items.Clear();
            foreach (Field f in _felder)
            {
                this.lstFields.Items.Add(f);
            }

            ILineItemService tableService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            _tables = tableService.GetTables();
            // A null result becomes an empty list, but UpdateFormGUI also fetches tables again
            // when the list is empty, so tables get another chance to load through MainManager
            // when a form is selected.
            if (_tables == null)
                _tables = new List<LineItemTable>();
            lstTables.Items.Clear();
            lstTables.Items.Clear();
            foreach (LineItemTable t in _tables)
            {
                this.lstTables.Items.Add(t);
            }

            // The detail area is filled only when the refilled list reports a selection. Otherwise
            // the field and table lists keep showing everything as available.
            if (lstSelectedForms.SelectedItem != null)
                UpdateFormGUI((Form)lstSelectedForms.SelectedItem);

            // Freshly loaded data matches what is stored, so there is nothing to save.
            btnUpdateFormAndTemplates.Enabled = false;
        }

        /// <summary>
        /// Returns false for null. A form for which the service finds no stored record counts as
        /// changed, so it can be saved as new. Otherwise CompareTo returning true means the two
        /// match, and the result is its negation.
        /// </summary>
        private bool FormDataChanged(Form profil)
        {
            if (profil == null)
                return false;

            Form aktuellesProfil = _workingObject.MainManager.FormService.GetForm(profil.Id);
            if (aktuellesProfil == null)
                return true;
            return !aktuellesProfil.CompareTo(profil);
        }

        /// <summary>
        /// Uses the same rule as FormDataChanged, applied to templates. It is public and is also
        /// reached through CheckFormTemplateDataChanged.
        /// </summary>
        public bool FormTemplateDataChanged(FormTemplate profil)
        {
            if (profil == null)
                return false;

            FormTemplate aktuellesProfil = _workingObject.MainManager.FormService.GetFormTemplate(profil.Id);
            if (aktuellesProfil == null)
                return true;
            return !aktuellesProfil.CompareTo(profil);

        }

        /// <summary>
        /// Moves the selected field from the assigned list back to the available list and removes
        /// its Id from the form's data. The field selection is checked before the form selection,
        /// so with neither selected the user sees the field message.
        /// </summary>
        private void btnDeleteField_Click(object sender, EventArgs e)
        {
            if (lstAddedFields.SelectedItem != null)
            {
                Field selectedField = (Field)lstAddedFields.SelectedItem;

                Form selectedForm = lstSelectedForms.SelectedItem as Form;
                if (selectedForm == null)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Formular_zuerst_auswählen, "Bitte wählen Sie zuerst ein Formular aus."),
                                           TranslationService.Translate(TranslationKeys.Kein_Formular_ausgewählt, "Kein Formular ausgewählt"),
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Asterisk,
                                           MessageBoxDefaultButton.Button1,
                                           MessageBoxOptions.DefaultDesktopOnly
                        );
                    return;
                }

                // The model is updated before the lists so the change check at the end already
                // sees the removed Id.
                selectedForm.Data.RemoveActiveFieldId(selectedField.Id);

                lstAddedFields.Items.Remove(selectedField);
                lstFields.Items.Add(selectedField);

                // The first remaining item is selected so the user can keep clicking; an empty
                // assigned list disables the button instead.
                if (lstAddedFields.Items.Count != 0)
                {
                    lstAddedFields.SelectedIndex = 0;
                }
                else
                {
                    btnDeleteField.Enabled = false;
                }

                // The field just moved makes the available list non-empty, so adding is possible
                // again.
                btnAddField.Enabled = true;

                // Removing a field that was just added leaves the save button disabled again if
                // CompareTo judges the form equal to its stored copy.
                btnUpdateFormAndTemplates.Enabled = FormDataChanged(lstSelectedForms.SelectedItem as Form);
            }
            else
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Feld_zuerst_zum_entfernen_auswählen, "Bitte wählen Sie zuerst ein Feld, dass Sie entfernen wollen, aus."),
                                       TranslationService.Translate(TranslationKeys.Kein_Feld_ausgewaehlt, "Kein Feld ausgewählt"),
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Asterisk,
                                       MessageBoxDefaultButton.Button1,
                                       MessageBoxOptions.DefaultDesktopOnly
                    );
            }
        }

        /// <summary>
        /// Mirror of btnDeleteField_Click: moves the selected available field into the assigned
        /// list and adds its Id to the form's data.
        /// </summary>
        private void btnAddField_Click(object sender, EventArgs e)
        {
            if (lstFields.SelectedItem != null)
            {
                Field selectedField = (Field)lstFields.SelectedItem;

                Form selectedForm = lstSelectedForms.SelectedItem as Form;
                if (selectedForm == null)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Formular_zuerst_auswählen, "Bitte wählen Sie zuerst ein Formular aus."),
                                           TranslationService.Translate(TranslationKeys.Kein_Formular_ausgewählt, "Kein Formular ausgewählt"),
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Asterisk,
                                           MessageBoxDefaultButton.Button1,
                                           MessageBoxOptions.DefaultDesktopOnly
                        );
                    return;
                }

                // The Id is recorded before the lists change so the check below compares the
                // updated form.
                selectedForm.Data.AddActiveFieldId(selectedField.Id);

                lstFields.Items.Remove(selectedField);
                lstAddedFields.Items.Add(selectedField);

                // The first remaining available field is selected for repeated adds; when none is
                // left, the add button is disabled.
                if (lstFields.Items.Count != 0)
                {
                    lstFields.SelectedIndex = 0;
                }
                else
                {
                    btnAddField.Enabled = false;
                }

                // The assigned list now holds at least this field, so removal is possible.
                btnDeleteField.Enabled = true;
                btnUpdateFormAndTemplates.Enabled = FormDataChanged(lstSelectedForms.SelectedItem as Form);
            }
            else
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Feld_zuerst_zum_hinzufügen_auswählen, "Bitte wählen Sie zuerst ein Feld, dass Sie hinzufügen wollen, aus."),
                                       TranslationService.Translate(TranslationKeys.Kein_Feld_ausgewaehlt, "Kein Feld ausgewählt"),
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Asterisk,
                                       MessageBoxDefaultButton.Button1,
                                       MessageBoxOptions.DefaultDesktopOnly
                    );
            }
        }

        /// <summary>
        /// Same flow as btnDeleteField_Click, applied to tables and the form's active table ids.
        /// </summary>
        private void btnRemoveTable_Click(object sender, EventArgs e)
        {
            if (lstAddedTables.SelectedItem != null)
            {
                LineItemTable selectedTable = (LineItemTable)lstAddedTables.SelectedItem;

                Form selectedForm = lstSelectedForms.SelectedItem as Form;
                if (selectedForm == null)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Formular_zuerst_erstellen, "Bitte erstellen Sie zuerst ein Formular."),
                                           TranslationService.Translate(TranslationKeys.Kein_Formular_ausgewählt, "Kein Formular ausgewählt"),
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Asterisk,
                                           MessageBoxDefaultButton.Button1,
                                           MessageBoxOptions.DefaultDesktopOnly
                        );
                    return;
                }

                // The table Id is taken off the form before the list items move.
                selectedForm.Data.RemoveActiveTableId(selectedTable.Id);

                lstAddedTables.Items.Remove(selectedTable);
                lstTables.Items.Add(selectedTable);

                // Selecting the first remaining item keeps the button usable; if the assigned list
                // is empty, the remove button is disabled.
                if (lstAddedTables.Items.Count != 0)
                {
                    lstAddedTables.SelectedIndex = 0;
                }
                else
                {
                    btnRemoveTable.Enabled = false;
                }

                // The removed table is now available again, so adding is enabled.
                btnAddTable.Enabled = true;

                btnUpdateFormAndTemplates.Enabled = FormDataChanged(lstSelectedForms.SelectedItem as Form);
            }
            else
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Feld_zuerst_zum_entfernen_auswählen, "Bitte wählen Sie zuerst ein Feld, dass Sie entfernen wollen, aus."),
                                       TranslationService.Translate(TranslationKeys.Kein_Feld_ausgewaehlt, "Kein Feld ausgewählt"),
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Asterisk,
                                       MessageBoxDefaultButton.Button1,
                                       MessageBoxOptions.DefaultDesktopOnly
                    );
            }
        }

        /// <summary>
        /// Same flow as btnAddField_Click, applied to tables: the Id is added to the form and the
        /// item moves to the assigned list.
        /// </summary>
        private void btnAddTable_Click(object sender, EventArgs e)
        {
            if (lstTables.SelectedItem != null)
            {
                LineItemTable selectedTable = (LineItemTable)lstTables.SelectedItem;

                Form selectedForm = lstSelectedForms.SelectedItem as Form;
                if (selectedForm == null)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Formular_zuerst_erstellen, "Bitte erstellen Sie zuerst ein Formular."),
                                           TranslationService.Translate(TranslationKeys.Kein_Formular_ausgewählt, "Kein Formular ausgewählt"),
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Asterisk,
                                           MessageBoxDefaultButton.Button1,
                                           MessageBoxOptions.DefaultDesktopOnly
                        );
                    return;
                }

                // The table Id is recorded on the form first so the later change check sees it.
                selectedForm.Data.AddActiveTableId(selectedTable.Id);

                lstTables.Items.Remove(selectedTable);
                lstAddedTables.Items.Add(selectedTable);

                // The first remaining available table is selected, or the add button is disabled
                // when none is left.
                if (lstTables.Items.Count != 0)
                {
                    lstTables.SelectedIndex = 0;
                }
                else
                {
                    btnAddTable.Enabled = false;
                }

                // The assigned list is non-empty now, so removal is enabled.
                btnRemoveTable.Enabled = true;
                btnUpdateFormAndTemplates.Enabled = FormDataChanged(lstSelectedForms.SelectedItem as Form);
            }
            else
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Feld_zuerst_zum_hinzufügen_auswählen, "Bitte wählen Sie zuerst ein Feld, dass Sie hinzufügen wollen, aus."),
                                       TranslationService.Translate(TranslationKeys.Kein_Feld_ausgewaehlt, "Kein Feld ausgewählt"),
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Asterisk,
                                       MessageBoxDefaultButton.Button1,
                                       MessageBoxOptions.DefaultDesktopOnly
                    );
            }
        }

        /// <summary>
        /// Wird ein neues Formular ausgewählt, werden die Oberflächeninhalte neu geladen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstSelectedForms_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also fires when btnNewForm_Click selects a new form, so new forms get their field
            // and table lists built here.
            if (lstSelectedForms.SelectedItem != null)
            {
                Form selectedProfile = (Form)lstSelectedForms.SelectedItem;

                // Rebuilds every list from the form's data before the buttons are set from the new
                // item counts.
                UpdateFormGUI(selectedProfile);

                btnUpdateFormAndTemplates.Enabled = FormDataChanged(lstSelectedForms.SelectedItem as Form);

                // Each arrow button is enabled only when its source list has something to move.
                if (lstAddedFields.ItemCount == 0)
                    btnDeleteField.Enabled = false;
                else
                    btnDeleteField.Enabled = true;

                if (lstFields.ItemCount == 0)
                    btnAddField.Enabled = false;
                else
                    btnAddField.Enabled = true;

                if (lstAddedTables.ItemCount == 0)
                    btnRemoveTable.Enabled = false;
                else
                    btnRemoveTable.Enabled = true;

                if (lstTables.ItemCount == 0)
                    btnAddTable.Enabled = false;
                else
                    btnAddTable.Enabled = true;

                if (lstSelectedForms.SelectedItem == null)
                {
                    btnDeleteForm.Enabled = false;
                    btnUpdateFormAndTemplates.Enabled = false;
                }
                else
                {
                    btnDeleteForm.Enabled = true;
                    btnUpdateFormAndTemplates.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Lädt die Felder und Vorlagen, welche einem Formular zugeordnet werden sollen.
        /// </summary>
        /// <param name="selectedProfile"></param>
        private void UpdateFormGUI(Form selectedProfile)
        {
            // Setting the text raises txtName_TextChanged when the text differs, which writes the
            // same name back into the form and checks for changes again.
            txtName.Text = selectedProfile.Name;

            // Each cached field goes into exactly one list. For example, active ids {3, 7} with
            // cached fields 1, 3, 5 and 7 put 3 and 7 in the assigned list and 1 and 5 in the
            // available list.
            List<int> currentSelectedfieldIds = selectedProfile.Data.GetActiveFieldIds();

            lstFields.Items.Clear();
            lstAddedFields.Items.Clear();

            // Fetches again only for a null cache; an empty cache is kept.
            if (_felder == null)
                _felder = _workingObject.MainManager.FieldService.GetFields();

            foreach (Field field in _felder)
            {
                if (currentSelectedfieldIds.Contains(field.Id))
                    lstAddedFields.Items.Add(field);
                else
                    lstFields.Items.Add(field);
            }

            #region Tables

            List<int> currentSelectedtableIds = selectedProfile.Data.GetActiveTableIds();

            lstTables.Items.Clear();
            lstAddedTables.Items.Clear();

            // Unlike fields, tables are fetched again when the cache is null or empty.
            if (_tables == null || _tables.Count == 0)
                _tables = _workingObject.MainManager.LineItemService.GetTables();

            foreach (LineItemTable table in _tables)
            {
                if (currentSelectedtableIds.Contains(table.Id))
                    lstAddedTables.Items.Add(table);
                else
                    lstTables.Items.Add(table);
            }

            #endregion

            // Templates are loaded by form Id and cloned into the list, so renames act on the
            // clones until they are saved.
            List<FormTemplate> templates = _workingObject.MainManager.FormService.GetFormTemplatesForForm(selectedProfile.Id);

            // Clearing the list drops any template added with btnNewTemplate but not yet saved.
            lstFormTemplates.Items.Clear();
            foreach (FormTemplate template in templates)
            {
                lstFormTemplates.Items.Add(template.Clone());
            }

            btnUpdateFormAndTemplates.Enabled = FormDataChanged(lstSelectedForms.SelectedItem as Form);
        }

        /// <summary>
        /// A null template leaves the text box holding the previous template's name. Setting the
        /// text raises txtFormTemplate_TextChanged, which writes the name back.
        /// </summary>
        private void UpdateFormTemplateGUI(FormTemplate selectedProfile)
        {
            if (selectedProfile != null)
            {
                txtFormTemplate.Text = selectedProfile.Name;
            }
        }

        /// <summary>
        /// Each keystroke is written into the selected form's Name, followed by a change check and
        /// a redraw so the list entry reflects the edit.
        /// </summary>
        private void txtName_TextChanged(object sender, EventArgs e)
        {
            Form template = lstSelectedForms.SelectedItem as Form;
            if (template == null)
                return;
            template.Name = txtName.Text;

            btnUpdateFormAndTemplates.Enabled = FormDataChanged(template);

            lstSelectedForms.Refresh();
        }

        /// <summary>
        /// Writes each keystroke into the selected template's Name and enables saving based only on
        /// that template's comparison.
        /// </summary>
        private void txtFormTemplate_TextChanged(object sender, EventArgs e)
        {
            FormTemplate template = lstFormTemplates.SelectedItem as FormTemplate;
            if (template == null)
                return;
            template.Name = txtFormTemplate.Text;

            btnUpdateFormAndTemplates.Enabled = FormTemplateDataChanged(template);

            lstFormTemplates.Refresh();
        }

        /// <summary>
        /// The new form exists only in the list until it is saved. Selecting it raises
        /// lstSelectedForms_SelectedIndexChanged, which builds its field and table lists.
        /// </summary>
        private void btnNewForm_Click(object sender, EventArgs e)
        {
            Form neuesProfil = new Form();
            lstSelectedForms.Items.Add(neuesProfil);
            lstSelectedForms.SelectedItem = neuesProfil;
        }

        /// <summary>
        /// A selected form is required, but the new template gets no FormId here;
        /// btnUpdateFormAndTemplates_Click sets that when saving.
        /// </summary>
        private void btnNewTemplate_Click(object sender, EventArgs e)
        {
            Form template = lstSelectedForms.SelectedItem as Form;
            if (template == null)
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Formular_auswählen, "Bitte wählen Sie ein Formular aus."),
                           "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                return;
            }

            FormTemplate neuesTemplate = new FormTemplate();
            lstFormTemplates.Items.Add(neuesTemplate);
            lstFormTemplates.SelectedItem = neuesTemplate;
        }

        /// <summary>
        /// The form always leaves the list. The service Delete runs only when Id &gt; 0, so a form
        /// with Id 0 simply disappears from the list.
        /// </summary>
        private void btnDeleteForm_Click(object sender, EventArgs e)
        {
            Form template = lstSelectedForms.SelectedItem as Form;
            if (template == null)
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Formular_auswählen, "Bitte wählen Sie ein Formular aus."),
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                return;
            }

            lstSelectedForms.Items.Remove(template);

            // Wenn das Formular bereits in der Datenbank gespeichert ist, löschen wir es der Konsistenz halber. Ansonsten ist es egal.
            if (template.Id > 0)
            {
                _workingObject.MainManager.FormService.Delete(template);
            }
        }

        /// <summary>
        /// Follows the same rule as btnDeleteForm_Click: the item always leaves the list, and a
        /// template with Id &gt; 0 is also deleted through the service.
        /// </summary>
        private void btnDeleteTemplate_Click(object sender, EventArgs e)
        {
            FormTemplate template = lstFormTemplates.SelectedItem as FormTemplate;
            if (template == null)
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Vorlage_auswählen, "Bitte wählen Sie eine Vorlage aus."),
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                return;
            }

            lstFormTemplates.Items.Remove(template);

            // Wenn die Vorlage bereits in der Datenbank gespeichert ist, löschen wir sie der Konsistenz halber. Ansonsten ist es egal.
            if (template.Id > 0)
            {
                _workingObject.MainManager.FormService.Delete(template);
            }
        }

        /// <summary>
        /// With no selection, FormTemplateDataChanged returns false, so the save button is disabled
        /// along with the delete and edit buttons.
        /// </summary>
        private void lstFormTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            FormTemplate selectedProfile = lstFormTemplates.SelectedItem as FormTemplate;
            UpdateFormTemplateGUI(selectedProfile);

            btnUpdateFormAndTemplates.Enabled = FormTemplateDataChanged(selectedProfile);

            if (lstFormTemplates.SelectedItem == null)
            {
                btnDeleteTemplate.Enabled = false;
                btnChangeTemplate.Enabled = false;
            }
            else
            {
                btnDeleteTemplate.Enabled = true;
                btnChangeTemplate.Enabled = true;
            }
        }

        /// <summary>
        /// Needs both a selected template and a selected form. The designer opened at the end
        /// receives this control so it can call CheckFormTemplateDataChanged after edits.
        /// </summary>
        private void btnChangeTemplate_Click(object sender, EventArgs e)
        {
            FormTemplate formTemplate = lstFormTemplates.SelectedItem as FormTemplate;
            if (formTemplate == null)
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Vorlage_auswählen, "Bitte wählen Sie eine Vorlage aus."),
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                return;
            }
            Form form = lstSelectedForms.SelectedItem as Form;
            if (form == null)
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Formular_auswählen, "Bitte wählen Sie ein Formular aus."),
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                return;
            }

            // Only a template without image bytes asks the user for a file; a template that
            // already has an image goes straight to the designer.
            if (formTemplate.TemplateData.TemplateImage.Image == null)
            {
                // Analog zu Anpassungen öffnen wir einen OpenFileDialog zum bestimmen der Datei
                OpenFileDialog ofd = new OpenFileDialog();

                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Vorlagedatei_auswählen, "Bitte wählen Sie eine Vorlagen-Datei aus."),
                           "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                // The message box is shown first, then the file dialog.
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // The whole file is read into memory. GetExtension keeps the leading dot, so a
                    // file named scan.tif stores ".tif".
                    formTemplate.TemplateData.TemplateImage.Image = File.ReadAllBytes(ofd.FileName);
                    formTemplate.TemplateData.TemplateImage.Extension = Path.GetExtension(ofd.FileName);
                }
                else
                {
                    // Cancelling the dialog leaves the template without an image and the designer
                    // is not opened.
                    return;
                }
            }

            // Wir öffnen einen neuen Dialog, in welchem wir den neuen Vorlagentyp bearbeiten können
            _workingObject.LearningForm.OpenFormDesigner(form, formTemplate, this);

        }

        /// <summary>
        /// Writes the selected form, then every template in the list whether edited or not, then
        /// disables saving. Forms other than the selected one are not written.
        /// </summary>
        private void btnUpdateFormAndTemplates_Click(object sender, EventArgs e)
        {
            Form form = lstSelectedForms.SelectedItem as Form;
            if (form == null)
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Formular_auswählen, "Bitte wählen Sie ein Formular aus."),
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                return;
            }

                // The form is written first. Each template then takes form.Id as read after this
                // call, so templates of a newly inserted form receive whatever Id the insert
                // leaves on the form.
                _workingObject.MainManager.FormService.InsertOrUpdate(form);

            foreach (FormTemplate template in lstFormTemplates.Items)
            {
                // This also ties templates created by btnNewTemplate to the current form.
                template.FormId = form.Id;
                _workingObject.MainManager.FormService.InsertOrUpdate(template);
            }

            btnUpdateFormAndTemplates.Enabled = false;
        }

        /// <summary>
        /// Lets other code in the assembly, such as the designer opened by btnChangeTemplate_Click,
        /// refresh the save button after a template has been edited.
        /// </summary>
        internal void CheckFormTemplateDataChanged(FormTemplate formTemplate)
        {
            btnUpdateFormAndTemplates.Enabled = FormTemplateDataChanged(formTemplate);
        }

        #region Component Designer generated code

        private IContainer components = null;

        /// <summary>
        /// Releases the components container only when called with disposing set to true, then
        /// hands off to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, places them and wires their handlers. The list boxes are wrapped
        /// in BeginInit/EndInit and layout is suspended until everything has been added. The
        /// "&lt;-" buttons move items into the assigned lists on the left, and the "-&gt;" buttons
        /// move them back to the available lists on the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.txtName = new System.Windows.Forms.TextBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.lstSelectedForms = new DevExpress.XtraEditors.ListBoxControl();
            this.btnDeleteForm = new DevExpress.XtraEditors.SimpleButton();
            this.btnNewForm = new DevExpress.XtraEditors.SimpleButton();
            this.btnUpdateFormAndTemplates = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.lstFormTemplates = new DevExpress.XtraEditors.ListBoxControl();
            this.btnDeleteTemplate = new DevExpress.XtraEditors.SimpleButton();
            this.btnNewTemplate = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.txtFormTemplate = new System.Windows.Forms.TextBox();
            this.btnChangeTemplate = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this.lstAddedTables = new DevExpress.XtraEditors.ListBoxControl();
            this.btnAddTable = new DevExpress.XtraEditors.SimpleButton();
            this.btnRemoveTable = new DevExpress.XtraEditors.SimpleButton();
            this.lstTables = new DevExpress.XtraEditors.ListBoxControl();
            this.btnNormalizeField = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.lstAddedFields = new DevExpress.XtraEditors.ListBoxControl();
            this.btnAddField = new DevExpress.XtraEditors.SimpleButton();
            this.btnDeleteField = new DevExpress.XtraEditors.SimpleButton();
            this.lstFields = new DevExpress.XtraEditors.ListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedForms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstFormTemplates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedTables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstTables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstFields)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(194, 33);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(31, 13);
            this.labelControl4.TabIndex = 30;
            this.labelControl4.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(236, 30);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(183, 20);
            this.txtName.TabIndex = 29;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(13, 11);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(52, 13);
            this.labelControl1.TabIndex = 28;
            this.labelControl1.Text = "Formulare:";
            // 
            // lstSelectedForms
            // 
            this.lstSelectedForms.Location = new System.Drawing.Point(13, 30);
            this.lstSelectedForms.Name = "lstSelectedForms";
            this.lstSelectedForms.Size = new System.Drawing.Size(162, 497);
            this.lstSelectedForms.TabIndex = 27;
            this.lstSelectedForms.SelectedIndexChanged += new System.EventHandler(this.lstSelectedForms_SelectedIndexChanged);
            // 
            // btnDeleteForm
            // 
            this.btnDeleteForm.Enabled = false;
            this.btnDeleteForm.Location = new System.Drawing.Point(138, 533);
            this.btnDeleteForm.Name = "btnDeleteForm";
            this.btnDeleteForm.Size = new System.Drawing.Size(120, 27);
            this.btnDeleteForm.TabIndex = 26;
            this.btnDeleteForm.Text = "Form löschen";
            this.btnDeleteForm.Click += new System.EventHandler(this.btnDeleteForm_Click);
            // 
            // btnNewForm
            // 
            this.btnNewForm.Location = new System.Drawing.Point(12, 533);
            this.btnNewForm.Name = "btnNewForm";
            this.btnNewForm.Size = new System.Drawing.Size(120, 27);
            this.btnNewForm.TabIndex = 25;
            this.btnNewForm.Text = "Neue Form anlegen";
            this.btnNewForm.Click += new System.EventHandler(this.btnNewForm_Click);
            // 
            // btnUpdateFormAndTemplates
            // 
            this.btnUpdateFormAndTemplates.Enabled = false;
            this.btnUpdateFormAndTemplates.Location = new System.Drawing.Point(266, 533);
            this.btnUpdateFormAndTemplates.Name = "btnUpdateFormAndTemplates";
            this.btnUpdateFormAndTemplates.Size = new System.Drawing.Size(120, 27);
            this.btnUpdateFormAndTemplates.TabIndex = 24;
            this.btnUpdateFormAndTemplates.Text = "Änderungen speichern";
            this.btnUpdateFormAndTemplates.Click += new System.EventHandler(this.btnUpdateFormAndTemplates_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(196, 334);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(88, 13);
            this.labelControl3.TabIndex = 36;
            this.labelControl3.Text = "Formularvorlagen:";
            // 
            // lstFormTemplates
            // 
            this.lstFormTemplates.Location = new System.Drawing.Point(196, 353);
            this.lstFormTemplates.Name = "lstFormTemplates";
            this.lstFormTemplates.Size = new System.Drawing.Size(162, 174);
            this.lstFormTemplates.TabIndex = 35;
            this.lstFormTemplates.SelectedIndexChanged += new System.EventHandler(this.lstFormTemplates_SelectedIndexChanged);
            // 
            // btnDeleteTemplate
            // 
            this.btnDeleteTemplate.Location = new System.Drawing.Point(366, 467);
            this.btnDeleteTemplate.Name = "btnDeleteTemplate";
            this.btnDeleteTemplate.Size = new System.Drawing.Size(116, 27);
            this.btnDeleteTemplate.TabIndex = 34;
            this.btnDeleteTemplate.Text = "Vorlage löschen";
            this.btnDeleteTemplate.Click += new System.EventHandler(this.btnDeleteTemplate_Click);
            // 
            // btnNewTemplate
            // 
            this.btnNewTemplate.Location = new System.Drawing.Point(366, 434);
            this.btnNewTemplate.Name = "btnNewTemplate";
            this.btnNewTemplate.Size = new System.Drawing.Size(116, 27);
            this.btnNewTemplate.TabIndex = 33;
            this.btnNewTemplate.Text = "Neue Vorlage";
            this.btnNewTemplate.Click += new System.EventHandler(this.btnNewTemplate_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(366, 356);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(31, 13);
            this.labelControl2.TabIndex = 8;
            this.labelControl2.Text = "Name:";
            // 
            // txtFormTemplate
            // 
            this.txtFormTemplate.Location = new System.Drawing.Point(409, 353);
            this.txtFormTemplate.Name = "txtFormTemplate";
            this.txtFormTemplate.Size = new System.Drawing.Size(163, 20);
            this.txtFormTemplate.TabIndex = 7;
            this.txtFormTemplate.TextChanged += new System.EventHandler(this.txtFormTemplate_TextChanged);
            // 
            // btnChangeTemplate
            // 
            this.btnChangeTemplate.Location = new System.Drawing.Point(366, 500);
            this.btnChangeTemplate.Name = "btnChangeTemplate";
            this.btnChangeTemplate.Size = new System.Drawing.Size(116, 27);
            this.btnChangeTemplate.TabIndex = 37;
            this.btnChangeTemplate.Text = "Vorlage bearbeiten";
            this.btnChangeTemplate.Click += new System.EventHandler(this.btnChangeTemplate_Click);
            // 
            // labelControl15
            // 
            this.labelControl15.Location = new System.Drawing.Point(194, 193);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(109, 13);
            this.labelControl15.TabIndex = 56;
            this.labelControl15.Text = "Zugeordnete Tabellen:";
            // 
            // labelControl16
            // 
            this.labelControl16.Location = new System.Drawing.Point(424, 190);
            this.labelControl16.Name = "labelControl16";
            this.labelControl16.Size = new System.Drawing.Size(94, 13);
            this.labelControl16.TabIndex = 59;
            this.labelControl16.Text = "Definierte Tabellen:";
            // 
            // lstAddedTables
            // 
            this.lstAddedTables.Location = new System.Drawing.Point(193, 208);
            this.lstAddedTables.Name = "lstAddedTables";
            this.lstAddedTables.Size = new System.Drawing.Size(181, 60);
            this.lstAddedTables.TabIndex = 57;
            // 
            // btnAddTable
            // 
            this.btnAddTable.Location = new System.Drawing.Point(378, 240);
            this.btnAddTable.Name = "btnAddTable";
            this.btnAddTable.Size = new System.Drawing.Size(42, 21);
            this.btnAddTable.TabIndex = 58;
            this.btnAddTable.Text = "<-";
            this.btnAddTable.Click += new System.EventHandler(this.btnAddTable_Click);
            // 
            // btnRemoveTable
            // 
            this.btnRemoveTable.Location = new System.Drawing.Point(378, 213);
            this.btnRemoveTable.Name = "btnRemoveTable";
            this.btnRemoveTable.Size = new System.Drawing.Size(42, 21);
            this.btnRemoveTable.TabIndex = 54;
            this.btnRemoveTable.Text = "->";
            this.btnRemoveTable.Click += new System.EventHandler(this.btnRemoveTable_Click);
            // 
            // lstTables
            // 
            this.lstTables.Location = new System.Drawing.Point(424, 206);
            this.lstTables.Name = "lstTables";
            this.lstTables.Size = new System.Drawing.Size(183, 60);
            this.lstTables.TabIndex = 55;
            // 
            // btnNormalizeField
            // 
            this.btnNormalizeField.Location = new System.Drawing.Point(192, 169);
            this.btnNormalizeField.Name = "btnNormalizeField";
            this.btnNormalizeField.Size = new System.Drawing.Size(124, 20);
            this.btnNormalizeField.TabIndex = 53;
            this.btnNormalizeField.Text = "Feld normalisieren";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(192, 63);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(99, 13);
            this.labelControl5.TabIndex = 49;
            this.labelControl5.Text = "Zugeordnete Felder:";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(422, 63);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(84, 13);
            this.labelControl6.TabIndex = 52;
            this.labelControl6.Text = "Definierte Felder:";
            // 
            // lstAddedFields
            // 
            this.lstAddedFields.Location = new System.Drawing.Point(191, 79);
            this.lstAddedFields.Name = "lstAddedFields";
            this.lstAddedFields.Size = new System.Drawing.Size(183, 87);
            this.lstAddedFields.TabIndex = 50;
            // 
            // btnAddField
            // 
            this.btnAddField.Location = new System.Drawing.Point(376, 129);
            this.btnAddField.Name = "btnAddField";
            this.btnAddField.Size = new System.Drawing.Size(42, 21);
            this.btnAddField.TabIndex = 51;
            this.btnAddField.Text = "<-";
            this.btnAddField.Click += new System.EventHandler(this.btnAddField_Click);
            // 
            // btnDeleteField
            // 
            this.btnDeleteField.Location = new System.Drawing.Point(376, 102);
            this.btnDeleteField.Name = "btnDeleteField";
            this.btnDeleteField.Size = new System.Drawing.Size(42, 21);
            this.btnDeleteField.TabIndex = 47;
            this.btnDeleteField.Text = "->";
            this.btnDeleteField.Click += new System.EventHandler(this.btnDeleteField_Click);
            // 
            // lstFields
            // 
            this.lstFields.Location = new System.Drawing.Point(422, 79);
            this.lstFields.Name = "lstFields";
            this.lstFields.Size = new System.Drawing.Size(183, 87);
            this.lstFields.TabIndex = 48;
            // 
            // FormAdminControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.labelControl15);
            this.Controls.Add(this.labelControl16);
            this.Controls.Add(this.lstAddedTables);
            this.Controls.Add(this.btnAddTable);
            this.Controls.Add(this.btnRemoveTable);
            this.Controls.Add(this.lstTables);
            this.Controls.Add(this.btnNormalizeField);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.lstAddedFields);
            this.Controls.Add(this.btnAddField);
            this.Controls.Add(this.btnDeleteField);
            this.Controls.Add(this.lstFields);
            this.Controls.Add(this.btnChangeTemplate);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.lstFormTemplates);
            this.Controls.Add(this.btnDeleteTemplate);
            this.Controls.Add(this.btnNewTemplate);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.txtFormTemplate);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.lstSelectedForms);
            this.Controls.Add(this.btnDeleteForm);
            this.Controls.Add(this.btnNewForm);
            this.Controls.Add(this.btnUpdateFormAndTemplates);
            this.MinimumSize = new System.Drawing.Size(634, 576);
            this.Name = "FormAdminControl";
            this.Size = new System.Drawing.Size(634, 576);
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedForms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstFormTemplates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedTables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstTables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstFields)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl4;
        private System.Windows.Forms.TextBox txtName;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        /// <summary>
        /// Holds Form objects: clones added by Initialize and new forms added by btnNewForm_Click.
        /// </summary>
        private DevExpress.XtraEditors.ListBoxControl lstSelectedForms;
        private DevExpress.XtraEditors.SimpleButton btnDeleteForm;
        private DevExpress.XtraEditors.SimpleButton btnNewForm;
        private DevExpress.XtraEditors.SimpleButton btnUpdateFormAndTemplates;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        /// <summary>
        /// Holds FormTemplate objects for the selected form; btnUpdateFormAndTemplates_Click saves
        /// every item in it.
        /// </summary>
        private DevExpress.XtraEditors.ListBoxControl lstFormTemplates;
        private DevExpress.XtraEditors.SimpleButton btnDeleteTemplate;
        private DevExpress.XtraEditors.SimpleButton btnNewTemplate;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.TextBox txtFormTemplate;
        private DevExpress.XtraEditors.SimpleButton btnChangeTemplate;
        private DevExpress.XtraEditors.LabelControl labelControl15;
        private DevExpress.XtraEditors.LabelControl labelControl16;
        /// <summary>
        /// Tables assigned to the selected form, whose Ids are in its active table ids.
        /// </summary>
        private DevExpress.XtraEditors.ListBoxControl lstAddedTables;
        private DevExpress.XtraEditors.SimpleButton btnAddTable;
        private DevExpress.XtraEditors.SimpleButton btnRemoveTable;
        /// <summary>
        /// Tables not assigned to the selected form.
        /// </summary>
        private DevExpress.XtraEditors.ListBoxControl lstTables;
        private DevExpress.XtraEditors.SimpleButton btnNormalizeField;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        /// <summary>
        /// Fields whose Ids are in the selected form's active field ids.
        /// </summary>
        private DevExpress.XtraEditors.ListBoxControl lstAddedFields;
        private DevExpress.XtraEditors.SimpleButton btnAddField;
        private DevExpress.XtraEditors.SimpleButton btnDeleteField;
        /// <summary>
        /// Fields not assigned to the selected form.
        /// </summary>
        private DevExpress.XtraEditors.ListBoxControl lstFields;
    }
}
