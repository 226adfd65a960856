namespace Garnerix
{
    using valreza.CaptureThis.Common.Assemblies;
    using valreza.CompletionV2.WinForm.Programmability;

    /// <summary>
    /// This class describes completion events for garnerix.
    /// </summary>
    [Programmability("Garnerix Erfassungs Schnittstelle", programmabilityLife: CaptureThisProgrammabilityLife.ENDLESS)]
    public class GarnerixCompletionEvents : CompletionEventBase
    {
    }
}
