/*
 * A user control that tracks its initialization and can clear its data.
 */
using valreza.AF.Presentation;


namespace valreza.Learning.Domain.ValueObjects
{
    public interface IDataControl : IUserControl
    {
        bool Initialized { get; set; }

        void ClearData();
    }
}
