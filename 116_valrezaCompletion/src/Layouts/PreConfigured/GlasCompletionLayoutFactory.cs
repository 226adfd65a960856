/*
 * Builds a fixed completion layout as a tree of LayoutItem nodes. A root panel holds a
 * document-type field docked on top and a tab control filling the rest, with one tab page per data
 * group. Each tab gets a next-tab button and its fields, each with a jump index. After a group is
 * filled, its items are registered for highlighting with an AlwaysJump rule. The finished tree
 * goes into a new ConfiguredLayoutContainer, which also names the tab control as the content
 * control and as the item that dialogs are centred on.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Completion.Layouts.Configured;
using valreza.Completion.Converter;
using valreza.Learning.Domain.Entities.Profiles;
using System.Drawing;

namespace valreza.Completion.Layouts.PreConfigured
{
  public class GlasCompletionLayoutFactory : WinFormLayoutFactoryBase
  {
    #region ILayoutFactory Members

    /// <summary>
    /// Jump indices rise tab by tab: 1 for the document type, 100s for the sender, 110s for the
    /// receiver, 200s for header and vehicle fields, 400 for amounts and 500 for line items. Each
    /// next-tab button gets a higher number than the fields of its own tab, e.g. 109 after the
    /// sender field's 100.
    /// </summary>
    public override ConfiguredLayoutContainer Create(Profile profile)
    {
      ConfiguredLayoutContainer configuredLayoutContainer = new ConfiguredLayoutContainer();
      // Stamped with local time and the machine name, so two containers built by this same code
      // differ in these two values.
      configuredLayoutContainer.LastChangedOn = DateTime.Now;
      configuredLayoutContainer.CreatedBy = EnvironmentTools.MachineName;

      // _________________________________________
      // Root-Panel configuration
      LayoutItem root = new LayoutItem("Panel", "RootPanel");
      root.Dock = DockStyle.Fill;

      root.CreateDoctypeField(true).SetupJumpIndex(1).Dock = DockStyle.Top;
      // The string must match the name passed to AddTabControl below; LayoutItemToCenterDialogs
      // further down refers to the same name.
      configuredLayoutContainer.ContentControl = "TabControl";
      LayoutItem tabcontrol =
        root.AddTabControl("TabControl");
        tabcontrol.Location = new Point(3, 255);
        tabcontrol.ControlSize = new ControlSize(100, true, 500, false);
        tabcontrol.Dock = DockStyle.Fill;

      LayoutItem tabItem = tabcontrol.CreateTabPage("Absender");
      tabItem.CreateNextTabButton().SetupJumpIndex(109);
      tabItem.CreateSenderField(false, "SupplierRefId")
        .SetMinimumSize(680, 350).SetupJumpIndex(100);

      // For the sender and receiver tabs the whole tab page is passed, so its next-tab button is
      // among the children. The header, vehicle and amount tabs pass only their flow panel, and
      // their buttons sit outside that panel.
      AddAllChildsForHighlighting(tabItem, new AlwaysJump());

      tabItem = tabcontrol.CreateTabPage("Versicherungsnehmer");
      tabItem.CreateNextTabButton().SetupJumpIndex(119);
      tabItem.CreateReceiverField("DebitorNumber").SetMinimumSize(680, 350).SetupJumpIndex(110);

      AddAllChildsForHighlighting(tabItem, new AlwaysJump());

      tabItem = tabcontrol.CreateTabPage("Kopfdaten");
      tabItem.CreateNextTabButton().SetupJumpIndex(299);

      LayoutItem invoiceHeadpanel = tabItem.CreateFlowLayoutPanel("InvoiceHeadPanel");

      invoiceHeadpanel.CreateInputField("InvoiceDate").SetupJumpIndex(200);
      invoiceHeadpanel.CreateInputField("Belegnummer").SetupJumpIndex(200);
      invoiceHeadpanel.CreateInputField("Leistungsdatum").SetupJumpIndex(200);
      invoiceHeadpanel.CreateInputField("Auftragsnummer").SetupJumpIndex(200);
      invoiceHeadpanel.CreateInputField("Annahmedatum").SetupJumpIndex(200);

      AddAllChildsForHighlighting(invoiceHeadpanel, new AlwaysJump());

      tabItem = tabcontrol.CreateTabPage("Fahrzeugdaten");
      tabItem.CreateNextTabButton().SetupJumpIndex(499);
      var vehiclePanel = tabItem.CreateFlowLayoutPanel("VehiclePanel");
      // All vehicle fields share jump index 201 and a FieldSize of 230. The first seven get only
      // the panel-wide highlighting added below.
      vehiclePanel.CreateInputField("HSN").SetupJumpIndex(201).AddConfiguration("FieldSize", 230);
      vehiclePanel.CreateInputField("TSN").SetupJumpIndex(201).AddConfiguration("FieldSize", 230);
      vehiclePanel.CreateInputField("Leistung").SetupJumpIndex(201).AddConfiguration("FieldSize", 230);
      vehiclePanel.CreateInputField("Hubraum").SetupJumpIndex(201).AddConfiguration("FieldSize", 230);
      vehiclePanel.CreateInputField("Kraftstoffart").SetupJumpIndex(201).AddConfiguration("FieldSize", 230);
      vehiclePanel.CreateInputField("Fahrzeugaufbau").SetupJumpIndex(201).AddConfiguration("FieldSize", 230);
      vehiclePanel.CreateInputField("Fahrzeugart").SetupJumpIndex(201).AddConfiguration("FieldSize", 230);
      // From this field on, each vehicle field also gets a default highlight and its own
      // AlwaysJump entry before the panel-wide rules are added.
      vehiclePanel.CreateInputField("Hersteller").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).
          AddDefaultHighlight().AddHighlighting(new AlwaysJump());
      vehiclePanel.CreateInputField("Haupttyp").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).
          AddDefaultHighlight().AddHighlighting(new AlwaysJump());
      vehiclePanel.CreateInputField("Untertyp").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).
          AddDefaultHighlight().AddHighlighting(new AlwaysJump());
      vehiclePanel.CreateInputField("Fahrgestellnummer").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).
          AddDefaultHighlight().AddHighlighting(new AlwaysJump());
      vehiclePanel.CreateInputField("Erste Zulassung").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).
          AddDefaultHighlight().AddHighlighting(new AlwaysJump());
      vehiclePanel.CreateInputField("Anzahl Türen").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).AddDefaultHighlight().
          AddHighlighting(new AlwaysJump());
      vehiclePanel.CreateInputField("Laufleistung").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).AddDefaultHighlight().
          AddHighlighting(new AlwaysJump());
      vehiclePanel.CreateInputField("Fahrzeugfarbe").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).AddDefaultHighlight().
          AddHighlighting(new AlwaysJump());
      vehiclePanel.CreateInputField("Baujahr").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).AddDefaultHighlight().
          AddHighlighting(new AlwaysJump());
      vehiclePanel.CreateInputField("Nächste HU").SetupJumpIndex(201).AddConfiguration("FieldSize", 230).AddDefaultHighlight().
          AddHighlighting(new AlwaysJump());

      // Besides AlwaysJump, the vehicle panel's children get three JumpToClassificationPage rules
      // with the given page names.
      AddAllChildsForHighlighting(vehiclePanel,
          new AlwaysJump(),
          new JumpToClassificationPage("Nationale"),
          new JumpToClassificationPage("FahrzeugdatenKalkulation"),
          new JumpToClassificationPage("Werkstattrechnung"));

      tabItem = tabcontrol.CreateTabPage("Beträge");
      // Uses the same jump index, 499, as the vehicle tab's next-tab button.
      tabItem.CreateNextTabButton().SetupJumpIndex(499);

      LayoutItem amountpanel = tabItem.CreateFlowLayoutPanel("amountHeadPanel");

      amountpanel.CreateInputField("Netto Gesamt").SetupJumpIndex(400);
      amountpanel.CreateInputField("Steuer Gesamt").SetupJumpIndex(400);
      amountpanel.CreateInputField("Bruttobetrag").SetupJumpIndex(400);
      amountpanel.CreateInputField("AT-Steuer").SetupJumpIndex(400);
      amountpanel.CreateInputField("Summe Ersatzteile").SetupJumpIndex(400);
      amountpanel.CreateInputField("Summe Arbeitslohn").SetupJumpIndex(400);
      amountpanel.CreateInputField("Summe Lackierung").SetupJumpIndex(400);
      amountpanel.CreateInputField("Summe Kulanz").SetupJumpIndex(400);
      amountpanel.CreateInputField("Summe Rabatt").SetupJumpIndex(400);
      amountpanel.CreateInputField("Summe Auslagen").SetupJumpIndex(400);

      AddAllChildsForHighlighting(amountpanel, new AlwaysJump());

      LayoutItem lineitemTab = tabcontrol.CreateTabPage("Positionsdaten");

      // Built directly from an assembly-qualified type name rather than a Create helper, so
      // docking, jump index and data source name are set by hand. It is then added to Childs
      // explicitly. This tab page gets no next-tab button.
      LayoutItem lineItems = new LayoutItem("valreza.Glas.Completion.Controls.LineItemDataControl, valreza.Glas.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=5686d29603f33282", "LineItems");
      lineItems.Dock = DockStyle.Fill;
      lineItems.SetupJumpIndex(500);
      lineItems.DataSourceName = "Invoice Line Items";

      lineitemTab.Childs.Add(lineItems);
      AddAllChildsForHighlighting(lineitemTab, new AlwaysJump());

      // Names the same tab control as ContentControl above, so dialogs are centred on it.
      configuredLayoutContainer.LayoutItemToCenterDialogs = "TabControl";
      configuredLayoutContainer.Root = root;

      // Runs last, after every node is attached and Root is set, so the call is made on the
      // complete tree.
      AddAllChildsForHighlighting(root, new AlwaysJump());

      return configuredLayoutContainer;
    }

    #endregion
  }
}
