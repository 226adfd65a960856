/*
 * Builds a reduced test version of the expert-report layout: the same root panel, viewer with
 * document-type field and tab control, but only one page, "ESK". That page holds the final total
 * calculation control at jump index 400, below its next-tab button at 499. The finishing steps
 * follow the same order: attach the root, run highlighting over it, then fill missing tab indices.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Completion.Layouts.Configured;
using valreza.Learning.Domain.Entities.Profiles;
// ReSharper disable StringLiteralTypo

namespace valreza.Completion.Layouts.PreConfigured {
    public class ExpertiseTestLayoutFactory : WinFormLayoutFactoryBase
    {
        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            var layoutContainer = new ConfiguredLayoutContainer {
                LastChangedOn = System.DateTime.Now,
                CreatedBy = EnvironmentTools.MachineName
            };

            var root = new LayoutItem("Panel", "RootPanel") {
                Dock = DockStyle.Fill
            };

            root.AddViewer(Dock: DockStyle.Top)
                .CreateDoctypeField(autoSelect: true).SetupJumpIndex(1).Dock = DockStyle.Top;

            var tabControl = root.AddTabControl()
                .SetLocation(new Point(3, 255))
                .SetControlSize(new ControlSize(100, true, 500, false))
                .SetDockStyle(DockStyle.Fill);

            var esk = tabControl.CreateTabPage("ESK");
            esk.CreateNextTabButton().SetupJumpIndex(499);
            // The control is created from an assembly-qualified type string and given the name
            // "ESK", filling the page with auto-size off.
            esk.Childs.Add(new LayoutItem("valreza.Expertise.Completion.UcFinalTotalCalculation, valreza.Expertise.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "ESK")
                .SetDockStyle(DockStyle.Fill)
                .SetAutoSizeSwitch(false)
                .SetupJumpIndex(400));
            
            layoutContainer.LayoutItemToCenterDialogs = "TabControl";
            layoutContainer.Root = root;

            // Runs on the finished tree, so the single page and its control are included.
            AddAllChildsForHighlighting(root);

            new TabIndexFiller().CreateMissingTabIndices(layoutContainer.Root);

            return layoutContainer;
        }
    }
}
