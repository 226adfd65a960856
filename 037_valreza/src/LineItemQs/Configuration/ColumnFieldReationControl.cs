using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.ValueObjects.Profiles;

namespace valreza.LineItemQs.Configuration
{
    /// <summary>
    /// Edits the configured columns of a line-item config (column, database column, internal field
    /// name); edits go straight into Profile.ConfigColumns.
    /// </summary>
    public class ColumnFieldReationControl : ControlBase
    {
        private readonly DataGridView gridColumns = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
        private LineItemConfig profile;

        public ColumnFieldReationControl()
        {
            Controls.Add(gridColumns);
        }

        public LineItemConfig Profile
        {
            get { return profile; }
            set
            {
                profile = value;
                gridColumns.DataSource = value != null && value.ConfigColumns != null ? new BindingSource { DataSource = value.ConfigColumns } : null;
            }
        }
    }
}
