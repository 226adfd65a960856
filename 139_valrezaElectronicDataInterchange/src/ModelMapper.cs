using System.Linq;
using AutoMapper;
using valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels;
using valreza.ElectronicDataInterchange.SchemaMapper.Model;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool
{
    /// <summary>
    /// Maps the view models to the stored mapping and back. A field mapping is stored with the name of
    /// its schema field and gets its schema field model back by that name.
    /// </summary>
    public static class ModelMapper
    {
        public static IMapper Mapper { get; } = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<SchemaFieldModel, SchemaField>().ReverseMap();
            cfg.CreateMap<SchemaSectionModel, SchemaSection>().ReverseMap();
            cfg.CreateMap<FieldMappingModel, CaptureThisFieldMapping>()
               .ForMember(d => d.SchemaFieldName, o => o.MapFrom(s => s.SchemaFieldModel == null ? null : s.SchemaFieldModel.Name));
            cfg.CreateMap<CaptureThisFieldMapping, FieldMappingModel>().ForMember(d => d.SchemaFieldModel, o => o.Ignore());
            cfg.CreateMap<CaptureThisToEdiMappingModel, CaptureThisToEdiMapping>();
            cfg.CreateMap<CaptureThisToEdiMapping, CaptureThisToEdiMappingModel>()
               .AfterMap((s, d) =>
               {
                   for (int i = 0; i < d.FieldMappings.Count; i++)
                       d.FieldMappings[i].SchemaFieldModel = d.SchemaFields.FirstOrDefault(x => x.Name == s.FieldMappings[i].SchemaFieldName);
               });
        }).CreateMapper();
    }
}
