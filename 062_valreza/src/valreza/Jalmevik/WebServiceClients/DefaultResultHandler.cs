/*
 * Reports the outcome held in a service DefaultResult through the caller's log callback, and stops
 * the export when the result signals failure; a null result passes silently.
 */
using System;
using valreza.Jalmevik.KVASys.WSS;

namespace valreza.Jalmevik.WebServiceClients;

public static class DefaultResultHandler
{
    public static void HandleDefaultResult(DefaultResult defaultResult, Action<string, string> writeLog)
    {
        if (defaultResult != null)
        {
            var fehlertext = defaultResult.fehlertext;
            if (!string.IsNullOrWhiteSpace(fehlertext))
            {
                writeLog.Invoke("JALMEVIK-kVASy Fehler: " + fehlertext, "Error");
            }
            var hinweistext = defaultResult.hinweistext;
            if (!string.IsNullOrWhiteSpace(hinweistext))
            {
                writeLog.Invoke("JALMEVIK-kVASy Hinweis: " + hinweistext, "Info");
            }
            // The texts are logged first, so both are recorded before any flag other than exactly
            // "J" (including null or "N") throws.
            if (defaultResult.erfolgJN != "J")
            {
                throw new OperationCanceledException("Fehler im Export: " + fehlertext);
            }
        }
    }
}
