namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// The custom setting control type.
    /// </summary>
    public enum CustomSettingControlType
    {
        /// <summary>
        /// The none.
        /// </summary>
        None,

        /// <summary>
        /// The textbox.
        /// </summary>
        Textbox,

        /// <summary>
        /// The multiline textbox.
        /// </summary>
        MultilineTextbox,

        /// <summary>
        /// The profile.
        /// </summary>
        Profile,

        /// <summary>
        /// The supplier.
        /// </summary>
        Supplier,

        /// <summary>
        /// The receiver.
        /// </summary>
        Receiver,

        /// <summary>
        /// The client.
        /// </summary>
        Client,

        /// <summary>
        /// The field.
        /// </summary>
        Field,

        /// <summary>
        /// The field and value.
        /// </summary>
        FieldAndValue,

        /// <summary>
        /// The field and value check.
        /// </summary>
        FieldAndValueCheck,

        /// <summary>
        /// The table.
        /// </summary>
        Table,

        /// <summary>
        /// The combobox.
        /// </summary>
        Combobox,

        /// <summary>
        /// The field value.
        /// </summary>
        FieldValue,

        /// <summary>
        /// The doctype.
        /// </summary>
        Doctype,

        /// <summary>
        /// The custom check combo box.
        /// </summary>
        CustomCheckComboBox,

        // used by the CI conditions and actions (136); the names of a value control stand for the
        // control that the custom-setting editor (032) builds for them
        String = Textbox,
        Label = None,
        NoValue = None,
        Simple = 18,
        Expander = 19,
        CheckBox = 20,
        Basic = 21,
        FieldSelectionAndLookupAndCheckValue = FieldAndValue,
        ManualRule = MultilineTextbox,
        DropDown = Combobox,
        CustomControl = 25,
        ControlCombobox = Combobox,
        TableDropDown = 27,
        // used by the learning services (030)
        Empty = None,
        // the names of the custom-setting value controls (032)
        NotUsed = None,
        SingleTextBox = Textbox,
        MultiTextBox = MultilineTextbox,
        ProfileSelect = Profile,
        FieldSelect = Field,
        FieldAndTextControl = FieldAndValue,
        FieldAndCheckControl = FieldAndValueCheck,
        CharacterControl = Combobox,
        FieldValueControl = FieldValue,
        DoctypeControl = Doctype,
        CustomCheck = CustomCheckComboBox,
        AddressWerk = TableDropDown + 1,
        AddressErfasser,
        AddressLebZahler,
    }
}
