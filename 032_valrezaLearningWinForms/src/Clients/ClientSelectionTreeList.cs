/*
 * Shows a two-level checkable tree of clients, with group rows for organizational level 2 and
 * client rows beneath them. SetClients stores the client list and the pre-checked IDs, then
 * RefreshNodes loads level 2 and level 3 value rows from a service resolved through the Ninject
 * kernel, keeps only the level 3 rows whose number matches a client, sorts them and builds the
 * nodes. When the tree reports a checked node, a group passes its state down to its children and a
 * client makes every group recompute its own state. Each affected client row raises the
 * checked-changed event with its ID, and callers read the selection back through the query
 * methods.
 */
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.IServices.ValueLists;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList.Nodes;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System.Windows.Forms;

namespace valreza.Learning.WinForms.Clients
{
    public class ClientSelectionTreeList : ControlBase
    {
        /// <summary>
        /// Marks client rows. Group rows keep a null tag, so every test that tells a client from a
        /// group compares against this value.
        /// </summary>
        private const string TreeListTagForClient = "client";

        /// <summary>
        /// These four field names belong to unbound columns. The value arrays in RefreshNodes are
        /// positional, so their order must match the order in which SetupTreeListColumns adds the
        /// columns.
        /// </summary>
        private const string TreeListColumnFieldNameCou2 = "ColCou2";
        private const string TreeListColumnFieldNameExternalNumber = "ColExternalNumber";
        private const string TreeListColumnFieldNameName = "ColName";
        private const string TreeListColumnFieldNameClientId = "ColClientId";
        /// <summary>
        /// Used only as a filter: a level 3 row becomes a node only when its number matches one of
        /// these clients' external numbers.
        /// </summary>
        private List<Client> _clients;
        /// <summary>
        /// Read only when nodes are rebuilt. The user's later check changes live in the tree, not
        /// in this list.
        /// </summary>
        public List<int> _checkedClientIds;

        public delegate void ClientSelectionTreeListCheckedChanged(object sender, ClientSelectionTreeListCheckedChangedEventArgs e);

        /// <summary>
        /// Raised once for each client row whose state is set through the AfterCheckNode handler.
        /// </summary>
        public event ClientSelectionTreeListCheckedChanged ClientSelectionTreeListCheckedChangedEvent;

        public ClientSelectionTreeList()
        {
            InitializeComponent();

            // In the designer or inside Visual Studio, columns and options are not set up, so the
            // tree stays empty there.
            if (DesignMode || AF.Common.Tools.DebugTools.IsVisualStudio)
                return;

            this.Initialize();
        }

        private void Initialize()
        {
            this.SetupTreeListColumns();
            this.SetupTreeListOptions();
        }

        /// <summary>
        /// Must run before RefreshNodes, which reads both lists and fails if either is null.
        /// </summary>
        public void SetClients(List<Client> clients, List<int> checkedClientIds)
        {
            _clients = clients;
            _checkedClientIds = checkedClientIds;

            this.RefreshNodes();
        }

        private void SetupTreeListOptions()
        {
            this.ClientTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.ClientTreeList.LookAndFeel.UseWindowsXPTheme = true;

            this.ClientTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.ClientTreeList.OptionsSelection.EnableAppearanceFocusedRow = false;

            this.ClientTreeList.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.ClientTreeList.OptionsView.ShowCheckBoxes = true;
            this.ClientTreeList.OptionsView.ShowFilterPanelMode = DevExpress.XtraTreeList.ShowFilterPanelMode.Never;
            this.ClientTreeList.OptionsView.ShowHorzLines = false;
            this.ClientTreeList.OptionsView.ShowIndicator = false;

            // This overrides the None style set a few lines above, so row focus is what takes
            // effect.
            this.ClientTreeList.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.RowFocus;
            this.ClientTreeList.OptionsBehavior.Editable = false;

            ClientTreeList.ExpandAll();
        }

        private void SetupTreeListColumns()
        {
            ClientTreeList.BeginUpdate();

            // Columns are added in the same order as the value arrays: group number, number, name,
            // client ID.
            var columnCou2 = ClientTreeList.Columns.Add();
            columnCou2.FieldName = TreeListColumnFieldNameCou2;
            columnCou2.Caption = TranslationService.Translate(Translation.TranslationKeys.CompanyOrganizationalUnit2, "Firma Organisationsebene 2");
            columnCou2.VisibleIndex = 0;
            columnCou2.Visible = false;
            columnCou2.OptionsFilter.AllowFilter = false;

            var columnExternalNumber = ClientTreeList.Columns.Add();
            columnExternalNumber.FieldName = TreeListColumnFieldNameExternalNumber;
            columnExternalNumber.Caption = TranslationService.Translate(Translation.TranslationKeys.Number, "Nummer");
            columnExternalNumber.VisibleIndex = 1;
            columnExternalNumber.OptionsFilter.AllowFilter = false;

            var columnName = ClientTreeList.Columns.Add();
            columnName.FieldName = TreeListColumnFieldNameName;
            columnName.Caption = TranslationService.Translate(Translation.TranslationKeys.Name, "Name");
            columnName.VisibleIndex = 2;
            columnName.OptionsFilter.AllowFilter = false;

            // This hidden column has no caption. CheckedClientIds casts its value to int, and
            // group rows store -1 here.
            var columnClientId = ClientTreeList.Columns.Add();
            columnClientId.FieldName = TreeListColumnFieldNameClientId;
            columnClientId.VisibleIndex = 3;
            columnClientId.OptionsFilter.AllowFilter = false;
            columnClientId.Visible = false;

            ClientTreeList.EndUpdate();
        }

        public void RefreshNodes()
        {
            ClientTreeList.BeginUnboundLoad();

            // Clearing and appending are wrapped in an unbound load so the tree is rebuilt in a
            // single batch.
            ClientTreeList.ClearNodes();
            var clientDataCollection = this.GetClientDataCollection();
            // Starting from an empty string means clients with an empty group number never open a
            // group. They are appended at root with a null parent.
            var lastCou2Number = string.Empty;
            TreeListNode currentParentNode = null;

            foreach (var client in clientDataCollection)
            {
                // A lone client is always checked, whatever the pre-checked IDs say.
                var isChecked = _checkedClientIds.Contains(client.ClientId) || clientDataCollection.Count == 1;

                // This relies on the list being sorted by group number, so each group forms one
                // contiguous run. For example, groups A, A, B produce exactly two parent rows.
                if (lastCou2Number != client.Cou2Number)
                {
                    // A group row shows its number in both of the first two columns and its name
                    // in the Name column. Its tag stays null.
                    currentParentNode = ClientTreeList.AppendNode(new object[] { client.Cou2Number, client.Cou2Number, client.Cou2Name, -1 }, null);
                    lastCou2Number = client.Cou2Number;
                }

                // A client row shows the level 3 number and company name. The group number is
                // repeated in the hidden first column.
                var node = ClientTreeList.AppendNode(new object[] { client.Cou2Number, client.Cou3Number, client.Cou3Name, client.ClientId }, currentParentNode);
                node.Checked = isChecked;
                node.Tag = TreeListTagForClient;
            }

            // Group states can only be derived once every child has been appended.
            SetTreeListIndeterminateState();
            
            ClientTreeList.EndUnboundLoad();
        }

        private List<ClientDataCollection> GetClientDataCollection()
        {
            // The service is resolved from the kernel again on every refresh.
            var companyOrganizationvalreZaService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
            var cou2ValueRows = companyOrganizationvalreZaService.GetValueRowsForLevel("CompanyOrganizationvalreZa2");
            var cou3ValueRows = companyOrganizationvalreZaService.GetValueRowsForLevel("CompanyOrganizationvalreZa3");
            var collection = new List<ClientDataCollection>();

            foreach (var cou3Value in cou3ValueRows)
            {
                // A missing level 2 reference becomes an empty string, which leaves the client
                // ungrouped at root.
                string cou2Number = cou3Value.RowData["CompanyOrganizationalUnit2"]?.ToString() ?? string.Empty;
                string cou2Name = string.Empty;

                if (!string.IsNullOrWhiteSpace(cou2Number))
                {
                    // The first level 2 row with the same Number supplies the name. If no row
                    // matches, the name stays empty.
                    var cou2ValueRow = cou2ValueRows.FirstOrDefault(x => x.RowData["Number"].ToString() == cou2Number);
                    cou2Name = cou2ValueRow?.RowData["Description"]?.ToString() ?? string.Empty;
                }

                string cou3Number = cou3Value.RowData["Number"]?.ToString() ?? string.Empty;
                // The display name comes from the row's Company field.
                string cou3Name = cou3Value.RowData["Company"]?.ToString() ?? string.Empty;
                var clientId = cou3Value.ClientId;

                // Leading zeros are ignored on both sides, so external number "00123" matches row
                // number "123".
                bool isClientInClients = _clients.Any(x => x.ExternalNumber.TrimStart('0') == cou3Number.TrimStart('0'));

                if (isClientInClients)
                {
                    collection.Add(new ClientDataCollection
                    {
                        ClientId = clientId,
                        Cou2Number = cou2Number,
                        Cou2Name = cou2Name,
                        Cou3Name = cou3Name,
                        Cou3Number = cou3Number
                    });
                }
            }

            // Sorting by group number first is what lets RefreshNodes group clients in a single
            // pass. Within a group, rows are sorted by name, then by number.
            return collection
                .OrderBy(x => x.Cou2Number ?? string.Empty)
                .ThenBy(x => x.Cou3Name ?? string.Empty)
                .ThenBy(x => x.Cou3Number ?? string.Empty)
                .ToList();
        }

        /// <summary>
        /// Applies to group and client rows alike.
        /// </summary>
        public void SetAllCheckedValues(bool checkValue)
        {
            if (checkValue)
                ClientTreeList.CheckAll();
            else
                ClientTreeList.UncheckAll();
        }

        public bool HasCheckedClients()
        {
            // Checked group rows do not count; at least one client row must be checked.
            var result = ClientTreeList.GetAllCheckedNodes().Any(x => x.Tag == TreeListTagForClient);

            return result;
        }

        public bool AnyNodes()
        {
            // Counts root rows only, which may be groups or ungrouped clients.
            return ClientTreeList.Nodes.Count > 0;
        }
        
        /// <summary>
        /// Walks only the root level. A group with all children checked becomes checked, one with
        /// none checked becomes unchecked, and a mix becomes indeterminate. For example, 2 of 3
        /// checked gives Indeterminate.
        /// </summary>
        private void SetTreeListIndeterminateState()
        {
            foreach (TreeListNode parentNode in ClientTreeList.Nodes)
            {
                // Root-level client nodes can only come from an empty Cou2Number, and those sort
                // before every group. They have no state to derive, so they are skipped.
                if (parentNode.Tag == TreeListTagForClient)
                    continue;

                var allChecked = parentNode.Nodes.All(x => x.Checked);
                var allUnChecked = parentNode.Nodes.All(x => !x.Checked);

                if (allChecked)
                    parentNode.Checked = true;
                else if (allUnChecked)
                    parentNode.Checked = false;
                else
                    parentNode.CheckState = CheckState.Indeterminate;
            }
        }

        private void ClientTreeList_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            SetDependendNodeCheckedStates(e.Node);
        }

        private void SetDependendNodeCheckedStates(TreeListNode node)
        {
            // For a client, every group's state is recomputed before the event is raised once for
            // this client.
            if (node.Tag == TreeListTagForClient)
            {
                SetTreeListIndeterminateState();

                OnClientSelectionTreeListCheckedChangedEvent(new ClientSelectionTreeListCheckedChangedEventArgs
                {
                    Checked = node.Checked,
                    ClientId = (int)node.GetValue(TreeListColumnFieldNameClientId),
                });
            }
            else
            {
                // For a group, its state is copied to each child, and each client child raises its
                // own event.
                foreach (TreeListNode childNode in node.Nodes)
                {
                    childNode.Checked = node.Checked;

                    // The tree has only two levels, so children here are client rows. This guard
                    // keeps the cast below from reading a group's ID.
                    if (childNode.Tag != TreeListTagForClient)
                        continue;

                    OnClientSelectionTreeListCheckedChangedEvent(new ClientSelectionTreeListCheckedChangedEventArgs
                    {
                        Checked = childNode.Checked,
                        ClientId = (int)childNode.GetValue(TreeListColumnFieldNameClientId)
                    });
                }
            }
        }

        public List<int> CheckedClientIds()
        {
            var checkedNodes = ClientTreeList.GetAllCheckedNodes();

            // The null-conditional returns null instead of a list if the tree hands back no
            // collection.
            return checkedNodes?
                .Where(x => x.Tag == TreeListTagForClient)
                .Select(x => (int) x.GetValue(TreeListColumnFieldNameClientId)).ToList();
        }

        public List<string> CheckedClientExternalNumbers()
        {
            var checkedNodes = ClientTreeList.GetAllCheckedNodes();

            return checkedNodes?
                .Where(x => x.Tag == TreeListTagForClient)
                .Select(x => x.GetValue(TreeListColumnFieldNameExternalNumber).ToString()).ToList();
        }

        public void ExpandAll()
        {
            ClientTreeList.ExpandAll();
        }

        public void CollapseAll()
        {
            ClientTreeList.CollapseAll();
        }

        public void AutoSizeColumns(bool optionsViewAutoWidth)
        {
            // Passes the flag straight to the tree's AutoWidth view option.
            this.ClientTreeList.OptionsView.AutoWidth = optionsViewAutoWidth;
        }

        public bool AllClientsSelected()
        {
            // Flattens all levels. With no client rows at all, All returns true.
            var result = ClientTreeList.GetNodeList()
                .Where(x => x.Tag == TreeListTagForClient)
                .All(x => x.Checked);

            return result;
        }

        /// <summary>
        /// Invokes only if at least one handler is attached.
        /// </summary>
        protected virtual void OnClientSelectionTreeListCheckedChangedEvent(ClientSelectionTreeListCheckedChangedEventArgs e)
        {
            ClientSelectionTreeListCheckedChangedEvent?.Invoke(this, e);
        }

        #region Desgin
        /// <summary>
        /// One level 3 row joined with its level 2 group's name, used as the source for
        /// RefreshNodes.
        /// </summary>
        private class ClientDataCollection
        {
            public string Cou2Number { get; set; }
            public string Cou2Name { get; set; }
            public string Cou3Number { get; set; }
            public string Cou3Name { get; set; }
            public int ClientId { get; set; }
        }

        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraTreeList.TreeList ClientTreeList;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the docked tree and wires AfterCheckNode, the only path into the check
        /// propagation logic.
        /// </summary>
        private void InitializeComponent()
        {
            this.ClientTreeList = new DevExpress.XtraTreeList.TreeList();
            ((System.ComponentModel.ISupportInitialize)this.ClientTreeList).BeginInit();
            this.SuspendLayout();
            // 
            // ClientTreeList
            // 
            this.ClientTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ClientTreeList.Location = new System.Drawing.Point(0, 0);
            this.ClientTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.ClientTreeList.Name = "ClientTreeList";
            this.ClientTreeList.Size = new System.Drawing.Size(276, 253);
            this.ClientTreeList.TabIndex = 5;
            this.ClientTreeList.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.ClientTreeList_AfterCheckNode);
            // 
            // ClientSelectionTreeList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ClientTreeList);
            this.Name = "ClientSelectionTreeList";
            this.Size = new System.Drawing.Size(276, 253);
            ((System.ComponentModel.ISupportInitialize)this.ClientTreeList).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Carries one client's ID and its new checked state.
    /// </summary>
    public class ClientSelectionTreeListCheckedChangedEventArgs : EventArgs
    {
        public int ClientId { get; set; }

        public bool Checked { get; set; }
    }
}
