/*
 * Maps a QALevel to three document counts and a percentage, chosen by its Level. Level 1 yields
 * zeros. Level 2 uses QACountLvl2, or 100 for the percentage. Level 3 prefers the explicit QACount
 * and QaMustBeCorrectCount and otherwise falls back to fixed tables keyed by MinPercent 90 through
 * 99. Each method throws ArgumentNullException for a null level. The count methods return 0 for
 * any other level or for a MinPercent outside the tables, and the percentage method returns 100
 * for an unhandled level or MinPercent.
 */
using valreza.Learning.Domain.Entities.QA;

namespace valreza.Learning.Domain.ValueObjects.QA
{
    public static class QALookup
    {
        public static int GetDocumentCount(QALevel level)
        {
            if (level == null) { throw new System.ArgumentNullException("level"); }

            if (level.Level == 1)
            {
                return 0;
            }
            else if (level.Level == 2)
            {
                return level.QACountLvl2;
            }
            else if (level.Level == 3)
            {
                // An explicit QACount above zero overrides the table. Zero or a negative value
                // falls through to the MinPercent lookup.
                if (level.QACount > 0)
                {
                    return level.QACount;
                }

                // Only MinPercent values 90 to 99 are listed. For example, 95 gives 210. Any other
                // value leaves the switch and ends at the final return 0.
                switch (level.MinPercent)
                {
                    case 90: return 103;
                    case 91: return 115;
                    case 92: return 130;
                    case 93: return 150;
                    case 94: return 175;
                    case 95: return 210;
                    case 96: return 265;
                    case 97: return 353;
                    case 98: return 536;
                    case 99: return 1077;
                }
            }

            return 0;
        }

        public static int GetDocumentMinCount(QALevel level)
        {
            if (level == null) { throw new System.ArgumentNullException("level"); }

            if (level.Level == 1)
            {
                return 0;
            }
            else if (level.Level == 2)
            {
                return level.QACountLvl2;
            }
            else if (level.Level == 3)
            {
                // An explicit QaMustBeCorrectCount above zero wins; otherwise MinPercent picks the
                // table value. For example, 95 gives 102.
                if (level.QaMustBeCorrectCount > 0)
                {
                    return level.QaMustBeCorrectCount;
                }

                switch (level.MinPercent)
                {
                    case 90: return 49;
                    case 91: return 55;
                    case 92: return 62;
                    case 93: return 72;
                    case 94: return 85;
                    case 95: return 102;
                    case 96: return 130;
                    case 97: return 175;
                    case 98: return 265;
                    case 99: return 535;
                }
            }

            return 0;
        }

        public static int GetDocumentMaxCount(QALevel level)
        {
            if (level == null) { throw new System.ArgumentNullException("level"); }

            if (level.Level == 1)
            {
                return 0;
            }
            else if (level.Level == 2)
            {
                return 0;
            }
            else if (level.Level == 3)
            {
                // Both explicit counts must be positive to use the difference. For example,
                // QACount 200 and QaMustBeCorrectCount 190 give 10. If only one is set, the table
                // is used, and every listed MinPercent gives 5.
                if (level.QACount > 0 && level.QaMustBeCorrectCount > 0)
                {
                    return level.QACount - level.QaMustBeCorrectCount;
                }

                switch (level.MinPercent)
                {
                    case 90: return 5;
                    case 91: return 5;
                    case 92: return 5;
                    case 93: return 5;
                    case 94: return 5;
                    case 95: return 5;
                    case 96: return 5;
                    case 97: return 5;
                    case 98: return 5;
                    case 99: return 5;
                }
            }
        
            return 0;
        }

        /// <summary>
        /// Percent correct needed for a given Level
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static float GetPercentCorrectNeeded(QALevel level)
        {
            if (level == null) { throw new System.ArgumentNullException("level"); }
            // For level 3 with both explicit counts, the percentage is derived from those counts.
            if (level.Level == 3 && level.QACount > 0 && level.QaMustBeCorrectCount > 0)
            {
                // Multiplying by 100F makes the division happen in floating point. For example,
                // 190 and 200 give 95.0, and 1 and 3 give about 33.33 rather than 33.
                return level.QaMustBeCorrectCount * 100F / level.QACount;
            }

            if (level.Level == 1)
            {
                return 0F;
            }
            else if (level.Level == 2)
            {
                return 100F;
            }
            else if (level.Level == 3)
            {
                // Reached only when the explicit counts are not both positive. For example,
                // MinPercent 95 gives 97.5, and an unlisted value falls through to 100.
                switch (level.MinPercent)
                {
                    case 90: return 95F;
                    case 91: return 95.5F;
                    case 92: return 96F;
                    case 93: return 96.5F;
                    case 94: return 97F;
                    case 95: return 97.5F;
                    case 96: return 98F;
                    case 97: return 98.5F;
                    case 98: return 99F;
                    case 99: return 99.5F;
                }
            }

            return 100F;
        }
    }
}
