/*
 * Builds the fixed WinForms layout for maintenance invoice completion: a root panel with a
 * document-type field docked at the top and a tab control filling the rest, with tabs for sender,
 * head data, amounts, vehicle data and line items. Create assembles the tree from the top down.
 * Each tab's fields get a jump index from that tab's own hundred range, and each tab's next-tab
 * button gets the last number of its range (199, 299, 399, 499). The amount tab is positioned by
 * hand: CreateAmountTab calls three helpers that place fields in rows and size their group box,
 * then stacks the boxes using those computed heights. AlwaysJump highlighting is added panel by
 * panel and finally from the root before the container is returned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Completion.Layouts.PreConfigured
{
    public class MaintenanceCompletionLayoutFactory : WinFormLayoutFactoryBase
    {
        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            ConfiguredLayoutContainer result = new ConfiguredLayoutContainer();
            result.LastChangedOn = DateTime.Now;
            result.CreatedBy = EnvironmentTools.MachineName;

            LayoutItem root = new LayoutItem("Panel", "RootPanel");
            root.Dock = DockStyle.Fill;

            // The document-type field gets jump index 1, below every tab's range, and is docked
            // above the tab control.
            root.CreateDoctypeField(true).SetupJumpIndex(1).Dock = DockStyle.Top;

            LayoutItem rootTabControl = root.AddTabControl("TabControl");
            rootTabControl.Location = new Point(3, 255);
            rootTabControl.ControlSize = new ControlSize(100, true, 500, false);
            rootTabControl.Dock = DockStyle.Fill;

            var senderTab = rootTabControl.CreateTabPage("Absender");
            // The next-tab button takes the last number of the tab's range, here 199 against 100
            // for the sender field.
            senderTab.CreateNextTabButton().SetupJumpIndex(199);
            senderTab.CreateSenderField(false, "SupplierRefId").SetMinimumSize(680, 350).SetupJumpIndex(100);
		AddAllChildsForHighlighting(senderTab, new AlwaysJump());
		
		var headTab = rootTabControl.CreateTabPage("Kopfdaten");
		headTab.CreateNextTabButton().SetupJumpIndex(299);
		// The head fields all share jump index 200 and sit in a flow-layout panel, so no Location
		// values are set for them.
		var flowLayoutCostCenterPanel = headTab.CreateFlowLayoutPanel("InvoiceHeadPanel", true);
		flowLayoutCostCenterPanel.CreateInputField("InvoiceDate", false).SetupJumpIndex(200);
		flowLayoutCostCenterPanel.CreateInputField("InvoiceNo", false).SetupJumpIndex(200);
		flowLayoutCostCenterPanel.CreateInputField("Leistungsdatum", false).SetupJumpIndex(200);
		flowLayoutCostCenterPanel.CreateInputField("Auftragsnummer", false).SetupJumpIndex(200);
		flowLayoutCostCenterPanel.CreateInputField("Annahmedatum", false).SetupJumpIndex(200);
            AddAllChildsForHighlighting(flowLayoutCostCenterPanel, new AlwaysJump());

            // Called at this point so the amount tab is created third, after head data and before
            // vehicle data.
            CreateAmountTab(rootTabControl);

            var vehicleDataTab = rootTabControl.CreateTabPage("Fahrzeugdaten");
            var vehicleDataPanel = vehicleDataTab.CreateFlowLayoutPanel("vehiclePanel", true);
            // Here the next-tab button is created after the flow panel, whereas the sender and
            // head tabs create it first.
            vehicleDataTab.CreateNextTabButton().SetupJumpIndex(499);

            vehicleDataPanel.CreateInputField("DebitorNumber", false).SetupJumpIndex(400);
            vehicleDataPanel.CreateInputField("KFZ Kennzeichen", false).SetupJumpIndex(400);
            vehicleDataPanel.CreateInputField("Laufleistung", false).SetupJumpIndex(400);
            vehicleDataPanel.CreateInputField("Hersteller", false).SetupJumpIndex(400);
            vehicleDataPanel.CreateInputField("Erste Zulassung", false).SetupJumpIndex(400);
            vehicleDataPanel.CreateInputField("VIN", false).SetupJumpIndex(400);
            vehicleDataPanel.CreateInputField("Fahrzeugtyp", false).SetupJumpIndex(400);
            vehicleDataPanel.CreateInputField("Fahrzeugmodel", false).SetupJumpIndex(400);
            vehicleDataPanel.CreateInputField("Freigabenummer", false).SetupJumpIndex(400);
		vehicleDataPanel.CreateInputField("Ansprechpartner", false).SetupJumpIndex(400);
		AddAllChildsForHighlighting(vehicleDataPanel, new AlwaysJump());
		

		var positionTab = rootTabControl.CreateTabPage("Positionsdaten");
		
		// The first argument is an assembly-qualified .NET type name rather than a short name like
		// "Panel", so the type, assembly and strong-name identity must match the built control.
		var lineItemsControl = new LayoutItem("valreza.Maintenance.Completion.Controls.LineItemDataControl, valreza.Maintenance.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=5cac9f70c8bc7947", "LineItems")
	         {
	             Dock = DockStyle.Fill,
	             DataSourceName = "Invoice Line Items",
	         };
		lineItemsControl.SetupJumpIndex(500);
		// Added through Childs directly instead of a Create helper, which is why its jump index is
		// set by hand just above.
		positionTab.Childs.Add(lineItemsControl);


		AddAllChildsForHighlighting(positionTab, new AlwaysJump());

            
            // Both settings refer to the tab control by the name given to AddTabControl, so
            // renaming it means changing these strings too.
            result.ContentControl = "TabControl";
            result.LayoutItemToCenterDialogs = "TabControl";
		

            result.Root = root;
            // Runs after result.Root is set and passes the root itself, so it also reaches items
            // outside the panels handled above, such as the document-type field.
            AddAllChildsForHighlighting(root, new AlwaysJump());
            
            return result;
        }

        /// <summary>
        /// TabPage konfigurieren 
        /// </summary>
        private void CreateAmountTab(LayoutItem tabControl)
        {
            LayoutItem amountTab = tabControl.CreateTabPage("Beträge");
            amountTab.CreateNextTabButton().SetupJumpIndex(399);
            // pointLocation is where the first group box sits in the tab; startLocation is the
            // inset of the first field inside each box and also serves as the margin in the size
            // formulas.
            Point pointLocation = new Point(1, 1);
            Point startLocation = new Point(15, 15);

            int widthSpacing = 2;
            int heightSpacing = 2;

            // SetTotalAmountGroupBox computes this box's ControlSize, which the next two box
            // positions depend on.
            LayoutItem totlaPanel = amountTab.CreateGroupBox("Endbeträge");
            totlaPanel.Location = pointLocation;
            SetTotalAmountGroupBox(totlaPanel, startLocation, heightSpacing, widthSpacing);
            
            LayoutItem partPanel = amountTab.CreateGroupBox("Teilbeträge");
            // Reads the total box height that SetTotalAmountGroupBox has just set, so that call
            // must stay before this line; 5 is the gap between boxes. Example: with 40-high fields
            // the total box is 40+40+2+30 = 112 high, placing this box at Y = 1+112+5 = 118.
            partPanel.Location = new Point(pointLocation.X, pointLocation.Y + totlaPanel.ControlSize.Height + 5);
            SetPartAmountGroupBox(partPanel, startLocation, heightSpacing, widthSpacing);

            LayoutItem sumPanel = amountTab.CreateGroupBox("Summen");
            // Stacks below both boxes with two 5-pixel gaps, hence the +10. With 40-high fields
            // the part box is 3*40+2*2+30 = 154 high, so Y = 1+112+154+10 = 277.
            sumPanel.Location = new Point(pointLocation.X, pointLocation.Y + totlaPanel.ControlSize.Height + partPanel.ControlSize.Height + 10);
            SetSumGroupBox(sumPanel, startLocation, heightSpacing, widthSpacing);
            // Highlighting is added for each group box only after all three are filled and laid
            // out.
            AddAllChildsForHighlighting(totlaPanel, new AlwaysJump());
            AddAllChildsForHighlighting(partPanel, new AlwaysJump());
            AddAllChildsForHighlighting(sumPanel, new AlwaysJump());

        }

        /// <summary>
        /// Endbetrags Panel
        /// </summary>
        private void SetTotalAmountGroupBox(LayoutItem groupBox, Point startLocation, int heightSpacing, int widthSpacing)
        {
            // Two-column grid: NetCash and VatTotal share the first row, and Brutto starts the
            // second row at the left edge.
            var netCash = groupBox.CreateInputField("NetCash", false).SetupJumpIndex(300);
            var vat = groupBox.CreateInputField("VatTotal", false).SetupJumpIndex(300);
            var brutto = groupBox.CreateInputField("Brutto", false).SetupJumpIndex(300);

            netCash.Location = startLocation;
            vat.Location = new Point(startLocation.X + netCash.ControlSize.Width + widthSpacing, startLocation.Y);
            // The second row starts one netCash height plus heightSpacing below the first row.
            brutto.Location = new Point(startLocation.X, startLocation.Y + netCash.ControlSize.Height + heightSpacing);

            // Height counts two rows, one gap and startLocation.Y as both top and bottom margin.
            // Width counts the first row's two fields and gap, the left margin startLocation.X,
            // and 2 more on the right.
            groupBox.ControlSize.Height = netCash.ControlSize.Height + brutto.ControlSize.Height + heightSpacing + startLocation.Y * 2;
            groupBox.ControlSize.Width = netCash.ControlSize.Width + vat.ControlSize.Width + widthSpacing + startLocation.X + 2;
        }

        private void SetPartAmountGroupBox(LayoutItem groupBox, Point startLocation, int heightSpacing, int widthSpacing)
        {
            // Three rows, each pairing a net amount with its tax field; every field gets jump
            // index 300, like the total box.
            var netCash1 = groupBox.CreateInputField("SummeNetto19", false).SetupJumpIndex(300);
            var vat1 = groupBox.CreateInputField("19-Prozent-Steuer", false).SetupJumpIndex(300);

            var netCash2 = groupBox.CreateInputField("SummeNetto7", false).SetupJumpIndex(300);
            var vat2 = groupBox.CreateInputField("7-Prozent-Steuer", false).SetupJumpIndex(300);


            var summeAuslagen = groupBox.CreateInputField("Summe Auslagen", false).SetupJumpIndex(300);
            var vatAslagen = groupBox.CreateInputField("AT-Steuer", false).SetupJumpIndex(300);



            netCash1.Location = startLocation;
            vat1.Location = new Point(startLocation.X + netCash1.ControlSize.Width + widthSpacing, startLocation.Y);

            netCash2.Location = new Point(startLocation.X, startLocation.Y + netCash1.ControlSize.Height + heightSpacing);
            // The Y value is read from netCash2.Location, so netCash2 must be placed first.
            vat2.Location = new Point(startLocation.X + netCash2.ControlSize.Width + widthSpacing, netCash2.Location.Y);

            // Each row's Y is chained from the row above: that row's Y plus its height plus
            // heightSpacing.
            summeAuslagen.Location = new Point(startLocation.X, netCash2.Location.Y + netCash2.ControlSize.Height + heightSpacing);
            vatAslagen.Location = new Point(startLocation.X + summeAuslagen.ControlSize.Width + widthSpacing, summeAuslagen.Location.Y);

            // Height counts three rows, two gaps and both margins; width again comes from the
            // first row only.
            groupBox.ControlSize.Height = netCash1.ControlSize.Height + netCash2.ControlSize.Height + summeAuslagen.ControlSize.Height + heightSpacing * 2 + startLocation.Y * 2;
            groupBox.ControlSize.Width = netCash1.ControlSize.Width + vat1.ControlSize.Width + widthSpacing + startLocation.X + 2;
        }

        private void SetSumGroupBox(LayoutItem groupBox, Point startLocation, int heightSpacing, int widthSpacing)
        {
            // Same two-by-two grid as the total box, with both rows filled.
            var lohnkosten = groupBox.CreateInputField("Summe Lohnkosten", false).SetupJumpIndex(300);
            var ersatz = groupBox.CreateInputField("Summe Ersatzteile", false).SetupJumpIndex(300);

            var kulanz = groupBox.CreateInputField("Summe Kulanz", false).SetupJumpIndex(300);
            var rabat = groupBox.CreateInputField("Summe Rabatt", false).SetupJumpIndex(300);

            lohnkosten.Location = startLocation;
            ersatz.Location = new Point(startLocation.X + lohnkosten.ControlSize.Width + widthSpacing, startLocation.Y);

            kulanz.Location = new Point(startLocation.X, startLocation.Y + lohnkosten.ControlSize.Height + heightSpacing);
            rabat.Location = new Point(startLocation.X + kulanz.ControlSize.Width + widthSpacing, kulanz.Location.Y);

            // Same formula as in SetTotalAmountGroupBox; for example, 40-high fields give
            // 40+40+2+30 = 112.
            groupBox.ControlSize.Height = lohnkosten.ControlSize.Height + kulanz.ControlSize.Height + heightSpacing + startLocation.Y * 2;
            groupBox.ControlSize.Width = lohnkosten.ControlSize.Width + ersatz.ControlSize.Width + widthSpacing + startLocation.X + 2;
        }

    }

}
