namespace valreza.Learning.Data.Cache.Cache {
    public class NotTrainableCache : INotTrainableCache {
        /// <summary>
        /// Die Zwischenverwaltung der nicht traniernbare Felder nach Fingerprint und Feld.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> _stateCache;

        /// <summary>
        /// The store starts empty, so every lookup returns null until fields are added or a set is
        /// loaded.
        /// </summary>
        public NotTrainableCache() {
            _stateCache = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
        }

        /// <summary>
        /// Ruft für eine Fingerprint-Id die in der ProgrammCase hinterlegten nicht trainierbaren Felder ab.
        /// </summary>
        /// <param name="fingerprintId">Die ID, des Fingerprint nach dem das Cache geprüft werden soll.</param>
        /// <returns>Bei Erfolg, eine Liste mit Feld-Id´s, ansonsten <c>null</c>.</returns>
        public System.Collections.Generic.List<int> GetStates(int fingerprintId) {
            // The returned list is the stored one, so a caller that edits it changes the store
            // directly.
            if (_stateCache.ContainsKey(fingerprintId)) {
                // Speicher-/Performance-Optimierung: Rückgabe des Speicherzeigers, anstatt eines neu angelegten Listenobjektes
                return _stateCache[fingerprintId];
            } else return null;
        }

        /// <summary>
        /// Fügt für die angegebene Fingerprint-Id das entsprechende nicht-trainierbare Feld hinzu.
        /// </summary>
        /// <param name="fingerprintId">Die ID, des Fingerprint in dessen Programmcase das Feld als nicht-trainierbar geführt wird.</param>
        /// <param name="fieldId">Die ID, des Feldes wird als nicht-trainierbare im Cache hinterlegt.</param>
        public void Add(int fingerprintId, int fieldId) {
            // Each fingerprint's list holds a field at most once, so adding a field that is
            // already present leaves the store as it was.
            if (_stateCache.ContainsKey(fingerprintId)) {
                //--> Fingerprint-Programmstories ist bekannt in der Cache (nicht-trainierbarkeitsliste)
                if (!_stateCache[fingerprintId].Contains(fieldId)) _stateCache[fingerprintId].Add(fieldId);
            } else {
                // A fingerprint gets a key only together with its first field, so a stored list
                // starts non-empty.
                _stateCache.Add(fingerprintId, new System.Collections.Generic.List<int>());
                _stateCache[fingerprintId].Add(fieldId);
            }
        }

        /// <summary>
        /// Löscht für eine angegebene Fingerprint-Id, die dazugehörigen nicht Traniernbare Feldinformationen im Cache.
        /// </summary>
        /// <param name="fingerprintId">Die ID, des Fingerprint nach dem im Cache gilöscht werden soll.</param>
        /// <param name="fieldId">Die ID, welches Feld in den nicht-trainierbare Feldern im Cache gelöscht werden soll.</param>
        public void Remove(int fingerprintId, int fieldId) {
            if (_stateCache.ContainsKey(fingerprintId)) {
                // The loop removes every copy of the field. Add never stores a duplicate, but
                // lists loaded through InitializeCache may hold one, e.g. [4, 4] becomes [].
                while (_stateCache[fingerprintId].Contains(fieldId)) {
                    _stateCache[fingerprintId].Remove(fieldId);
                }
                // Dropping the key once its list is empty keeps the rule that GetStates returns
                // null, never an empty list, for a fingerprint with no fields left.
                if (!(_stateCache[fingerprintId].Count > 0)) _stateCache.Remove(fingerprintId);
            }
        }

        /// <summary>
        /// Initialisiert das Cache und überschreibt ggf. schon vorhandene Cacheobjekte.
        /// </summary>
        /// <param name="initData">Der Datensatz, der für die Initialisierung des Cachobjektes verwendet werden soll. Werte können sein: <c>null, default, new System.Collections.Generic.Dictionary())</c></param>
        public void InitializeCache(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> initData) {
            _stateCache.Clear();
            // The passed dictionary is used as the store itself. Later Add, Remove and ClearCache
            // calls change the caller's dictionary and lists. On null the store is only emptied.
            if (initData != null) _stateCache = initData;
        }

        /// <summary>
        /// Löscht alle im Cache vorhandenen Datensätze.
        /// </summary>
        public void ClearCache() {
            // This keeps the current dictionary object. After InitializeCache, that is the
            // dictionary the caller passed in, so the caller sees it emptied.
            _stateCache.Clear();
        }
    }
}
