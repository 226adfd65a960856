/*
 * Builds a fixed WinForms completion layout as a tree of LayoutItem objects and returns it wrapped
 * in a ConfiguredLayoutContainer. Create makes a root panel with a document-type field docked on
 * top and a tab control filling the rest, then adds the tab pages in order. CreateAmountTab,
 * UpdateAmountLayoutItem and SetSumGroupBox lay out the amounts tab by computed pixel positions.
 * Jump indexes are grouped by hundreds per tab (100s sender, 200s header, 300s amounts, 400s line
 * items, 500s specific fields, 800s text tab), and each tab's next-tab button takes the x99 value
 * of its group.
 */
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Completion.Layouts.Configured;
using System;

namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// Template layout for PropertyExpert DEMO. PLEASE CREATE OWN FACTORIES BASED ON THIS EXAMPLE TO CHANGE COMPLETION LAYOUT.
    /// </summary>
    public class PropertyExpertDemoCompletionLayoutFactory : WinFormLayoutFactoryBase
    {
        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            var configuredLayoutContainer = new ConfiguredLayoutContainer();
            // The container is stamped with the local creation time and the machine name on every
            // call.
            configuredLayoutContainer.LastChangedOn = DateTime.Now;
            configuredLayoutContainer.CreatedBy = EnvironmentTools.MachineName;

            var rootLayoutItem = new LayoutItem("Panel", "RootPanel")
            {
                Dock = DockStyle.Fill,
            };

            // Index 1 is the lowest jump index in the layout, and docking to the top keeps the
            // field above the tab control.
            rootLayoutItem.CreateDoctypeField().SetupJumpIndex(1).Dock = DockStyle.Top;



            // TabControl
            var tabControl = rootLayoutItem.AddTabControl("TabControl");
            // Dock Fill is also set below, so the tab control fills the space under the top-docked
            // field; Location and ControlSize are set as well.
            tabControl.Location = new Point(3, 255);
            tabControl.ControlSize = new ControlSize(100, true, 500, false);
            tabControl.Dock = DockStyle.Fill;

            // TabPage 1 - Absender
            var supplierTab = tabControl.CreateTabPage("Absender");
            // The button takes 199, the highest index in this tab's 100 group, while the sender
            // field below uses 100.
            supplierTab.CreateNextTabButton().SetupJumpIndex(199);
            supplierTab.CreateSenderField(false, "SupplierRefId")
                .SetMinimumSize(680, 350).SetupJumpIndex(100);
            AddAllChildsForHighlighting(supplierTab, new AlwaysJump());

            // TabPage 2 - Kopfdaten
            var headDataTab = tabControl.CreateTabPage("Kopfdaten");
            headDataTab.CreateNextTabButton().SetupJumpIndex(299);
            var flowLayoutPanel = headDataTab.CreateFlowLayoutPanel("InvoiceHeadPanel",true);
            // All five header fields share index 200.
            flowLayoutPanel.CreateInputField("InvoiceDate").SetupJumpIndex(200);
            flowLayoutPanel.CreateInputField("InvoiceNo").SetupJumpIndex(200);
            flowLayoutPanel.CreateInputField("Leistungsdatum").SetupJumpIndex(200);
            flowLayoutPanel.CreateInputField("Auftragsnummer").SetupJumpIndex(200);
            flowLayoutPanel.CreateInputField("Annahmedatum").SetupJumpIndex(200);
            // This is called on the flow panel rather than on the tab itself, so it targets the
            // input fields and not the tab's next-tab button.
            AddAllChildsForHighlighting(flowLayoutPanel, new AlwaysJump());



            // Calling it here makes the amounts tab the third page, between header data and line
            // items.
            CreateAmountTab(tabControl);


            var itemDataTab = tabControl.CreateTabPage("Positionsdaten");
            itemDataTab.CreateNextTabButton().SetupJumpIndex(499);

            // The control type is given as an assembly-qualified type name string instead of a
            // short name like "Panel", and the item is bound to the "Invoice Line Items" data
            // source.
            var lineItemGrid = new
                LayoutItem("valreza.PropertyExpert.Completion.LineItemDataControl, " +
                           "valreza.PropertyExpert, " +
                           "Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
                    "LineItems")
                {
                    Dock = DockStyle.Fill,
                    DataSourceName = "Invoice Line Items"
                };
            lineItemGrid.SetupJumpIndex(400);
            // No helper builds this item, so it is attached to the tab's Childs list by hand.
            itemDataTab.Childs.Add(lineItemGrid);
            AddAllChildsForHighlighting(itemDataTab, new AlwaysJump());


            // TabPage - P€-Spezifisch
            var tabSpecial = tabControl.CreateTabPage("P€-Spezifisch");
            tabSpecial.CreateNextTabButton().SetupJumpIndex(599);
            tabSpecial.CreateInputField("PE_Werteliste_1").SetupJumpIndex(500);
            tabSpecial.CreateInputField("Checkfield_1").SetupJumpIndex(500);
            AddAllChildsForHighlighting(tabSpecial, new AlwaysJump());

            // TabPage - §14 UStG
            var ustTab = tabControl.CreateTabPage("§14");
            ustTab.CreateNextTabButton().SetupJumpIndex(899);
            // Built with only a type name; its data source and jump index are set on the following
            // lines.
            var ustGTextLI = new LayoutItem("UstG14Control")
            {
                Dock = DockStyle.Fill
            };
            ustGTextLI.DataSourceName = "UStG14_Text";
            ustGTextLI.SetupJumpIndex(800);
            ustTab.Childs.Add(ustGTextLI);


            // Both settings refer to the tab control by the name string "TabControl" given above,
            // so renaming it there means changing both strings too.
            configuredLayoutContainer.ContentControl = "TabControl";

            //dialogs to windowcenter
            configuredLayoutContainer.LayoutItemToCenterDialogs = "TabControl";
            configuredLayoutContainer.Root = rootLayoutItem;
            // Runs once Root is set and covers the whole tree, including the §14 tab, which has no
            // highlighting call of its own.
            AddAllChildsForHighlighting(rootLayoutItem, new AlwaysJump());

            return configuredLayoutContainer;
        }

        /// <summary>
        /// Summen fields sit at (15,15) plus 36 pixels per row and 200 pixels per column. Rows fall
        /// at y 15, 51, 87, 123, 159 and 195, and columns at x 15, 215 and 415.
        /// </summary>
        private void CreateAmountTab(LayoutItem tabControl)
        {
            var amountTab = tabControl.CreateTabPage("Beträge");
            amountTab.CreateNextTabButton().SetupJumpIndex(399);

            var amountHeadPanel = amountTab.CreatePanel("amountHeadPanel", true);
            var summenGB = amountHeadPanel.CreateGroupBox("Summen");
            summenGB.Location = new Point(1, 1);
            var sumStartLocation = new Point(15, 15);


            UpdateAmountLayoutItem(summenGB.CreateInputField("Währung",
                false).SetLocation(sumStartLocation.X, sumStartLocation.Y));

            const int spacing = 36;

            UpdateAmountLayoutItem(summenGB.CreateInputField("SummeNetto19", false)
                .SetLocation(sumStartLocation.X, spacing + sumStartLocation.Y));

            UpdateAmountLayoutItem(summenGB.CreateInputField("19-Prozent-Steuer",
                false).SetLocation(200 + sumStartLocation.X, spacing + sumStartLocation.Y));

            UpdateAmountLayoutItem(summenGB.CreateInputField("Brutto", false)
                .SetLocation(400 + sumStartLocation.X, spacing + sumStartLocation.Y));

            UpdateAmountLayoutItem(summenGB.CreateInputField("SummeNetto7", false)
                .SetLocation(sumStartLocation.X, 2 * spacing + sumStartLocation.Y));

            UpdateAmountLayoutItem(summenGB.CreateInputField("7-Prozent-Steuer", false)
                .SetLocation(200 + sumStartLocation.X, 2 * spacing + sumStartLocation.Y));

            UpdateAmountLayoutItem(summenGB.CreateInputField("Summe Auslagen",
                false).SetLocation(sumStartLocation.X, 3 * spacing + sumStartLocation.Y));

            UpdateAmountLayoutItem(summenGB.CreateInputField("AT-Steuer",
                false).SetLocation(200 + sumStartLocation.X, 4 * spacing + sumStartLocation.Y));

            UpdateAmountLayoutItem(summenGB.CreateInputField("NetCash", false)
                .SetLocation(sumStartLocation.X, 5 * spacing + sumStartLocation.Y));

            UpdateAmountLayoutItem(summenGB
                .CreateInputField("VatTotal", false)
                .SetLocation(200 + sumStartLocation.X, 5 * spacing + sumStartLocation.Y)
            );

            // Width 2*15+600 = 630 and height 2*15+6*36+1 = 247, so the group is large enough for
            // the five rows of fields.
            summenGB.SetControlSize(new ControlSize(2 * sumStartLocation.X + 600, 2 * sumStartLocation.Y + 6 * spacing + 1));



            // Teilsummen der Beträge
            var sumStartLocation2 = new Point(1, 1);
            int spacingHeight = 2;
            int spacingWidth = 2;

            var groupBox2 = amountTab.CreateGroupBox("Teilsummen");
            // Y is 1 + 5*36 + 36 + 10 = 227, giving the Teilsummen group a Location of (1, 227) on
            // the amounts tab itself, not on amountHeadPanel.
            groupBox2.Location = new Point(sumStartLocation2.X, sumStartLocation2.Y + 5 * spacing + spacing + 10);
            // The sub-totals are laid out from sumStartLocation (15,15), not from
            // sumStartLocation2.
            SetSumGroupBox(groupBox2, sumStartLocation, spacingHeight, spacingWidth);


            // Only amountHeadPanel is registered here; the Teilsummen group is a direct child of
            // the tab and is reached by the root call in Create.
            AddAllChildsForHighlighting(amountHeadPanel, new AlwaysJump());
        }

        /// <summary>
        /// Applies the common size, field width, hidden right panel and jump index 300 to an amount
        /// field. It returns the same item so calls can be chained.
        /// </summary>
        private LayoutItem UpdateAmountLayoutItem(LayoutItem layoutItem)
        {
            // The chain ends with SetupJumpIndex(300), so any index an amount field had before is
            // replaced by 300.
            layoutItem.SetControlSize(new ControlSize(200, false, 36))
                .AddConfiguration("FieldSize", 95)
                .AddConfiguration("ShowRightPanel", false)
                .SetupJumpIndex(300);
            return layoutItem;
        }

        private void SetSumGroupBox(LayoutItem groupBox, Point startLocation,
            int heightSpacing, int widthSpacing)
        {
            // Zeile 1
            var _inputField = groupBox.CreateInputField("Summe Lohnkosten", false).SetupJumpIndex(300);
            var _inputField2 = groupBox.CreateInputField("Summe Material", false).SetupJumpIndex(300);

            // Zeile 2
            var _inputField3 = groupBox.CreateInputField("Summe Kulanz", false).SetupJumpIndex(300);
            var _inputField4 = groupBox.CreateInputField("Summe Rabatt", false).SetupJumpIndex(300);

            // This must run before the positions below, because they read the ControlSize that
            // this call sets.
            UpdateAmountLayoutItem(_inputField);
            UpdateAmountLayoutItem(_inputField2);
            UpdateAmountLayoutItem(_inputField3);
            UpdateAmountLayoutItem(_inputField4);

            _inputField.Location = startLocation;
            // Each second field is placed one field width plus widthSpacing to the right. If the
            // size is 200 by 36, the fields land at (15,15), (217,15), (15,53) and (217,53).
            _inputField2.Location = new Point(startLocation.X + _inputField.ControlSize.Width + widthSpacing, startLocation.Y);
            _inputField3.Location = new Point(startLocation.X, startLocation.Y + _inputField.ControlSize.Height + heightSpacing);
            _inputField4.Location = new Point(startLocation.X + _inputField3.ControlSize.Width + widthSpacing, _inputField3.Location.Y);

            // The group holds two rows plus the gap and a start-offset margin above and below;
            // with 36-pixel fields that is 36+36+2+30 = 104.
            groupBox.ControlSize.Height = _inputField.ControlSize.Height + _inputField3.ControlSize.Height + heightSpacing + startLocation.Y * 2;
            // The fixed 630 matches the width computed for the Summen group.
            groupBox.ControlSize.Width = 630;
        }

    }
}
