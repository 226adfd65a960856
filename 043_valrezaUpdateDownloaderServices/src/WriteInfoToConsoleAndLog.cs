/*
 * Declares a callback that takes one message string and returns nothing.
 */
namespace valreza.Update.Downloader.Services
{
    public delegate void WriteInfoToConsoleAndLog(string message);
}
