/*
 * Builds a fixed invoice-check layout tree: a root panel holding a doctype field docked at the top
 * and a tab control filling the rest, with one tab page per data area. Each tab's fields get jump
 * indices, and each subtree is registered for highlighting with an AlwaysJump rule. The container
 * then names the tab control as its content control and dialog-centering item, and a
 * TabIndexFiller pass over the finished root fills in missing tab indices.
 */
using System;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Completion.Layouts.PreConfigured
{
    public class InvoiceCheckLayoutFactory : WinFormLayoutFactoryBase
    {
        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            // The container is stamped with the local time and the machine name, so it records
            // where and when it was built rather than any user.
            var container = new ConfiguredLayoutContainer(null);
            container.LastChangedOn = DateTime.Now;
            container.CreatedBy = Environment.MachineName;

            //Border panel
            var root = new LayoutItem("Panel", "RootPanel");
            root.Dock = System.Windows.Forms.DockStyle.Fill;

            //DocType Field
            var doctypeField = root.CreateDoctypeField(true);
            // Jump index 1 is the smallest index in this layout, below every tab's range.
            doctypeField.SetupJumpIndex(1);
            doctypeField.Dock = System.Windows.Forms.DockStyle.Top;

            //TabControl
            var tabControl = root.AddTabControl("TabControl");
            tabControl.Location = new System.Drawing.Point(3, 255);
            tabControl.ControlSize = new ControlSize(100, true, 500, false);
            tabControl.Dock = System.Windows.Forms.DockStyle.Fill;

            //Absender
            var invoiceSenderTab = tabControl.CreateTabPage("Absender");
            // Each tab's next-tab button takes the highest index of its tab's block, e.g. 199
            // after the sender field at 100, and 299 after the head fields at 200.
            invoiceSenderTab.CreateNextTabButton()
                            .SetupJumpIndex(199);

            var absenderField = invoiceSenderTab.CreateSenderField(false, "SupplierRefId")
                                                .SetMinimumSize(680, 350)
                                                .SetupJumpIndex(100);
            // The whole tab page is passed here, so its next-tab button is registered along with
            // the sender field.
            AddAllChildsForHighlighting(invoiceSenderTab, new AlwaysJump());

            //Kopfdaten
            var invoiceHeadTab = tabControl.CreateTabPage("Kopfdaten");
            invoiceHeadTab.CreateNextTabButton()
                          .SetupJumpIndex(299);

            //InvoiceHeadPanel
            var invoiceHeadPanel = invoiceHeadTab.CreateFlowLayoutPanel("InvoiceHeadPanel", true);
            // All five head fields share jump index 200, so nothing in this method orders them
            // among themselves.
            invoiceHeadPanel.CreateInputField("KFZ Kennzeichen")
                            .SetupJumpIndex(200);
            invoiceHeadPanel.CreateInputField("Laufleistung")
                            .SetupJumpIndex(200);
            invoiceHeadPanel.CreateInputField("Hersteller")
                            .SetupJumpIndex(200);
            invoiceHeadPanel.CreateInputField("Erste Zulassung")
                            .SetupJumpIndex(200);
            invoiceHeadPanel.CreateInputField("VIN")
                            .SetupJumpIndex(200);
            AddAllChildsForHighlighting(invoiceHeadPanel, new AlwaysJump());

            //Positionsdaten
            var positionTab = tabControl.CreateTabPage("Positionsdaten");
            positionTab.CreateNextTabButton()
                       .SetupJumpIndex(799);
            // The control type is given as an assembly-qualified name string instead of a
            // compile-time reference, so the string must match that type, assembly and key
            // exactly.
            var lineItemsControl = new LayoutItem("valreza.Maintenance.Completion.Controls.LineItemDataControl, valreza.Maintenance.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=5cac9f70c8bc7947", "LineItems")
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                DataSourceName = "Invoice Line Items"
            };
            lineItemsControl.SetupJumpIndex(700);
            // The item is built directly and added to Childs, since no Create helper is used for
            // this control.
            positionTab.Childs.Add(lineItemsControl);

            AddAllChildsForHighlighting(positionTab, new AlwaysJump());

            // Both properties refer to the tab control by the name given to AddTabControl above,
            // so renaming it there means changing these strings as well.
            container.ContentControl = "TabControl";
            container.LayoutItemToCenterDialogs = "TabControl";
            // Root is set before the remaining tabs are added; those tabs still end up in the tree
            // because they hang from tabControl, which is already under root.
            container.Root = root;

            //Highlighting items
            AddAllChildsForHighlighting(root, new AlwaysJump());

            //Löhne
            var invoiceHeadPayTab = tabControl.CreateTabPage("Arbeitslohn");
            var invoiceHeadPayControl = new LayoutItem("valreza.Expertise.Completion.TableControls.WageControl, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                DataSourceName = "Arbeitslohn"
            };
            // The table tabs continue the indices after the line items at 700: 702, 710, 720 and
            // 730, in the order their tabs are created, and none of them gets a next-tab button.
            invoiceHeadPayControl.SetupJumpIndex(702);
            invoiceHeadPayTab.Childs.Add(invoiceHeadPayControl);
            AddAllChildsForHighlighting(invoiceHeadPayTab, new AlwaysJump());


            //Ersatzteile
            var invoiceHeadPartsTab = tabControl.CreateTabPage("Ersatzteile");
            var invoiceHeadPartControl = new LayoutItem("valreza.Expertise.Completion.TableControls.PartsControl, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                DataSourceName = "Ersatzteile"
            };
            invoiceHeadPartControl.SetupJumpIndex(710);
            invoiceHeadPartsTab.Childs.Add(invoiceHeadPartControl);

            AddAllChildsForHighlighting(invoiceHeadPartsTab, new AlwaysJump());


            //Lackierung
            var invoiceHeadPaintTab = tabControl.CreateTabPage("Lackierung");
            var invoiceHeadPaintControl = new LayoutItem("valreza.Expertise.Completion.TableControls.PaintControl, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                DataSourceName = "Lackierung"
            };
            invoiceHeadPaintControl.SetupJumpIndex(720);
            invoiceHeadPaintTab.Childs.Add(invoiceHeadPaintControl);
            AddAllChildsForHighlighting(invoiceHeadPaintTab, new AlwaysJump());

            //Nebenkosten
            var miscCostsTab = tabControl.CreateTabPage("Nebenkosten");

            // This sum display has no jump index and is docked to the bottom of the tab, while the
            // table control below fills the rest.
            var sumDisplayControl = new LayoutItem("valreza.Expertise.Completion.SumDisplay.UcSumDisplay, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
            sumDisplayControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            sumDisplayControl.ControlSize = new ControlSize(300, 100);
            // The Configuration dictionary carries control-specific settings by key, here limiting
            // the sum display to the AdditionalCost category.
            sumDisplayControl.Configuration["Category"] = "AdditionalCost";
            sumDisplayControl.BackColor = System.Drawing.SystemColors.Control;
            miscCostsTab.Childs.Add(sumDisplayControl);
            var miscCostsControl = new LayoutItem("TableControl", "LineItems")
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                DataSourceName = "Nebenkosten"
            };
            miscCostsControl.SetupJumpIndex(730);
            miscCostsTab.Childs.Add(miscCostsControl);

            AddAllChildsForHighlighting(miscCostsTab, new AlwaysJump());

            //Highlighting items
            container.LayoutItemToCenterDialogs = "TabControl";
            container.Root = root;
            // Called without a jump rule, so whatever rule the base method uses by default applies
            // to the tree that was already registered with AlwaysJump.
            AddAllChildsForHighlighting(root);

            // Runs on container.Root after every tab has been added, so the items from all tabs
            // are covered.
            new valreza.Completion.Layouts.Configured.TabIndexFiller().CreateMissingTabIndices(container.Root);

            return container;
        }
    }
}
