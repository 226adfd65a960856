/*
 * Builds one fixed WinForms completion layout entirely in code and returns it in a
 * ConfiguredLayoutContainer. A root panel holds a doctype field and a tab control. Each tab page
 * gets fields or embedded controls, jump indices, and highlight-jump lists made of
 * classification-page names and jump rules. After the tree is attached to the container, a final
 * highlight pass runs over the root and missing tab indices are filled in. Each call to Create
 * builds a new, independent tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using valreza.Completion.Layouts.Configured;
using valreza.AF.Common.Tools;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using System.Windows.Forms;
using valreza.CompletionV2.Common.HighLighting.Jumps;

namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// AddAllChildsForHighlighting is not declared here, so it comes from WinFormLayoutFactoryBase,
    /// along with the contract that Create returns a finished container.
    /// </summary>
    public class ExpertiseLayoutFactoryWithoutDB : WinFormLayoutFactoryBase
    {
        /// <summary>
        /// Steps run in this order: stamp the container's metadata, build the root and every tab
        /// page, attach the root, run the root-wide highlight pass, fill tab indices, then return.
        /// </summary>
        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            var layoutContainer = new ConfiguredLayoutContainer();
            // DateTime.Now is local time, so every call stamps the moment that container was
            // built.
            layoutContainer.LastChangedOn = DateTime.Now;
            layoutContainer.CreatedBy = EnvironmentTools.MachineName;
            // Every other item in the layout is nested under this panel, and the container only
            // receives it as Root at the end.
            var root = new LayoutItem("Panel", "RootPanel");
            root.Dock = DockStyle.Fill;
            // The doctype field gets jump index 1, the lowest number in the layout, and is docked
            // to the top, so the Fill-docked tab control takes the remaining space.
            root.CreateDoctypeField(true)
                .SetupJumpIndex(1)
                .Dock = DockStyle.Top;

            var tabControl = root.AddTabControl("TabControl");
            // With Dock set to Fill, WinForms ignores Location, so the point (3, 255) only matters
            // if the docking is removed.
            tabControl.Location = new Point(3, 255);
            tabControl.ControlSize = new ControlSize(100, true, 500, false);
            tabControl.Dock = DockStyle.Fill;
            var tabGutachter = tabControl.CreateTabPage("Gutachter");
            // Next-tab buttons use indices ending in 99 (199, 299, 499, 699), each above the field
            // indices on its own page (100, 201, 201, 600). The four table tabs have no such
            // button.
            tabGutachter.CreateNextTabButton()
                .SetupJumpIndex(199);
            // The array lists the same four classification pages twice. The first four entries
            // require at least one field named "Supplier" to be found, the next four carry no
            // condition, and an AlwaysJump comes last. Reordering the array changes which kind of
            // entry comes first.
            var fahrzug_name = tabGutachter.CreateSenderField(false, "SupplierRefId")
                .SetMinimumSize(680, 350)
                .SetupJumpIndex(100)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[]
                {
                    new JumpToClassificationPage("Rechnung_Gutachter")
                    {
                        MinimumFieldsToFind = 1,
                        FieldsToFind = new List<string>
                        {
                            "Supplier"
                        }
                    },
                    new JumpToClassificationPage("Werkstattrechnung")
                    {
                        MinimumFieldsToFind = 1,
                        FieldsToFind = new List<string>
                        {
                            "Supplier"
                        }
                    },
                    new JumpToClassificationPage("Gutachten_Hauptblatt")
                    {
                        MinimumFieldsToFind = 1,
                        FieldsToFind = new List<string>
                        {
                            "Supplier"
                        }
                    },
                    new JumpToClassificationPage("FahrzeugdatenKalkulation")
                    {
                        MinimumFieldsToFind = 1,
                        FieldsToFind = new List<string>
                        {
                            "Supplier"
                        }
                    },
                    new JumpToClassificationPage("Rechnung_Gutachter"),
                    new JumpToClassificationPage("Werkstattrechnung"),
                    new JumpToClassificationPage("Gutachten_Hauptblatt"),
                    new JumpToClassificationPage("FahrzeugdatenKalkulation"),
                    new AlwaysJump()
                });

            // TABPAGE BASIC DATA
            var basicData = tabControl.CreateTabPage("Basisdaten");
            basicData.CreateNextTabButton()
                .SetupJumpIndex(299);
            var basicDataPanel = basicData.CreateFlowLayoutPanel("BasicDataPanel", true);
            // All seven Basisdaten inputs share jump index 201. Name fields get FieldSize 230, and
            // the value fields from "Erwarteter Restwert" on get 150.
            basicDataPanel.CreateInputField("Schadennummer", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            basicDataPanel.CreateInputField("Versicherungsnummer", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            basicDataPanel.CreateInputField("Versicherung", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            basicDataPanel.CreateInputField("Erwarteter Restwert", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 150);
            basicDataPanel.CreateInputField("Wiederbeschaffungswert", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 150);
            basicDataPanel.CreateInputField("WBW ist netto", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 150);
            basicDataPanel.CreateInputField("Wiederbeschaffungsdauer", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 150);
            // This text block gets a fixed 666-by-350 size, unlike the other fields on the page,
            // which have no explicit control size.
            var bd9 = basicDataPanel.CreateTextBlockField("Serienausstattung", false)
                .SetupJumpIndex(201)
                .SetControlSize(new ControlSize(666, false, 350))
                .AddHighlighting(new[] {"Serienausstattung"});
            // This second AddHighlighting call on the same field adds an AlwaysJump that requires
            // at least one field named "Serienausstattung", on top of the string-array
            // highlighting above.
            bd9.AddHighlighting(new HighlightJumpActionBase[]
                {
                    new AlwaysJump
                    {
                        FieldsToFind = new List<string>
                        {
                            "Serienausstattung",
                        },
                        MinimumFieldsToFind = 1
                    },
                });
            // This page-wide list puts AlwaysJump first and then three pages, including
            // "Gutachten_Vorblatt", which the Gutachter tab does not list. It is passed after the
            // field-level highlights above have been set.
            AddAllChildsForHighlighting(basicDataPanel, new HighlightJumpActionBase[]
                {
                    new AlwaysJump(),
                    new JumpToClassificationPage("Gutachten_Hauptblatt"),
                    new JumpToClassificationPage("Gutachten_Vorblatt"),
                    new JumpToClassificationPage("FahrzeugdatenKalkulation")
                });

            // Tabpage Fahrzeugdaten
            var fahrzeug = tabControl.CreateTabPage("Fahrzeugdaten");
            fahrzeug.CreateNextTabButton()
                .SetupJumpIndex(499);
            var fdPanel = fahrzeug.CreateFlowLayoutPanel("VehiclePanel", true);
            // The Fahrzeugdaten panel holds seventeen inputs, all with jump index 201 and
            // FieldSize 230, like the Basisdaten inputs.
            fdPanel.CreateInputField("HSN", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            fdPanel.CreateInputField("TSN", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            fdPanel.CreateInputField("Leistung", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            fdPanel.CreateInputField("Hubraum", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            fdPanel.CreateInputField("Kraftstoffart", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            fdPanel.CreateInputField("Fahrzeugaufbau", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            fdPanel.CreateInputField("Fahrzeugart", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);
            // From "Hersteller" to "Nächste HU", ten fields each also get a default highlight and
            // their own single-AlwaysJump array. The first seven fields on this page get neither.
            fdPanel.CreateInputField("Hersteller", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            fdPanel.CreateInputField("Haupttyp", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            fdPanel.CreateInputField("Untertyp", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            fdPanel.CreateInputField("Fahrgestellnummer", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            fdPanel.CreateInputField("Erste Zulassung", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            fdPanel.CreateInputField("Anzahl Türen", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            fdPanel.CreateInputField("Laufleistung", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            fdPanel.CreateInputField("Fahrzeugfarbe", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            fdPanel.CreateInputField("Baujahr", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            fdPanel.CreateInputField("Nächste HU", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230)
                .AddDefaultHighlight()
                .AddHighlighting(new HighlightJumpActionBase[] {new AlwaysJump()});
            // This tab's page list differs from Basisdaten: it names "Nationale" and
            // "Werkstattrechnung" and leaves out the Gutachten pages.
            AddAllChildsForHighlighting(fdPanel, new HighlightJumpActionBase[]
                {
                    new AlwaysJump(),
                    new JumpToClassificationPage("Nationale"),
                    new JumpToClassificationPage("FahrzeugdatenKalkulation"),
                    new JumpToClassificationPage("Werkstattrechnung")
                });

            //und zum Ende die Kalkulationsseiten
            var ftc = tabControl.CreateTabPage("Endsummenkalkulation");
            // 699 sits above the calculation control's 600, so the button follows the control.
            ftc.CreateNextTabButton()
                .SetupJumpIndex(699);
            // The embedded control is named only by an assembly-qualified type-name string, so the
            // compiler does not check it against the class. AutoSize false keeps the 800-by-600
            // ControlSize.
            ftc.Childs.Add(new LayoutItem("valreza.Expertise.Completion.UcFinalTotalCalculation, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") //Endsummenkalkulation
            {
                Dock = DockStyle.Fill,
                ControlSize = new ControlSize(800, 600),
                AutoSize = false
            }.SetupJumpIndex(600));
            // This is the only list that ends with OnlyIfNotCompleted and has no AlwaysJump.
            AddAllChildsForHighlighting(ftc, new HighlightJumpActionBase[]
                {
                    new JumpToClassificationPage("Endsummenkalkulation"),
                    new JumpToClassificationPage("Werkstattrechnung"),
                    new JumpToClassificationPage("Gutachten_Hauptblatt"),
                    new OnlyIfNotCompleted()
                });

            // The four table tabs rise in jump index in tab order (702, 710, 720, 730).
            // DataSourceName links each table to a named source ending in "EP".
            var arbP = tabControl.CreateTabPage("Arbeitslohn");
            // This color is read only once, as the BackColor of the Nebenkosten sum display.
            var arbcolor = SystemColors.Control;
            var arb = new LayoutItem(
                "valreza.Expertise.Completion.TableControls.WageControl, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                Dock = DockStyle.Fill,
                DataSourceName = "ArbeitslohnEP",
            };
            // Index 702 is the first one after the calculation page's button at 699.
            arb.SetupJumpIndex(702);
            arbP.Childs.Add(arb);
            AddAllChildsForHighlighting(arbP, new HighlightJumpActionBase[]
                {
                    new AlwaysJump()
                });

            // Same pattern as Arbeitslohn: a Fill-docked table control named by a type string,
            // with its own data source and jump index.
            var ersatzP = tabControl.CreateTabPage("Ersatzteile");
            var ersatz = new LayoutItem(
                "valreza.Expertise.Completion.TableControls.PartsControl, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                Dock = DockStyle.Fill,
                DataSourceName = "ErsatzteileEP",
            };
            // 710 places the parts table after the wage table at 702.
            ersatz.SetupJumpIndex(710);
            ersatzP.Childs.Add(ersatz);
            AddAllChildsForHighlighting(ersatzP, new HighlightJumpActionBase[]
                {
                    new AlwaysJump()
                });

            // The paint table repeats the Arbeitslohn pattern with data source "LackierungEP".
            var lackP = tabControl.CreateTabPage("Lackierung");
            var lack = new LayoutItem(
                "valreza.Expertise.Completion.TableControls.PaintControl, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                Dock = DockStyle.Fill,
                DataSourceName = "LackierungEP",
            };
            // 720 keeps the paint table between the parts table at 710 and the Nebenkosten table
            // at 730.
            lack.SetupJumpIndex(720);
            lackP.Childs.Add(lack);

            // As on the other table tabs, the only page-level rule is a single AlwaysJump.
            AddAllChildsForHighlighting(lackP, new HighlightJumpActionBase[]
                {
                    new AlwaysJump()
                });



            // Nebenkosten combines two items: a Bottom-docked 300-by-100 sum display and a
            // Fill-docked line-item table.
            var nebenkostenP = tabControl.CreateTabPage("Nebenkosten");
            var nk8 = new LayoutItem(
                "valreza.Expertise.Completion.SumDisplay.UcSumDisplay, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                Dock = DockStyle.Bottom,
                ControlSize = new ControlSize(300, 100)
            };
            // The Category entry "AdditionalCost" goes into the sum display's Configuration
            // dictionary instead of a typed property.
            nk8.Configuration.Add("Category", "AdditionalCost");
            nk8.BackColor = arbcolor;
            nebenkostenP.Childs.Add(nk8);
            // Unlike the other table tabs, this one uses the generic two-argument constructor
            // ("TableControl", "LineItems"), the same form as the root panel's.
            var nk9 = new LayoutItem("TableControl", "LineItems")
            {
                Dock = DockStyle.Fill,
                DataSourceName = "NebenkostenEP",
            };
            // Only the table gets a jump index (730). The sum display above it gets none.
            nk9.SetupJumpIndex(730);
            nebenkostenP.Childs.Add(nk9);
            AddAllChildsForHighlighting(nebenkostenP, new HighlightJumpActionBase[]
                {
                    new AlwaysJump()
                });



            // The string must match the name given to the tab control ("TabControl") when it was
            // created. Renaming one without the other breaks the link.
            layoutContainer.LayoutItemToCenterDialogs = "TabControl";
            // Root is assigned here, before the two passes below, because the TabIndexFiller call
            // reads it back through layoutContainer.Root.
            layoutContainer.Root = root;

            // This pass runs on the whole tree with an empty action array, after every page has
            // received its own list.
            AddAllChildsForHighlighting(root, new HighlightJumpActionBase[0]);

            // Tab indices are filled last, so every item added above is in the tree when
            // CreateMissingTabIndices walks it.
            new TabIndexFiller().CreateMissingTabIndices(layoutContainer.Root);

            // The container is returned with its metadata, root and dialog-centering target all
            // set.
            return layoutContainer;
        }
    }
}
