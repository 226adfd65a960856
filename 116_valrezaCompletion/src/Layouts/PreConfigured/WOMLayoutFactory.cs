/*
 * Builds one fixed screen layout as a tree of LayoutItem nodes and returns it inside a
 * ConfiguredLayoutContainer. Create stacks a viewer and a document-type field above a tab control
 * with six pages titled Gutachter, Basisdaten, Fahrzeugdaten, Ausstattung, Beträge and Bilder.
 * Each field gets a jump index, and each page or panel gets a list of jump actions that are mostly
 * keyed to classification page names. The profile argument is not read. The root is stored in the
 * result before the last highlighting call and the tab-index fill, which both receive the finished
 * tree.
 */
using System;
using System.Collections.Generic;
using valreza.CompletionV2.Common.ConfiguredLayout;
using System.Windows.Forms;
using System.Drawing;
using valreza.AF.Common.Tools;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// Only Create is defined here; AddAllChildsForHighlighting is called unqualified, so it comes
    /// from WinFormLayoutFactoryBase.
    /// </summary>
    public class WOMLayoutFactory : WinFormLayoutFactoryBase
    {
        /// <summary>
        /// Builds a new tree on every call and keeps nothing in fields, so separate calls return
        /// separate containers.
        /// </summary>
        public override valreza.CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer Create(Profile profile)
        {
            ConfiguredLayoutContainer result = new ConfiguredLayoutContainer(null);
            // Local time from DateTime.Now, not UTC.
            result.LastChangedOn = DateTime.Now;
            // Records the machine that built the layout, not a user name.
            result.CreatedBy = EnvironmentTools.MachineName;

            //Desktop
            LayoutItem root = new LayoutItem("Panel", "RootPanel");
            // Root fills the host; the viewer and document-type field are docked to its top, and
            // the tab control fills what remains.
            root.Dock = DockStyle.Fill;

            #region Kopfdaten

            //Viewer
            root.AddViewer(DockStyle.Top, 255);

            //Dokumenttyp
            root.CreateDoctypeField(true)
                .SetupJumpIndex(1)
                .Dock = DockStyle.Top;

            #endregion Kopfdaten

            #region Content

            //TabControl
            var tabControl = root.AddTabControl("TabControl");
            // The y offset 255 equals the viewer height passed to AddViewer, so the tabs start
            // right under the viewer; Dock is also set to Fill two lines below.
            tabControl.Location = new Point(3, 255);
            tabControl.ControlSize = new ControlSize(100, true, 500, false);
            tabControl.Dock = DockStyle.Fill;

            #region 1. Reiter

            //TabPage (DeviatingInformationsOnMasterData)
            var deviatingInformationsOnMasterDataPage = tabControl.CreateTabPage("Gutachter", -1);
            // Each tab uses its own hundreds block of jump indices: 1xx, 2xx, 4xx, 5xx, 6xx and
            // 7xx, with no 3xx block. Fields sit at the low end of the block and the next-tab
            // button at x99, for example 100 and 199 on this tab, while the document-type field
            // above uses 1.
            deviatingInformationsOnMasterDataPage
                 .CreateNextTabButton()
                                 .SetupJumpIndex(199);
            //TextBlockField (Supplier)
            LayoutItem deviatingInformationsOnMasterDataSupplier = deviatingInformationsOnMasterDataPage
                .CreateSenderField(false, "SupplierRefId")
                .SetMinimumSize(680, 350)
                .SetupJumpIndex(100)
                .AddDefaultHighlight();

            // Each of the four page names appears twice. First it appears with a requirement that
            // at least one field named Supplier be found (MinimumFieldsToFind = 1), then with no
            // field requirement, and AlwaysJump ends the list.
            deviatingInformationsOnMasterDataSupplier.AddHighlighting(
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
                                 new AlwaysJump());
            #endregion 1. Reiter

            #region 2. Reiter

            //TabPage (BasicDataPage)
            var basicDataPage = tabControl.CreateTabPage("Basisdaten", -1);
            // Next-tab button for the Basisdaten page, at the top of its 2xx block.
            basicDataPage.CreateNextTabButton().SetupJumpIndex(299);
            //Panel (Horizontal)
            LayoutItem basicDataPanelHoriz = basicDataPage.CreateFlowLayoutPanel("BasicDataPanel", true);

            //InputField (Schadennummer)
            basicDataPanelHoriz.CreateInputField("Schadennummer", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 230);

            //InputField (Zulassungsland)
            basicDataPanelHoriz.CreateInputField("Land der Zulassung", false)
                 .SetupJumpIndex(201)
                 .AddConfiguration("FieldSize", 170);

            //InputField (Erwarteter Restwert)
            basicDataPanelHoriz.CreateInputField("Erwarteter Restwert", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 150);

            //InputField (Wiederbeschaffungswert)
            basicDataPanelHoriz.CreateInputField("Wiederbeschaffungswert", false)
                .SetupJumpIndex(201)
                .AddConfiguration("FieldSize", 150);

            //InputField (WBWnetto)
            basicDataPanelHoriz.CreateInputField("WBW ist netto", false)
                   .SetupJumpIndex(201)
                   .AddConfiguration("FieldSize", 150);

            //InputField (PLZ)
            basicDataPanelHoriz.CreateInputField("PLZ des Standortes", false)
                                .SetupJumpIndex(201)
                                .AddConfiguration("FieldSize", 150);

            //InputField (Land des Werkstandortes)
            basicDataPanelHoriz.CreateInputField("Land des Standortes", false)
                                .SetupJumpIndex(201)
                                .AddConfiguration("FieldSize", 170);

            //TextBlockField (Schadenbeschreibung)
            basicDataPanelHoriz.CreateTextBlockField("Schadenbeschreibung", false)
                .SetupJumpIndex(201)
                .SetControlSize(new ControlSize(666, false, 350))
                .AddHighlighting(new string[] { "Schadenbeschreibung" })
                .AddHighlighting(new AlwaysJump
                {
                    FieldsToFind = new List<string> { "Schadenbeschreibung" },
                    MinimumFieldsToFind = 1
                },
                new AlwaysJump
                {
                    FieldsToFind = new List<string> { "Schadenbeschreibung_VollText" },
                    MinimumFieldsToFind = 1,
                    FieldsToLoadRegionsFrom = new List<string> { "Schadenbeschreibung_VollText" }
                });

            //Adress-Panel
            LayoutItem adressPanel = basicDataPanelHoriz;

            // adressPanel is only a second name for basicDataPanelHoriz, so the three page actions
            // go to the panel holding the seven input fields. That panel also holds the
            // Schadenbeschreibung block, which already carries its own highlight names and
            // AlwaysJump entries.
            AddAllChildsForHighlighting(adressPanel, new JumpToClassificationPage("Gutachten_Hauptblatt"),
                                                new JumpToClassificationPage("Gutachten_Vorblatt"),
                                                new JumpToClassificationPage("FahrzeugdatenKalkulation"));

            #endregion 2. Reiter

            #region 3. Reiter (Fahrzeugdaten)

            // These 15 names are copied into the Fahrzeugdaten page's highlight data sources by
            // the loop below; a name added here needs no other change in this method.
            List<string> vehicleDataSources = new List<string>
            {
                "Untertyp", "TSN", "Leistung", "Kraftstoffart", "Hubraum", "HSN", "Hersteller", "Haupttyp",
                "Fahrzeugaufbau", "Fahrzeugart", "Erste Zulassung", "Anzahl Türen", "Fahrgestellnummer",
                "Fahrzeugfarbe", "Laufleistung"
            };

            //TabPage (CarInformationPage)
            var carInformationPage = tabControl.CreateTabPage("Fahrzeugdaten", -1);
            // The button takes 499 although the only field on this tab takes 400, in line with the
            // 4xx block.
            carInformationPage.CreateNextTabButton().SetupJumpIndex(499);

            // Built with the LayoutItem constructor instead of a Create helper, so its jump index
            // and its place in the page's Childs must be set by hand below. AutoSize is off so
            // that Fill docking decides its size.
            var carControl = new LayoutItem("VehicleControl", "Vehicle")
            {
                Dock = DockStyle.Fill,
                AutoSize = false
            };
            // The jump actions sit on the page itself, not on carControl. Unlike the other field
            // tabs, this one does not call AddAllChildsForHighlighting.
            carInformationPage.AddHighlighting(
                new JumpToClassificationPage("FahrzeugdatenKalkulation"),
                new JumpToClassificationPage("Nationale"),
                new JumpToClassificationPage("Werkstattrechnung"));
            // 400 opens this tab's block; the page button uses 499.
            carControl.SetupJumpIndex(400);
            // Without this Add the vehicle control would not be part of the tree.
            carInformationPage.Childs.Add(carControl);
            foreach (string dataSource in vehicleDataSources)
            {
                // Writes straight into the page's HighlightConfigContainer instead of going
                // through AddHighlighting.
                carInformationPage.HighlightConfigContainer.DataSources.Add(dataSource);
            }
            #endregion 3. Reiter

            #region 4. Reiter (Ausstattung)

            //TabPage (equipmentPage)
            var equipmentPage = tabControl.CreateTabPage("Ausstattung", -1);
            // Kept in a variable so Dock can be set too. This is the only next-tab button docked
            // to the bottom, which leaves the top for the two panels docked below.
            var nextButton = equipmentPage.CreateNextTabButton();
            nextButton.SetupJumpIndex(599);
            nextButton.Dock = DockStyle.Bottom;

            //Panel (vWolf)
            LayoutItem ausstattungsPanel = equipmentPage
                .CreatePanel("ausstattungsPanel", false);
            ausstattungsPanel.Dock = DockStyle.Top;
            // Uses the same ControlSize argument pattern as the tab control, with 450 in place of
            // 500.
            ausstattungsPanel.ControlSize = new ControlSize(100, true, 450, false);

            // All three text blocks and every equipment input field share jump index 500.
            ausstattungsPanel.CreateTextBlockField("Fahrzeugausstattung", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            ausstattungsPanel.CreateTextBlockField("Serienausstattung", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            ausstattungsPanel.CreateTextBlockField("Sonderausstattung", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;

            //Panel (hWolf)
            LayoutItem checkBoxPanel = equipmentPage
                .CreateFlowLayoutPanel("checkBoxPanel", true)
                .SetMinimumSize(680, 218)
                .SetMaximumSize(680, 1062);

            // Width is pinned at 680 by equal minimum and maximum widths, so only the height can
            // range from 218 to 1062.
            checkBoxPanel.Dock = DockStyle.Top;

            //GroupeBox (Karosserie)
            LayoutItem karossGruppe = checkBoxPanel
                .CreateGroupBox("Karosserie")
                .SetControlSize(new ControlSize(333, 126));
            // The fixed height 126 set above follows the same rule written out for the later
            // groups: 18 for the heading plus 36 per field, so 18 + 3 * 36 = 126 for these three
            // fields. Karosserie, Lackierung, Antrieb and Sicherheit each have three fields.
            karossGruppe.CreateInputField("Ausstg-Hardtop", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            karossGruppe.CreateInputField("Ausstg-Dach", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            karossGruppe.CreateInputField("Ausstg-Anhaengerk", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;

            //GroupeBox (Lackierung)
            LayoutItem lackGruppe = checkBoxPanel
                .CreateGroupBox("Lackierung")
                .SetControlSize(new ControlSize(333, 126));
            lackGruppe.CreateInputField("Ausstg-Folie", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            lackGruppe.CreateInputField("Ausstg-Metallic", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            lackGruppe.CreateInputField("Ausstg-Mehrfarbig", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;

            //GroupeBox (Antrieb)
            LayoutItem antriebGruppe = checkBoxPanel
                .CreateGroupBox("Antrieb")
                .SetControlSize(new ControlSize(333, 126));
            antriebGruppe.CreateInputField("Ausstg-Allrad", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            antriebGruppe.CreateInputField("Ausstg-Differential", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            antriebGruppe.CreateInputField("Ausstg-Getriebe", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;

            //GroupeBox (Sicherheit)
            LayoutItem sicherheitGruppe = checkBoxPanel
                .CreateGroupBox("Sicherheit")
                .SetControlSize(new ControlSize(333, 126));
            sicherheitGruppe.CreateInputField("Ausstg-ABS", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            sicherheitGruppe.CreateInputField("Ausstg-Alarm", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            sicherheitGruppe.CreateInputField("Ausstg-ASRESP", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;

            //GroupeBox (Innenausstattung)
            LayoutItem InnenGruppe = checkBoxPanel
                .CreateGroupBox("Innenaustattung")
                .SetControlSize(new ControlSize(333,
                                                18 + //Ueberschrift
                                                8 * 36))  //Felder
                ;
            // The group height above is 18 + 8 * 36 = 306 for exactly these eight fields, so
            // adding or removing a field here means changing the multiplier as well.
            InnenGruppe.CreateInputField("Ausstg-Heizung", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            InnenGruppe.CreateInputField("Ausstg-Klimaanlage", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            InnenGruppe.CreateInputField("Ausstg-Sitze", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            InnenGruppe.CreateInputField("Ausstg-Sitzheizung", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            InnenGruppe.CreateInputField("Ausstg-Sitzmaterial", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            InnenGruppe.CreateInputField("Ausstg-Fensterheber", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            InnenGruppe.CreateInputField("Ausstg-Navi", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            InnenGruppe.CreateInputField("Ausstg-Radio", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;

            //GroupeBox (Komfort)
            LayoutItem komfortGruppe = checkBoxPanel
                .CreateGroupBox("Komfort")
                .SetControlSize(new ControlSize(333,
                                                18 +  //Ueberschrift
                                                5 * 36)); //Felder
            // Height 18 + 5 * 36 = 198 matches the five fields of this group.
            komfortGruppe.CreateInputField("Ausstg-Parksensor", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            komfortGruppe.CreateInputField("Ausstg-Servo", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            komfortGruppe.CreateInputField("Ausstg-Regensensor", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            komfortGruppe.CreateInputField("Ausstg-Tempomat", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;
            komfortGruppe.CreateInputField("Ausstg-TemoPlus", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;

            //GroupeBox (Reifen)
            LayoutItem reifenGruppe = checkBoxPanel
                .CreateGroupBox("Reifen")
                .SetControlSize(new ControlSize(333,
                                                18 + //Ueberschrift
                                                36)); //Felder
            // Height 18 + 36 = 54 fits this single field. All group heights add up to 4 * 126 +
            // 306 + 198 + 54 = 1062, the maximum height set on checkBoxPanel, and two 333-wide
            // groups take 666 of its 680 width.
            reifenGruppe.CreateInputField("Ausstg-Alufelgen", false)
                .SetupJumpIndex(500)
                .Dock = DockStyle.Top;

            // Every item on the equipment page gets only AlwaysJump and no classification page; it
            // is applied after all groups exist.
            AddAllChildsForHighlighting(equipmentPage, new AlwaysJump());

            #endregion

            #region 5. Reiter (Betraege)

            //TabPage (AmountsPage)
            var amountsPage = tabControl.CreateTabPage("Beträge", -1);
            // Next-tab button for the Beträge page; the amount fields use 600.
            amountsPage.CreateNextTabButton().SetupJumpIndex(699);

            // The true flag matches the flow panel on the Basisdaten page, which also carries a
            // flat list of input fields.
            LayoutItem amountDataPanel = amountsPage.CreateFlowLayoutPanel("AmountDataPanel", true);

            //InputField (Summe Lohnkosten)
            amountDataPanel.CreateInputField("Summe Lohnkosten", false)
                        .SetupJumpIndex(600)
                        .AddConfiguration("FieldSize", 150);
            //InputField (Summe Ersatzteile)
            amountDataPanel.CreateInputField("Summe Ersatzteile", false)
                                                    .SetupJumpIndex(600)
                                                    .AddConfiguration("FieldSize", 150);
            //InputField (Summe Lackierung)
            amountDataPanel.CreateInputField("Summe Lackierung", false)
                                                    .SetupJumpIndex(600)
                                                    .AddConfiguration("FieldSize", 150);
            //InputField (Summe Nebenkosten)
            amountDataPanel.CreateInputField("Summe Nebenkosten", false)
                                                        .SetupJumpIndex(600)
                                                        .AddConfiguration("FieldSize", 150);
            //InputField (Netto)
            amountDataPanel.CreateInputField("NetCash", false)
                                                        .SetupJumpIndex(600)
                                                        .AddConfiguration("FieldSize", 150);
            //InputField (Brutto)
            amountDataPanel.CreateInputField("Gross", false)
                                                        .SetupJumpIndex(600)
                                                        .AddConfiguration("FieldSize", 150);
            //InputField (MwSt)
            amountDataPanel.CreateInputField("VAT", false)
                                                        .SetupJumpIndex(600)
                                                        .AddConfiguration("FieldSize", 150);

            // Three page names are followed by OnlyIfNotCompleted as the last action for every
            // amount field. The call comes after all seven fields have been created on
            // amountDataPanel.
            AddAllChildsForHighlighting(amountDataPanel,
                new JumpToClassificationPage("Endsummenkalkulation"),
                new JumpToClassificationPage("Werkstattrechnung"),
                new JumpToClassificationPage("Gutachten_Hauptblatt"),
                new OnlyIfNotCompleted());
            #endregion

            #region 6. Reiter (Bilder)

            //TabPage (Pictures)
            var pictures = tabControl.CreateTabPage("Bilder", -1);
            // 799 closes the last tab's block; there is no later tab in this layout.
            pictures.CreateNextTabButton().SetupJumpIndex(799);

            // Built like carControl: a plain LayoutItem filling the page, so its jump index and
            // Childs entry are set by hand on the next two lines.
            LayoutItem picturesListContainer = new LayoutItem("ImageListControl", "ImageList")
            {
                Dock = DockStyle.Fill
            };
            // 700 opens the Bilder block.
            picturesListContainer.SetupJumpIndex(700);
            // Without this Add the image list would not be in the tree.
            pictures.Childs.Add(picturesListContainer);
            #endregion

            #endregion Content

            #region Einstellungen

            //Setup anderer Dinge die der Standard-fehlt

            result.LayoutItemToCenterDialogs = "TabControl";

            // Must come before CreateMissingTabIndices, which reads result.Root instead of the
            // local root.
            result.Root = root;

            // Runs once over the whole tree after every page has been built, passing an empty
            // action array.
            AddAllChildsForHighlighting(root, new HighlightJumpActionBase[] { });
            // Runs last so that every item created above is present; the jump indices and dock
            // settings chosen earlier are already in place when it runs.
            new TabIndexFiller().CreateMissingTabIndices(result.Root);
            #endregion Einstellungen

            // The container returned holds the root, the timestamps and the dialog centring target
            // "TabControl".
            return result;
        }
    }
}
