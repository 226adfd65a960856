/*
 * Builds the WinForms value-editing controls for lookup rule conditions, output mappings and
 * custom settings. It picks a concrete IValueControl from the condition type, from the field's
 * metadata, or from the control type declared by an attribute on a custom-setting condition or
 * action. Field and client data come from IFieldService and IClientService, which are resolved
 * from the Ninject kernel at the point of use. Create is the main path: it chooses a control,
 * initializes it for the profile with the non-client id, and may clear its value. SetLayout then
 * wraps any returned control in a panel with a fixed position and size.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.Lookups.ValueColumns;
using Ninject;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// Stateless factory: every member is static, and each call builds new controls without caching
    /// them.
    /// </summary>
    public class ValueControlCreator : ValueCreatorBase
    {
        /// <summary>
        /// Returns null when the chosen branch has no source for a field id: None without an output
        /// mapping, or FieldWithCheckType or DocumentType with both ruleCondition and outputMapping
        /// null. A rule condition takes precedence over an output mapping. The Custom branch
        /// dereferences ruleCondition, so it must not be null there. doctypeFields is only read on
        /// the DocumentType path.
        /// </summary>
        public static IValueControl Create(ConditionType conditionType, RuleCondition ruleCondition, OutputMapping outputMapping, int profileId, List<Field> doctypeFields = null)
        {
            IValueControl valueControl = null;
            switch (conditionType)
            {
                case ConditionType.None:
                    if (outputMapping != null)
                    {
                        valueControl = CreateFieldControl(outputMapping.FieldId, profileId, false);
                    }
                    break;
                case ConditionType.FieldWithCheckType:
                    if (ruleCondition != null)
                    {
                        // Only the two list operators switch to multi-select. For example,
                        // ListOROperator makes CreateFieldControl return a multi-line text box in
                        // multi-select mode, even for a value-list field.
                        bool useMultiSelectMode = ruleCondition.CheckType.Equals(CheckType.ListOROperator) || ruleCondition.CheckType.Equals(CheckType.ListANDOperator);
                        valueControl = CreateFieldControl(ruleCondition.FieldId, profileId, useMultiSelectMode);
                    }
                    else if (outputMapping != null)
                    {
                        valueControl = CreateFieldControl(outputMapping.FieldId, profileId, false);
                    }
                    break;
                case ConditionType.DocumentType:
                    if (ruleCondition != null)
                    {
                        valueControl = CreateDoctypeControl(ruleCondition.FieldId, doctypeFields, profileId);
                    }
                    else if (outputMapping != null)
                    {
                        valueControl = CreateDoctypeControl(outputMapping.FieldId, doctypeFields, profileId);
                    }
                    break;
                case ConditionType.Custom:
                    // The control is seeded with the stored check value. The caller's rule
                    // condition is then changed in place so that its check type becomes Custom.
                    valueControl = CreateCustomCheckControl(ruleCondition.CheckValue);
                    ruleCondition.CheckType = CheckType.Custom;
                    break;
                default:
                    // Any condition type not listed above falls back to a plain single-line text
                    // box.
                    valueControl = new TextboxControl();
                    break;
            }

            if (valueControl != null)
            {
                // The factory helpers only construct controls, so initialization happens here,
                // once, for every non-null result, always with the non-client id.
                valueControl.Initialize(profileId, Client.NonClientId);
                // An output mapping with a blank or whitespace-only value resets the control to an
                // empty DatabaseEqual value after Initialize. Doing this after Initialize means
                // initialization cannot leave a previous value showing.
                if (outputMapping != null && string.IsNullOrWhiteSpace(outputMapping.OutputValue))
                {
                    valueControl.SetValue("", CheckType.DatabaseEqual, false);
                }
            }

            return valueControl;
        }

        private static CustomCheckComboBoxControl CreateCustomCheckControl(string checkValue)
        {
            var control = new CustomCheckComboBoxControl();
            control.SetValue(checkValue, CheckType.Custom, false);
            return control;
        }

        /// <summary>
        /// A null fieldId throws, but a missing or non-doctype field does not. In that case the
        /// first entry of doctypeFields is used instead, and doctypeFields must be non-null,
        /// because FirstOrDefault throws on a null source. If the list is empty, Field keeps the
        /// looked-up value, which may be null or a non-doctype field.
        /// </summary>
        private static IValueControl CreateDoctypeControl(int? fieldId, List<Field> doctypeFields, int profileId)
        {
            if (!fieldId.HasValue) throw new System.ArgumentException("fieldId == null");

            var field = GetField(fieldId);
            if (field == null || !field.IsDoctypeField)
            {
                var firstDoctypeField = doctypeFields.FirstOrDefault();
                if (firstDoctypeField != null)
                {
                    var id = firstDoctypeField.Id;
                    // The entry is fetched again through the service by its id instead of using
                    // the list object. An id below 1 therefore yields a null field.
                    field = GetField(id);
                }
            }
            // No Initialize call here: Create initializes the control after it returns.
            var control = new global::valreza.Lookup.WinForms.ValueControls.DoctypeControl
            {
                PossibleFields = doctypeFields,
                Field = field
            };
            return control;
        }

        private static IValueControl CreateFieldControl(int? fieldId, int profileId, bool useMultiSelectMode)
        {
            Field field = GetField(fieldId);
            IValueControl valueControl = null;

            // A multi-select request always gets the multi-line text box, even when the field has
            // value lists or is an address field. The value-list or address picker is only used in
            // single-value mode. GetField returns null for a missing or non-positive id, and a null
            // field gets the multi-line text box.
            if (!useMultiSelectMode && field != null && (field.ValueListIds.Any() || field.IsAddressType()))
            {
                valueControl = new FieldValueControl { Field = field, ProfileId = profileId };
            }
            else
            {
                // Receives the mode flag, the profile and a possibly null field, so the multi-line
                // box handles both plain text and multi-select input.
                valueControl = new MultiLineTextboxControl(useMultiSelectMode, profileId, field);
            }

            return valueControl;
        }

        private static Field GetField(int? fieldId)
        {
            // Ids of 0 or below, and a null id, return null without resolving the service, so
            // callers can pass unset ids directly. A positive id can still return null if the
            // service finds no field.
            if (!fieldId.HasValue || fieldId < 1) return null;

            var fieldService = Kernel.Instance.Get<IFieldService>();
            Field field = fieldService.GetField(fieldId.Value);

            return field;
        }

        /// <summary>
        /// Wraps the control in an auto-sized panel placed at x 467 or 470, y 6. The control sits
        /// at the panel's origin, so the panel carries the offset. If the argument is not a
        /// Control, an empty panel at the origin is returned. The base size is 192 by 24, and the
        /// widths vary by control type, as traced below.
        /// </summary>
        public static Control SetLayout(IValueControl iValueControl)
        {
            iValueControl.Location = new Point(0, 0);
            // Location is reset twice so the control always starts at the panel's top-left corner.
            // Only the panel position set later decides where it appears.
            iValueControl.Top = iValueControl.Left = 0;

            Size objectSizeMax = new Size(1, 1);
            Point objectLocation = new Point(0, 0);

            int objectPosCaptionX = 470;
            int objectPosCaptionY = 6;

            Panel p = new Panel();
            p.Padding = new Padding(0);
            p.AutoSize = true;

            objectSizeMax = new Size(192, 24);

            if (iValueControl is FieldValueControl)
            {
                objectLocation = new Point(objectPosCaptionX - 3, objectPosCaptionY);
            }
            else if(iValueControl is MultiLineTextboxControl)
            {
                objectLocation = new Point(objectPosCaptionX - 3, objectPosCaptionY);
                // Multi-line box: 192 - 4 = 188 wide at x 467. Field value controls keep 192 at x
                // 467. Custom-check and doctype controls get 186 at x 470, and any other type gets
                // 192 at x 470.
                objectSizeMax.Width -= 4;
            }
            else if (iValueControl is CustomCheckComboBoxControl)                   
            {
                objectLocation = new Point(objectPosCaptionX, objectPosCaptionY);
                objectSizeMax.Width -= 6;
            }
            else if (iValueControl is valreza.Lookup.WinForms.ValueControls.DoctypeControl)
            {
                objectLocation = new Point(objectPosCaptionX, objectPosCaptionY);
                objectSizeMax.Width -= 6;
            }
            else
            {
                objectLocation = new Point(objectPosCaptionX, objectPosCaptionY);
            }
            Control control = iValueControl as Control;
            if (control != null)
            {
                p.Location = objectLocation;
                if (iValueControl is MultiLineTextboxControl)
                {
                    // Only the width is set here, so the multi-line control keeps its own height.
                    // The inner text box is made 4 pixels narrower, for example 188 - 4 = 184.
                    control.Width = objectSizeMax.Width;
                    MultiLineTextboxControl multiLineTextboxControl = iValueControl as MultiLineTextboxControl;
                    multiLineTextboxControl.SetTextBoxWidth(control.Width - 4);
                }
                else
                {
                    // Setting the minimum and maximum sizes equal pins the control at 192 (or 186)
                    // by 24, so layout cannot resize it.
                    control.MinimumSize = objectSizeMax;
                    control.MaximumSize = objectSizeMax;
                    control.Size = objectSizeMax;
                }
                control.Enabled = true;
                control.Visible = true;
                // The panel copies the control's final size. This happens after sizing so the
                // panel matches the adjusted width rather than the original one.
                p.Size = control.Size;
                p.Controls.Add(control);
            }
            return p;
        }

        /// <summary>
        /// Passes profile -1 and an empty client number, so no client lookup runs. The result is a
        /// bare CustomCheckComboBoxControl with no value and no initialization.
        /// </summary>
        [System.Obsolete("Use ValueControlCreator.Create()")]
        public static IValueControl CreateValueControlForCustomCheckCondition(ConditionType conditionType)
        {
            IValueControl iValueControl = ValueControlForCustomSettingAction(CustomSettingControlType.CustomCheck, -1, "", null);
            return iValueControl;
        }

        /// <summary>
        /// Older path that initializes controls itself instead of relying on Create. The order of
        /// checks is: doctype flag first, then value lists, then address type, then the multi-line
        /// fallback. Value-list and address controls also get LoadData("") immediately after
        /// Initialize.
        /// </summary>
        [System.Obsolete("Use ValueControlCreator.Create()")]
        public static IValueControl CreateValueControlForCondition(int fieldId,
            int profileId,
            bool isDoctype,
            List<Field> doctypeFields = null)
        {
            Field field = null;
            if (fieldId > 0)
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                field = fieldService.GetField(fieldId);
            }

            // The doctype flag wins even when the field has value lists. Field is assigned only
            // when the lookup found one, so otherwise the control keeps its default.
            if (isDoctype == true)
            {
                var valueControl = new global::valreza.Lookup.WinForms.ValueControls.DoctypeControl();
                valueControl.PossibleFields = doctypeFields;
                if (field != null)
                    valueControl.Field = field;
                valueControl.Initialize(profileId, Client.NonClientId);
                return valueControl;
            }
            else if (field != null && field.ValueListIds.Any())
            {
                var valueControl = new FieldValueControl();
                valueControl.Field = field;
                valueControl.ProfileId = profileId;
                valueControl.Initialize(profileId, Client.NonClientId);
                valueControl.LoadData("");
                return valueControl;
            }
            else if (field.IsAddressType())
            {
                var valueControl = new FieldValueControl();
                valueControl.ProfileId = profileId;
                valueControl.Field = field;
                valueControl.Initialize(profileId, Client.NonClientId);
                valueControl.LoadData("");
                return valueControl;
            }
            else
            {
                // Built with no profile or field, after which Field is assigned separately. This
                // differs from CreateFieldControl, which passes both to the constructor.
                var valueControl = new MultiLineTextboxControl(false, -1, null);
                valueControl.Field = field;
                valueControl.Initialize(profileId, Client.NonClientId);
                return valueControl;
            }
        }



        /// <summary>
        /// The control type is read from the CustomSettingConditionAttribute on the condition's
        /// runtime type, including inherited attributes. ElementAt(0) throws if the type carries
        /// none. Profile and client come from the setting's validity container.
        /// </summary>
        public static IValueControl CreateValueControlForCustomSettingCondition(ICustomSettingCondition condition, CustomSetting customSetting, Profile profile, CustomSettingCondition condConf)
        {
            var attributes = condition.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute attr = attributes.ElementAt(0) as CustomSettingConditionAttribute;
            CustomSettingControlType controlType = attr.CustomSettingControlType;

            return ValueControlForCustomSettingAction(controlType, customSetting.ValidityContainer.ProfileId,
                customSetting.ValidityContainer.ClientExternalNumber, customSetting);
        }

        /// <summary>
        /// Same scheme as for conditions, but it reads CustomSettingActionAttribute from the
        /// action's runtime type.
        /// </summary>
        public static IValueControl CreateValueControlForCustomSettingAction(ICustomSettingAction action, CustomSetting customSetting, Profile profile, CustomSettingAction actionConf)
        {
            var attributes = action.GetType().GetCustomAttributes(typeof(CustomSettingActionAttribute), true);
            CustomSettingActionAttribute attr = attributes.ElementAt(0) as CustomSettingActionAttribute;
            CustomSettingControlType controlType = attr.CustomSettingControlType;

            return ValueControlForCustomSettingAction(controlType, customSetting.ValidityContainer.ProfileId,
                customSetting.ValidityContainer.ClientExternalNumber, customSetting);
        }

        /// <summary>
        /// The client id defaults to -1 and is replaced only when the external number is non-empty
        /// and a client with that number exists. Only the address and doctype controls use it. Some
        /// controls are initialized here, while the text boxes, combo boxes and field value
        /// controls are returned uninitialized. NotUsed returns null, and an unlisted control type
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static IValueControl ValueControlForCustomSettingAction(CustomSettingControlType controlType, int profileId, string clientExternalNumber, CustomSetting setting)
        {
            int clientId = -1;
            if (!string.IsNullOrEmpty(clientExternalNumber))
            {
                var clientService = Kernel.Instance.Get<IClientService>();
                Client client = clientService.GetByExternalNumber(clientExternalNumber);
                if (client != null) clientId = client.Id;
            }

            IValueControl val = null;

            switch (controlType)
            {
                case CustomSettingControlType.NotUsed:
                    return null;
                case CustomSettingControlType.SingleTextBox:
                    return new TextboxControl();
                case CustomSettingControlType.MultiTextBox:
                    return new MultiLineTextboxControl(false, -1, null);
                case CustomSettingControlType.ProfileSelect:
                    val = new ProfileSelectControl() as IValueControl;
                    var profSelectControl = val as ProfileSelectControl;
                    profSelectControl.Initialize();
                    return val;
                // The three address cases differ only in the address type passed to Initialize,
                // which uses the same profile and client id.
                case CustomSettingControlType.AddressWerk:
                    val = new AddressSelectControl() as IValueControl;
                    var addrSelectControlW = val as AddressSelectControl;
                    addrSelectControlW.Initialize(profileId, clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Werk);
                    return val;
                case CustomSettingControlType.AddressErfasser:
                    val = new AddressSelectControl() as IValueControl;
                    var addrSelectControlE = val as AddressSelectControl;
                    addrSelectControlE.Initialize(profileId, clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Erfasser);
                    return val;
                case CustomSettingControlType.AddressLebZahler:
                    val = new AddressSelectControl() as IValueControl;
                    var addrSelectControlL = val as AddressSelectControl;
                    addrSelectControlL.Initialize(profileId, clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType.LebensversichererZahler);
                    return val;
                // The field-select family of controls is initialized with null rather than with a
                // field or profile.
                case CustomSettingControlType.FieldSelect:
                    val = new FieldSelectControl() as IValueControl;
                    var fldSelectControl = val as FieldSelectControl;
                    fldSelectControl.Initialize(null);
                    return val;
                case CustomSettingControlType.FieldAndTextControl:
                    val = new FieldAndValueControl() as IValueControl;
                    var fieldAndValueControl = val as FieldAndValueControl;
                    fieldAndValueControl.Initialize(null);
                    return val;
                case CustomSettingControlType.FieldAndCheckControl:
                    val = new FieldAndValueCheckControl() as IValueControl;
                    var fieldValueCheckControl = val as FieldAndValueCheckControl;
                    fieldValueCheckControl.Initialize(null);
                    return val;
                case CustomSettingControlType.CharacterControl:
                    val = new ComboBoxControl() as IValueControl;
                    return val;
                case CustomSettingControlType.FieldValueControl:
                    val = new FieldValueControl() as IValueControl;
                    return val;
                case CustomSettingControlType.DoctypeControl:
                    // Only the doctype control receives the custom setting itself, together with
                    // the profile and the resolved client id.
                    val = new global::valreza.Lookup.WinForms.ValueControls.DoctypeControl() as IValueControl;
                    (val as global::valreza.Lookup.WinForms.ValueControls.DoctypeControl).Initialize(profileId, clientId, setting);
                    return val;
                case CustomSettingControlType.CustomCheck:
                    val = new CustomCheckComboBoxControl() as IValueControl;
                    return val;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
