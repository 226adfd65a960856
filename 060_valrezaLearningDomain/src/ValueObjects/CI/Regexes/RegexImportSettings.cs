/*
 * Serializable pair of regex import options: a zero-fill flag and a Lenght value, with plain
 * accessors and defaults of false and 0.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.CI.Regexes
{
    [Serializable]
    public class RegexImportSettings
    {
        #region Fields

        private bool fillWithZeroes;
        private int lenght;

        #endregion

        #region public Props

        public bool FillWithZeroes
        {
            get { return fillWithZeroes; }
            set { fillWithZeroes = value; }
        }

        public int Lenght
        {
            get { return lenght; }
            set { lenght = value; }
        }

        #endregion
    }
}
