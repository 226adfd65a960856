namespace valreza.AF.Presentation.Forms
{
    /// <summary>
    /// The button of frmMessageBox that closed it, by position: the first three buttons, then the
    /// cancel button, which is also the answer when the box is closed without a button. Each
    /// position carries the names its callers read it by.
    /// </summary>
    public enum CustomDialogResult
    {
        None = 0,
        Button1 = 1,
        ButtonX1 = Button1,
        Yes = Button1,
        UserDefinedResult1 = Button1,
        Button2 = 2,
        ButtonX2 = Button2,
        UserDefinedResult2 = Button2,
        Button3 = 3,
        ButtonX3 = Button3,
        Cancel = 4,
        ButtonX4 = Cancel,
        No = Cancel,
        Abort = Cancel
    }
}
