/*
 * Flags enum of report kinds whose values are distinct powers of two, so they combine: FieldQuotas
 * | DoctypeQuotas gives 9.
 */
using System;

namespace valreza.Learning.Core.Services.Reports
{
    [Flags]
    public enum ReportType
    {
        None = 0,
        FieldQuotas = 1,
        ValbeNorompletionTime = 2,
        SupplierQuotas = 4,
        DoctypeQuotas = 8,
        GlobalTrainingTime = 0x10,
        FieldDetails = 0x20
    }
}
