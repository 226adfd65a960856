/*
 * Builds a fixed WinForms completion layout for expert-report documents as a tree of LayoutItem
 * nodes and returns it inside a ConfiguredLayoutContainer. A root panel holds a viewer with a
 * document-type field and a tab control with eight pages: sender, basic data, vehicle data, final
 * total calculation, wage, parts, painting and additional costs. Each page gets a next-tab button,
 * content items with jump indices, and highlighting entries built from JumpToClassificationPage,
 * AlwaysJump and OnlyIfNotCompleted objects. The tree is attached to the container first, and only
 * then does the method run AddAllChildsForHighlighting on the root and fill in missing tab
 * indices.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Completion.Layouts.Configured;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Completion.Layouts.PreConfigured {
    /// <summary>
    /// AddAllChildsForHighlighting is called unqualified here, so it comes from
    /// WinFormLayoutFactoryBase; it is used on several tabs and once on the root.
    /// </summary>
    public class ExpertiseLayoutFactory : WinFormLayoutFactoryBase
    {
        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            // Each call builds a new container stamped with the current local time and this
            // machine's name, so two calls never share one tree.
            var layoutContainer = new ConfiguredLayoutContainer {
                LastChangedOn = System.DateTime.Now,
                CreatedBy = EnvironmentTools.MachineName
            };

            var root = new LayoutItem("Panel", "RootPanel") {
                Dock = DockStyle.Fill
            };

            // The trailing assignment sets Dock on whatever SetupJumpIndex returns; jump index 1
            // is the lowest in the layout.
            root.AddViewer(Dock: DockStyle.Top)
                .CreateDoctypeField(autoSelect: true).SetupJumpIndex(1).Dock = DockStyle.Top;

            var tabControl = root.AddTabControl()
                .SetLocation(new Point(3, 255))
                .SetControlSize(new ControlSize(100, true, 500, false))
                .SetDockStyle(DockStyle.Fill);

            // The sender field (jump index 100, address field id SupplierRefId) gets its
            // highlighting entries in this order: four classification pages that each need at
            // least one found Supplier field, the same four pages with no such condition, and
            // AlwaysJump as the final entry.
            var tabSender = tabControl.CreateTabPage(TabHeader: "Gutachter");
            // On every page the next-tab button's jump index is above all content indices of that
            // page, for example 199 against 100 here and 299 against 201 on the basic tab.
            tabSender.CreateNextTabButton().SetupJumpIndex(199);

            // Sender
            tabSender.CreateSenderField(addressFieldId: "SupplierRefId").SetMinimumSize(680, 350).SetupJumpIndex(100).AddDefaultHighlight()
            .AddHighlighting(
                new JumpToClassificationPage("Rechnung_Gutachter") { MinimumFieldsToFind = 1, FieldsToFind = new List<string> { "Supplier" } },
                new JumpToClassificationPage("Werkstattrechnung") { MinimumFieldsToFind = 1, FieldsToFind = new List<string> { "Supplier" } },
                new JumpToClassificationPage("Gutachten_Hauptblatt") { MinimumFieldsToFind = 1, FieldsToFind = new List<string> { "Supplier" } },
                new JumpToClassificationPage("FahrzeugdatenKalkulation") { MinimumFieldsToFind = 1, FieldsToFind = new List<string> { "Supplier" } },
                new JumpToClassificationPage("Rechnung_Gutachter"),
                new JumpToClassificationPage("Werkstattrechnung"),
                new JumpToClassificationPage("Gutachten_Hauptblatt"),
                new JumpToClassificationPage("FahrzeugdatenKalkulation"),
                new AlwaysJump());




            // Basic input
            var tabBasic = tabControl.CreateTabPage(TabHeader: "Basisdaten");
            tabBasic.CreateNextTabButton().SetupJumpIndex(299);


            // An auto-scrolling flow panel wraps the input fields when they do not fit on one row.
            var tabBasicPanel =
                tabBasic.CreateFlowLayoutPanel(ObjectID: "BasicDataPanel", AutoScroll: true);

            // All seven input fields and the description block share jump index 201; FieldSize is
            // 230, 170 or 150 depending on the field.
            tabBasicPanel.CreateInputField("Schadennummer").SetupJumpIndex(201).AddConfiguration("FieldSize", 230);
            tabBasicPanel.CreateInputField("Land der Zulassung").SetupJumpIndex(201).AddConfiguration("FieldSize", 170);
            tabBasicPanel.CreateInputField("Erwarteter Restwert").SetupJumpIndex(201).AddConfiguration("FieldSize", 150);
            tabBasicPanel.CreateInputField("Wiederbeschaffungswert").SetupJumpIndex(201).AddConfiguration("FieldSize", 150);
            tabBasicPanel.CreateInputField("WBW ist netto").SetupJumpIndex(201).AddConfiguration("FieldSize", 150);

            tabBasicPanel.CreateInputField("PLZ des Standortes").SetupJumpIndex(201).AddConfiguration("FieldSize", 150);
            tabBasicPanel.CreateInputField("Land des Standortes").SetupJumpIndex(201).AddConfiguration("FieldSize", 170);

            // The description block gets two AlwaysJump entries, each needing one found field. The
            // second also loads regions from Schadenbeschreibung_VollText.
            tabBasicPanel.CreateTextBlockField("Schadenbeschreibung").SetupJumpIndex(201).SetControlSize(new ControlSize(666, false, 350))
                .AddHighlighting("Schadenbeschreibung")
                .AddHighlighting(new AlwaysJump {FieldsToFind = new List<string> {"Schadenbeschreibung"}, MinimumFieldsToFind = 1},
                new AlwaysJump {FieldsToFind = new List<string> { "Schadenbeschreibung_VollText" }, MinimumFieldsToFind = 1, FieldsToLoadRegionsFrom = new List<string> {"Schadenbeschreibung_VollText"}});

            // Here the panel itself goes to AddAllChildsForHighlighting together with three
            // classification pages. The later tabs instead call AddHighlighting first and pass its
            // result.
            AddAllChildsForHighlighting(tabBasicPanel, new JumpToClassificationPage("Gutachten_Hauptblatt"),
                new JumpToClassificationPage("Gutachten_Vorblatt"),
                new JumpToClassificationPage("FahrzeugdatenKalkulation"));

            // These fifteen names are appended below as data sources of the vehicle tab's
            // highlight configuration.
            var objectifyFields = new List<string> {
                    "Untertyp",
                    "TSN",
                    "Leistung",
                    "Kraftstoffart",
                    "Hubraum",
                    "HSN",
                    "Hersteller",
                    "Haupttyp",
                    "Fahrzeugaufbau",
                    "Fahrzeugart",
                    "Erste Zulassung",
                    "Anzahl Türen",
                    "Fahrgestellnummer",
                    "Fahrzeugfarbe",
                    "Laufleistung"
                };

            var vehicleTab = tabControl.CreateTabPage(TabHeader: "Fahrzeugdaten");
            vehicleTab.CreateNextTabButton().SetupJumpIndex(499);
            // The vehicle control fills the tab with auto-size off. Its jump index of 400 sits
            // below the tab's button at 499.
            var objectifyVehicleControl = new LayoutItem("VehicleControl", "Vehicle")
                .SetDockStyle(DockStyle.Fill)
                .SetName("Vehicle")
                .SetAutoSizeSwitch(false);

            vehicleTab.AddHighlighting(new JumpToClassificationPage("FahrzeugdatenKalkulation"),
                new JumpToClassificationPage("Nationale"),
                new JumpToClassificationPage("Werkstattrechnung"));

            objectifyVehicleControl.SetupJumpIndex(400);

            vehicleTab.Childs.Add(objectifyVehicleControl);

            // Each name is appended in list order with no duplicate check, after the
            // classification-page highlighting has already been added to the tab.
            foreach (var objectifyField in objectifyFields) {
                vehicleTab.HighlightConfigContainer.DataSources.Add(objectifyField);
            }

            // Final total calculation
            var finalTotalCalculationTab = tabControl.CreateTabPage(TabHeader: "Endsummenkalkulation");
            finalTotalCalculationTab.CreateNextTabButton().SetupJumpIndex(699);


            // Custom controls are named by an assembly-qualified type string, unlike short names
            // such as "Panel" or "TableControl". This one is fixed at 800 by 600 with jump index
            // 600.
            var finalTotalCalculation =
                new LayoutItem("valreza.Expertise.Completion.UcFinalTotalCalculation, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
                    .SetDockStyle(DockStyle.Fill)
                    .SetControlSize(new ControlSize(800, 600))
                    .SetAutoSizeSwitch(false)
                    .SetupJumpIndex(600);
            finalTotalCalculationTab.Childs.Add(finalTotalCalculation);

            // The result of AddHighlighting goes straight into AddAllChildsForHighlighting.
            // OnlyIfNotCompleted is the last entry.
            AddAllChildsForHighlighting(finalTotalCalculationTab.AddHighlighting(new JumpToClassificationPage("Endsummenkalkulation"), 
                new JumpToClassificationPage("Werkstattrechnung"),
                new JumpToClassificationPage("Gutachten_Hauptblatt"),
                new OnlyIfNotCompleted()));



            // Wage
            var invoiceTab = tabControl.CreateTabPage(TabHeader: "Arbeitslohn");
            invoiceTab.CreateNextTabButton().SetupJumpIndex(709);

            // The time-base control and the sum display both carry Category "Wage". The line-item
            // table reads ArbeitslohnEP at jump index 702, below the button at 709.
            var wageBasisAndPriceControl =
                new LayoutItem("valreza.Expertise.Completion.UcTimeBaseAndPriceCategories, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") { Dock = DockStyle.Top, Configuration = { { "Category", "Wage" } }, ControlSize = new ControlSize(50, 60), BackColor = SystemColors.Control };

            var wageSumDisplay = new LayoutItem("valreza.Expertise.Completion.SumDisplay.UcSumDisplay, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") { Dock = DockStyle.Bottom, ControlSize = new ControlSize(300, 100), Configuration = { { "Category", "Wage" } }, BackColor = SystemColors.Control };
            
            var wageLineItems = new LayoutItem("TableControl", "LineItems") { Dock = DockStyle.Fill, DataSourceName = "ArbeitslohnEP" }
                .SetupJumpIndex(702);

            invoiceTab.Childs.Add(wageBasisAndPriceControl);
            invoiceTab.Childs.Add(wageSumDisplay);
            invoiceTab.Childs.Add(wageLineItems);

            AddAllChildsForHighlighting(invoiceTab.AddHighlighting(new AlwaysJump()));

            // Parts
            var spareTimeTab = tabControl.CreateTabPage(TabHeader: "Ersatzteile");
            spareTimeTab.CreateNextTabButton().SetupJumpIndex(719);

            // The parts top panel (300 by 40, docked top) holds Preisstand, UPE-Aufschlag and the
            // CalculatedUPE control added further down. All three, and the table, use jump index
            // 710.
            var sparetimeUpEPanel = spareTimeTab.CreateFlowLayoutPanel(ObjectID: "Top", AutoScroll: true)
                .SetControlSize(new ControlSize(300, 40))
                .SetDockStyle(DockStyle.Top);

            sparetimeUpEPanel.CreateInputField("Preisstand").SetControlSize(new ControlSize(250, 36)).SetupJumpIndex(710);
            sparetimeUpEPanel.CreateInputField("UPE-Aufschlag").SetControlSize(new ControlSize(250, 36)).SetupJumpIndex(710);

            var partsTimeBaseAndPriceControl = new LayoutItem("valreza.Expertise.Completion.UcCalculatedUPE, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
                .SetupJumpIndex(710)
                .SetControlSize(new ControlSize(360, 45))
                .SetName("CalculatedUPE");

            // The parts sum display uses Category "Parts". This tab has no time-base control, so
            // the CalculatedUPE control in the top panel takes that place.
            var partsSumDisplay = new LayoutItem("valreza.Expertise.Completion.SumDisplay.UcSumDisplay, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") { Dock = DockStyle.Bottom, Configuration = { { "Category", "Parts" } }, ControlSize = new ControlSize(300, 100), BackColor = SystemColors.Control };

            var partsLineItems = new LayoutItem("TableControl", "LineItems") { Dock = DockStyle.Fill, DataSourceName = "ErsatzteileEP" }
                .SetupJumpIndex(710);
            
            sparetimeUpEPanel.Childs.Add(partsTimeBaseAndPriceControl);

            spareTimeTab.Childs.Add(partsSumDisplay);
            spareTimeTab.Childs.Add(partsLineItems);

            AddAllChildsForHighlighting(spareTimeTab.AddHighlighting(new AlwaysJump()));

            // Painting
            var paintTab = tabControl.CreateTabPage(TabHeader: "Lackierung");
            paintTab.CreateNextTabButton().SetupJumpIndex(729);

            // The painting page mirrors the wage page with Category "PaintHorizontal", table
            // LackierungEP, jump index 720 and button 729.
            var paintTimeBaseAndPriceControl =
                new LayoutItem("valreza.Expertise.Completion.UcTimeBaseAndPriceCategories, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") { Dock = DockStyle.Top, Configuration = { { "Category", "PaintHorizontal" } }, ControlSize = new ControlSize(50,30), BackColor = SystemColors.Control };
            var paintSumDisplay = new LayoutItem("valreza.Expertise.Completion.SumDisplay.UcSumDisplay, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") { Dock = DockStyle.Bottom, Configuration = { { "Category", "PaintHorizontal" } }, ControlSize = new ControlSize(300, 100), BackColor = SystemColors.Control };
            var paintLineItems = new LayoutItem("TableControl", "LineItems") { Dock = DockStyle.Fill, DataSourceName = "LackierungEP" }
                .SetupJumpIndex(720);
            
            paintTab.Childs.Add(paintTimeBaseAndPriceControl);
            paintTab.Childs.Add(paintSumDisplay);
            paintTab.Childs.Add(paintLineItems);

            AddAllChildsForHighlighting(paintTab.AddHighlighting(new AlwaysJump()));

            // Other issues
            var additionCostTab = tabControl.CreateTabPage(TabHeader: "Nebenkosten");
            additionCostTab.CreateNextTabButton().SetupJumpIndex(739);

            // The additional-cost page has only a sum display (Category "AdditionalCost") and a
            // table, at 730 against button 739.
            var additionalCostSumDisplay =
                new LayoutItem("valreza.Expertise.Completion.SumDisplay.UcSumDisplay, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") { Dock = DockStyle.Bottom, ControlSize = new ControlSize(300, 100), Configuration = { { "Category", "AdditionalCost" } }, BackColor = SystemColors.Control };

            var additionalCostLineItems = new LayoutItem("TableControl", "LineItems") {
                Dock = DockStyle.Fill,
                DataSourceName = "NebenkostenEP"
            }
                .SetupJumpIndex(730);

            additionCostTab.Childs.Add(additionalCostSumDisplay);
            additionCostTab.Childs.Add(additionalCostLineItems);

            AddAllChildsForHighlighting(additionCostTab.AddHighlighting(new AlwaysJump()));


            // Dialogs are centred on the item named "TabControl", which matches the tab control
            // added to the root.
            layoutContainer.LayoutItemToCenterDialogs = "TabControl";
            layoutContainer.Root = root;

            // Both steps run only after Root is set, so every tab page is already in the tree.
            // Filling tab indices comes last, after all items exist.
            AddAllChildsForHighlighting(root);

            new TabIndexFiller().CreateMissingTabIndices(layoutContainer.Root);

            return layoutContainer;
        }
    }
}
