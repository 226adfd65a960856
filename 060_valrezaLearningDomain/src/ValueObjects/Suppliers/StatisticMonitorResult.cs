using System;

namespace valreza.Learning.Domain.ValueObjects.Suppliers
{
    [Serializable]
    public class StatisticMonitorResult
    {
    }
}
