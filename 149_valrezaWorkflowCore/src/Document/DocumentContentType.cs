/*
 * Two serializable enums tag a document with its content format and the channel it came in
 * through.
 */
using System;

namespace valreza.Workflow.Core.Document
{
    [Serializable]
    public enum DocumentContentType
    {
        /// <summary>
        /// Zero is the enum default, so an unset content type reads as Unknown.
        /// </summary>
        Unknown = 0,
        Tiff = 1,
        Pdf = 2,
        Jpeg = 3,
        TextAscii = 4,
        TextUnicode = 5,
        Email = 6,
        Word = 7,
        Excel = 8
    }

    [Serializable]
    public enum DocumentInputChannel
    {
        /// <summary>
        /// Zero is also the default here, so an unset channel reads as Unknown.
        /// </summary>
        Unknown = 0,
        FileInput = 1,
        ScanInput = 2,
        EmailServer = 3,
        Ftp = 4,
        Http = 5
    }
}
