namespace valreza.CompletionV2.WinForm.BaseControls;
/// <summary>
/// Interface fuer Completion Columns
/// </summary>
public interface IDataGridViewCompletionColumn
{
    /// <summary>
    /// sets fieldId from the configuration data
    /// </summary>
    int FieldId { get; set;}
    /// <summary>
    /// sets FieldName from the configuration data
    /// </summary>
    string FieldName { get; set;}
    /// <summary>
    /// sets HeaderText from the configuration data
    /// </summary>
    string HeaderText { get; set;}
}
