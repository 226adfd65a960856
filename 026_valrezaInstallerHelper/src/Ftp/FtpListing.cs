/*
 * Lists the files of one FTP folder in two steps. It first reads the name listing, then asks the
 * server for each name's size and timestamp in two further requests. Names whose size or date
 * cannot be read are left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace valreza.Installer.Helper.Ftp
{
    /// <summary>
    /// Lists the files of one FTP folder with their size and date.
    /// </summary>
    internal static class FtpListing
    {
        public static List<(string Name, long Size, DateTime Date)> GetFiles(string folderUrl, string user, string password)
        {
            // Exactly one trailing slash, so folder plus name forms the file URL whether or not
            // the caller's URL ended with a slash.
            var folder = folderUrl.TrimEnd('/') + "/";
            var names = new List<string>();
            using (var reader = new StreamReader(Request(folder, WebRequestMethods.Ftp.ListDirectory, user, password).GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Blank lines are skipped, and Path.GetFileName keeps only the last path
                    // segment of each entry.
                    if (!string.IsNullOrWhiteSpace(line)) names.Add(Path.GetFileName(line.Trim()));
                }
            }

            var files = new List<(string, long, DateTime)>();
            foreach (var name in names)
            {
                // A WebException on either request drops only that entry; the others are still
                // returned, in listing order.
                try
                {
                    long size;
                    using (var response = Request(folder + name, WebRequestMethods.Ftp.GetFileSize, user, password)) size = response.ContentLength;
                    using (var response = Request(folder + name, WebRequestMethods.Ftp.GetDateTimestamp, user, password)) files.Add((name, size, response.LastModified));
                }
                catch (WebException)
                {
                    // Unterordner haben keine Größe
                }
            }

            return files;
        }

        private static FtpWebResponse Request(string url, string method, string user, string password)
        {
            var request = (FtpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Credentials = new NetworkCredential(user, password);
            // Requests use passive mode, and with KeepAlive off every listing, size and date
            // request uses a connection of its own.
            request.UsePassive = true;
            request.KeepAlive = false;
            return (FtpWebResponse)request.GetResponse();
        }
    }
}
