using System;

namespace valreza.AF.Presentation.Tools.Tools
{
    /// <summary>
    /// Does its work when disposed, that is when the using block around an action ends.
    /// </summary>
    public interface IOnActionBlockFinished : IDisposable
    {
    }
}
