/*
 * Fills a combo box with the mapping JSON files and converts between a file's stored
 * CaptureThisToEdiMapping and its editable view model. Loading reads the JSON with Json.NET and
 * maps it through ModelMapper.Mapper. Saving maps back the other way and writes indented JSON,
 * overwriting the file.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels;
using valreza.ElectronicDataInterchange.SchemaMapper;
using valreza.ElectronicDataInterchange.SchemaMapper.Model;
using Newtonsoft.Json;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool
{
    /// <summary>
    /// Reads and writes the mapping JSON files of the folder <see cref="SchemaMappings.MappingFolder"/>.
    /// </summary>
    public static class MappingFileHelper
    {
        public static void FillComboBox(ComboBox comboBox)
        {
            // Clearing first means a missing folder leaves the box empty instead of keeping stale
            // entries.
            comboBox.Items.Clear();
            if (!Directory.Exists(SchemaMappings.MappingFolder))
                return;
            // Entries are sorted by full path, and each path is wrapped so the box shows the file
            // name while the item still holds the full path.
            comboBox.Items.AddRange(Directory.GetFiles(SchemaMappings.MappingFolder, "*.json").OrderBy(x => x)
                                             .Select(x => (object)new MappingFileSelectionModel { FilePath = x }).ToArray());
        }

        public static CaptureThisToEdiMappingModel LoadSelectedMappingModel(string filePath)
        {
            var mapping = JsonConvert.DeserializeObject<CaptureThisToEdiMapping>(File.ReadAllText(filePath));
            return ModelMapper.Mapper.Map<CaptureThisToEdiMappingModel>(mapping);
        }

        public static void SaveMappingModel(string filePath, CaptureThisToEdiMappingModel model)
        {
            var mapping = ModelMapper.Mapper.Map<CaptureThisToEdiMapping>(model);
            File.WriteAllText(filePath, JsonConvert.SerializeObject(mapping, Formatting.Indented));
        }
    }
}
