/*
 * A completion panel with seven input fields and a next-tab button; Initialize binds each input to
 * one active doctype field by internal name. ValidateInput collects every field control of the
 * session's current layout and runs the vehicle-data validation over them. It then writes each
 * field's status back to its control. Finally it sets this panel's validity to the worst state
 * among its must-be-valid controls.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Factories;
using valreza.CompletionV2.WinForm.Tools;
using valreza.Learning.Core.IServices.Completion;
using valreza.CompletionV2.WinForm.Base;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.AF.Common;
using Ninject;
using IValidityCollector = valreza.Learning.Core.IServices.Completion.IValidityCollector;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Maintenance.Completion.Controls
{
    public class VehicleDataControl : CompletionControlBase
    {
        private InputFieldControl leasingunternehmenInput;
        private InputFieldControl inputFieldKennzeichen;
        private InputFieldControl inputFieldCarManufacturer;
        private InputFieldControl firstLicensingDateInput;
        private InputFieldControl vinInput;
        private InputFieldControl kilometerstandInput;
        private InputFieldControl freigabenummerInput;
        private NextTabButton nextTabButton1;
        private System.ComponentModel.IContainer components = null;

        public VehicleDataControl()
        {
            InitializeComponent();
        }

        public override bool SearchForSubControls
        {
            get { return true; }
        }

        /// <summary>
        /// Base initialization runs before the links are set. Each Single call throws unless
        /// exactly one active field has that internal name, so a doctype without, for example, a
        /// VIN field fails here. A null ActiveFields leaves all seven inputs unlinked.
        /// </summary>
        public override void Initialize(Doctype doctype)
        {
            if (doctype == null)
                throw new ArgumentNullException("doctype");

            base.Initialize(doctype);

            var fields = doctype.ActiveFields;
            if (fields != null)
            {
                leasingunternehmenInput.LinkedField = fields.Single(x => x.InternalName == "DebitorNumber");
                inputFieldKennzeichen.LinkedField = fields.Single(x => x.InternalName == "LicensePlateNumber");
                inputFieldCarManufacturer.LinkedField = fields.Single(x => x.InternalName == "CarManufacturer");
                firstLicensingDateInput.LinkedField = fields.Single(x => x.InternalName == "FirstLicensingDate");
                vinInput.LinkedField = fields.Single(x => x.InternalName == "VIN");
                kilometerstandInput.LinkedField = fields.Single(x => x.InternalName == "Mileage");
                freigabenummerInput.LinkedField = fields.Single(x => x.InternalName == "ReleaseNumber");
            }
        }

        /// <summary>
        /// Does nothing unless NeedsValidation is set or force is true.
        /// </summary>
        public override void ValidateInput(bool force = false)
        {
            if (NeedsValidation || force)
            {
                // Controls are gathered from the whole current layout of the session, not only
                // from this panel, so the validation sees every field on it.
                var controlContainer = ControlInitializer.CollectControls(CompletionSession.Instance.CurrentLayout);
                var validationInputContainer = new ValidationInputContainerFactory().Create(controlContainer);

                var validator = IoC_Kernel.Kernel.Instance.Get<IValidationExecuterFactory>().Create();
                // The validator returns an updated container. The mapper pairs it with the same
                // controlContainer it was built from, so that results can be pushed back to the
                // matching controls.
                ValidationInputContainer updatedValidationInputContainer = validator.ValidateVehicleData(
                    validationInputContainer);

                var validationInputContainerMapper = new ValidationInputContainerMapper(
                    updatedValidationInputContainer, controlContainer);

                // Every field control in the layout gets its status set, with one call per
                // internal name.
                foreach (var internalName in controlContainer.AllFieldControls.Select(x => x.InternalNameOfField))
                {
                    validationInputContainerMapper.SetValidationStatusForField(internalName);
                }

                var validityCollector = IoC_Kernel.Kernel.Instance.Get<IValidityCollector>();
                // The worst state among this panel's must-be-valid controls becomes the panel's
                // validity. It is tagged as coming from validation, with no matching validity.
                ValidityState worstValidity = validityCollector.GetWorstValidityStateOfAllMustBeValidControls(this);
                Validity = new ValidityContainer(worstValidity, ValiditySource.Validation, MatchingValidity.None, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            inputFieldKennzeichen = new InputFieldControl();
            firstLicensingDateInput = new InputFieldControl();
            leasingunternehmenInput = new InputFieldControl();
            vinInput = new InputFieldControl();
            kilometerstandInput = new InputFieldControl();
            freigabenummerInput = new InputFieldControl();
            inputFieldCarManufacturer = new InputFieldControl();
            nextTabButton1 = new NextTabButton();
            SuspendLayout();

            inputFieldKennzeichen.Caption = "Kennzeichen";
            inputFieldKennzeichen.Location = new Point(41, 48);
            inputFieldKennzeichen.LocationIsFixed = false;
            inputFieldKennzeichen.Name = "inputFieldKennzeichen";
            inputFieldKennzeichen.Size = new Size(314, 36);
            inputFieldKennzeichen.TabIndex = 31;

            firstLicensingDateInput.Caption = "VhcFleetID";
            firstLicensingDateInput.Location = new Point(41, 132);
            firstLicensingDateInput.LocationIsFixed = false;
            firstLicensingDateInput.Name = "firstLicensingDateInput";
            firstLicensingDateInput.Size = new Size(314, 36);
            firstLicensingDateInput.TabIndex = 33;

            leasingunternehmenInput.Caption = "Leasingunternehmen";
            leasingunternehmenInput.Location = new Point(41, 6);
            leasingunternehmenInput.LocationIsFixed = false;
            leasingunternehmenInput.Name = "leasingunternehmenInput";
            leasingunternehmenInput.Size = new Size(314, 36);
            leasingunternehmenInput.TabIndex = 30;

            vinInput.Caption = "VIN";
            vinInput.Location = new Point(41, 171);
            vinInput.LocationIsFixed = false;
            vinInput.Name = "vinInput";
            vinInput.Size = new Size(314, 36);
            vinInput.TabIndex = 34;

            kilometerstandInput.Caption = "Kilometerstand";
            kilometerstandInput.Location = new Point(41, 213);
            kilometerstandInput.LocationIsFixed = false;
            kilometerstandInput.Name = "kilometerstandInput";
            kilometerstandInput.Size = new Size(314, 36);
            kilometerstandInput.TabIndex = 35;

            freigabenummerInput.Caption = "Freigabenummer";
            freigabenummerInput.Location = new Point(41, 255);
            freigabenummerInput.LocationIsFixed = false;
            freigabenummerInput.Name = "freigabenummerInput";
            freigabenummerInput.Size = new Size(314, 36);
            freigabenummerInput.TabIndex = 36;

            inputFieldCarManufacturer.Caption = "Hersteller";
            inputFieldCarManufacturer.Location = new Point(41, 90);
            inputFieldCarManufacturer.LocationIsFixed = false;
            inputFieldCarManufacturer.Name = "inputFieldCarManufacturer";
            inputFieldCarManufacturer.Size = new Size(314, 36);
            inputFieldCarManufacturer.TabIndex = 32;

            nextTabButton1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            nextTabButton1.Location = new Point(564, 293);
            nextTabButton1.Name = "nextTabButton1";
            nextTabButton1.Size = new Size(40, 25);
            nextTabButton1.TabIndex = 999;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(nextTabButton1);
            Controls.Add(leasingunternehmenInput);
            Controls.Add(inputFieldKennzeichen);
            Controls.Add(inputFieldCarManufacturer);
            Controls.Add(firstLicensingDateInput);
            Controls.Add(vinInput);
            Controls.Add(kilometerstandInput);
            Controls.Add(freigabenummerInput);
            Name = "VehicleDataControl";
            Size = new Size(607, 321);
            ResumeLayout(false);
        }
    }
}
