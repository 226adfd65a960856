/*
 * Declares edit states and an interface whose implementers load data and initialize from a
 * Profile.
 */
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.WinForms.CommonDataSync
{
    public enum EditState
    {
        Unknown,
        /// <summary>
        /// Unkonwn is an alias with value zero, so it equals Unknown, and InViewState continues at
        /// one.
        /// </summary>
        Unkonwn = Unknown,
        InViewState,
        InImportState,
        InTestState,
        InEditState,
        NothingSelectedState
    }

    public interface ICompanyOrganizationvalreZaEdit
    {
        void LoadData();
        void Initialize(Profile profile);
    }
}
