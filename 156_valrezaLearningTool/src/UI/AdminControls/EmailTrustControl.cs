/*
 * Shows the sender white list and black list of the email trust service side by side, lets the
 * address typed in the text box be added to either list, and deletes the selected entry of either
 * list. Both lists are loaded in OnLoad and again after every successful add or delete, so after a
 * change they show the service's current state. Entering one list clears the selection of the
 * other, which is how Delete knows which entry is meant. Errors from the service go to
 * HandleException.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices.Email;
using valreza.Learning.Core.Services.Email;
using valreza.Learning.Domain.Entities.Email;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls.Email
{
    /// <summary>
    /// The admin tab "EMail Filter": the white and black list of sender addresses of the mail
    /// import (<see cref="IEmailTrustService"/>); an address is added to either list or deleted.
    /// </summary>
    public class EmailTrustControl : ControlBase
    {
        /// <summary>
        /// Three rows: the labels sized to their text, the two lists taking all remaining height,
        /// and the edit panel, which spans both columns.
        /// </summary>
        private readonly TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
        private readonly Label lblWhitelist = new Label { Text = "Erlaubte Absender (Whitelist)", AutoSize = true };
        private readonly Label lblBlacklist = new Label { Text = "Gesperrte Absender (Blacklist)", AutoSize = true };
        /// <summary>
        /// Each item is an EmailAddress; only its Address property is shown.
        /// </summary>
        private readonly ListBox lstWhitelist = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(EmailAddress.Address) };
        private readonly ListBox lstBlacklist = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(EmailAddress.Address) };
        private readonly FlowLayoutPanel editPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
        private readonly TextBox txtAddress = new TextBox { Width = 250 };
        private readonly Button btnAddWhitelist = new Button { Text = "Zur Whitelist", AutoSize = true };
        private readonly Button btnAddBlacklist = new Button { Text = "Zur Blacklist", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Löschen", AutoSize = true };

        public EmailTrustControl()
        {
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(lblWhitelist, 0, 0);
            layout.Controls.Add(lblBlacklist, 1, 0);
            layout.Controls.Add(lstWhitelist, 0, 1);
            layout.Controls.Add(lstBlacklist, 1, 1);
            editPanel.Controls.AddRange(new Control[] { txtAddress, btnAddWhitelist, btnAddBlacklist, btnDelete });
            layout.Controls.Add(editPanel, 0, 2);
            layout.SetColumnSpan(editPanel, 2);
            Controls.Add(layout);

            btnAddWhitelist.Click += (sender, e) => Add(true);
            btnAddBlacklist.Click += (sender, e) => Add(false);
            btnDelete.Click += BtnDelete_Click;
            // Entering one list clears the other's selection, so the ?? in BtnDelete_Click takes
            // the list last worked in instead of always preferring the whitelist.
            lstWhitelist.Enter += (sender, e) => lstBlacklist.ClearSelected();
            lstBlacklist.Enter += (sender, e) => lstWhitelist.ClearSelected();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // No data is loaded in the designer or when DebugTools.IsVisualStudio is true, so the
            // service is not requested there.
            if (DesignMode || DebugTools.IsVisualStudio) return;
            LoadData();
        }

        private IEmailTrustService EmailTrustService => Kernel.Instance.Get<IEmailTrustService>();

        private void LoadData()
        {
            try
            {
                // Rebinding DataSource replaces the shown items with the lists the service returns
                // now.
                lstWhitelist.DataSource = EmailTrustService.GetAddressWhitelist();
                lstBlacklist.DataSource = EmailTrustService.GetAddressBlacklist();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void Add(bool toWhitelist)
        {
            try
            {
                // Surrounding spaces are removed before validation; an invalid text shows a
                // warning and leaves both lists and the text box as they are.
                var text = txtAddress.Text.Trim();
                if (!EmailTrustService.IsValidEmailString(text))
                {
                    MessageBox.Show(this, "Keine gültige E-Mail-Adresse: " + text, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The text is turned into an EmailAddress only after it has passed
                // IsValidEmailString.
                var address = new EmailAddressFactory().EmailAddress(text);
                if (toWhitelist) EmailTrustService.AddAddressToWhitelist(address);
                else EmailTrustService.AddAddressToBlacklist(address);
                // The box is cleared only after the service call succeeded; if it throws, the
                // typed text stays for correction.
                txtAddress.Clear();
                LoadData();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // If both lists had a selection the whitelist entry would win; with neither,
                // nothing happens. No confirmation is asked before deleting.
                var selected = (lstWhitelist.SelectedItem ?? lstBlacklist.SelectedItem) as EmailAddress;
                if (selected == null) return;
                EmailTrustService.DeleteAddress(selected);
                LoadData();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
