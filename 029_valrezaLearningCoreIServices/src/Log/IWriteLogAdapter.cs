/*
 * Contract for writing a log message whose type defaults to Info.
 */
namespace valreza.Learning.Core.IServices.Log
{
    public interface IWriteLogAdapter
    {
        void WriteLog(string message, string logType = "Info");
    }
}
