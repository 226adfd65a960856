/*
 * Builds the fixed layout for property-expert invoice completion: a document-type field docked
 * above a tab control with creditor, amount, basic-data and additional-info tabs. Unlike the
 * maintenance layout, highlighting is attached field by field through chained calls, and fields
 * carry a FieldSize configuration. No tab gets a next-tab button. Once the tree is assembled,
 * highlighting is added from the root and TabIndexFiller runs over the finished tree.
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
    public class PropertyExpertLayoutFactory : WinFormLayoutFactoryBase
    {
        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            ConfiguredLayoutContainer result = new ConfiguredLayoutContainer();
            result.LastChangedOn = DateTime.Now;
            result.CreatedBy = EnvironmentTools.MachineName;

            LayoutItem root = new LayoutItem("Panel", "RootPanel");
            root.Dock = DockStyle.Fill;

            root.CreateDoctypeField(true).SetupJumpIndex(1).Dock = DockStyle.Top;

            LayoutItem rootTabControl = root.AddTabControl("TabControl");
            rootTabControl.Location = new Point(3, 255);
            rootTabControl.ControlSize = new ControlSize(100, true, 500, false);
            rootTabControl.Dock = DockStyle.Fill;

            LayoutItem senderTab = rootTabControl.CreateTabPage("Kreditor");
            // Each call in the chain returns the item, so the minimum size, jump index, default
            // highlight and AlwaysJump all apply to the sender field.
            senderTab.CreateSenderField(false, "SupplierRefId")
                     .SetMinimumSize(680, 350)
                     .SetupJumpIndex(100)
                     .AddDefaultHighlight()
                     .AddHighlighting(new AlwaysJump());

            LayoutItem amountTab = rootTabControl.CreateTabPage("Beträge");
            LayoutItem flowLayoutCostCenterPanel = amountTab.CreateFlowLayoutPanel("AmountDataPanel", true);
            // The amount fields share jump index 301 and a FieldSize of 150; the basic-data fields
            // below use 501 and 200.
            flowLayoutCostCenterPanel.CreateInputField("Gross", false).SetupJumpIndex(301).AddConfiguration("FieldSize", 150).AddHighlighting(new AlwaysJump());
            flowLayoutCostCenterPanel.CreateInputField("NetCash", false).SetupJumpIndex(301).AddConfiguration("FieldSize", 150).AddHighlighting(new AlwaysJump());
            flowLayoutCostCenterPanel.CreateInputField("VAT", false).SetupJumpIndex(301).AddConfiguration("FieldSize", 150).AddHighlighting(new AlwaysJump());
            flowLayoutCostCenterPanel.CreateInputField("NetCash2", false).SetupJumpIndex(301).AddConfiguration("FieldSize", 150).AddHighlighting(new AlwaysJump());
            flowLayoutCostCenterPanel.CreateInputField("VAT2", false).SetupJumpIndex(301).AddConfiguration("FieldSize", 150).AddHighlighting(new AlwaysJump());



            LayoutItem basicTab = rootTabControl.CreateTabPage("Basisdaten");
            LayoutItem flowLayoutCostCenterPanel2 = basicTab.CreateFlowLayoutPanel("BasicDataPanel", true);
            flowLayoutCostCenterPanel2.CreateInputField("InvoiceNumber", false).SetupJumpIndex(501).AddConfiguration("FieldSize", 200).AddHighlighting(new AlwaysJump());
            flowLayoutCostCenterPanel2.CreateInputField("InvoiceDate", false).SetupJumpIndex(501).AddConfiguration("FieldSize", 200).AddHighlighting(new AlwaysJump());
            // Versicherer and Schadennummer get no AlwaysJump highlighting, unlike the two invoice
            // fields above them.
            flowLayoutCostCenterPanel2.CreateInputField("Versicherer", false).SetupJumpIndex(501).AddConfiguration("FieldSize", 200);
            flowLayoutCostCenterPanel2.CreateInputField("Schadennummer", false).SetupJumpIndex(501).AddConfiguration("FieldSize", 200);

            LayoutItem optionalInputTab = rootTabControl.CreateTabPage("Zusatzinfos");
            // The additional-info table is built directly and added through Childs, so its jump
            // index 601 is set by hand.
            LayoutItem tableControl = new LayoutItem("TableControl", "Zusatzinfos")
            {
                Dock = DockStyle.Fill,
                DataSourceName = "Zusatzinfos"
            };
            tableControl.SetupJumpIndex(601);
            optionalInputTab.Childs.Add(tableControl);

            // Refers to the tab control by the name given to AddTabControl.
            result.LayoutItemToCenterDialogs = "TabControl";
            result.Root = root;
            
            // Called without a jump argument, unlike in the maintenance layout, and only after
            // result.Root is set.
            AddAllChildsForHighlighting(root);
            
            // Runs last on result.Root, so every item added above is already in the tree when it
            // runs.
            new TabIndexFiller().CreateMissingTabIndices(result.Root);
            
            return result;
        }
    }
}
