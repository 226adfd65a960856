/*
 * Builds a fixed, tabbed completion layout for maintenance invoices and returns it as a
 * ConfiguredLayoutContainer; the profile passed to Create is not read. A root panel holds a docked
 * document-type field above a tab control with sender, head data, line item and §14 tabs. Each tab
 * gets a next-tab button and numbered jump indices, and its children are registered for
 * highlighting with AlwaysJump. The helper methods build an amount tab and lay out a grid of four
 * sum fields inside a group box.
 */
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;

namespace valreza.Completion.Layouts.PreConfigured
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using AF.Common.Tools;

	using ImageViewer;

	public class MaintenanceCompletionLayoutFactoryV2 : WinFormLayoutFactoryBase
	{
		public override ConfiguredLayoutContainer Create(Profile profile)
		{
			// The container is stamped with the current local time and this machine's name rather
			// than any data from the profile.
			var lc = new ConfiguredLayoutContainer(null) { LastChangedOn = DateTime.Now, CreatedBy = EnvironmentTools.MachineName };

			var rootPanel = new LayoutItem("Panel", "RootPanel") { Dock = DockStyle.Fill };
			// Jump index 1 is the lowest used here, ahead of every tab's fields and buttons.
			rootPanel.CreateDoctypeField(true).SetupJumpIndex(1).Dock = DockStyle.Top;

			var tabControl = rootPanel.AddTabControl("TabControl");
			// The Location and size are set, but Dock Fill is also applied.
			tabControl.Location = new Point(3, 255);
			tabControl.ControlSize = new ControlSize(100, true, 500, false);
			tabControl.Dock = DockStyle.Fill;

			var absenderTab = tabControl.CreateTabPage("Absender");
			// In each tab the next-tab button's index sits above that tab's fields: 199 here
			// against 100 for the sender field.
			absenderTab.CreateNextTabButton().SetupJumpIndex(199);
			absenderTab.CreateSenderField(false, "SupplierRefId").SetMinimumSize(680, 350).SetupJumpIndex(100);
			AddAllChildsForHighlighting(absenderTab, new AlwaysJump());
			
			var headTab = tabControl.CreateTabPage("Kopfdaten");
			headTab.CreateNextTabButton().SetupJumpIndex(299);
			var headDataPanel = headTab.CreateFlowLayoutPanel("InvoiceHeadPanel");
			headDataPanel.CreateInputField("InvoiceDate").SetupJumpIndex(200);
			headDataPanel.CreateInputField("Belegnummer").SetupJumpIndex(200);
			headDataPanel.CreateInputField("Leistungsdatum").SetupJumpIndex(200);

			headDataPanel.CreateInputField("Auftragsnummer").SetupJumpIndex(200);
			headDataPanel.CreateInputField("Annahmedatum").SetupJumpIndex(200);
			headDataPanel.CreateInputField("KFZ Kennzeichen").SetupJumpIndex(200);

			headDataPanel.CreateInputField("Laufleistung").SetupJumpIndex(200);
			headDataPanel.CreateInputField("Hersteller").SetupJumpIndex(200);
			headDataPanel.CreateInputField("Erste Zulassung").SetupJumpIndex(200);

			headDataPanel.CreateInputField("VIN").SetupJumpIndex(200);
			headDataPanel.CreateInputField("Freigabenummer").SetupJumpIndex(200);
			headDataPanel.CreateInputField("Freigabebetrag").SetupJumpIndex(200);

			headDataPanel.CreateInputField("Ansprechpartner").SetupJumpIndex(400);
			AddAllChildsForHighlighting(headDataPanel, new AlwaysJump());

			var posTab = tabControl.CreateTabPage("Positionsdaten");
			posTab.CreateNextTabButton().SetupJumpIndex(799);
			// The control type is given as an assembly-qualified type name string; it binds to the
			// "Invoice Line Items" data source and fills its tab.
			var lineItemsControl =
				new LayoutItem(
					"valreza.Maintenance.Completion.Controls.LineItemDataControl, valreza.Maintenance.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=5cac9f70c8bc7947",
					"LineItems") { Dock = DockStyle.Fill, DataSourceName = "Invoice Line Items" };
			lineItemsControl.SetupJumpIndex(700);
			posTab.Childs.Add(lineItemsControl);
			AddAllChildsForHighlighting(posTab, new AlwaysJump());

			var ustTab = tabControl.CreateTabPage("§14");
			ustTab.CreateNextTabButton().SetupJumpIndex(899);

			// This item shares jump index 899 with the §14 tab's next-tab button.
			var ustControl = new LayoutItem("UstG14Control") { Dock = DockStyle.Fill };
			ustControl.DataSourceName = "UStG14_Text";
			ustControl.SetupJumpIndex(899);
			ustTab.Childs.Add(ustControl);

			// Both names must match the "TabControl" name given to AddTabControl, or the container
			// points at no item.
			lc.ContentControl = "TabControl";
			lc.LayoutItemToCenterDialogs = "TabControl";
			lc.Root = rootPanel;
			// Registration runs on the root after every tab is attached, so it covers the finished
			// tree.
			AddAllChildsForHighlighting(rootPanel, new AlwaysJump());

			return lc;
		}
		
		/// <summary>
		/// Adds an amounts tab of ten input fields, all at jump index 400, with its next-tab button
		/// at 499.
		/// </summary>
		private void CreateAmountTab(LayoutItem tabControl)
		{
			var amountTab = tabControl.CreateTabPage("Beträge");
			amountTab.CreateNextTabButton().SetupJumpIndex(499);
			var amountsHeadPanel = amountTab.CreateFlowLayoutPanel("amountHeadPanel");
			amountsHeadPanel.CreateInputField("Netto Gesamt").SetupJumpIndex(400);
			amountsHeadPanel.CreateInputField("Steuer Gesamt").SetupJumpIndex(400);
			amountsHeadPanel.CreateInputField("Bruttobetrag").SetupJumpIndex(400);
			amountsHeadPanel.CreateInputField("AT-Steuer").SetupJumpIndex(400);
			amountsHeadPanel.CreateInputField("Summe Ersatzteile").SetupJumpIndex(400);
			amountsHeadPanel.CreateInputField("Summe Arbeitslohn").SetupJumpIndex(400);
			amountsHeadPanel.CreateInputField("Summe Lackierung").SetupJumpIndex(400);
			amountsHeadPanel.CreateInputField("Summe Kulanz").SetupJumpIndex(400);
			amountsHeadPanel.CreateInputField("Summe Rabatt").SetupJumpIndex(400);
			amountsHeadPanel.CreateInputField("Summe Auslagen").SetupJumpIndex(400);
			AddAllChildsForHighlighting(amountsHeadPanel, new AlwaysJump());
		}


		private LayoutItem UpdateAmountLayoutItem(LayoutItem layoutItem)
		{
			// Applies the amount field size, a FieldSize of 95, no right panel and jump index 400,
			// then returns the same item so calls can chain.
			layoutItem.SetControlSize(new ControlSize(200, false, 36)).AddConfiguration("FieldSize", 95).AddConfiguration("ShowRightPanel", false).SetupJumpIndex(400);
			return layoutItem;
		}

		/// <summary>
		/// Places four sum fields in a two-by-two grid and sizes the group box to hold them.
		/// </summary>
		private void SetSumGroupBox(LayoutItem groupBox, Point startLocation, int heightSpacing, int widthSpacing)
		{
			var totalPaymentField = groupBox.CreateInputField("Summe Lohnkosten").SetupJumpIndex(300);
			var totalMaterialField = groupBox.CreateInputField("Summe Ersatzteile").SetupJumpIndex(300);
			var totalGoodwillField = groupBox.CreateInputField("Summe Kulanz").SetupJumpIndex(300);
			var totalDiscountField = groupBox.CreateInputField("Summe Rabatt").SetupJumpIndex(300);

			// These calls must come before the Location math below, which reads each field's
			// ControlSize.
			this.UpdateAmountLayoutItem(totalPaymentField);
			this.UpdateAmountLayoutItem(totalMaterialField);
			this.UpdateAmountLayoutItem(totalGoodwillField);
			this.UpdateAmountLayoutItem(totalDiscountField);

			totalPaymentField.Location = startLocation;
			// Example: with start (10,10), fields W wide and H tall and both spacings 5, the
			// fields land at (10,10), (15+W,10), (10,15+H) and (15+W,15+H).
			totalMaterialField.Location = new Point(startLocation.X + totalPaymentField.ControlSize.Width + widthSpacing, startLocation.Y);
			totalGoodwillField.Location = new Point(startLocation.X, startLocation.Y + totalPaymentField.ControlSize.Height + heightSpacing);
			totalDiscountField.Location = new Point(startLocation.X + totalGoodwillField.ControlSize.Width + widthSpacing, totalGoodwillField.Location.Y);

			// Only the left column's heights are added, plus one spacing and the top margin twice:
			// 2H+5+20 in the example above. The width is fixed at 630 whatever the field widths
			// are.
			groupBox.ControlSize.Height = totalPaymentField.ControlSize.Height + totalGoodwillField.ControlSize.Height + heightSpacing + startLocation.Y * 2;
			groupBox.ControlSize.Width = 630;
		}
	}
}
