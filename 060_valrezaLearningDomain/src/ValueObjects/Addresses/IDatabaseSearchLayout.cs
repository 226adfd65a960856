using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// Column layout of a searchable value list (or of a list of them).
    /// </summary>
    public interface IDatabaseSearchLayout
    {
        Dictionary<string, ColumnDisplaySettings> ColumnDisplaySettings { get; }

        string KeyColumnName { get; }

        string ClientIdColumnName { get; }

        string IdColumnName { get; }

        int NumberOfMaxValuesToSelect { get; set; }

        bool IgnoreClientFilter { get; set; }
    }
}
