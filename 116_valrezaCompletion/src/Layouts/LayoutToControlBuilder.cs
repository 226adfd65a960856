/*
 * Build walks the LayoutItem tree depth-first. It creates each control only once and records it in
 * _builtItems, but it relinks field and table controls on every pass. AddControlsToMiscellaneous
 * then builds generated items for leftover fields and tables into a named container, numbering
 * them after the highest jump index built so far. RemoveEmptyContainers afterwards prunes panels
 * and headers that hold nothing. _builtItems is the state all three steps share: it lets a rebuild
 * reuse controls and tells the later steps which controls came from the layout, so Build must run
 * first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTab;
using Ninject;
using valreza.AF.Presentation.Commands;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.ImageViewer.Thumbnails;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.AF.Presentation;

namespace valreza.Completion.Layouts
{
    /// <summary>
    /// Turns the layout tree of a <see cref="ConfiguredLayoutContainer"/> into the controls of the
    /// completion screen: each item becomes the control its type name maps to, with the item's
    /// size, docking, texts and configuration entries, registered in the jump order and with its
    /// highlight configuration. Field and table controls are linked to the doctype's fields and
    /// tables by their data source.
    /// </summary>
    public class LayoutToControlBuilder
    {
        /// <summary>
        /// May be null; every use goes through ?., so registration in the jump order is then
        /// skipped.
        /// </summary>
        private readonly ISelectNextControlEngine _selectNextControlEngine;
        private readonly ControlFactory _controlFactory = new ControlFactory();
        /// <summary>
        /// Maps each control this builder created to its layout item. It is used to recognise
        /// controls on a rebuild and to find panels and headers when pruning.
        /// </summary>
        private readonly Dictionary<Control, LayoutItem> _builtItems = new Dictionary<Control, LayoutItem>();
        private ThumbnailContainer _thumbnailContainer;
        /// <summary>
        /// Created on the first ToolTip entry and shared by every control after that.
        /// </summary>
        private ToolTip _toolTip;

        public LayoutToControlBuilder(ISelectNextControlEngine selectNextControlEngine)
        {
            _selectNextControlEngine = selectNextControlEngine;
        }

        /// <summary>
        /// Build replaces this with a fresh map when it discards a stale build, so callers should
        /// read it after building and not keep an earlier instance.
        /// </summary>
        public HighlightConfigControlMap HighlightConfigControlMap { get; private set; } = new HighlightConfigControlMap();

        /// <summary>
        /// The thumbnails of the document, which image controls of the layout show.
        /// </summary>
        public ThumbnailContainer ThumbnailContainer => _thumbnailContainer;

        /// <summary>
        /// Returns the builder itself so the call can be chained with Build.
        /// </summary>
        public LayoutToControlBuilder Setup(ThumbnailContainer thumbnailContainer)
        {
            _thumbnailContainer = thumbnailContainer;
            return this;
        }

        /// <summary>
        /// Builds the controls of the whole tree under the layout; items whose control already
        /// stands there (the same layout built again) keep it.
        /// </summary>
        public void Build(Doctype doctype, ConfiguredLayoutContainer configuredLayoutContainer, Control layout, List<Field> fields, List<LineItemTable> tables)
        {
            if (configuredLayoutContainer?.Root == null || layout == null) return;
            // If any recorded control is disposed or no longer lies under this layout, the whole
            // record is dropped. Every item is then created anew and registered afresh in the
            // highlight map.
            if (_builtItems.Keys.Any(c => c.IsDisposed || !layout.Contains(c)))
            {
                _builtItems.Clear();
                HighlightConfigControlMap = new HighlightConfigControlMap();
            }
            // Null lists become empty ones, so linking never has to check the lists for null.
            BuildItem(configuredLayoutContainer.Root, layout, fields ?? new List<Field>(), tables ?? new List<LineItemTable>());
        }

        /// <summary>
        /// Places a control for each field and table that the layout does not show on the page
        /// that the container names as its miscellaneous container.
        /// </summary>
        public void AddControlsToMiscellaneous(Doctype doctype, ConfiguredLayoutContainer configuredLayoutContainer, Control layout, List<Field> missingFields, List<LineItemTable> missingTables)
        {
            var name = configuredLayoutContainer?.MiscellanenousContainer;
            if (string.IsNullOrEmpty(name)) return;
            // Searches all levels under the layout for the named control; if none is found,
            // nothing is added.
            var miscellaneous = layout.Controls.Find(name, true).FirstOrDefault();
            if (miscellaneous == null) return;

            // Continues the jump order after the built items. Example: with jump indexes 3, 7 and
            // 12, the first missing field gets 13 and the next 14. With no built items, numbering
            // starts at 1.
            var jumpIndex = _builtItems.Values.Select(i => i.JumpIndex).DefaultIfEmpty(0).Max();
            // This flow-panel item is never built itself; only its children are, placed directly
            // into the found container.
            var item = new LayoutItem(CompletionControlTypeNames.FlowLayoutPanel, name);
            foreach (var field in missingFields ?? new List<Field>())
                item.CreateInputField(field.Name).SetupJumpIndex(++jumpIndex);
            foreach (var table in (missingTables ?? new List<LineItemTable>()).Where(t => t != null))
                item.Childs.Add(new LayoutItem(CompletionControlTypeNames.TableControl, "tbl" + table.InternalName + "Control") { DataSourceName = table.InternalName, Dock = DockStyle.Top, JumpIndex = ++jumpIndex });

            foreach (var child in item.Childs)
                BuildItem(child, miscellaneous, missingFields ?? new List<Field>(), missingTables ?? new List<LineItemTable>());
        }

        /// <summary>
        /// Removes the data panels that hold no control of a field or table, and the category
        /// headers that no remaining data panel follows.
        /// </summary>
        public void RemoveEmptyContainers(Control layout)
        {
            // ToList takes a snapshot, because RemoveControl deletes entries from _builtItems
            // while the loop runs.
            foreach (var pair in _builtItems.Where(p => p.Value.HasConfiguration(LayoutConfigurationConstants.CompletionDataPanel)).ToList())
            {
                // A data panel stays only if GetListOfControls finds at least one
                // ICompletionControl in it.
                if (!pair.Key.GetListOfControls<ICompletionControl>().Any())
                    RemoveControl(pair.Key);
            }

            foreach (var parent in _builtItems.Keys.Select(c => c.Parent).Where(p => p != null).Distinct().ToList())
            {
                Control header = null;
                // Children are visited in TabIndex order. A category header is removed when
                // another header comes before any panel, and a panel clears the pending header.
                // Example: header A, header B, panel, header C gives A removed, B kept, and C
                // removed after the loop.
                foreach (Control child in parent.Controls.Cast<Control>().OrderBy(c => c.TabIndex).ToList())
                {
                    // Controls this builder did not create are skipped and leave the pending
                    // header unchanged.
                    if (!_builtItems.TryGetValue(child, out var item)) continue;
                    if (item.HasConfiguration(LayoutConfigurationConstants.CompletionDataCategory))
                    {
                        if (header != null) RemoveControl(header);
                        header = child;
                    }
                    else if (item.HasConfiguration(LayoutConfigurationConstants.CompletionDataPanel))
                    {
                        header = null;
                    }
                }
                if (header != null) RemoveControl(header);
            }
        }

        private void RemoveControl(Control control)
        {
            // Entries are dropped from the map and the jump order before the control is detached
            // and disposed, so neither keeps a disposed control.
            _builtItems.Remove(control);
            _selectNextControlEngine?.Remove(control);
            control.Parent?.Controls.Remove(control);
            control.Dispose();
        }

        private void BuildItem(LayoutItem item, Control parent, List<Field> fields, List<LineItemTable> tables)
        {
            // Only a direct child with the item's name that this builder created counts as
            // existing; same-named controls from elsewhere are not reused.
            var control = parent.Controls.Find(item.Name, false).FirstOrDefault(c => _builtItems.ContainsKey(c));
            if (control == null)
            {
                control = _controlFactory.CreateControl(item);
                // Layout comes before configuration, so property entries can override layout
                // values. Percent sizes read the parent's client size here, before the control is
                // added.
                ApplyLayout(item, control, parent);
                ApplyConfiguration(item, control);
                AddToParent(control, parent);
                _builtItems[control] = item;

                if (IsJumpTarget(control)) _selectNextControlEngine?.Add(item.JumpIndex, control);
                if (item.HighlightConfigContainer != null) HighlightConfigControlMap.Add(control, item.HighlightConfigContainer);
            }
            // Linking runs for reused controls too, so a rebuild with new field and table lists
            // relinks them.
            LinkDataSource(item, control, fields, tables);

            foreach (var child in item.Childs)
                BuildItem(child, control, fields, tables);
        }

        private static void AddToParent(Control control, Control parent)
        {
            // Tab pages go through TabPages, so the tab control shows them as tabs and not as
            // plain children.
            if (control is XtraTabPage page && parent is XtraTabControl xtraTabControl)
                xtraTabControl.TabPages.Add(page);
            else if (control is TabPage tabPage && parent is TabControl tabControl)
                tabControl.TabPages.Add(tabPage);
            else
                parent.Controls.Add(control);
            // Docked controls are laid out in reverse order of adding, so the first item stays on top.
            if (control.Dock != DockStyle.None && control.Dock != DockStyle.Fill) control.BringToFront();
        }

        private static bool IsJumpTarget(Control control)
        {
            // Only these controls enter the jump order; containers and labels are left out.
            return control is ICompletionControl || control is ISelectNextControlBehaviour || control is ButtonBase;
        }

        private static void ApplyLayout(LayoutItem item, Control control, Control parent)
        {
            if (!string.IsNullOrEmpty(item.Text)) control.Text = item.Text;
            // A TabIndex of 0 leaves the control's own value.
            if (item.TabIndex > 0) control.TabIndex = item.TabIndex;
            if (item.BackColor != Color.Empty) control.BackColor = item.BackColor;
            if (item.ForeColor != Color.Empty) control.ForeColor = item.ForeColor;
            if (item.Bold) control.Font = new Font(control.Font, FontStyle.Bold);
            if (item.Padding.HasValue) control.Padding = item.Padding.Value;
            if (item.AutoSize.HasValue) control.AutoSize = item.AutoSize.Value;
            if (item.AutoScroll.HasValue && control is ScrollableControl scrollable) scrollable.AutoScroll = item.AutoScroll.Value;
            // Set by name, since not every control has an AutoSizeMode property; controls without
            // it are left as they are.
            if (item.AutoSizeMode.HasValue) SetProperty(control, "AutoSizeMode", item.AutoSizeMode.Value);
            if (item.Location != Point.Empty) control.Location = item.Location;

            var size = item.ControlSize;
            if (size != null && !size.IsEmpty)
            {
                // Percent sizes use integer arithmetic on the parent's client size. Example: 50
                // percent of a 305-pixel-wide parent gives 152.
                var width = size.IsWidthInPercent ? parent.ClientSize.Width * size.Width / 100 : size.Width;
                var height = size.IsHeigthInPercent ? parent.ClientSize.Height * size.Height / 100 : size.Height;
                // A dimension marked empty keeps the control's current width or height.
                control.Size = new Size(size.IsWidthEmpty ? control.Width : width, size.IsHeigthEmpty ? control.Height : height);
            }
            if (item.MinimumSize != Size.Empty) control.MinimumSize = item.MinimumSize;
            if (item.MaximumSize != Size.Empty) control.MaximumSize = item.MaximumSize;
            control.Dock = item.Dock;
            // Anchor is applied only to undocked controls.
            if (item.Dock == DockStyle.None && item.Anchor != AnchorStyles.None) control.Anchor = item.Anchor;
        }

        /// <summary>
        /// Entries for which the layout has a meaning of its own are handled here; every other
        /// entry sets the control's property of that name, converting a text value to the
        /// property's type.
        /// </summary>
        private void ApplyConfiguration(LayoutItem item, Control control)
        {
            foreach (var entry in item.Configuration)
            {
                switch (entry.Key)
                {
                    case LayoutConfigurationConstants.Click:
                        var commandName = Convert.ToString(entry.Value);
                        // The command controller is resolved on each click, not when the control
                        // is built.
                        control.Click += (sender, e) => AF.Common.IoC_Kernel.Kernel.Instance.Get<ICommandController>().ExecuteCommand(commandName);
                        break;
                    case LayoutConfigurationConstants.Image:
                        // The value names a project resource; a missing resource or one that is
                        // not an image sets nothing.
                        var image = Properties.Resources.ResourceManager.GetObject(Convert.ToString(entry.Value)) as Image;
                        if (image != null) SetProperty(control, "Image", image);
                        break;
                    case LayoutConfigurationConstants.ToolTip:
                        (_toolTip ?? (_toolTip = new ToolTip())).SetToolTip(control, Convert.ToString(entry.Value));
                        break;
                    case LayoutConfigurationConstants.ControlGroup:
                        ControlGroupManager.Instance.Register(Convert.ToString(entry.Value), control);
                        break;
                    case LayoutConfigurationConstants.CompletionDataPanel:
                    // Marker entries with no property of their own; RemoveEmptyContainers reads
                    // them from the layout item.
                    case LayoutConfigurationConstants.CompletionDataCategory:
                        break;
                    default:
                        SetProperty(control, entry.Key, entry.Value);
                        break;
                }
            }
        }

        private static void SetProperty(Control control, string name, object value)
        {
            var property = TypeDescriptor.GetProperties(control)[name];
            // Unknown and read-only properties and null values are ignored without an error.
            if (property == null || property.IsReadOnly || value == null) return;
            if (!property.PropertyType.IsInstanceOfType(value))
            {
                var text = Convert.ToString(value);
                // enum values may be written with their type name, e.g. "AutoSizeMode.GrowAndShrink"
                if (property.PropertyType.IsEnum && text.StartsWith(property.PropertyType.Name + "."))
                    text = text.Substring(property.PropertyType.Name.Length + 1);
                // Converts with the invariant culture, so numbers in the layout are read the same
                // on every machine.
                value = property.Converter.ConvertFromInvariantString(text);
            }
            property.SetValue(control, value);
        }

        /// <summary>
        /// A field control gets the field of its data source (by name or internal name), a table
        /// control the table of its data source.
        /// </summary>
        private static void LinkDataSource(LayoutItem item, Control control, List<Field> fields, List<LineItemTable> tables)
        {
            var dataSource = item.DataSourceName;
            if (string.IsNullOrEmpty(dataSource)) return;

            if (control is IFieldCompletionControl fieldControl)
            {
                // FieldName is set even when no field in the list matches the data source.
                SetProperty(control, "FieldName", dataSource);
                // The first field whose Name or InternalName equals the data source wins.
                var field = fields.FirstOrDefault(f => f != null && (f.Name == dataSource || f.InternalName == dataSource));
                if (field != null) fieldControl.LinkedField = field;
            }
            else if (control is ILineItemCompletionControl lineItemControl)
            {
                // Tables match on InternalName or TableName, the first match winning; with no
                // match the control stays unlinked.
                var table = tables.FirstOrDefault(t => t != null && (t.InternalName == dataSource || t.TableName == dataSource));
                if (table != null)
                {
                    lineItemControl.LinkedTable = table;
                    // The table's Id is also set by name, for controls that have a LineItemTableId
                    // property.
                    SetProperty(control, "LineItemTableId", table.Id);
                }
            }
        }
    }
}
