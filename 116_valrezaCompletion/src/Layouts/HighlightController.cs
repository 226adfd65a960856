using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.CompletionV2.Common.HighLighting;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.Completion.Layouts
{
    /// <summary>
    /// Shows in the viewer where the value of the focused control was read: its own regions and
    /// those of the data sources configured with it, and lets the configured jump actions move
    /// the viewer to the right page; the first action that handles the regions ends the run.
    /// </summary>
    public class HighlightController : IHighlightController
    {
        private HighlightConfigControlMap _highlightConfigControlMap = new HighlightConfigControlMap();
        private ICanBeHighlighted _lastHighlighted;

        public HighlightController Setup(HighlightConfigControlMap highlightConfigControlMap)
        {
            _highlightConfigControlMap = highlightConfigControlMap ?? new HighlightConfigControlMap();
            _lastHighlighted = null;
            return this;
        }

        public void AddControl(Control control, string datasourceName, HighlightJumpActionBase highlightAction)
        {
            var configContainer = _highlightConfigControlMap.Get(control) ?? new HighlightConfigContainer();
            if (!string.IsNullOrEmpty(datasourceName) && !configContainer.DataSources.Contains(datasourceName))
                configContainer.DataSources.Add(datasourceName);
            if (highlightAction != null)
                configContainer.HighlightJumpActionList.Add(highlightAction);
            _highlightConfigControlMap.Add(control, configContainer);
        }

        /// <summary>
        /// Entering the same control again does not move the viewer again until the history is
        /// reset (with the next document).
        /// </summary>
        public void ResetJumpHistory()
        {
            _lastHighlighted = null;
        }

        public void Highlight(ICanBeHighlighted canBeHighlighted)
        {
            var session = CompletionSession.Instance;
            var viewer = session.Viewer;
            if (canBeHighlighted == null || viewer == null || canBeHighlighted == _lastHighlighted) return;
            _lastHighlighted = canBeHighlighted;

            var regions = new List<CompletionHighlightRegion>();
            foreach (var region in canBeHighlighted.GetRegionsForHighlighting() ?? new List<HighlightRegion>())
            {
                region.FromFocusedControl = true;
                regions.Add(region as CompletionHighlightRegion ?? new CompletionHighlightRegion(region));
            }

            var configContainer = GetConfig(canBeHighlighted as Control);
            if (configContainer == null)
            {
                if (regions.Count > 0) viewer.DrawRectangle(regions.Cast<HighlightRegion>().ToList());
                return;
            }

            var document = session.CurrentDocument;
            foreach (var dataSource in configContainer.DataSources)
            {
                if (document == null || dataSource == canBeHighlighted.FieldName || !document.FieldCollection.ContainsKey(dataSource)) continue;
                var field = document.FieldCollection[dataSource];
                if (field.Region == Rectangle.Empty) continue;
                regions.Add(new CompletionHighlightRegion(new HighlightRegion("Field_" + dataSource, field.Region, Color.PeachPuff, field.Page), field.RecognitionSource));
            }

            foreach (var jumpAction in configContainer.HighlightJumpActionList)
            {
                if (jumpAction.Execute(viewer, regions, document)) break;
            }
        }

        /// <summary>
        /// The configuration of the control, or else of the nearest container that has one.
        /// </summary>
        private HighlightConfigContainer GetConfig(Control control)
        {
            for (; control != null; control = control.Parent)
            {
                var configContainer = _highlightConfigControlMap.Get(control);
                if (configContainer != null) return configContainer;
            }
            return null;
        }
    }
}
