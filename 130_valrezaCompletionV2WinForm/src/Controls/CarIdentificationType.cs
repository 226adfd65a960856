namespace valreza.CompletionV2.WinForm.Controls;

/// <summary>
/// the way the supplied type data sent to VS ITE is identified
/// </summary>
public enum CarIdentificationType
{
    /// <summary>
    /// Default value: the identification type is not known.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Car type taken from recognized data.
    /// </summary>
    Recognition = 1,
    
    /// <summary>
    /// Car type set while completing the document.
    /// </summary>
    Completion = 2,
    
    /// <summary>
    /// More than one way identified the car type.
    /// </summary>
    Multiple = 3,
    
    /// <summary>
    /// Car type entered by the user.
    /// </summary>
    Manual = 4
}
