using System;

namespace valreza.Learning.Domain.Entities.Reports
{
    [Serializable]
    public class FieldValueTimeSeriesData
    {
    }
}
