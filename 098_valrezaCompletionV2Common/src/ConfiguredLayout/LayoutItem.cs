/*
 * Describes one node of a configurable control tree: which control to create (type name, name,
 * text), its layout properties, its data binding, its entry behaviour and its child nodes. A new
 * item takes its colours from the current LayoutContainer and starts with no docking, an absolute
 * 50 by 50 size and a jump index of 999. The Set methods return the item itself so calls can be
 * chained when trees are built in code. GetChildByName searches the subtree depth-first, and
 * LayoutItemTreePrinter renders a tree as indented text.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using valreza.CaptureThis.Common.Presentation;
using System.Diagnostics.CodeAnalysis;
using valreza.CompletionV2.Common.HighLighting;

namespace valreza.CompletionV2.Common.ConfiguredLayout
{
    public class LayoutItem
    {
        /// <summary>
        /// Stays null until Childs is first read.
        /// </summary>
        private List<LayoutItem> _childs = null;
        private Dictionary<string, object> _configuration;
        /// <summary>
        /// Both percent flags are off, so the default 50 by 50 is absolute.
        /// </summary>
        private ControlSize _controlSize = new ControlSize(50, 50);


        [Category("Steuerelement")]
        [Description("Typ des Steuerlements welches erstellt werden soll")]
        public string TypeName { get; set; }

        [Category("Daten")]
        public string Text { get; set; }

        [Category("Steuerelement")]
        [Description("Name des Steuerlements welches erstellt werden soll")]
        public string Name { get; set; }


        [Category("Erfassungsverhalten")]
        public int JumpIndex { get; set; }
        
        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it gives type and name "Control" and
        /// an empty text.
        /// </summary>
        public LayoutItem() : this("Control") { }

        /// <summary>
        /// The name defaults to the type name, e.g. ("Panel") gives Name "Panel".
        /// </summary>
        public LayoutItem(string typeName) : this(typeName, typeName) { }

        public LayoutItem(string typeName, string name) : this(typeName, name, "")
        {
        }

        [SuppressMessage("ReSharper", "VirtualMemberCallInContructor")]
        public LayoutItem(string typeName, string name, string text)
        {
            Name = name;
            TypeName = typeName;
            Text = text;
            // Read on every construction, including deserialization, so the colours come from
            // whichever container is current at that moment; serialized values then overwrite
            // them.
            var c = LayoutContainer.CurrentLayoutContainer;
            this.BackColor = c.DefaultControlBackground;
            this.ForeColor = c.DefaultControlText;
            Dock = DockStyle.None;
            // Items never passed through SetupJumpIndex keep 999.
            JumpIndex = 999;
        }


        [Browsable(false)]
        public List<LayoutItem> Childs
        {
            // Never returns null; with no setter, XmlSerializer adds deserialized children to the
            // list this getter returns.
            get { return _childs = _childs ?? new List<LayoutItem>(); }
        }

        [Category("Layout")]
        public Point Location { get; set; }

        /// <summary>
        /// The colour goes through XmlColor, which writes it as an HTML colour string plus an alpha
        /// value.
        /// </summary>
        [XmlElement(Type = typeof(XmlColor))]
        [Category("Layout")]
        public Color BackColor { get; set; }


        [XmlElement(Type = typeof(XmlColor))]
        [Category("Layout")]
        public Color ForeColor { get; set; }


        [Category("Layout")]
        public bool Bold { get; set; }


        /// <summary>
        /// Nullable, so null (not set) can be told apart from zero padding.
        /// </summary>
        [Category("Layout")]
        public Padding? Padding { get; set; }

        


        [Category("Layout")]
        public DockStyle Dock { get; set; }

        [Category("Layout")]
        public ControlSize ControlSize
        {
            get { return _controlSize; }
            set { _controlSize = value; }
        }

        [Category("Layout")]
        public bool? AutoSize { get; set; }

        [Category("Layout")]
        public AnchorStyles Anchor { get; set; }

        [Category("Erfassungsverhalten")]
        public Dictionary<string, object> Configuration
        {
            // Created on first read, so this getter never returns null.
            get { return _configuration = _configuration ?? new Dictionary<string, object>(); }
        }

        [Category("Daten")]
        public int DataSourceId { get; set; }

        [Category("Daten")]
        public string DataSourceName { get; set; }

        [Category("Erfassungsverhalten")]
        public int TabIndex { get; set; }


        [Category("Erfassungsverhalten")]
        public HighlightConfigContainer HighlightConfigContainer { get; set; }


        [Category("Layout")]
        public Size MinimumSize { get; set; }


        [Category("Layout")]
        public Size MaximumSize { get; set; }


        [Category("Layout")]
        public bool? AutoScroll { get; set; }

        [Category("Layout")]
        public AutoSizeMode? AutoSizeMode { get; set; }


        /// <summary>
        /// Only descendants are searched, never this item itself. The first match in depth-first
        /// order wins: with children A (which contains X) and B named X, the X under A is returned.
        /// Names are compared case-sensitively, and the result is null when nothing matches.
        /// </summary>
        public LayoutItem GetChildByName(string name)
        {
            return GetChildByName(this, name);
        }

        private LayoutItem GetChildByName(LayoutItem parent, string name)
        {
            foreach (var item in parent.Childs)
            {
                if (item.Name == name)
                {
                    return item;
                }

                var foundItem = GetChildByName(item, name);
                if (foundItem != null) return foundItem;
            }
            return null;
        }
      

        /// <summary>
        /// Sets JumpIndex and TabIndex to the same value and returns this item for chaining, e.g.
        /// item.SetupJumpIndex(3).SetLocation(10, 20).
        /// </summary>
        public LayoutItem SetupJumpIndex(int jumpIndex)
        {
            JumpIndex = jumpIndex;
            TabIndex = jumpIndex;
            return this;
        }

        public LayoutItem SetMinimumSize(int width,int height)
        {
            MinimumSize = new Size(width,height);
            return this;
        }
        public LayoutItem SetMaximumSize(int width, int height)
        {
            MaximumSize = new Size(width, height);
            return this;
        }

        public override string ToString()
        {
            return string.Format("TypeName: {0}, Name: {1}, DataSourceName: {2}, TabIndex: {3}", TypeName, Name, DataSourceName, TabIndex);
        }

        public LayoutItem SetLocation(int x, int y)
        {
            Location = new Point(x, y);
            return this;
        }

        /// <summary>
        /// Passes on the raw numbers only; the percent flags of controlSize are ignored.
        /// </summary>
        public LayoutItem SetMinimumSize(ControlSize controlSize)
        {
            return SetMinimumSize(controlSize.Width, controlSize.Height);
        }

        public LayoutItem SetMaximumSize(ControlSize controlSize)
        {
            return SetMaximumSize(controlSize.Width, controlSize.Height);
        }
     
    }

    /// <summary>
    /// Writes one line per item: dash indentation, the name, the data source in parentheses when it
    /// is not blank, and " TAB:n" when TabIndex is above zero.
    /// </summary>
    public static class LayoutItemTreePrinter
    {
        public static string TreeToString(LayoutItem layoutItem)
        {
            var sb = new StringBuilder();

            Append(layoutItem, sb);

            var s = sb.ToString();
            return s;
        }

        /// <summary>
        /// lvl is the number of dashes, not the depth. The root gets none, its children "--" and
        /// grandchildren "----", e.g. "--Name (Source) TAB:3".
        /// </summary>
        private static void Append(LayoutItem layoutItem, StringBuilder sb, int lvl = 0)
        {
            var padString = string.Empty;
            if (lvl > 0)
            {
                padString = padString.PadLeft(lvl, '-');
            }
            sb.Append(padString + layoutItem.Name);
            var datasourceName = layoutItem.DataSourceName;
            if (!string.IsNullOrWhiteSpace(datasourceName))
            {
                sb.Append(" (" + datasourceName + ")");
            }
            if (layoutItem.TabIndex > 0)
            {
                sb.Append(string.Format(" TAB:{0}", layoutItem.TabIndex));
            }
            sb.AppendLine();
            foreach (var childItem in layoutItem.Childs)
            {
                // Each level adds two dashes.
                Append(childItem, sb, lvl + 1*2);
            }
        }
    }
}
