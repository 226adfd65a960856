/*
 * Converts an IReport into any output type T chosen by the implementer.
 */
namespace valreza.Learning.Core.Services.Reports
{
    public interface IReportTranslator<T>
    {
        T Translate(IReport report);
    }
}
