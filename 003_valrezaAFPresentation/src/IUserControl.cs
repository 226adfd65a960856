namespace valreza.AF.Presentation
{
    /// <summary>
    /// A user control seen through IControl.
    /// </summary>
    public interface IUserControl : IControl
    {
    }
}
