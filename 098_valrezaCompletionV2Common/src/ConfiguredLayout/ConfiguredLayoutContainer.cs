/*
 * Holds one configured screen layout: a root LayoutItem tree, history data (last change time,
 * user, revision, version), and text settings that name layout elements with special roles. Both
 * constructors run the same setup, which stamps the current time and user and creates a default
 * root panel. The factory reference is kept apart from the layout data. It can be passed to the
 * constructor or set later through LayoutFactory.
 */
using System;
using valreza.AF.Common.Tools;
using System.ComponentModel;

namespace valreza.CompletionV2.Common.ConfiguredLayout
{
    public class ConfiguredLayoutContainer
    {
        /// <summary>
        /// NonSerialized keeps runtime serialization from writing the factory, so it has to be
        /// supplied again after a container is restored.
        /// </summary>
        [NonSerialized]
        private ILayoutFactory _layoutFactory = null;

        /// <summary>
        /// For the XML layout files: XmlSerializer creates the container through this constructor.
        /// </summary>
        public ConfiguredLayoutContainer() : this(null) {
        }

        public ConfiguredLayoutContainer(ILayoutFactory layoutFactory = null) {
            this._layoutFactory = layoutFactory;
            // When XmlSerializer loads a file, this time, the user and the default root are set
            // first and then replaced by any values the XML contains.
            this.LastChangedOn = DateTime.Now;
            this.CreatedBy = EnvironmentTools.FullUserName;
            // LayoutItem's constructor reads default colours from
            // LayoutContainer.CurrentLayoutContainer, so a current layout container must be
            // available whenever a ConfiguredLayoutContainer is built.
            this.Root = new LayoutItem("Panel", "DefaultRoot");
        }

        [Category("Layout")]
        [Description("Hauptknoten")]
        public LayoutItem Root { get; set; }

        [Category("History")]
        [Description("Letzte Änderung am")]
        public DateTime LastChangedOn { get; set; }

        [Category("History")]
        [Description("Letzte Änderung durch")]
        public string CreatedBy { get; set; }

        [Description("Revision")]
        [Category("History")]
        public int Revision { get; set; }

        [Description("Version")]
        [Category("History")]
        public string Version { get; set; }

        [Category("Layout")]
        [Description("Primäres Steuelement über dem Dialoge zentriert werden sollen")]
        public string LayoutItemToCenterDialogs { get; set; }

        [Category("Layout")]
        [Description("Steuerelementcontainer auf dem nicht zugeordnete Felder hinzugefügt werden sollen")]
        public string MiscellanenousContainer { get; set; }

        [Category("Layout")]
        [Description("Steuerelementcontainer welcher ausgeblendet werden soll wenn kein Dokumenttyp ausgewählt wurde")]
        public string ContentControl { get; set; }

        public ILayoutFactory LayoutFactory {
            get { return _layoutFactory; }
            set { _layoutFactory = value; }
        }

        public string DoctypeInternalName { get; set; }
    }
}
