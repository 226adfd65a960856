/*
 * Base control that adds a WorkingObject property to ControlBaseWithServices; the property always
 * returns the shared WorkingObject.Instance, so every derived control sees one object. Its
 * components container is created in the constructor and disposed with the control.
 */
using valreza.CaptureThis.Common.Presentation;
using System.ComponentModel;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.BaseClasses
{
    public class ControlBaseWithWorkingObject : ControlBaseWithServices, IWorkingObjectBase
    {
        #region Constructors & Finalizer

        public ControlBaseWithWorkingObject()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Hidden from designer serialization so the form designer never writes the shared instance
        /// into generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkingObject WorkingObject
        {
            get
            {
                return WorkingObject.Instance;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
