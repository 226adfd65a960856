/*
 * A Windows Forms base control for configuration editors that stores the edited object and
 * property, the base object and type, and an initialization container passed down to child
 * editors. InitializeSubControl sets up a child editor: it clears the child's property binding,
 * copies the shared state across, subscribes the child to its nested configuration controls, looks
 * up the PropertyInfo by name and then calls Initialize. SetEvents walks the control tree, so a
 * ChangedConfiguration raised by a nested ConfigurationBaseControl is raised again here with the
 * original sender, passing changes upward. It also collects types matching an interface from the
 * listed assemblies and sorts them with TypeNameComparer.
 */
using valreza.CaptureThis.Common.Presentation;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace valreza.Recognition.ConfigurationForms
{
    public class ConfigurationBaseControl : ControlBase, IConfigurationControl
    {
        private string title = "";
        private int index = 0;

        #region Dispose

        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The designer container is disposed only when managed resources are being released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion




        public ConfigurationBaseControl()
                        : base()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Empty hook that InitializeSubControl calls last, after PropertyObject, PropertyInfo,
        /// BaseType and the container are set, so an override can read them.
        /// </summary>
        public virtual void Initialize()
        {

        }

        private InitializationContainer initializationContainer;

        public InitializationContainer InitializationContainer
        {
            get { return this.initializationContainer; }
            set { this.initializationContainer = value; }
        }

        public string Action
        {
            get { return action; }
            set { action = value; }
        }

        public object BaseObject
        {
            get { return baseObject; }
            set { baseObject = value; }
        }

        public System.Type BaseType
        {
            get { return baseType; }
            set { baseType = value; }
        }

        string action;
        private object baseObject;
        private System.Type baseType;
        private object propertyObject;
        private PropertyInfo propertyInfo;

        /// <summary>
        /// initializationContainer must be set before this is called, or reading Assemblies throws
        /// a NullReferenceException. When Assemblies is null, the method returns an empty list.
        /// </summary>
        public List<System.Type> getInterfacesFromFiles(Type interfaceType)
        {
            List<System.Type> types = new List<System.Type>();
            if (this.initializationContainer.Assemblies != null)
            {
                foreach (string location in this.initializationContainer.Assemblies)
                {
                    // Every leading backslash is stripped, so a path "\plugins\x.dll" becomes
                    // "plugins\x.dll" before the query.
                    string completePathAssembly = location.TrimStart('\\');
                    List<System.Type> list = QueryInterfaces.getallTypes(interfaceType, completePathAssembly);

                    types.AddRange(list);
                }
            }

            var personComparer = new TypeNameComparer();
            types.Sort(personComparer);
            return types;
        }

        public void InitializeSubControl(IConfigurationControl control, object propertyObject, string propertyName, Type baseType)
        {
            // Both values are cleared first, so a PropertyInfo from an earlier binding does not
            // remain when propertyObject is null.
            control.PropertyObject = null;
            control.PropertyInfo = null;
            control.BaseType = baseType;
            control.InitializationContainer = this.initializationContainer;
            control.PropertyObject = propertyObject;
            control.BaseObject = this.BaseObject;
            // The child drops the existing handlers on its nested configuration controls and
            // subscribes itself to them. This control is not subscribed to the child here.
            control.SetEvents(true);
            if (propertyObject != null)
            {
                // GetProperty returns null when no public property with that name exists, which
                // leaves the child's PropertyInfo null.
                PropertyInfo propertyInfo = propertyObject.GetType().GetProperty(propertyName);
                control.PropertyInfo = propertyInfo;
            }
            control.Initialize();
        }

        public virtual object PropertyObject
        {
            get { return this.propertyObject; }
            set { this.propertyObject = value; }
        }

        public virtual PropertyInfo PropertyInfo
        {
            get { return this.propertyInfo; }
            set { this.propertyInfo = value; }
        }

        public event ChangedConfigurationEventHandler ChangedConfiguration;

        /// <summary>
        /// Raises the event with this control as sender and does nothing when there are no
        /// subscribers.
        /// </summary>
        public void OnChangedConfiguration(string property, object newValue)
        {
            if (ChangedConfiguration != null)
            {
                ChangedConfiguration(this, new ChangedConfigurationEventArgs(property, newValue));
            }
        }

        /// <summary>
        /// Passes on an event from a nested control and keeps its original sender and arguments.
        /// </summary>
        public void OnChangedConfiguration(object sender, ChangedConfigurationEventArgs e)
        {
            if (ChangedConfiguration != null)
            {
                ChangedConfiguration(sender, e);
            }
        }


        private string groupName;

        public virtual int Index
        {
            get { return index; }
            set { index = value; }
        }

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public virtual string GroupName
        {
            get { return this.groupName; }
            set { this.groupName = value; }
        }

        /// <summary>
        /// When setToNull is true, each nested configuration control loses its existing subscribers
        /// before this control's handler is added, so repeated calls do not stack handlers. When it
        /// is false, every call adds one more subscription. The walk recurses into all children,
        /// including those of nested configuration controls.
        /// </summary>
        public void SetEvents(System.Windows.Forms.Control control, bool setToNull)
        {
            if (control is ConfigurationBaseControl)
            {
                if (setToNull)
                {
                    (control as ConfigurationBaseControl).ChangedConfiguration = null;
                }
                (control as ConfigurationBaseControl).ChangedConfiguration += new ChangedConfigurationEventHandler(ConfigurationPanel_ChangedConfiguration);
            }

            if (control != null)
            {
                foreach (System.Windows.Forms.Control childControl in control.Controls)
                {
                    SetEvents(childControl, setToNull);
                }
            }

        }

        /// <summary>
        /// Starts at the direct children rather than this control, so the control never subscribes
        /// to its own event.
        /// </summary>
        public void SetEvents(bool setToNull)
        {
            if (this.Controls != null)
            {
                foreach (System.Windows.Forms.Control childControl in this.Controls)
                {
                    SetEvents(childControl, setToNull);
                }
            }
        }

        private void ConfigurationPanel_ChangedConfiguration(object sender, ChangedConfigurationEventArgs e)
        {
            this.OnChangedConfiguration(sender, e);
        }


        /// <summary>
        /// Returns a group box docked to the top that grows to fit its contents, with title and
        /// name taken from Name. The caller must add it to a Controls collection.
        /// </summary>
        public System.Windows.Forms.GroupBox CreateGroup(string Name)
        {
            System.Windows.Forms.GroupBox groupBox = new System.Windows.Forms.GroupBox();
            groupBox.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox.Location = new System.Drawing.Point(0, 0);
            groupBox.Name = "groupBox" + Name;
            groupBox.Size = new System.Drawing.Size(364, 100);
            groupBox.AutoSize = true;
            groupBox.TabIndex = 0;
            groupBox.TabStop = false;
            groupBox.Text = Name;
            return groupBox;
        }

        /// <summary>
        /// An overload that takes a type name and leaves the lookup to ConfigurationTypeCreator.
        /// </summary>
        public System.Type GetType(string name)
        {
            return valreza.Recognition.ConfigurationForms.ConfigurationTypeCreator.GetType(name);
        }
    }
}
