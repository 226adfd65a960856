/*
 * Binds the chosen profile's routes for a sender to a grid where only Active can be changed, and
 * on Speichern writes every route through SupplierManagement and closes. Initialize must run
 * before saving, because it sets WorkingObject and the route list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.LearningTool.UI.BaseClasses;
using valreza.Translation;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Absender-Routing of a sender: the routes of the chosen profile that lead to it, with their
    /// names and conflicts; switching a route on or off is saved with "Speichern".
    /// </summary>
    public class frmRoutedSuppliers : DevExpressFormBase
    {
        private readonly DataGridView gridRoutes = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        /// <summary>
        /// This holds the same list object as the supplier's dictionary entry, so toggling Active
        /// in the grid changes those route objects directly.
        /// </summary>
        private List<RoutedSupplier> _routes = new List<RoutedSupplier>();

        public frmRoutedSuppliers()
        {
            var btnSave = new Button { Dock = DockStyle.Bottom, Text = TranslationService.Translate(TranslationKeys.Speichern, "Speichern") };
            btnSave.Click += btnSave_Click;
            Controls.Add(gridRoutes);
            Controls.Add(btnSave);
            ClientSize = new System.Drawing.Size(760, 360);
        }

        public void Initialize(Supplier supplier, WorkingObject workingObject)
        {
            WorkingObject = workingObject;
            Text = "Absender-Routing " + supplier.FullName;
            var profileId = workingObject.ChosenProfile.Id;
            // When the profile has no entry, TryGetValue leaves _routes null. It is replaced with
            // an empty list so that binding and the save loop still work.
            if (!supplier.RoutedSuppliersForProfiles.TryGetValue(profileId, out _routes))
            {
                _routes = new List<RoutedSupplier>();
            }
            // Columns are generated during binding, so their ReadOnly flags can only be set once
            // binding is complete.
            gridRoutes.DataBindingComplete += (s, e) =>
            {
                // Only switching a route on or off is edited here.
                foreach (DataGridViewColumn column in gridRoutes.Columns)
                {
                    column.ReadOnly = column.DataPropertyName != nameof(RoutedSupplier.Active);
                }
            };
            gridRoutes.DataSource = _routes;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits a checkbox cell still in edit mode, so that the last toggle reaches its
                // route object.
                gridRoutes.EndEdit();
                foreach (var route in _routes)
                {
                    // Every route is written, changed or not. An exception stops the loop with the
                    // earlier routes already written and leaves the form open.
                    WorkingObject.MainManager.SupplierManagement.UpdateRoutedSupplier(route);
                }
                Close();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
