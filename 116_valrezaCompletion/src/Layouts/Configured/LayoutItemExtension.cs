using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting;
using valreza.CompletionV2.Common.HighLighting.Jumps;

namespace valreza.Completion.Layouts.Configured
{
    /// <summary>
    /// Defines a String-based DSL for easy Layout drawing
    /// </summary>
    public static class LayoutItemExtension
    {
        /// <summary>
        /// Adds a TabPage and returns the resulting element
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="displayText"></param>
        /// <param name="tabIndex">The Index of the TabPage when it is created among other TabIndices</param>
        /// <returns></returns>
        public static LayoutItem CreateTabPage(this LayoutItem layoutItem, string displayText, int tabIndex = -1)
        {
            // The suffix is appended only when the name does not already end with it, so
            // "LieferTabPage" stays as is while "Liefer" becomes "LieferTabPage".
            var controlName = CreateControlName(displayText, "TabPage");
            var tabPage = new LayoutItem(CompletionControlTypeNames.TabPage, controlName, displayText);

            // A negative index leaves the default TabIndex untouched, so -1 means "let the tree
            // decide" and any value from 0 upward is kept.
            if (tabIndex >= 0)
                tabPage.TabIndex = tabIndex;

            // Every Create method adds its new item to the caller's children before returning it,
            // so the returned item is the one to chain further calls on, not the parent.
            layoutItem.Childs.Add(tabPage);

            return tabPage;
        }

        /// <summary>
        /// Adds a Panel and returns the resulting element
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="name"></param>
        /// <param name="fill"></param>
        /// <returns></returns>
        public static LayoutItem CreatePanel(this LayoutItem layoutItem, string name, bool fill = true)
        {
            // The panel's name gets the "Panel" suffix while its display text keeps the raw name.
            LayoutItem panel = new LayoutItem(CompletionControlTypeNames.Panel, CreateControlName(name, "Panel"), name)
            {
                ControlSize = new ControlSize(100, 100, true)
            };

            layoutItem.Childs.Add(panel);

            // Docking is applied only when fill is true; otherwise the item keeps the LayoutItem
            // default dock.
            if (fill)
                panel.Dock = DockStyle.Fill;

            return panel;
        }

        /// <summary>
        /// Adds a FlowLayoutPanel and returns the resulting element
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="fill"></param>
        /// <returns></returns>
        public static LayoutItem CreateFlowLayoutPanel(this LayoutItem layoutItem, string name, bool fill = true)
        {
            // The "Panel" suffix is used here as well, so a FlowLayoutPanel and a Panel made from
            // the same name end up with the same control name.
            LayoutItem panel = new LayoutItem(CompletionControlTypeNames.FlowLayoutPanel, CreateControlName(name, "Panel"), name)
            {
                ControlSize = new ControlSize(100, 100, true)
            };
            layoutItem.Childs.Add(panel);

            if (fill)
                panel.Dock = DockStyle.Fill;

            return panel;
        }

        /// <summary>
        /// Adds a Button which loads the next <see cref="TabControl"/>TabPage
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <returns></returns>
        public static LayoutItem CreateNextTabButton(this LayoutItem layoutItem)
        {
            // The name is derived from the parent's name with both "NextTabButton" and "Button"
            // checks, so a parent named "Page" yields "PageNextTabButton".
            LayoutItem button = new LayoutItem(CompletionControlTypeNames.NextTabButton, CreateControlName(layoutItem.Name, "NextTabButton", "Button"))
            {
                ControlSize = new ControlSize(40, 25, false),
                Dock = DockStyle.Bottom,
                TabIndex = 999
            };
            layoutItem.Childs.Add(button);

            return button;
        }

        /// <summary>
        /// Adds a GroupBox and returns the resulting element
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static LayoutItem CreateGroupBox(this LayoutItem layoutItem, string text)
        {
            // The text serves both as the base of the control name and as the caption.
            var checkText = text;
            var groupBox = new LayoutItem(CompletionControlTypeNames.GroupBox, CreateControlName(checkText, "GroupBox"), checkText)
            {
                ControlSize = new ControlSize(100, 100),
                Dock = DockStyle.Top,
                AutoScroll = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowOnly
            };
            layoutItem.Childs.Add(groupBox);

            return groupBox;
        }
        /// <summary>
        /// Adds an Input Field with an integrated Address Extension
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="dataSource"></param>
        /// <param name="addDefaultHighlight"></param>
        /// <param name="tabIndex"></param>
        /// <returns></returns>
        public static LayoutItem CreateInputFieldWithAddressExtension(this LayoutItem layoutItem, string dataSource, bool addDefaultHighlight = false, int tabIndex = -1)
        {
            // Both input factories derive the control name from the data source, so two fields
            // bound to the same source get the same control name.
            var input = new LayoutItem(CompletionControlTypeNames.InputFieldControlWithAddressExtension, CreateControlName(dataSource, "Control"))
            {
                DataSourceName = dataSource,
                ControlSize = new ControlSize(384, false, 36),
                AutoScroll = false
            };

            if (tabIndex >= 0)
                input.TabIndex = tabIndex;

            layoutItem.Childs.Add(input);

            // The highlight is added after DataSourceName is set, because AddDefaultHighlight
            // reads that property.
            if (addDefaultHighlight)
            {
                input.AddDefaultHighlight();
            }

            return input;
        }

        /// <summary>
        /// Adds a Field and returns the resulting element
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="dataSource"></param>
        /// <param name="addDefaultHighlight"></param>
        /// <param name="jumpIndex"></param>
        /// <returns></returns>
        public static LayoutItem CreateInputField(this LayoutItem layoutItem, string dataSource, bool addDefaultHighlight = false, int jumpIndex = -1)
        {
            var input = new LayoutItem(CompletionControlTypeNames.InputControl, CreateControlName(dataSource, "Control"))
            {
                DataSourceName = dataSource,
                ControlSize = new ControlSize(384, false, 36)
            };

            if (jumpIndex >= 0)
                input.TabIndex = jumpIndex;

            layoutItem.Childs.Add(input);

            if (addDefaultHighlight)
            {
                input.AddDefaultHighlight();
            }

            return input;
        }

        public static LayoutItem CreatePersonalAccountContactDataDisplayControl(this LayoutItem layoutItem)
        {
            // This control uses a fixed name and a fixed data source, so only one such control per
            // layout gives distinct names.
            var input = new LayoutItem(CompletionControlTypeNames.PersonalAccountContactDataDisplay, "personalAccountContactDataDisplay")
            {
                ControlSize = new ControlSize(384, false, 36),
                TabIndex = -1,
                DataSourceName = "PersonalAccount"
            };

            layoutItem.Childs.Add(input);

            return input;
        }

        /// <summary>
        /// Adds a Shortcut button with the given name and creates a clickAction from the name
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="clickActionAndControlname"></param>
        /// <param name="text"></param>
        /// <returns></returns>
		public static LayoutItem CreateShortCutButton(this LayoutItem layoutItem, string clickActionAndControlname, string text = "")
		{
            // The single string serves as both the control base name and the click action, e.g.
            // "Save" gives control "SaveButton" with Click "Save".
            return CreateShortCutButton(layoutItem, clickActionAndControlname, text, clickActionAndControlname);
        }

        public static LayoutItem CreateShortCutButton(this LayoutItem layoutItem, string controlname, string text, string clickAction)
        {
			var item = new LayoutItem(CompletionControlTypeNames.Button, CreateControlName(controlname, "Button"), text)
			{
                ControlSize = new ControlSize(100, true, 23, false),
                Dock = DockStyle.None,
                Anchor = AnchorStyles.Top | AnchorStyles.Left
            };
            // The click action is stored in Configuration under the key "Click" and replaces any
            // earlier value there.
            AddConfiguration(item, "Click", clickAction);
			layoutItem.Childs.Add(item);

			return item;
		}

        /// <summary>
        /// Sets the Control Size to the given value and returns the LayoutItem
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="controlSize"></param>
        /// <returns></returns>
        public static LayoutItem SetControlSize(this LayoutItem layoutItem, ControlSize controlSize)
        {
            layoutItem.ControlSize = controlSize;
            return layoutItem;
        }

        /// <summary>
        /// Sets the Control Size to the given value and returns the LayoutItem
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static LayoutItem SetControlSize(this LayoutItem layoutItem, int width, int height)
        {
            layoutItem.ControlSize = new ControlSize(width, false, height, false);
            return layoutItem;
        }

        /// <summary>
        /// Adds a default Highlight to the LayoutItem and returns the LayoutItem
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <returns></returns>
        public static LayoutItem AddDefaultHighlight(this LayoutItem layoutItem)
        {
            // This replaces any existing highlight container, so jump actions added before this
            // call are dropped; AddHighlighting keeps an existing one instead.
            layoutItem.HighlightConfigContainer = new HighlightConfigContainer();
            layoutItem.HighlightConfigContainer.DataSources.Add(layoutItem.DataSourceName);
            return layoutItem;
        }

        /// <summary>
        /// Adds a configuration entry to the <paramref name="layoutItem"/>
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static LayoutItem AddConfiguration(this LayoutItem layoutItem, string key, object value)
        {
            // Adding an existing key overwrites it instead of throwing, so repeated calls keep
            // only the last value.
            if (!layoutItem.Configuration.ContainsKey(key))
            {
                layoutItem.Configuration.Add(key, value);
            }
            else
            {
                layoutItem.Configuration[key] = value;
            }

            return layoutItem;
        }

        /// <summary>
        /// Checks if the configruation entry is contained in the <paramref name="layoutItem"/> and returns the result
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool HasConfiguration(this LayoutItem layoutItem, string key)
        {
            // Only key presence is checked; a key stored with a null value still counts as
            // present.
            return (layoutItem.Configuration.ContainsKey(key)) ? true : false;
        }

        /// <summary>
        /// Gets the given value by the <paramref name="key"/> in <paramref name="layoutItem"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="layoutItem"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T GetConfiguration<T>(this LayoutItem layoutItem, string key)
        {
            // A missing key returns default(T); a present value of another type makes the cast
            // throw InvalidCastException.
            return (layoutItem.HasConfiguration(key)) ? (T)layoutItem.Configuration[key] : default(T);
        }

        public static LayoutItem CreateTextBlockField(this LayoutItem layoutItem, string dataSource, bool addDefaultHighlight = false)
        {
            var textblock = new LayoutItem(CompletionControlTypeNames.TextblockControl, CreateControlName(dataSource, "Control"))
            {
                DataSourceName = dataSource,
                ControlSize = new ControlSize(768, false, 150)
            };
            layoutItem.Childs.Add(textblock);

            if (addDefaultHighlight)
            {
                // Unlike AddDefaultHighlight, text blocks also get an AlwaysJump action by
                // default.
                textblock.HighlightConfigContainer = new HighlightConfigContainer();
                textblock.HighlightConfigContainer.DataSources.Add(dataSource);
                textblock.HighlightConfigContainer.HighlightJumpActionList.Add(new valreza.CompletionV2.Common.HighLighting.Jumps.AlwaysJump());
            }

            return textblock;
        }

        public static LayoutItem CreateMultiTextblockControl(this LayoutItem layoutItem, string dataSource, bool addDefaultHighlight = false)
        {
            var textblock = new LayoutItem(CompletionControlTypeNames.MultiSearchRegionControl, CreateControlName(dataSource, "Control"))
            {
                DataSourceName = dataSource,
                ControlSize = new ControlSize(380, false, 120, false),
                Dock = DockStyle.Top,
                AutoSize = true
            };
            // The auto-size mode is passed as the string "AutoSizeMode.GrowAndShrink" in
            // Configuration, not via the AutoSizeMode property as in CreateGroupBox.
            textblock.AddConfiguration("AutoSizeMode", "AutoSizeMode.GrowAndShrink");
            layoutItem.Childs.Add(textblock);

            if (addDefaultHighlight)
            {
                textblock.HighlightConfigContainer = new HighlightConfigContainer();
                textblock.HighlightConfigContainer.DataSources.Add(dataSource);
                textblock.HighlightConfigContainer.HighlightJumpActionList.Add(new valreza.CompletionV2.Common.HighLighting.Jumps.AlwaysJump());
            }

            return textblock;
        }

        public static LayoutItem CreateTextBlockFieldWinforms(this LayoutItem layoutItem, string dataSource, bool addDefaultHighlight = false)
        {
            var textblock = new LayoutItem(CompletionControlTypeNames.TextblockControlWinforms, CreateControlName(dataSource, "Control"))
            {
                DataSourceName = dataSource,
                ControlSize = new ControlSize(768, false, 150)
            };
            layoutItem.Childs.Add(textblock);

            if (addDefaultHighlight)
            {
                textblock.HighlightConfigContainer = new HighlightConfigContainer();
                textblock.HighlightConfigContainer.DataSources.Add(dataSource);
                textblock.HighlightConfigContainer.HighlightJumpActionList.Add(new valreza.CompletionV2.Common.HighLighting.Jumps.AlwaysJump());
            }

            return textblock;
        }

        /// <summary>
        /// Adds the Doctype Selection Controls and returns the resulting Control
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="addDefaultHighlight"></param>
        /// <returns></returns>
        public static LayoutItem CreateDoctypeField(this LayoutItem layoutItem, bool addDefaultHighlight = true)
        {
            // The control name comes from the data source "Dokumenttyp", giving
            // "DokumenttypControl".
            var dataSourceName = CreateControlName("Dokumenttyp", "Control");
            var doctypeItem = new LayoutItem(CompletionControlTypeNames.DoctypeControl, dataSourceName)
            {
                DataSourceName = "Dokumenttyp",
                ControlSize = new ControlSize(384, false, 36)
            };

            // Unlike the other fields, highlighting here defaults to on.
            if (addDefaultHighlight)
                doctypeItem.AddDefaultHighlight();

            layoutItem.Childs.Add(doctypeItem);

            return doctypeItem;
        }

        /// <summary>
        /// Adds the Document Input Type Control and returns the resulting Control
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <returns></returns>
        public static LayoutItem CreateDocumentInputTypeControl(this LayoutItem layoutItem, string dataSource = "DocumentInputType")
        {
            var inputItem = new LayoutItem(CompletionControlTypeNames.DocumentInputTypeControl, CreateControlName(dataSource, "Control"))
            {
                DataSourceName = dataSource,
                ControlSize = new ControlSize(384, false, 36),
                Dock = DockStyle.Top
            };

            layoutItem.Childs.Add(inputItem);

            return inputItem;
        }

        /// <summary>
        /// Adds the Sender Selection Control and returns the resulting Control
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="fill"></param>
        /// <returns></returns>
        public static LayoutItem CreateSenderField(this LayoutItem layoutItem, bool fill = false, string dataSource = "SupplierRefId", bool useExtendedSenderBankData = false)
        {
            var dataSourceName = CreateControlName(dataSource, "Control");
            var senderItem = new LayoutItem(CompletionControlTypeNames.ContactControl, dataSourceName)
            {
                DataSourceName = dataSource
            };

            if (fill)
            {
                senderItem.Dock = DockStyle.Fill;
                senderItem.ControlSize = new ControlSize(100, 100, true);
            }
            else
            {
                // The extended sender bank data needs more room: the minimum height goes from 215
                // to 365 at a width of 650.
                var minHeight = useExtendedSenderBankData ? 365 : 215;
                // The jump index is set only in the non-fill layout; a filled sender field gets
                // none.
                senderItem.SetMinimumSize(650, minHeight).SetupJumpIndex(105);
                senderItem.ControlSize = new ControlSize(650, minHeight, false);
                senderItem.Dock = DockStyle.Top;
            }
            layoutItem.Childs.Add(senderItem);

            return senderItem;
        }

        /// <summary>
        /// Creates the ClientControl and returns the resulting control
        /// </summary>
        public static LayoutItem CreateClientControl(this LayoutItem layoutItem)
        {
            // The client picker is bound to the data source "MandantNo" and named
            // "MandantNoControl".
            LayoutItem clientControlItem = new LayoutItem(CompletionControlTypeNames.ClientControl, CreateControlName("MandantNo", "Control"))
            {
                DataSourceName = "MandantNo",
                Dock = DockStyle.Fill,
                ControlSize = new ControlSize(384, false, 36)
            };
            layoutItem.Childs.Add(clientControlItem);


            return clientControlItem;
        }

        /// <summary>
        /// Adds the Debitor Selection Control and returns the resulting Control
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <returns></returns>
        public static LayoutItem CreateReceiverField(this LayoutItem layoutItem, string dataSource = "DebitorNumber")
        {
            var dataSourceName = CreateControlName(dataSource, "Control");
            // The receiver uses the same contact control type as the sender and differs only by
            // data source and docking.
            var receiverItem = new LayoutItem(CompletionControlTypeNames.ContactControl, dataSourceName)
            {
                DataSourceName = dataSource,
                Dock = DockStyle.Fill,
                ControlSize = new ControlSize(100, 100, true)
            };

            layoutItem.Childs.Add(receiverItem);

            return receiverItem;
        }

        /// <summary>
        /// Adds the Pdfviewer and returns the resulting Control
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="dockStyle"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static LayoutItem AddViewer(this LayoutItem layoutItem, DockStyle dockStyle, int height)
        {
            // The viewer always gets the same control name, so placing two viewers in one layout
            // gives duplicate names.
            LayoutItem viewerLayoutItem = new LayoutItem(CompletionControlTypeNames.ValrezaViewer, "ValrezaZoomViewer");
            viewerLayoutItem.ControlSize = new ControlSize(100, height, false);
            viewerLayoutItem.Dock = dockStyle;
            layoutItem.Childs.Add(viewerLayoutItem);

            return viewerLayoutItem;
        }

        public static LayoutItem AddTabControl(this LayoutItem layoutItem, string name)
        {
            LayoutItem tabControlLayoutItem = new LayoutItem(CompletionControlTypeNames.TabControl, name);
            tabControlLayoutItem.ControlSize = new ControlSize(100, 250, false);
            layoutItem.Childs.Add(tabControlLayoutItem);
            return tabControlLayoutItem;
        }

        public static LayoutItem CreateLabel(this LayoutItem layoutItem, string name, string text)
        {
            LayoutItem labelLayoutItem = new LayoutItem(CompletionControlTypeNames.Label, name, text);
            labelLayoutItem.ControlSize = new ControlSize(400, 30, false);
            labelLayoutItem.Dock = DockStyle.Top;
            labelLayoutItem.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            layoutItem.Childs.Add(labelLayoutItem);

            return labelLayoutItem;
        }

        public static LayoutItem CreateHeaderLabel(this LayoutItem layoutItem, string name, string text)
        {
            LayoutItem labelLayoutItem = new LayoutItem(CompletionControlTypeNames.Label, name, text);
            labelLayoutItem.ControlSize = new ControlSize(400, 30, false);
            labelLayoutItem.Dock = DockStyle.Top;
            labelLayoutItem.Bold = true;
            labelLayoutItem.Padding = new Padding(3, 10, 0, 5);
            layoutItem.Childs.Add(labelLayoutItem);

            return labelLayoutItem;
        }

        public static LayoutItem CreateHeaderPanel(this LayoutItem layoutItem, string category, string text, valreza.Translation.Service.ITranslationService translationService, System.Drawing.Color color = default, bool fill = false)
        {
            // The prefix "lbl" plus "Panel" suffix makes a category "Kopf" into the control
            // "lblKopfPanel".
            LayoutItem panel = layoutItem.CreateFlowLayoutPanel("lbl" + category, fill);
            panel.BackColor = color;
            // Dock is set again here because CreateFlowLayoutPanel only sets Fill and leaves Top
            // to the caller.
            panel.Dock = (fill) ? DockStyle.Fill : DockStyle.Top;
            panel.AddConfiguration("Padding", "6, 12, 120, 12");
            panel.SetupJumpIndex(0);
            panel.AddConfiguration("CompletionDataCategory", true);


            // The header text is translated before display; the category only forms the control
            // names.
            var realCategory = translationService.Translate(text);
            // The trailing space is appended to the translated caption text.
            LayoutItem label = panel.CreateLabel("lblCategory" + category, realCategory + " ");
            label.SetupJumpIndex(0);
            label.AddConfiguration("CompletionDataCategory", true);

            return panel;
        }


        /// <summary>
        /// Creates a Panel and adds an Highlighting configuration
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="name"></param>
        /// <param name="fill"></param>
        /// <returns></returns>
        public static LayoutItem CreateDataPanel(this LayoutItem layoutItem, string name, bool fill = false)
        {
            // Fill is passed as false here and applied below, so the panel docks to Top unless
            // fill is requested.
            var panel = layoutItem.CreateFlowLayoutPanel(name + "Panel", false);
            panel.ControlSize = new ControlSize(400, 100);
            panel.Dock = (fill) ? DockStyle.Fill : DockStyle.Top;
            panel.AutoScroll = false;

            panel.AddConfiguration("CompletionDataPanel", true);
            return panel;
        }

        /// <summary>
        /// Creates a Panel and adds an Highlighting configuration
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="name"></param>
        /// <param name="color"></param>
        /// <param name="fill"></param>
        /// <returns></returns>
        public static LayoutItem CreateDataPanel(this LayoutItem layoutItem, string name, System.Drawing.Color color = default, bool fill = false, int jumpIndex = 0)
        {
            // This overload adds jump index and back color on top of the plain data panel; the
            // default color leaves BackColor at default(Color).
            var panel = layoutItem.CreateDataPanel(name, fill);
            panel.SetupJumpIndex(jumpIndex);
            panel.BackColor = color;
            return panel;
        }

        private static string CreateControlName(string name, string postFix)
        {
            return CreateControlName("", name, postFix);
        }

        private static string CreateControlName(string prefix, string name, string postFix)
        {
            // With an empty prefix StartsWith is always true, so the two-argument form only
            // appends the suffix.
            if (!name.StartsWith(prefix)) name = prefix + name;
            if (!name.EndsWith(postFix)) name = name + postFix;
            return name;
        }

        /// <summary>
        /// Adds the control to the given <see cref="LayoutItem"/>
        /// Creates a <see cref="HighlightConfigContainer"/>, if it is not existent already
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <param name="jumpActions"></param>
        /// <returns></returns>
        public static LayoutItem AddHighlighting(this LayoutItem layoutItem, params HighlightJumpActionBase[] jumpActions)
        {
            // An existing container is kept, so jump actions accumulate across calls.
            if (layoutItem.HighlightConfigContainer == null)
                layoutItem.HighlightConfigContainer = new HighlightConfigContainer();

            layoutItem.HighlightConfigContainer.HighlightJumpActionList.AddRange(jumpActions);

            return layoutItem;
        }

        /// <summary>
        /// Adds data sources whose regions are highlighted with the control; creates the
        /// <see cref="HighlightConfigContainer"/> when there is none yet.
        /// </summary>
        public static LayoutItem AddHighlighting(this LayoutItem layoutItem, params string[] dataSources)
        {
            if (layoutItem.HighlightConfigContainer == null)
                layoutItem.HighlightConfigContainer = new HighlightConfigContainer();

            layoutItem.HighlightConfigContainer.DataSources.AddRange(dataSources);

            return layoutItem;
        }

        /// <summary>
        /// Adds the Valuelist Selection Control and returns the resulting Control
        /// </summary>
        /// <param name="layoutItem"></param>
        /// <returns></returns>
        public static LayoutItem CreateValueListColumnControl(this LayoutItem layoutItem, string dataSource, bool addDefaultHighlight = false, int tabIndex = -1)
        {
            var input = new LayoutItem(CompletionControlTypeNames.ValueListColumnControl, CreateControlName(dataSource, "Control"))
            {
                DataSourceName = dataSource,
                ControlSize = new ControlSize(384, false, 36)
            };

            if (tabIndex >= 0)
                input.TabIndex = tabIndex;

            layoutItem.Childs.Add(input);

            if (addDefaultHighlight)
            {
                input.AddDefaultHighlight();
            }

            return input;
        }
    }
}
