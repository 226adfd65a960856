/*
 * Declares the project's completion event handler with only an empty constructor, so all behavior
 * comes from CompletionEventBase.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.CompletionV2.WinForm.Programmability;

namespace BelbeVio
{
    [Programmability("BelbeVio Erfassungs Schnittstelle", 999999)]
    public class CompletionEvents : CompletionEventBase
    {

        #region INIT

        public CompletionEvents()
        {
        }

        #endregion
    }
}
