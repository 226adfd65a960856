namespace valreza.Learning.Data.Cache.Cache {
    /// <summary>
    /// Lookup and change calls for the fields of a fingerprint that cannot be trained, keyed by
    /// fingerprint id and field id.
    /// </summary>
    public interface INotTrainableCache {
        /// <summary>
        /// Ruft für eine Fingerprint-Id die in der ProgrammCase hinterlegten nicht trainierbaren Felder ab.
        /// </summary>
        /// <param name="fingerprintId">Die ID, des Fingerprint nach dem das Cache geprüft werden soll.</param>
        /// <returns>Bei Erfolg, eine Liste mit Feld-Id´s, ansonsten <c>null</c>.</returns>
        System.Collections.Generic.List<int> GetStates(int fingerprintId);

        /// <summary>
        /// Fügt für die angegebene Fingerprint-Id das entsprechende nicht-trainierbare Feld hinzu.
        /// </summary>
        /// <param name="fingerprintId">Die ID, des Fingerprint in dessen Programmcase das Feld als nicht-trainierbar geführt wird.</param>
        /// <param name="fieldId">Die ID, des Feldes wird als nicht-trainierbare im Cache hinterlegt.</param>
        void Add(int fingerprintId, int fieldId);

        /// <summary>
        /// Löscht für eine angegebene Fingerprint-Id, die dazugehörigen nicht Traniernbare Feldinformationen im Cache.
        /// </summary>
        /// <param name="fingerprintId">Die ID, des Fingerprint nach dem im Cache gilöscht werden soll.</param>
        /// <param name="fieldId">Die ID, welches Feld in den nicht-trainierbare Feldern im Cache gelöscht werden soll.</param>
        void Remove(int fingerprintId, int fieldId);

        /// <summary>
        /// Initialisiert das Cache und überschreibt ggf. schon vorhandene Cacheobjekte.
        /// </summary>
        /// <param name="initData">Der Datensatz, der für die Initialisierung des Cachobjektes verwendet werden soll. Werte können sein: <c>null, default, new System.Collections.Generic.Dictionary())</c></param>
        void InitializeCache(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> initData);

        /// <summary>
        /// Löscht alle im Cache vorhandenen Datensätze.
        /// </summary>
        void ClearCache();
    }
}
