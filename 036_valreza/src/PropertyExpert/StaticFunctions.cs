/*
 * Parses two numeric ids out of a file name split at underscores.
 */
using System;
using System.IO;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Log;
using Ninject;
using valreza.AF.Common.IoC_Kernel;

namespace valreza.PropertyExpert
{
    public static class StaticFunctions
    {
        /// <summary>
        /// The first fragment becomes documentId and the second belegId, so 12_34.pdf gives
        /// documentId 12 and belegId 34. A name without an underscore, or with non-numeric
        /// fragments, throws.
        /// </summary>
        public static void ExtractInfoFromFileName(string fileName, out int belegId, out int documentId)
        {
            var fragments = Path.GetFileNameWithoutExtension(fileName).Split('_');
            belegId = Int32.Parse(fragments[1]);
            documentId = Int32.Parse(fragments[0]);
        }
    }
}
