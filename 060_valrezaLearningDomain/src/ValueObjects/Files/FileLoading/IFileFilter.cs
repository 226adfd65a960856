using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading
{
    public interface IFileFilter
    {
        bool Active { get; set; }

        string Name { get; }

        List<IFileFilterMod> FilterModifications { get; }

        /// <summary>
        /// Bei true wird beim Filtern in jedem Fall der Inh alt geladen, egal welcher Ordner bearbeitet werden soll bzw. welcher bereits aktiv ist.
        /// </summary>
        bool LoadAlways { get; set; }
    }
}
