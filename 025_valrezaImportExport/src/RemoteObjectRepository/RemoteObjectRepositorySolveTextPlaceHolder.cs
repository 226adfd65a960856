/*
 * Fills text placeholders in a repository's SourcePrefix and SourcePostfix: first the level-2
 * organisation placeholder with col2, then the client-number placeholders with the client number.
 * A null argument skips its replacement and leaves its placeholder in place. Example: prefix
 * "{CompanyOrganizationvalreZa2}\{MandantNo}_" with col2 "A" and client "12" becomes "A\12_".
 */
namespace valreza.ImportExport.RemoteObjectRepository
{
    public static class RemoteObjectRepositorySolveTextPlaceHolder
    {
        public static void SolveTextPlaceHolders(IRemoteObjectRepository repo, string clientNumber, string col2)
        {
            if (repo == null) { throw new System.ArgumentNullException("repo"); }
            if (col2 != null)
            {
                repo.SourcePrefix = MandantNoReplacement.ReplaceCompanyOrganizationvalreZa2(repo.SourcePrefix, col2);
                repo.SourcePostfix = MandantNoReplacement.ReplaceCompanyOrganizationvalreZa2(repo.SourcePostfix, col2);
            }

            if (clientNumber != null)
            {
                repo.SourcePrefix = MandantNoReplacement.ReplaceClientNo(repo.SourcePrefix, clientNumber);
                repo.SourcePostfix = MandantNoReplacement.ReplaceClientNo(repo.SourcePostfix, clientNumber);
            }
        }
    }

    public static class MandantNoReplacement
    {
        /// <summary>
        /// Both MandantNo and CompanyOrganizationvalreZa3 stand for the client number, e.g.
        /// "T_{MandantNo}_" with "12" gives "T_12_".
        /// </summary>
        public static string ReplaceClientNo(string text, string clientNumber)
        {
            // Blank text is returned unchanged; an empty client number simply removes both
            // placeholders.
            if (string.IsNullOrWhiteSpace(text)) return text;
            text = text.Replace("{MandantNo}", clientNumber);
            text = text.Replace("{CompanyOrganizationvalreZa3}", clientNumber);
            return text;
        }
        public static string ReplaceCompanyOrganizationvalreZa2(string text, string col2)
        {
            // Blank text is returned unchanged, as in ReplaceClientNo.
            if (string.IsNullOrWhiteSpace(text)) return text;

            var replaced = text.Replace("{CompanyOrganizationvalreZa2}", col2);
            return replaced;
        }
    }
}
