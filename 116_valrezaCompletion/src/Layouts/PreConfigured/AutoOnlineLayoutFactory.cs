/*
 * Builds a fixed, code-defined layout for the ConfiguredLayoutContainer that Create returns,
 * ignoring any stored configuration. A root panel stacks a viewer and a doctype field at the top,
 * with a tab control placed below them. The tab control's pages hold the sender field, flow panels
 * of named input fields, a table bound to line-item data, and an empty miscellaneous panel. Jump
 * indexes are set in blocks of one hundred per tab: a tab's fields share one value, and its
 * next-tab button takes the last value of that block.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.SplitThis.Configuration;

namespace valreza.Completion.Layouts.PreConfigured
{
	public class AutoOnlineLayoutFactory : WinFormLayoutFactoryBase
	{

		public override ConfiguredLayoutContainer Create(Profile profile)
		{
			ConfiguredLayoutContainer lc = new ConfiguredLayoutContainer(null);
			// Stamps the container with the build time and the local machine name so it records
			// when and where this preset was made.
			lc.LastChangedOn = DateTime.Now;
			lc.CreatedBy = EnvironmentTools.MachineName;

			LayoutItem root = new LayoutItem("Panel", "RootPanel");
			root.Dock = DockStyle.Fill;

			root.AddViewer(DockStyle.Top, 255);

			root.CreateDoctypeField(true).SetupJumpIndex(1).Dock = DockStyle.Top;

			LayoutItem li = root.AddTabControl("TabControl");
			// The y offset of 255 equals the viewer height set above, so the tab control starts
			// directly beneath the viewer.
			li.Location = new Point(3, 255);
			li.ControlSize = new ControlSize(100, true, 500, false);
			li.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			LayoutItem senderPage = li.CreateTabPage("Absender", -1);
			LayoutItem invoiceHead = li.CreateTabPage("Kopfdaten", -1);
			LayoutItem amountHead = li.CreateTabPage("Beträge", -1);
			LayoutItem vehicleTab = li.CreateTabPage("Fahrzeugdaten", -1);
			LayoutItem items = li.CreateTabPage("Positionsdaten", -1);
			LayoutItem miscTab = li.CreateTabPage("Sonstiges", -1);

			senderPage.CreateSenderField(false,
			                             "SupplierRefId").SetupJumpIndex(100);
			senderPage.CreateNextTabButton().SetupJumpIndex(199);


			LayoutItem invoiceHeadPanel = invoiceHead.CreateFlowLayoutPanel("InvoiceHeadPanel");

			invoiceHeadPanel.CreateInputField("InvoiceDate", false).SetupJumpIndex(200);
			invoiceHeadPanel.CreateInputField("InvoiceNo", false).SetupJumpIndex(200);
			invoiceHeadPanel.CreateInputField("Leistungsdatum", false).SetupJumpIndex(200);
			invoiceHeadPanel.CreateInputField("Auftragsnummer", false).SetupJumpIndex(200);
			invoiceHeadPanel.CreateInputField("Freigabenummer", false).SetupJumpIndex(200);
			invoiceHeadPanel.CreateInputField("Annahmedatum", false).SetupJumpIndex(200);
			// Only this panel's input fields are registered here; the next-tab button is added to
			// the page afterwards, outside the panel.
			AddAllChildsForHighlighting(invoiceHeadPanel);
			invoiceHead.CreateNextTabButton().SetupJumpIndex(299);


			LayoutItem amountHeadPanel = amountHead.CreateFlowLayoutPanel("amountHeadPanel");
			amountHeadPanel.CreateInputField("NetCash",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("20-Prozent-Steuer",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("10-Prozent-Steuer",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("Brutto",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("AT-Steuer",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("Summe Ersatzteile",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("Summe Lohnkosten",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("Summe Kulanz",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("Summe Rabatt",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("Summe Auslagen",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("SummeNetto10",false).SetupJumpIndex(300);
			amountHeadPanel.CreateInputField("SummeNetto20",false).SetupJumpIndex(300);
			AddAllChildsForHighlighting(amountHeadPanel);
			amountHead.CreateNextTabButton().SetupJumpIndex(399);

			// Unlike the other panels, this one gets an explicit jump to the "VehiclePage"
			// classification page.
			LayoutItem vehiclePanel = vehicleTab.CreateFlowLayoutPanel("vehiclePanel").AddHighlighting(
				new HighlightJumpActionBase[] {new JumpToClassificationPage("VehiclePage")});
			vehiclePanel.CreateInputField("KFZ Kennzeichen",false).SetupJumpIndex(400);
			vehiclePanel.CreateInputField("Laufleistung",false).SetupJumpIndex(400);
			vehiclePanel.CreateInputField("Hersteller",false).SetupJumpIndex(400);
			vehiclePanel.CreateInputField("Erste Zulassung",false).SetupJumpIndex(400);
			vehiclePanel.CreateInputField("Fahrzeugtyp",false).SetupJumpIndex(400);
			vehicleTab.CreateNextTabButton().SetupJumpIndex(499);
			
			// The line-item page holds a table bound by data source name instead of separate input
			// fields, and it is added straight to the page's Childs.
			LayoutItem liLineItems = new LayoutItem("TableLayout", "LineItems")
			{
				Dock = DockStyle.Fill,
				DataSourceName = "Invoice Line Items"
			};
			items.Childs.Add(liLineItems);


			// These names must match the names given when the tab control and the misc panel were
			// created.
			lc.LayoutItemToCenterDialogs = "TabControl";
			lc.Root = root;
			// Runs after Root is assigned and before the misc panel exists, so that panel is
			// created after this call.
			AddAllChildsForHighlighting(root);

			miscTab.CreateFlowLayoutPanel("MiscellanenousContainer");
			lc.MiscellanenousContainer = "MiscellanenousContainer";
			return lc;
		}

	}
}
