// Stand-in for the smaller DevExpress WinForms namespaces the project names (bars, navigation bar, pivot grid,
// printing, rich-text editor, behaviours, keyboard state, editor view-info and popups), written for this project.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils.KeyboardHandler
{
    /// <summary>Which modifier keys are held down now.</summary>
    public static class KeyboardHandler
    {
        public static bool IsControlPressed => (Control.ModifierKeys & Keys.Control) == Keys.Control;
        public static bool IsShiftPressed => (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
        public static bool IsAltPressed => (Control.ModifierKeys & Keys.Alt) == Keys.Alt;
    }
}

namespace DevExpress.Utils.Behaviors
{
    public class BehaviorManager : Component, ISupportInitialize
    {
        public BehaviorManager() { }
        public BehaviorManager(IContainer container) { container?.Add(this); }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

// The namespaces below are imported by the project's files but none of their members are called; each holds one
// plain type so that the imports resolve.
namespace DevExpress.XtraEditors.ViewInfo { public class BaseEditViewInfo { } }
namespace DevExpress.XtraEditors.Popup { public class PopupBaseForm : Form { } }
namespace DevExpress.XtraGrid.Views.Grid.ViewInfo { public class GridHitInfo { public int RowHandle { get; set; } = DevExpress.XtraGrid.GridControl.InvalidRowHandle; } }
namespace DevExpress.XtraTreeList.Translation { public class TreeListLocalizer { } }
namespace DevExpress.XtraBars { public class BarManager : Component { } }
namespace DevExpress.XtraNavBar { public class NavBarControl : Panel { } }
namespace DevExpress.XtraPivotGrid { public class PivotGridControl : Control { public object DataSource { get; set; } } }
namespace DevExpress.XtraPrinting { public class PrintingSystem : Component { } }
namespace DevExpress.XtraPrinting.Native { public class PrintingSystemBase : Component { } }
