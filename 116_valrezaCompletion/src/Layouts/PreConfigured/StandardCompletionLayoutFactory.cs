/*
 * Builds a layout from the fields that IProfileService reports as relevant for the given profile.
 * Under the doctype field, a single flow panel receives the controls in three passes: first the
 * sender field, then the receiver field, then all remaining fields in the order the service
 * returns them. Each control gets the next running jump index and JumpIfOnPage highlighting. If
 * the service returns no fields, the container is returned without a root. If building one field's
 * control throws, the error is logged and that field is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Completion.Layouts.PreConfigured
{
    public class StandardCompletionLayoutFactory : WinFormLayoutFactoryBase
    {
        /// <summary>
        /// Shared by all instances; used only to log per-field failures in the final loop.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(StandardCompletionLayoutFactory));

        public override valreza.CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer Create(valreza.Learning.Domain.Entities.Profiles.Profile profile, valreza.Learning.Domain.Entities.Doctypes.Doctype doctype)
        {
            var container = new ConfiguredLayoutContainer((ILayoutFactory)null);
            container.LastChangedOn = DateTime.Now;
            container.CreatedBy = EnvironmentTools.MachineName;

            var root = new LayoutItem("Panel", "RootPanel");
            root.Dock = DockStyle.Fill;

            LayoutItemExtension.CreateDoctypeField(root, true).SetupJumpIndex(1).Dock = DockStyle.Top;

            LayoutItem mainPanel = LayoutItemExtension.CreateFlowLayoutPanel(root, "MainPanel", true);

            // Resolved from the global kernel on every call, not injected.
            var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            List<Field> fields = profileService.GetRelevantFieldsForProfile(profile);
            // This return comes before container.Root is assigned, so the caller gets a container
            // with no root and without tab indices filled.
            if (fields == null || fields.Count == 0)
                return container;

            // Starts at 2 because the doctype field holds 1; with one sender, one receiver and
            // three other fields, the sequence is 2, 3, and then 4 to 6.
            int jumpIndex = 2;

            // The filter matches on InternalName but the control is created with field.Name; if
            // several fields share the internal name, each gets its own control.
            foreach (Field field in fields.Where(f => f.InternalName == "SupplierRefId").ToList())
            {
                LayoutItem senderField = LayoutItemExtension.AddHighlighting(
                    LayoutItemExtension.CreateSenderField(mainPanel, false, field.Name, false).SetupJumpIndex(jumpIndex),
                    new JumpIfOnPage());
                // The sender field gets both a minimum size and a fixed ControlSize of 650 x 250.
                senderField.SetMinimumSize(650, 250);
                senderField.ControlSize = new ControlSize(650, 250, false);
                jumpIndex++;
            }

            // The receiver pass runs after the sender pass, so any receiver field always gets
            // higher jump indices than the sender field.
            foreach (Field field in fields.Where(f => f.InternalName == "DebitorNumber").ToList())
            {
                LayoutItem receiverField = LayoutItemExtension.AddHighlighting(
                    LayoutItemExtension.CreateReceiverField(mainPanel, field.Name).SetupJumpIndex(jumpIndex),
                    new JumpIfOnPage());
                receiverField.ControlSize.IsHeigthInPercent = false;
                receiverField.SetMaximumSize(650, 170);
                receiverField.ControlSize = new ControlSize(650, 170, false);
                jumpIndex++;
            }

            // This filter removes the sender and receiver fields handled above, plus two internal
            // fields that get no control. Fields are otherwise added in the order the service
            // returns them.
            List<Field> otherFields = fields
                .Where(f => f.InternalName != "DocumentInputType" && f.InternalName != "SupplierRefId" && f.InternalName != "DebitorNumber" && f.InternalName != "DebitAndCreditSign")
                .ToList();
            foreach (Field field in otherFields)
            {
                try
                {
                    // A multi-line text block is used for "NutzerKommentar" or any field with
                    // AllowMultiLine; every other field becomes a single input field.
                    LayoutItem fieldItem = field.Name == "NutzerKommentar" || field.AllowMultiLine
                        ? LayoutItemExtension.CreateTextBlockFieldWinforms(mainPanel, field.Name, false)
                        : LayoutItemExtension.CreateInputField(mainPanel, field.Name, false, -1);
                    LayoutItemExtension.AddHighlighting(
                        LayoutItemExtension.AddConfiguration(fieldItem, "FieldSize", 150).SetupJumpIndex(jumpIndex),
                        new JumpIfOnPage());
                    // Incremented only after success, so a field that throws uses up no index; if
                    // the second of three other fields fails, the third takes its number.
                    jumpIndex++;
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop continues with the next field.
                    _log.Error(ex);
                }
            }

            container.Root = root;
            AddAllChildsForHighlighting(root);
            // Runs after highlighting on the complete tree to assign any tab indices that are
            // still missing.
            new TabIndexFiller().CreateMissingTabIndices(container.Root);
            return container;
        }
    }
}
