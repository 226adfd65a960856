/*
 * Hosts the completion form, whose fields, line-item tables, tabs and navigation are built from a
 * layout container chosen for a profile and doctype. CreateConfiguredLayoutContainer picks a
 * factory (a doctype setting, then a profile setting or the profile name, then a standard
 * fallback) and caches the container it creates until the factory type or doctype changes.
 * CreateFieldAndLineItemControls and AddBasicControls then pass that container to the shared
 * builder, which creates the controls. The document lifecycle overrides reset cached validation
 * state, select the first tab and validate. The navigation engine, highlight controller and flags
 * that gate ValidateInputForAll live on the CompletionSession singleton.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.Controls;
using valreza.Completion.Layouts.Configured;
using valreza.Completion.Layouts.PreConfigured;
using valreza.Completion.SelectControlLogic;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Supplier;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.Controls;

namespace valreza.Completion.Layouts
{
    public class ConfiguredLayout: CompletionLayoutBase, ICompletionLayout
    {
        /// <summary>
        /// One logger shared by every instance.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ConfiguredLayout));
        private readonly LayoutToControlBuilder _layoutToControlBuilder;
        /// <summary>
        /// Cached between calls to CreateConfiguredLayoutContainer and reused while the factory
        /// type and doctype internal name stay the same.
        /// </summary>
        private ConfiguredLayoutContainer _configuredLayoutContainer;
        private readonly CompletionLayoutValidator _completionLayoutValidator = new CompletionLayoutValidator();
        private bool _processIfNotFoused = false;


        public ConfiguredLayout()
        {
            InitializeComponent();

            // Every new layout replaces the session-wide navigation engine, and the builder is
            // given that same instance, so controls registered during building are what
            // FocusFirstControl later navigates.
            CompletionSession.Instance.SelectNextControlEngine = new SelectNextControlEngine();
            _layoutToControlBuilder = new LayoutToControlBuilder(CompletionSession.Instance.SelectNextControlEngine);
        }

        public bool ProcessIfNotFoused { get { return _processIfNotFoused; } set { _processIfNotFoused = value; } }

        public override ConfiguredLayoutContainer CreateConfiguredLayoutContainer(Profile profile, Doctype doctype)
        {
            // Lookup order: doctype-specific factory, then profile default, then
            // StandardCompletionLayoutFactory, so the result here is never null.
            ILayoutFactory layoutFactoryObj = GetLayoutFactoryForDoctype(profile, doctype);
            if (layoutFactoryObj == null)
              {
                layoutFactoryObj = GetDefaultLayoutFactoryByProfile(profile);
              }
            if (layoutFactoryObj == null)
              {
                //backup (next step after syscust entry for dynamic layouts)
                layoutFactoryObj = new StandardCompletionLayoutFactory();
              }

            DebugCTTools.WriteLine4Debug($"CreateConfiguredLayoutContainer({profile.Name},{doctype?.InternalName}) for {layoutFactoryObj.GetType()}",true);

            // Rebuilds only on a real change. Two calls with the same profile and doctype return
            // the same container and leave the controls alone. Switching doctype from one internal
            // name to another, or going from a doctype to null, clears all controls and creates a
            // new container.
            if (_configuredLayoutContainer == null || _configuredLayoutContainer.LayoutFactory.GetType()!=layoutFactoryObj.GetType() || _configuredLayoutContainer.DoctypeInternalName != doctype?.InternalName)
              {
                // Clearing first means controls built for the old container don't stay on the form
                // beside the new ones.
                DisposeAndRemoveAllControls();
                _configuredLayoutContainer = layoutFactoryObj.Create(profile, doctype);
                // These two properties are what the cache check above compares on the next call,
                // so they must be set after Create.
                _configuredLayoutContainer.DoctypeInternalName = doctype?.InternalName;
                _configuredLayoutContainer.LayoutFactory = layoutFactoryObj;
              }

          return _configuredLayoutContainer;
        }



        private void DisposeAndRemoveAllControls()
        {
            // Detaches every child control and then empties the navigation engine, so it holds no
            // entries for controls that have been removed.
            this.Controls.Clear();

            if (CompletionSession.Instance.SelectNextControlEngine != null)
            {
                CompletionSession.Instance.SelectNextControlEngine.Clear();
            }
        }

        public ConfiguredLayoutContainer ConfiguredLayoutContainer
        {
            get { return _configuredLayoutContainer; }
        }

        /// <summary>
        /// Returns null when doctype is null, when the feature is off, or when no setting or
        /// built-in name matches, which lets the caller fall through to the profile default.
        /// </summary>
        private static ILayoutFactory GetLayoutFactoryForDoctype(Profile profile, Doctype doctype)
        {
            ILayoutFactory layoutFactoryObj = null;
            if (doctype != null)
            {
                // Default is on for booking products and forced off for post-distributor products.
                // The ENABLE_COMPLETION_LAYOUT_FOR_DOCTYPE custom setting then overrides both
                // defaults.
                bool enableLayoutFactoryForDoctype = profile.IsBookingProduct();
                if (profile.IsPostDistributorProduct())
                {
                    //is ignored/has no meaning for postdistributor! use profile setting for it!"
                    enableLayoutFactoryForDoctype = false;
                }

                enableLayoutFactoryForDoctype = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ENABLE_COMPLETION_LAYOUT_FOR_DOCTYPE, enableLayoutFactoryForDoctype);
                if (enableLayoutFactoryForDoctype)
                {
                    string doctypeName = doctype.Name;
                    
                    //name has to be: COMPLETION_LAYOUT_FOR_DOCTYPE_%Zahlungsavis%

                    var settingsThatMatchesForChosenScanppModule = profile.CustomSettings.Keys
                      .Where(x => x.StartsWith("COMPLETION_LAYOUT_FOR_DOCTYPE_"))
                      .ToList();

                        // A key qualifies when it starts with the prefix and ends with the
                        // doctype's Name. First takes whichever qualifying key comes first in the
                        // dictionary's key order.
                        List<string> settingsThatMatchesForChosenScanppModuleAndDoctype = settingsThatMatchesForChosenScanppModule.Where(x => x.EndsWith(doctypeName)).ToList();
                        if (settingsThatMatchesForChosenScanppModuleAndDoctype.Any())
                        {
                            // The setting's value is a type name resolved through
                            // IAssemblyService. An empty or whitespace value skips resolution, so
                            // the built-in name checks below still apply.
                            string layoutFactoryTypeString = profile.GetCustomSettingValue(settingsThatMatchesForChosenScanppModuleAndDoctype.First(), "");

                            if (!string.IsNullOrWhiteSpace(layoutFactoryTypeString))
                            {
                                IAssemblyService _repo = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                                layoutFactoryObj = _repo.GetInterfaceObject<WinFormLayoutFactoryBase>(layoutFactoryTypeString);
                            }
                        }


                    // Built-in fallback by doctype name, compared case-insensitively. Both
                    // "Zahlungsavis" and "Lastschriftavis" map to the same factory.
                    if (layoutFactoryObj == null)
                        {
                            //backup (next step after syscust entry for dynamic layouts)
                            if (string.Equals(doctypeName, "Zahlungsavis", StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(doctypeName, "Lastschriftavis", StringComparison.OrdinalIgnoreCase)
                                )
                            {
                                layoutFactoryObj = new ZahlungsavisLayoutFactory();
                            }
                            else if (string.Equals(doctypeName, "Lieferschein", StringComparison.OrdinalIgnoreCase))
                            {
                                layoutFactoryObj = new DeliveryNoteLayoutFactory();
                            }
                        }
                        
                  }
              }

          return layoutFactoryObj;
        }


        /// <summary>
        /// An explicit type in the profile setting wins. Otherwise the product and profile name
        /// decide, and null is returned when nothing matches.
        /// </summary>
        private static WinFormLayoutFactoryBase GetDefaultLayoutFactoryByProfile(Profile chosenProfile)
        {
            var returnVal = GetWinFormLayoutFactoryBaseByProfileSetting(chosenProfile);
            if (returnVal == null)
              {
                // The name is upper-cased before comparison, so the literal "SAMPLE" below also
                // matches a profile named "Sample".
                var chosenProfileName = chosenProfile.Name.ToUpper();
                bool enableLayoutForDoctype = chosenProfile.IsPostDistributorProduct();
                if (enableLayoutForDoctype)
                  {
                    returnVal = new PostDistributionLayoutFactory();
                  }
                else if (chosenProfileName == ProfileNameConstants.BUCHHALTUNG)
                  {
                    var containerType = chosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ConfiguredLayoutContainer, "");
                    string erfassungslayout = chosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Erfassungslayout, "Reiter");
                    // Either setting selects the standard single-page factory. The container-type
                    // check is a substring match, while the Erfassungslayout check is exact and
                    // case-sensitive, with "Reiter" as the default that falls to the else branch.
                    if (containerType.Contains("StandardSinglePageBuchhaltungLayoutFactory") || erfassungslayout.Equals("Einseiter"))
                      {
                        returnVal = new StandardSinglePageBuchhaltungLayoutFactory();
                      }
                    else
                      {
                        returnVal = new SinglePageBuchhaltungLayoutFactory();
                      }
                  }
                else if (chosenProfileName == ProfileNameConstants.ZAHLUNGSAVIS)
                  {
                    returnVal = new ZahlungsavisLayoutFactory();
                  }
                else if (chosenProfileName == "SAMPLE")
                  {
                    returnVal = new SampleLayoutFactory();
                  }
              }

          return returnVal;
        }



        private static WinFormLayoutFactoryBase GetWinFormLayoutFactoryBaseByProfileSetting(Profile chosenProfile)
        {
            WinFormLayoutFactoryBase returnVal = null;
            // Resolves a factory type named in the Completion_ConfiguredLayoutContainerType
            // setting. A blank setting yields null without touching the IoC kernel.
            string layoutContainerCustomSetting = chosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ConfiguredLayoutContainerType, "");

            if (!string.IsNullOrWhiteSpace(layoutContainerCustomSetting))
            {
                IAssemblyService _repo = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                returnVal = _repo.GetInterfaceObject<WinFormLayoutFactoryBase>(layoutContainerCustomSetting);
            }

            return returnVal;
        }



        /// <summary>
        /// Requires CreateConfiguredLayoutContainer to have run and this layout to sit inside a
        /// CompletionLayoutContainer. Otherwise the builder receives a null container, or the
        /// ThumbnailContainer access throws.
        /// </summary>
        public override void CreateFieldAndLineItemControls(Doctype doctype,
            List<Field> missingFields,
            List<LineItemTable> missingTables, 
            ICollection<ICompletionControl> existingControls,
            Profile profile,
            ICompletionService service)
        {
            SuspendLayout();
            // Passing true removes the NeedsValidationChanged handlers, so building controls does
            // not trigger validation. The call with false at the end re-subscribes every control,
            // new ones included. Because handlers are removed first, existing controls end up with
            // a single handler each.
            ObserveNeedsValidation(true);

            ConfiguredLayoutContainer configuredLayoutContainer = ConfiguredLayoutContainer;
            CompletionLayoutContainer container = GetCompletionLayoutContainer();

            _layoutToControlBuilder.Setup(container.ThumbnailContainer).Build(doctype , configuredLayoutContainer, this, missingFields, missingTables);

            // Pumps pending window messages before the created controls are collected below.
            Application.DoEvents();

            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowMiscellanenousTabControl, false))
            {

              // Needs both settings. Fields and tables of the doctype that got no control from the
              // configured layout are gathered and placed on the miscellaneous tab.
              if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_AddMissingControlsToMiscellanenousTabControl, false))
                {
                  //somethimes controls are not adss by configured laoyout(xml)
                  //eg because of permission so collect and put it in the new page
                  //previously called "MiscPage"
                  //version OCP10701LA922_19, Key F52820

                  ICollection<ICompletionControl> allNewlyCreatedcontrols = this.GetListOfControls<ICompletionControl>();
                  MissingControlCollector missingControlCollector = new MissingControlCollector();
                  List<Field> missingFieldz = missingControlCollector.GetMissingFields(doctype, allNewlyCreatedcontrols);
                  List<LineItemTable> missingTablez = missingControlCollector.GetMissingTables(doctype, allNewlyCreatedcontrols);

                 _layoutToControlBuilder.AddControlsToMiscellaneous(doctype, configuredLayoutContainer, this, missingFieldz, missingTablez);
                }
            }

            ControlGroupManager.Instance.CheckGroups();

            // Runs after the miscellaneous controls are added, so containers that just received
            // controls are not removed.
            _layoutToControlBuilder.RemoveEmptyContainers(this);

            var hc = new HighlightController();
            // The highlight controller is built from the map the builder filled during Build and
            // then stored on the session.
            CompletionSession.Instance.HighlightController = hc.Setup(_layoutToControlBuilder.HighlightConfigControlMap);

            ObserveNeedsValidation(false);
            // false skips an immediate layout pass. Pending layout happens on the next layout
            // event.
            ResumeLayout(false);
        }

        public override void OnDocumentDataLoaded()
        {
            base.OnDocumentDataLoaded();
            // Tab validity flags left over from the previous document are cleared before
            // validating the new data.
            ResetValidityStateForTabs();

            // Null-conditional because the controller only exists after
            // CreateFieldAndLineItemControls has run.
            CompletionSession.Instance.HighlightController?.ResetJumpHistory();
            // Not forced, so it only validates when NeedsValidation is set and the session flags
            // allow it.
            ValidateInputForAll();
        }

        public override void PreLoadingDocument()
        {
            base.PreLoadingDocument();
            // Clears cached validator results so the previous document's state is not reused for
            // the next one.
            _completionLayoutValidator.ResetCache();
        }

        public override void OnDocumentFinallyLoaded()
        {
            base.OnDocumentFinallyLoaded();

          try
            {
              // Viewer drawing stays off for the tab selection and the forced validation, and is
              // turned back on in the outer finally even if either throws.
              CompletionSession.Instance.Viewer.DisableDrawing = true;

              var tabControl = this.GetFirstControlByType<TabControl>();

              try
                {
                  // Blocks event-triggered validation while switching tabs. ValidateInputForAll
                  // returns false during this window.
                  CompletionSession.Instance.ValidationsDisabledByEvent = true;

                  if (tabControl != null && tabControl.TabPages.Count > 0)
                      {
                      if (tabControl is CompletionTabControl completionTabControl)
                        {
                            if(completionTabControl.TabPages[0] is CompletionTabPage firstTabPage)
                            {
                                CompletionSession.Instance.FinallyLoadingRunning = true;
                                // Turns off focusing the first control for this SelectTab only,
                                // then restores the page's own setting.
                                var oldOnFocusToFirstControl = firstTabPage.OnFocusToFirstControl;
                                firstTabPage.OnFocusToFirstControl = false;
                                tabControl.SelectTab(firstTabPage);
                                firstTabPage.OnFocusToFirstControl = oldOnFocusToFirstControl;
                            }
                          }
                      else
                        {
                          // Plain TabControls have no such flag and just select index 0.
                          tabControl.SelectTab(0);
                        }
                      
                    }
                  }
              finally
                {
                  // Both flags are reset even if tab selection throws, and the reset must come
                  // before the forced call below. With ValidationsDisabledByEvent still true,
                  // ValidateInputForAll(true) would return false without validating.
                  CompletionSession.Instance.ValidationsDisabledByEvent = false;
                  CompletionSession.Instance.FinallyLoadingRunning = false;
              }
              ValidateInputForAll(true);
            }
          finally
            {
              CompletionSession.Instance.Viewer.DisableDrawing = false;
            }



      }

        public override void AddBasicControls(Profile profile)
        {
            base.AddBasicControls(profile);

            // Wenn der Completion-Task gestartet wird, ohne daß in den vorherigen Tasks Dokumente erkannt wurden
            // Dann gibt es auch keinen Doctype. Dies führt dazu, daß die Basiscontrols nicht gerndert werden. 
            // Also in diesem Fall ein Default hinzufügen.
            IDoctypeControl doctypeControl = this.GetFirstControlByType<IDoctypeControl>();
            // A missing doctype control means no layout was built yet. The layout is then built
            // with a null doctype and empty field and table lists, creating a container for a null
            // doctype if none exists.
            if(doctypeControl == null)
            {
                if (ConfiguredLayoutContainer == null)
                    CreateConfiguredLayoutContainer(profile, null);

                ConfiguredLayoutContainer configuredLayoutContainer = ConfiguredLayoutContainer;
                CompletionLayoutContainer container = GetCompletionLayoutContainer();

                _layoutToControlBuilder.Setup(container.ThumbnailContainer).Build(null, configuredLayoutContainer, this, new List<Field>(), new List<LineItemTable>());

                // HOTFIX OCP10901EA1049_07
                //
                // Problem:
                //    Der Doktype Control wird "hasDoctype" auf "True" gesetzt und damit eine Rahmung des Doku-Typ Label eingeblendet.
                // Fix:
                //    Wir holen uns einen neuen Doktype-Control, machen diesen zum neuen und rufen das Initialize auf, damit die Label wieder auf Null gesetzt werden.

                //Doktype Label
                doctypeControl = this.GetFirstControlByType<IDoctypeControl>();
                if (doctypeControl != null)
                    doctypeControl.Initialize(profile);

            }

            // Runs whether or not a default layout had to be built.
            ControlGroupManager.Instance.CheckGroups();
        }

        public override void FocusFirstControl()
        {
            //first: try Engine to select first 
            bool flag = false;
            // The engine is tried first. ResetToFirstControl returns whether it managed to reset,
            // and only a false result, or a missing engine, leads to the manual fallback.
            if(CompletionSession.Instance.SelectNextControlEngine != null)
                flag = CompletionSession.Instance.SelectNextControlEngine.ResetToFirstControl(true);

            if (!flag)
            {
                Control ctrlToFocus = this.GetFirstControlByType<DoctypeControl>();

                var tabSelectors = this.GetListOfControls<INextTabSelector>();
                // First tabs are selected before focusing, because a control on an unselected tab
                // page is not visible and WinForms will not give it focus.
                foreach (INextTabSelector tabSelector in tabSelectors)
                {
                    tabSelector.SelectFirstTab();
                }

                if (ctrlToFocus == null)
                {
                    // Fallback when no DoctypeControl exists: the first navigation-aware control
                    // that is also a WinForms Control.
                    ctrlToFocus = this.GetFirstControlByType<ISelectNextControlBehaviour>() as Control;
                }

                if (ctrlToFocus != null)
                {
                    ctrlToFocus.Focus();
                    ctrlToFocus.Select();
                }
            }
        }

        private CompletionLayoutContainer GetCompletionLayoutContainer()
        {
          // Walks up the parent chain and returns null when the layout is not inside a
          // CompletionLayoutContainer.
          return this.GetParentByType<CompletionLayoutContainer>();
        }

        private void ResetValidityStateForTabs()
        {
            // Covers every CompletionTabControl inside the layout, not only the first.
            var tabPages = this.GetListOfControls<CompletionTabControl>();
            foreach (CompletionTabControl tabPage in tabPages)
            {
                tabPage.ResetValidityStateForTabs();
            }
        }

        public override void ShowSenderControl(bool visible)
        {
          // Only the first contact control whose AddressType is Sender is affected. TabStop is
          // toggled together with Visible so a hidden control also leaves the tab order.
          var addressControlVisiblity = this.GetListOfControls<IContactControl>().FirstOrDefault(x => x.AddressType == AddressType.Sender) as Control;
          if (addressControlVisiblity != null)
            {
              addressControlVisiblity.TabStop = visible;
              addressControlVisiblity.Visible = visible;
            }
        }

        public override void ShowClientControl(bool visible)
        {
            // Acts on the first client control only. Nothing happens when there is none.
            var addressControlVisiblity = this.GetListOfControls<IClientControl>().FirstOrDefault() as Control;
            if (addressControlVisiblity != null)
            {
                addressControlVisiblity.TabStop = visible;
                addressControlVisiblity.Visible = visible;
            }
        }

        public override void ShowFieldAndLineItemControls(bool visible)
        {
            var fieldControlsVisiblity = this.GetListOfControls<IFieldCompletionControl>();
            foreach (IFieldCompletionControl fieldControlVisiblity in fieldControlsVisiblity)
            {
                // Controls of this type are deliberately left as they are, so this method never
                // changes their visibility or tab stop.
                if (fieldControlVisiblity is CompletionPersonalAccountContactDataDisplayControl ) //cop issue
                {
                //ignore wrong control because : Why VORFALLENBUCHHALTUNG displays No Personalnummer even if it is filled
                //OCP109061EF1008_18  regression: column 'Supplier_address_pan'  

                }
              else
                {
                  var ctrl = fieldControlVisiblity as Control;
                  if (ctrl != null)
                  {
                      ctrl.TabStop = visible;
                      ctrl.Visible = visible;
                  }
                }
                
            }
            // Line-item controls are all toggled with no exceptions.
            var lineItemControlsVisiblity = this.GetListOfControls<ILineItemCompletionControl>();
            foreach (ILineItemCompletionControl lineItemControlVisiblity in lineItemControlsVisiblity)
            {
                var ctrl = lineItemControlVisiblity as Control;
                if (ctrl != null)
                {
                    ctrl.TabStop = visible;
                    ctrl.Visible = visible;
                }
            }
        }

        public override void ShowContent(bool visible)
        {
            // The content control is looked up by the name stored in the container. It is a no-op
            // when there is no container, the name is empty, or no control has that name.
            if (ConfiguredLayoutContainer != null && !string.IsNullOrEmpty(ConfiguredLayoutContainer.ContentControl))
            {
                Control control = this.GetControlByName(ConfiguredLayoutContainer.ContentControl);
                if (control != null)
                {
                    control.TabStop = visible;
                    control.Visible = visible;
                }
            }
        }

        /// <summary>
        /// The parameter is named remove: true unsubscribes and false subscribes. Only controls
        /// present at call time are affected. Removing a handler that was never added does nothing,
        /// but subscribing twice makes OnNeedsValidation run twice per change, so calls should be
        /// paired.
        /// </summary>
        public override void ObserveNeedsValidation(bool remove = false)
        {
            var colControls = this.GetListOfControls<ICanBeValidated>();
            foreach (ICanBeValidated colControl in colControls)
            {
                if (remove)
                {
                    colControl.NeedsValidationChanged -= OnNeedsValidation;
                }
                else
                {
                    colControl.NeedsValidationChanged += OnNeedsValidation;
                }
            }
        }

        private void OnNeedsValidation(object sender, NeedsValidationChangedEventHandlerArgs args)
        {
            try
            {
                // Only a change to true triggers validation. Exceptions go to HandleException
                // instead of propagating to the control that raised the event.
                if (args.NeedsValidation)
                    ValidateInputForAll();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Gates are checked in order: loading not finished, then validations disabled by event,
        /// then NeedsValidation or force. For example, force=true while ValidationsDisabledByEvent
        /// is true still returns false without validating. The result is true only when the
        /// validator actually ran.
        /// </summary>
        public bool ValidateInputForAll(bool force = false)
        {
            bool returnval;
            if (!CompletionSession.Instance.IsDocumentLoadingFinished)
              {
                DebugCTTools.WriteLine4Debug($"ValidateInputForAll disabled by CompletionSession.Instance.IsDocumentLoadingFinished=false", true);
                returnval = false;
              }
            else if (CompletionSession.Instance.ValidationsDisabledByEvent)
            {
                DebugCTTools.WriteLine4Debug($"ValidateInputForAll disabled by CompletionSession.Instance.ValidationsDisabledByEvent=true", true);
                returnval = false;
            }
            else if(NeedsValidation | force)
            {
                _completionLayoutValidator.Validate(this, force);
                returnval = true;
            }
            else
            {
                returnval = false;
            }
            return  returnval;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Name = "ConfiguredLayout";
            this.SizeChanged += new System.EventHandler(this.ConfiguredLayout_SizeChanged);
            this.ResumeLayout(false);

        }

        private void ConfiguredLayout_SizeChanged(object sender, EventArgs e)
        {
            SetStartingPositionForDialogs(this);
        }

        /// <summary>
        /// Always false, so this layout never claims key handling.
        /// </summary>
        public bool CanHandleKey(KeyEventArgs keyEventArgs)
        {
            return false;
        }
    }
}
