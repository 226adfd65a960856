/*
 * Builds the lookup lists of the schema field grid: every FieldMappingCategory value with its
 * name, and every concrete IEdiParser class in the parsers' assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Presentation;
using valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels;
using valreza.ElectronicDataInterchange.Parser;
using valreza.ElectronicDataInterchange.SchemaMapper.Model;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool
{
    /// <summary>
    /// Lookup lists of the schema field grid: the categories and the parsers of the EDI assembly.
    /// </summary>
    public static class LookupDataCreator
    {
        public static List<CategoryModels> CreateCategoryModels()
        {
            // Values come in the enum's value order, and the display text is just the member name.
            return Enum.GetValues(typeof(FieldMappingCategory)).Cast<FieldMappingCategory>()
                       .Select(x => new CategoryModels { Value = x, DisplayValue = x.ToString() }).ToList();
        }

        public static List<ParserModels> CreateListOfParsers()
        {
            // Only classes in the assembly that declares IEdiParser are found, and interfaces and
            // abstract classes are left out. A parser without a DisplayNameAttribute shows its
            // type name, and the full type name is what gets stored.
            return typeof(IEdiParser).Assembly.GetTypes()
                                     .Where(x => typeof(IEdiParser).IsAssignableFrom(x) && x.IsClass && !x.IsAbstract)
                                     .Select(x => new ParserModels
                                     {
                                         DisplayName = ((DisplayNameAttribute)Attribute.GetCustomAttribute(x, typeof(DisplayNameAttribute)))?.DisplayName ?? x.Name,
                                         ParserFullName = x.FullName
                                     }).ToList();
        }
    }
}
