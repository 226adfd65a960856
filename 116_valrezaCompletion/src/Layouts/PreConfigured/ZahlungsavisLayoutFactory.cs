/*
 * Builds a fixed layout tree: a root panel with the viewer, a head panel with the document type
 * and sub-type fields, and a tab control holding an addressee page and a Zahlungsavis page.
 * Profile custom settings decide whether the client and receiver controls are shown. Jump indices
 * order input from 1 and 5 in the head, through 100 to 199 on the addressee page, to 300 to 450 on
 * the second page. Highlight data is attached to the sender, the receiver, the field panel and
 * finally the whole tree.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Completion.Layouts.Configured;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using Ninject;
using System.Drawing;
using System.Windows.Forms;

namespace valreza.Completion.Layouts.PreConfigured
{
   using valreza.AF.Common;
   using valreza.AF.Common.Tools;
   using Translation.Service;

   public class ZahlungsavisLayoutFactory : WinFormLayoutFactoryBase
   {
      public override ConfiguredLayoutContainer Create(Profile profile, Doctype doctype)
      {
         var configuredLayoutContainer = new ConfiguredLayoutContainer(null);
         // Stamps the container with the current local time and this machine's name.
         configuredLayoutContainer.LastChangedOn = System.DateTime.Now;
         configuredLayoutContainer.CreatedBy = EnvironmentTools.MachineName;
         var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

         var rootPanel = new LayoutItem("Panel", "RootPanel"); // Name muss auf RootPanel stehen!
         rootPanel.Dock = DockStyle.Fill;
         // AddViewer receives 255, the same value as the tab control's Y location set below.
         rootPanel.AddViewer(DockStyle.Top, 255);

         var headPanel = rootPanel.CreateFlowLayoutPanel("HeadPanel", true);
         headPanel.ControlSize = new ControlSize(300, 40);
         headPanel.Dock = DockStyle.Top;
         headPanel.CreateDoctypeField(true).SetupJumpIndex(1);
         headPanel.CreateInputField("SubDoctype", false).SetupJumpIndex(5);

         var contentControl = rootPanel.AddTabControl("ContentTabControl");
         contentControl.Location = new Point(3, 255); // Fix, da Panel nicht in das ToolBarPanel rückt
         contentControl.ControlSize = new ControlSize(100, true, 500, false);
         contentControl.Dock = DockStyle.Fill;

         var tabPageAdressaten = contentControl.CreateTabPage(translationService.Translate(TranslationKeys.Adressaten, "Adressaten"));
         tabPageAdressaten.CreateNextTabButton().SetupJumpIndex(199);

         var clientControl = tabPageAdressaten.CreateClientControl();
         clientControl.SetupJumpIndex(102);

         // ShowClientControl is there to force the client control to show, even if recognition
         // for clients is not enabled.
         var enableClientRecognition = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EnableClientRecognition);
         // The client recognition flag is passed in together with the display setting, so the two
         // settings decide visibility together, as the note above describes.
         var showClientControl = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Completion_ShowClientControl, enableClientRecognition);
         if (showClientControl)
         {
            clientControl.SetControlSize(new ControlSize(650, 140));
            clientControl.Dock = DockStyle.Top;
            clientControl.AutoSize = true;
         }
         else
         {
            // The control stays in the tree with its jump index, but it is shrunk to 1 by 1,
            // capped at that size and docked at the bottom, so it takes no visible room.
            var controlSize = new ControlSize(1, 1);
            clientControl
               .SetControlSize(controlSize);

            // Hide always
            clientControl.MaximumSize = new Size(1, 1);
            clientControl.AutoSize = false;
            clientControl.Dock = DockStyle.Bottom;
         }

         var showReceiverControl = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowReceiverControl, false);
         if (showReceiverControl)
         {
            var receiverControl = tabPageAdressaten
                       .CreateReceiverField(dataSource: "DebitorNumber")
                       .SetupJumpIndex(105);
            receiverControl.SetControlSize(new ControlSize(650, 180));
            // Equal minimum and maximum sizes pin the receiver at 650 by 180.
            receiverControl.SetMinimumSize(receiverControl.ControlSize);
            receiverControl.SetMaximumSize(receiverControl.ControlSize);
            receiverControl.Dock = DockStyle.Top;
            AddAllChildsForHighlighting(receiverControl, new AlwaysJump());
         }

         var senderControl = tabPageAdressaten.CreateSenderField(
                 dataSource: "SupplierRefId",
                 fill: false)
            .SetupJumpIndex(100);
         AddAllChildsForHighlighting(senderControl, new AlwaysJump());

         var tabPageZahlungsavis = contentControl.CreateTabPage(translationService.Translate(TranslationKeys.Zahlungsavis, "Zahlungsavis"));
         tabPageZahlungsavis.CreateNextTabButton().SetupJumpIndex(399);

         var miscellaneousPanel = tabPageZahlungsavis.CreateFlowLayoutPanel("AvisHeadPanel", true);
         miscellaneousPanel.Dock = DockStyle.Top;
         miscellaneousPanel.ControlSize.IsHeigthInPercent = false;
         miscellaneousPanel.ControlSize.Height = 200;

         // The post-increment gives the five fields jump indices 300 to 304, after the addressee
         // page and before the next-tab button at 399.
         var jumpIndex = 300;
         miscellaneousPanel.CreateInputField(
                 "DocumentNumber", false)
            .SetupJumpIndex(jumpIndex++);

         miscellaneousPanel.CreateInputField(
                 "DocumentDate", false)
            .SetupJumpIndex(jumpIndex++);

         miscellaneousPanel.CreateInputField(
                 "TotalAvisGrossBeforeCashDiscount",
                 false)
            .SetupJumpIndex(jumpIndex++);

         miscellaneousPanel.CreateInputField(
                 "TotalAvisPositionCashDiscount",
                 false)
            .SetupJumpIndex(jumpIndex++);

         miscellaneousPanel.CreateInputField(
                 "TotalAvisGrossAfterCashDiscount",
                 false)
            .SetupJumpIndex(jumpIndex++);

         // Replaces the height of 200 set above: five children give 5 * 36 / 2 = 90, using integer
         // division.
         miscellaneousPanel.ControlSize.Height = miscellaneousPanel.Childs.Count * 36 / 2;


         // Positionen

         LayoutItem lineItemControl = new LayoutItem("valreza.Nornetix.Completion.Controls.LineItemDataControl, valreza.Nornetix, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "LineItems")
         {
            Dock = DockStyle.Fill,
            DataSourceName = "Avis Line Items"
         };
         lineItemControl.SetMinimumSize(600, 350);
         lineItemControl.SetupJumpIndex(450);

         // Added straight to the page's Childs rather than through a Create helper; its jump index
         // 450 comes after the next-tab button's 399.
         tabPageZahlungsavis.Childs.Add(lineItemControl);

         // Points the container at the field panel by its name.
         configuredLayoutContainer.MiscellanenousContainer = miscellaneousPanel.Name;
         AddAllChildsForHighlighting(miscellaneousPanel, new AlwaysJump());

         // Both settings refer to the tab control by the name passed to AddTabControl above, so
         // they must change together with it.
         configuredLayoutContainer.LayoutItemToCenterDialogs = "ContentTabControl";
         configuredLayoutContainer.ContentControl = "ContentTabControl";
         configuredLayoutContainer.Root = rootPanel;
         // Runs last, so the root's highlight data covers every data source in the finished tree,
         // including the line items' data source.
         AddAllChildsForHighlighting(rootPanel, new AlwaysJump());

         return configuredLayoutContainer;
      }
   }
}
