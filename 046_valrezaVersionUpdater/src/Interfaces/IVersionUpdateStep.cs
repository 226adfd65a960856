using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.SQL;
using System;
using System.Data;

namespace valreza.VersionUpdater.Interfaces
{
    /// <summary>
    /// Callback for sending progress text to a UI or log.
    /// </summary>
    public delegate void WriteLog(string message);

    /// <summary>
    /// Interface für einzelne Update-Schritte, die auf einer bestehenden SQL-Datenbank angewendet werden.
    /// </summary>
    /// <remarks>
    /// Jede Schnittstelle kapselt genau einen Update-Schritt (z.?B. ADD COLUMN).
    /// Mehrere Schritte sollten als separate IndexDataUpdate-Implementationen definiert werden.
    /// </remarks>
    public interface IVersionUpdateStep
    {

        /// <summary>
        /// The factory is passed on every call, not held by the step.
        /// </summary>
        IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory);
        /// <summary>
        /// Gibt die Versionsinformation des Datenbank-Update-Schritts zurück.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Gibt den Index / die Reihenfolge innerhalb einer Version an, in der dieser Update-Schritt ausgeführt werden soll.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Beschreibt die Absicht des Update-Schritts (z.?B. „DocumentNumber zu Feldset DocumentData hinzufügen“).
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gibt an, ob dieses Update noch in Entwicklung befindlich ist.
        /// </summary>
        bool InDevelopment { get; }

        /// <summary>
        /// Gibt an, ob dieses Update hidden ist.
        /// </summary>
        bool IsHidden { get; }

        /// <summary>
        /// Gibt an, mit welchem SqlScriptRunner dieses Update durch geführt wird.
        /// </summary>
        ISqlScriptRunner SqlScriptRunner { get; set; }

        /// <summary>
        /// Gibt an, zu welchem Modul dieses Update gehört.
        /// </summary>
        string Module { get; }

        /// <summary>
        /// Gibt an, mit welcher Datenbank dieses Update durch geführt wird.
        /// </summary>
        IDbConnection DbConnection { get; set; }

        /// <summary>
        /// Aktion für Ausgabe.
        /// </summary>
        WriteLog WriteInfoToUI { get; set; }
    }
}
