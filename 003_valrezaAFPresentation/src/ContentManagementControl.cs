/*
 * Shows a row of record-editing buttons (new, copy, save, undo, delete, refresh) and turns clicks
 * and keyboard shortcuts into a single MenuButtonClicked event tagged with an Action flag. The
 * constructor builds the buttons, gives them icons and tooltips, shows the first five and applies
 * the shared static button preferences. Callers then pick the visible buttons with ViewButtons,
 * enable or disable them through the *Enabled properties, and may call Initialize to rebuild the
 * tooltips around an object name. When AutoSize is on, the control resizes itself to fit the
 * visible buttons after every layout, resize, load, visibility change or ViewButtons call.
 * Exceptions from subscribers and from these UI handlers are passed to the IExceptionHandler
 * resolved from the IoC kernel.
 */
using Ninject;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Layout;

namespace valreza.AF.Presentation
{
    /// <summary>
    /// Diese Klasse ist für die Anzeige der
    /// Funktionsbutton verantwortlich
    /// </summary>
    public class ContentManagementControl : UserControl, IUserControl
    {
        /// <summary>
        /// Backing field for the overridden AutoSize; the base property is never set, so only
        /// AdjustSize reads it.
        /// </summary>
        private bool _autoSize;
        /// <summary>
        /// Static, so one setting is shared by every instance; only the constructor reads it, so a
        /// new value affects controls built afterwards, not existing ones.
        /// </summary>
        private static ButtonPreferencesSetting _buttonDefaultSetting;
        private readonly ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// Each member is one bit, so values can be OR-combined; ViewButtons tests each button's
        /// bit on its own.
        /// </summary>
        [Flags]
        public enum Action
        {
            none = 0x00, // Leave for additional flags.
            createNew = 0x01,
            copy = 0x02,
            save = 0x04,
            cancel = 0x08,
            delete = 0x10,
            refresh = 0x20,
            // closing the dialog that holds the control (156's normalisation editor); no button of its own
            close = 0x40,
            /// <summary>
            /// All bits set (-1), so ViewButtons(all) shows every button, and the close bit is
            /// included too.
            /// </summary>
            all = ~0x00, // Leave for additional flags.
        }
        
        #region properties

        /// <summary>
        /// Name des Objektes, z.B. Mitarbeiter, Projekt
        /// </summary>
        private string _objectName = "";
        public string ObjectName { get => _objectName; set => _objectName = value; }

        /// <summary>
        /// Write-only shortcut that sets copy, save, cancel and delete together; the new and
        /// refresh buttons keep their state.
        /// </summary>
        public bool AllButNewEnabled { set
            {
                CopyEnabled = value;
                SaveEnabled = value;
                CancelEnabled = value;
                DeleteEnabled = value;
            }
        }

        /// <summary>
        /// Each *Enabled setter also swaps the icon for its disabled variant, because a disabled
        /// button does not grey out its background image by itself.
        /// </summary>
        public bool NewEnabled
        {
            get { return btnNew.Enabled; }
            set
            {
                btnNew.Enabled = value;
                if (value)
                    btnNew.BackgroundImage = BitmapRessourceContainer.NewIcon;
                else
                    btnNew.BackgroundImage = BitmapRessourceContainer.NewIconDisabled;
            }
        }
        public bool CopyEnabled
        {
            get { return btnCopy.Enabled; }
            set
            {
                btnCopy.Enabled = value;
                if (value)
                    btnCopy.BackgroundImage = BitmapRessourceContainer.CopyIcon;
                else
                    btnCopy.BackgroundImage = BitmapRessourceContainer.CopyIconDisabled;
            }
        }
        public bool SaveEnabled
        {
            get { return btnSave.Enabled; }
            set
            {
                btnSave.Enabled = value;
                if (value)
                    btnSave.BackgroundImage = BitmapRessourceContainer.SaveIcon;
                else
                    btnSave.BackgroundImage = BitmapRessourceContainer.SaveIconDisabled;
            }
        }
        public bool CancelEnabled
        {
            get { return btnCancel.Enabled; }
            set
            {
                btnCancel.Enabled = value;
                if (value)
                    btnCancel.BackgroundImage = BitmapRessourceContainer.RevertIcon;
                else
                    btnCancel.BackgroundImage = BitmapRessourceContainer.RevertIconDisabled;
            }
        }
        public bool DeleteEnabled
        {
            get { return btnDelete.Enabled; }
            set
            {
                btnDelete.Enabled = value;
                if (value)
                    btnDelete.BackgroundImage = BitmapRessourceContainer.DeleteIcon;
                else 
                    btnDelete.BackgroundImage = BitmapRessourceContainer.DeleteIconDisabled;
            }
        }
        #endregion

        public ContentManagementControl()
        {
            InitializeComponent();
            InitBackgroundImages();
            InitTooltips();
            // Refresh is left out, so a fresh control shows five buttons and the refresh button
            // stays hidden until ViewButtons includes Action.refresh.
            ViewButtons(Action.createNew | Action.copy | Action.save | Action.cancel | Action.delete);
            // Runs last so the shared preferences can override the sizes, icons and visibility set
            // by the steps above.
            ButtonPreferencesSetting.SetButtonPreferences(ButtonDefaultSetting, this);
        }

        public static ButtonPreferencesSetting ButtonDefaultSetting
        {
            get => _buttonDefaultSetting;
            set => _buttonDefaultSetting = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlowLayoutPanel FlowLayoutPanel { get => flowLayoutPanel; set => flowLayoutPanel = value; }

        /// <summary>
        /// Zuweisen der Icons für die einzelnen Buttons
        /// </summary>
        private void InitBackgroundImages()
        {
            btnNew.BackgroundImage = BitmapRessourceContainer.NewIcon;
            btnNew.BackgroundImageLayout = ImageLayout.Stretch;
            btnCopy.BackgroundImage = BitmapRessourceContainer.CopyIcon;
            btnCopy.BackgroundImageLayout = ImageLayout.Stretch;
            btnSave.BackgroundImage = BitmapRessourceContainer.SaveIcon;
            btnSave.BackgroundImageLayout = ImageLayout.Stretch;
            btnCancel.BackgroundImage = BitmapRessourceContainer.RevertIcon;
            btnCancel.BackgroundImageLayout = ImageLayout.Stretch;
            btnDelete.BackgroundImage = BitmapRessourceContainer.DeleteIcon;
            btnDelete.BackgroundImageLayout = ImageLayout.Stretch;
            // Runs after InitializeComponent, so it replaces the Center image layout set there
            // with Stretch.
            btnRefresh.BackgroundImage = BitmapRessourceContainer.RefreshIcon;
            btnRefresh.BackgroundImageLayout = ImageLayout.Stretch;
        }

        /// <summary>
        /// Initialisiert die Tooltips der einzelnen Buttons
        /// </summary>
        private void InitTooltips()
        {
            _toolTip.SetToolTip(btnNew, Resource.CreateNew);
            _toolTip.SetToolTip(btnCopy, Resource.Copy);
            _toolTip.SetToolTip(btnSave, Resource.SaveChanges);
            _toolTip.SetToolTip(btnCancel, Resource.UndoChanges);
            _toolTip.SetToolTip(btnDelete, Resource.Delete);
            _toolTip.SetToolTip(btnRefresh, Resource.Refresh);
        }

        /// <summary>
        /// Setzt die Sichtbarkeit der einzelnen Buttons
        /// </summary>
        /// <param name="action"></param>
        public void ViewButtons(Action action)
        {
            // A button is shown only when its bit is set; bits without a button, such as close,
            // are ignored, and Action.none hides all six.
            btnNew.Visible    = (action & Action.createNew) == Action.createNew;
            btnCopy.Visible   = (action & Action.copy)      == Action.copy;
            btnSave.Visible   = (action & Action.save)      == Action.save;
            btnCancel.Visible = (action & Action.cancel)    == Action.cancel;
            btnDelete.Visible = (action & Action.delete)    == Action.delete;
            btnRefresh.Visible = (action & Action.refresh)  == Action.refresh;

            // The visible set changed, so with AutoSize on the control must shrink or grow to
            // match.
            AdjustSize();
        }

        /// <summary>
        /// Same result as OR-ing all the arguments together: ViewButtons(Action.save,
        /// Action.cancel) shows exactly the save and cancel buttons, and an empty call hides all
        /// six.
        /// </summary>
        public void ViewButtons(params Action[] actions)
        {
            btnNew.Visible    = actions.Any(action => (action & Action.createNew) == Action.createNew);
            btnCopy.Visible   = actions.Any(action => (action & Action.copy)      == Action.copy);
            btnSave.Visible   = actions.Any(action => (action & Action.save)      == Action.save);
            btnCancel.Visible = actions.Any(action => (action & Action.cancel)    == Action.cancel);
            btnDelete.Visible = actions.Any(action => (action & Action.delete)    == Action.delete);
            btnRefresh.Visible = actions.Any(action => (action & Action.refresh)  == Action.refresh);

            AdjustSize();
        }

        /// <summary>
        /// Setzt die Bedienungshilfes-Texte abhängig von der current Culture beim createn des Controls
        /// </summary>
        public void Initialize(string objectName)
        {
            // A null or whitespace-only name is stored as an empty string.
            _objectName = !string.IsNullOrWhiteSpace(objectName) ? objectName : "";

            // RemoveAll clears the refresh tooltip as well, so it is set again right away; it
            // never includes the object name.
            _toolTip.RemoveAll();
            _toolTip.SetToolTip(btnRefresh, Resource.Refresh);
            // Any non-empty name is formatted into the sentence resources; otherwise the plain
            // texts from InitTooltips are used again.
            if (!string.IsNullOrEmpty(objectName))
            {
                // The name is lowercased only when the current UI culture's LCID equals 2057, so
                // the sentence templates for that culture get it in lower case.
                objectName = Thread.CurrentThread.CurrentUICulture.LCID == 2057 ? objectName.ToLower() : objectName;
                _toolTip.SetToolTip(btnNew, string.Format(Resource.sentenseCreateNew, objectName));
                _toolTip.SetToolTip(btnCopy, string.Format(Resource.sentenseCopy, objectName));
                _toolTip.SetToolTip(btnSave, string.Format(Resource.sentenseSaveChanges, objectName));
                _toolTip.SetToolTip(btnCancel, string.Format(Resource.sentenseUndoChanges, objectName));
                _toolTip.SetToolTip(btnDelete, string.Format(Resource.sentenseDelete, objectName));
            }
            else
            {
                _toolTip.SetToolTip(btnNew, Resource.CreateNew);
                _toolTip.SetToolTip(btnCopy, Resource.Copy);
                _toolTip.SetToolTip(btnSave, Resource.SaveChanges);
                _toolTip.SetToolTip(btnCancel, Resource.UndoChanges);
                _toolTip.SetToolTip(btnDelete, Resource.Delete);
            }
        }

        #region definition of events and handlers

        /// <summary>
        /// Declaring an EventHandler
        /// </summary>
        public delegate void MenuButtonClickedEventHandler(object sender, MenuButtonClickedEventArgs e);

        /// <summary>
        /// Event is raised when one of the buttons of this control has been clicked
        /// </summary>
        public event MenuButtonClickedEventHandler MenuButtonClicked;

        /// <summary>
        /// This method raises the MenuButtonClicked-Event, supplying the clicked button as an argument
        /// </summary>
        /// <param name="clickedButton">action of the clicked button</param>
        private void OnMenuButtonClicked(Action clickedButton)
        {
            try
            {
                // Checking for subscribers first avoids a null delegate call when nobody listens.
                if (MenuButtonClicked != null)
                {
                    var parameters = new MenuButtonClickedEventArgs {clickedButton = clickedButton};

                    MenuButtonClicked(this, parameters);
                }
            }
            catch (Exception e)
            {
                // Exceptions from any subscriber end here and do not reach the WinForms message
                // loop.
                HandleException(e);
            }
        }

        /// <summary>
        /// Carries the Action of the button that raised MenuButtonClicked; exactly one bit is set.
        /// </summary>
        public class MenuButtonClickedEventArgs : EventArgs
        {
            private Action _clickedButton;

            public Action clickedButton
            {
                get { return _clickedButton; }
                set { _clickedButton = value; }
            }
        }

        #endregion

        private void btnNew_Click(object sender, EventArgs e)
        {
            OnMenuButtonClicked(Action.createNew);
        }

        /// <summary>
        /// Resolves the handler from the kernel on every call rather than caching it, so the
        /// current IoC binding is used.
        /// </summary>
        private static void HandleException(Exception exception)
        {
            Kernel.Instance.Get<IExceptionHandler>().HandleException(exception);
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            OnMenuButtonClicked(Action.copy);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            OnMenuButtonClicked(Action.save);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnMenuButtonClicked(Action.cancel);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            OnMenuButtonClicked(Action.delete);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            OnMenuButtonClicked(Action.refresh);
        }

        /// <summary>
        /// PreviewKeyDown fires only while this control has focus; HandleKey is public so a host
        /// form can forward its own key events.
        /// </summary>
        private void ContentManagementControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                HandleKey(e);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        public void HandleKey(PreviewKeyDownEventArgs e)
        {
            // Ctrl+S, Ctrl+Z, Ctrl+C and Ctrl+N map to save, cancel, copy and new; Delete without
            // Ctrl maps to delete. Refresh has no shortcut.
            if (e.Control && e.KeyCode == Keys.S)
            {
                // A shortcut fires only for a button that is both visible and enabled, so keys
                // cannot trigger actions the user cannot click; it then calls the same click
                // handler, raising the same event as a mouse click.
                if (btnSave.Visible && btnSave.Enabled)
                    btnSave_Click(this, e);
            }

            else if (e.Control && e.KeyCode == Keys.Z)
            {
                if (btnCancel.Visible && btnCancel.Enabled)
                    btnCancel_Click(this, e);
            }

            else if (e.Control && e.KeyCode == Keys.C)
            {
                if (btnCopy.Visible && btnCopy.Enabled)
                    btnCopy_Click(this, e);
            }

            else if (e.Control && e.KeyCode == Keys.N)
            {
                if (btnNew.Visible && btnNew.Enabled)
                    btnNew_Click(this, e);
            }

            else if (!e.Control && e.KeyCode == Keys.Delete)
            {
                if (btnDelete.Visible && btnDelete.Enabled)
                    btnDelete_Click(this, e);
            }
        }

        #region AutoSize Properties and Methods
        [Category("Layout")]
        [Description("Determines whether the control resizes automatically to fit its contents.")]
        [DefaultValue(false)]
        public override bool AutoSize
        {
            get { return _autoSize; }
            set
            {
                // AdjustSize runs only when the value actually changes; turning it off keeps the
                // current size.
                if (_autoSize != value)
                {
                    _autoSize = value;
                    AdjustSize();
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Resize and layout also pass through here, so with AutoSize on any outside size
            // change is replaced with the computed size.
            if (AutoSize)
            {
                AdjustSize();
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (AutoSize)
            {
                AdjustSize();
            }
        }

        private void AdjustSize()
        {
            // With AutoSize off this does nothing, so the ViewButtons, Load and VisibleChanged
            // paths leave the size alone.
            if (AutoSize)
            {
                var preferredSize = CalculatePreferredSize();
                // Setting Size is still limited by MinimumSize (30x30) and the 99999 maximum
                // width.
                Size = preferredSize;
            }
        }

        /// <summary>
        /// Calculates the preferred size for the ContentManagementControl based on the visible buttons in the FlowLayoutPanel
        /// as well as the padding and margin settings.
        /// </summary>
        /// <returns>
        /// The preferred size for the ContentManagementControl, taking into account visible buttons, padding, and margin settings.
        /// </returns>
        /// <remarks>
        /// This method calculates the preferred size for the ContentManagementControl based on the visible buttons within the FlowLayoutPanel.
        /// It considers the padding and margin settings of both the ContentManagementControl and the FlowLayoutPanel.
        /// The preferred size is determined by iterating over each visible button, summing the width and height of each button along with their respective margins.
        /// The method then applies the padding and margin settings to obtain the final preferred size.
        /// </remarks>
        private Size CalculatePreferredSize()
        {
            // Width adds up and height takes the tallest button, so the result assumes every
            // visible button sits in one row.
            int width = 0;
            int height = 0;

            // Only visible buttons count, so hidden buttons take no space.
            foreach (var control in FlowLayoutPanel.Controls.Cast<Control>().Where(x => x.Visible).ToArray())
            {
                // Example: five visible 25x25 buttons with 3-pixel margins give width 5 x 31 = 155
                // and height 31, before the paddings and panel margins are added below.
                width += control.Width + control.Margin.Horizontal;
                height = Math.Max(height, control.Height + control.Margin.Vertical);
            }

            // Adds this control's padding plus the panel's padding and margin on both axes, so the
            // buttons are not clipped at the edges.
            width += Padding.Horizontal + FlowLayoutPanel.Padding.Horizontal + FlowLayoutPanel.Margin.Horizontal;
            height += Padding.Vertical + FlowLayoutPanel.Padding.Vertical + FlowLayoutPanel.Margin.Vertical;

            return new Size(width, height);
        }
        #endregion

        /// <summary>
        /// The size is recalculated on load because preferences applied in the constructor may have
        /// changed button sizes after the last layout.
        /// </summary>
        private void ContentManagementControl_Load(object sender, EventArgs e)
        {
            try
            {
                AdjustSize();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Visibility changes also trigger a recalculation, keeping the size right when the control
        /// becomes visible again.
        /// </summary>
        private void ContentManagementControl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                AdjustSize();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// The buttons sit inside flowLayoutPanel, which fills the control, so
        /// CalculatePreferredSize reads them through the panel's Controls collection in the order
        /// they were added.
        /// </summary>
        private IContainer components;
        private Button btnNew;
        private Button btnCopy;
        private Button btnSave;
        private Button btnCancel;
        private Button btnDelete;
        private FlowLayoutPanel flowLayoutPanel;
        private Button btnRefresh;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnNew = new System.Windows.Forms.Button();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.flowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnNew
            // 
            this.btnNew.BackColor = System.Drawing.Color.Transparent;
            this.btnNew.BackgroundImage = global::valreza.AF.Presentation.Properties.Resources.Document_Orange_16;
            this.btnNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnNew.Location = new System.Drawing.Point(3, 3);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(25, 25);
            this.btnNew.TabIndex = 0;
            this.btnNew.UseVisualStyleBackColor = false;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.BackColor = System.Drawing.Color.Transparent;
            this.btnCopy.BackgroundImage = global::valreza.AF.Presentation.Properties.Resources._2_Documents_Orange_16;
            this.btnCopy.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnCopy.Location = new System.Drawing.Point(34, 3);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(25, 25);
            this.btnCopy.TabIndex = 1;
            this.btnCopy.UseVisualStyleBackColor = false;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.Transparent;
            this.btnSave.BackgroundImage = global::valreza.AF.Presentation.Properties.Resources.floppy_disk_Orange_16;
            this.btnSave.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnSave.Location = new System.Drawing.Point(65, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(25, 25);
            this.btnSave.TabIndex = 2;
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImage = global::valreza.AF.Presentation.Properties.Resources.Cross_Orange_16;
            this.btnCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnCancel.Location = new System.Drawing.Point(96, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(25, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.Color.Transparent;
            this.btnDelete.BackgroundImage = global::valreza.AF.Presentation.Properties.Resources.Trash_Orange_16;
            this.btnDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnDelete.Location = new System.Drawing.Point(127, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(25, 25);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.btnNew);
            this.flowLayoutPanel.Controls.Add(this.btnCopy);
            this.flowLayoutPanel.Controls.Add(this.btnSave);
            this.flowLayoutPanel.Controls.Add(this.btnCancel);
            this.flowLayoutPanel.Controls.Add(this.btnDelete);
            this.flowLayoutPanel.Controls.Add(this.btnRefresh);
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(269, 30);
            this.flowLayoutPanel.TabIndex = 5;
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRefresh.Location = new System.Drawing.Point(158, 3);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(64, 25);
            this.btnRefresh.TabIndex = 5;
            this.btnRefresh.Text = "Neu laden";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // ContentManagementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MaximumSize = new System.Drawing.Size(99999, 0);
            this.MinimumSize = new System.Drawing.Size(30, 30);
            this.Name = "ContentManagementControl";
            this.Size = new System.Drawing.Size(269, 30);
            this.Load += new System.EventHandler(this.ContentManagementControl_Load);
            this.VisibleChanged += new System.EventHandler(this.ContentManagementControl_VisibleChanged);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ContentManagementControl_PreviewKeyDown);
            this.flowLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
