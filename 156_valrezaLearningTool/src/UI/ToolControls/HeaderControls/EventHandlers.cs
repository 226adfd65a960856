namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    /// <summary>
    /// Click events of header controls: remove, input field and the label view, edit and delete
    /// actions.
    /// </summary>
    public delegate void RemoveBottonClickedEventHandler(object sender, RemoveButtonClickedEventArgs e);

    public delegate void InputFieldClickedEventHandler(object sender, InputFieldClickedEventArgs e);

    public delegate void LabelViewClickedEventHandler(object sender, LabelViewClickedEventArgs e);

    public delegate void LabelEditClickedEventHandler(object sender, LabelEditClickedEventArgs e);

    public delegate void LabelDeleteClickedEventHandler(object sender, LabelDeleteClickedEventArgs e);

    /// <summary>
    /// Raised by the doctype field element when the document type of the file in training changes.
    /// </summary>
    public delegate void DoctypeChangedEventHandler(object sender, valreza.Learning.Domain.ValueObjects.Files.DoctypeChangedEventArgs e);
}
