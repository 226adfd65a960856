/*
 * Builds a fixed, tabbed completion layout for invoices; the profile and doctype arguments are not
 * read. A root panel holds a viewer docked at the top, the doctype field and a tab control with
 * four pages: sender, head data, amounts and a line-item grid. Each of the first three pages ends
 * with a next-tab button, and its jump indices fall in its own hundred: 100/199, 200/299, 300/399.
 * Highlighting is registered for the two flow panels as they are filled, and once more for the
 * whole root after the tree is complete.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;

namespace valreza.Completion.Layouts.PreConfigured
{
    public class InvoiceCompletionLayoutFactory : WinFormLayoutFactoryBase
    {
        public override valreza.CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer Create(valreza.Learning.Domain.Entities.Profiles.Profile profile, valreza.Learning.Domain.Entities.Doctypes.Doctype doctype)
        {
            // Casting null to ILayoutFactory picks the constructor overload that takes that
            // interface; the timestamp and machine name then mark when and where this layout was
            // generated.
            var container = new ConfiguredLayoutContainer((ILayoutFactory)null);
            container.LastChangedOn = DateTime.Now;
            container.CreatedBy = EnvironmentTools.MachineName;

            var root = new LayoutItem("Panel", "RootPanel");
            root.Dock = DockStyle.Fill;

            // The 255 given to the viewer is the same value used as the tab control's Y location
            // below.
            LayoutItemExtension.AddViewer(root, DockStyle.Top, 255);
            // Jump index 1 is the lowest used here, so the doctype field comes before every tab
            // page's fields.
            LayoutItemExtension.CreateDoctypeField(root, true).SetupJumpIndex(1).Dock = DockStyle.Top;

            LayoutItem tabControl = LayoutItemExtension.AddTabControl(root, "TabControl");
            tabControl.Location = new Point(3, 255);
            tabControl.ControlSize = new ControlSize(100, true, 500, false);
            tabControl.Dock = DockStyle.Fill;

            LayoutItem senderPage = LayoutItemExtension.CreateTabPage(tabControl, "Absender", -1);
            LayoutItem headPage = LayoutItemExtension.CreateTabPage(tabControl, "Kopfdaten", -1);
            LayoutItem amountPage = LayoutItemExtension.CreateTabPage(tabControl, "Beträge", -1);
            LayoutItem lineItemPage = LayoutItemExtension.CreateTabPage(tabControl, "Positionsdaten", -1);

            LayoutItemExtension.CreateSenderField(senderPage, false, "SupplierRefId", false).SetupJumpIndex(100);
            LayoutItemExtension.CreateNextTabButton(senderPage).SetupJumpIndex(199);

            LayoutItem headPanel = LayoutItemExtension.CreateFlowLayoutPanel(headPage, "InvoiceHeadPanel", true);
            // All six head fields receive the same jump index 200, unlike the sender field and
            // buttons, which each have their own number.
            foreach (string fieldName in new[] { "InvoiceDate", "InvoiceNo", "Leistungsdatum", "Auftragsnummer", "Freigabenummer", "Annahmedatum" })
            {
                LayoutItemExtension.CreateInputField(headPanel, fieldName, false, -1).SetupJumpIndex(200);
            }
            // Runs after the loop so the panel already contains all of its input fields when
            // highlighting is collected.
            AddAllChildsForHighlighting(headPanel);
            LayoutItemExtension.CreateNextTabButton(headPage).SetupJumpIndex(299);

            LayoutItem amountPanel = LayoutItemExtension.CreateFlowLayoutPanel(amountPage, "amountHeadPanel", true);
            foreach (string fieldName in new[]
            {
                "NetCash", "19-Prozent-Steuer", "7-Prozent-Steuer", "Brutto", "AT-Steuer", "Summe Ersatzteile",
                "Summe Lohnkosten", "Summe Kulanz", "Summe Rabatt", "Summe Auslagen", "SummeNetto7", "SummeNetto19"
            })
            {
                // As with the head page, all twelve amount fields share jump index 300.
                LayoutItemExtension.CreateInputField(amountPanel, fieldName, false, -1).SetupJumpIndex(300);
            }
            AddAllChildsForHighlighting(amountPanel);
            LayoutItemExtension.CreateNextTabButton(amountPage).SetupJumpIndex(399);

            // Unlike the short control names used elsewhere, the line-item control is given as an
            // assembly-qualified type name, so it is looked up in another assembly.
            var lineItems = new LayoutItem("valreza.Invoice.Completion.Controls.LineItemDataControl, valreza.Invoice.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=5cac9f70c8bc7947", "LineItems")
            {
                Dock = DockStyle.Fill,
                DataSourceName = "Invoice Line Items"
            };
            // Added directly to the page's child list rather than through a LayoutItemExtension
            // helper, so the grid gets no jump index.
            lineItemPage.Childs.Add(lineItems);

            // Must match the name passed to AddTabControl above, "TabControl", for dialogs to
            // centre on that item.
            container.LayoutItemToCenterDialogs = "TabControl";
            container.Root = root;
            // Called on the root only after Root is assigned, so it covers the entire tree,
            // including panels that were already processed.
            AddAllChildsForHighlighting(root);
            return container;
        }
    }
}
