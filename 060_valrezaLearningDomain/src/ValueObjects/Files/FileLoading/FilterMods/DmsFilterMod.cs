/*
 * File filter mod of type Dms that carries a DmsFpId, reports a fixed name and starts active,
 * unlike MaxCountFileFilterMod, whose constructor switches itself off.
 */
namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading.FilterMods
{
    public class DmsFilterMod : IFileFilterMod
    {
        public int DmsFpId { get; set; }
        public string Name
        {
            get
            {
                return "Dms";
            }
        }

        private bool active = true;
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public FileLoadingModType modType
        {
            get
            {
                return FileLoadingModType.Dms;
            }
        }
    }
}
