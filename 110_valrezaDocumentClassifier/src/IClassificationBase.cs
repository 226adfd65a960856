/*
 * Shared contract for classification components: an exception hook, directory and file paths, a
 * test mode flag, the current page and page count, an optional parent IClassificationBase, a
 * post-setup hook, and doctype lookup by name.
 */
using valreza.DocumentClassifier.Configuration;
using System;

namespace valreza.DocumentClassifier
{
    public interface IClassificationBase
    {
        void HandleException(Exception ex);

        string ErrorDir { get; set; }

        string WorkingFile { get; set; }

        string ClassificationDir { get; set; }

        string DoctypeConfigurationFile { get; set; }

        bool Testmode { get; set; }

        int Page { get; set; }

        int PageCount { get; set; }

        IClassificationBase Parent { get; set; }

        void PostSetRecognitionObjects();

        Doctype GetDoctypeConfiguration(string name);
    }
}
