/*
 * Orders quality-tagged OCR items so a sort puts null entries first, then items from highest to
 * lowest quality.
 */
using System.Collections.Generic;

namespace valreza.Learning.Keyword.KeywordSearch.KeywordOcrItemQualityStorage {
    public class StorageComparer : IComparer<OcrItemQualityStorage> {
        public int Compare(OcrItemQualityStorage x, OcrItemQualityStorage y) {
            // Comparing x at 0.8 with y at 0.5 returns -1, so x sorts first; equal qualities
            // return 0.
            if (x == null && y == null)
                return 0;
            else if (x == null && y != null)
                return -1;
            else if (x != null && y == null)
                return 1;
            else if (x.Quality == y.Quality)
                return 0;
            else
                return x.Quality > y.Quality ? -1 : 1;
        }
    }
}
