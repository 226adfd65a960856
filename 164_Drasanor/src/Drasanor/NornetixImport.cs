/*
 * Reads every XML index file in a source folder and, for each document element in it, produces one
 * content file in the destination folder plus an XML file holding the index-level properties and
 * that document element. TIFF content is merged from all listed files, while a PDF first file is
 * copied on its own. Content paths must resolve inside the source folder. Processed content files
 * and index files are moved to the backup folder when one is given and deleted otherwise.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using valreza.Imaging;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;

namespace Drasanor
{
  public class NornetixImport
  {
    static readonly ILog _log = LogManager.GetLogger(typeof(NornetixImport));

    /// <summary>
    /// Joins with a backslash, then compares the resolved full path with the resolved source
    /// folder; for example, source "in" and contentfile "..\a.tif" resolve outside "in\" and throw.
    /// The unresolved joined path is returned.
    /// </summary>
    private static string GetContentFilePath(string source, string contentfile)
    {
      var path = source + "\\" + contentfile;
      // The trailing separator stops a sibling folder such as "C:\in2" from passing as inside
      // "C:\in".
      var basePath = Path.GetFullPath(source).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      var fullPath = Path.GetFullPath(path);
      if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
      {
        throw new InvalidDataException(String.Format("contentfile {0} is outside of {1}", contentfile, source));
      }
      return path;
    }

    public void MergeFiles(string source, string destination, string backupPath)
    {
      var files = Directory.GetFiles(source, "*.xml");
      for (int i = 0; i < (files.Length); i++)
      {
        var fileName = files[i];
        XElement xDoc;
        // The DTD is skipped and no resolver is set, so no external entities are loaded while
        // parsing.
        using (var reader = XmlReader.Create(fileName, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
        {
          xDoc = XElement.Load(reader);
        }
        XNamespace xmlns = "http://www.w3.org/2001/XMLSchema-instance";

        var docs = xDoc.Descendants("document");
        // Only index-level properties are shared; each document's own properties come with the document itself.
        var properties = xDoc.Descendants("property").Where(p => !p.Ancestors("document").Any());
        foreach (var doc in docs)
        {
          try
          {
            // What Are Files To Merge?
            var primarycontent = doc.Descendants("primarycontent");
            if (primarycontent.Any())
            {
              var el = primarycontent.ElementAt(0);
              var fileElements = el.Descendants("file");
              if (fileElements.Any())
              {
                var infile = new List<string>();
                foreach (var fileElement in fileElements)
                {
                  var contentfile = fileElement.Attribute("contentfile");
                  infile.Add(GetContentFilePath(source, contentfile.Value));
                }

                // Create Result Element
                var result = new XElement(XName.Get("file"));
                var sourcefileName = infile.ElementAt(0); // first file determines sub-/folder
                var destfileName = Path.Combine(destination, Path.GetFileName(sourcefileName)); // first file determines sub-/folder

                // Merge Pages Stuff
                if ((sourcefileName.ToLower()).EndsWith(".pdf"))
                {
                  // File.Copy throws if the destination exists; the catch below then logs it and
                  // leaves this document's content files in place.
                  File.Copy(sourcefileName, destfileName);
                }
                else
                {
                  // All listed files are handed over in their index order.
                  TifSplitter.TiffMerge2(infile.ToArray(), destfileName);
                }

                // Add Properties
                foreach (var xElement in properties)
                {
                  // Adding an element that already has a parent clones it, so every document's
                  // result gets its own copy of the shared properties.
                  result.Add(xElement);
                }

                // Add Former Document
                result.Add(doc);

                // Save Single File
                var newxmlpath = destfileName.GetNewFileName("xml");
                // The saved root is a file element holding the properties followed by the
                // document.
                result.Save(newxmlpath);

                // Remove Old Files
                foreach (var srcfile in infile)
                {
                  // Content files are removed only after both the merged file and its XML were
                  // written.
                  if (!String.IsNullOrEmpty(backupPath))
                  {
                    _log.InfoFormat("Move {0} to {1}", srcfile, backupPath);
                    File.Move(srcfile, Path.Combine(backupPath, Path.GetFileName(srcfile)));
                  }
                  else
                  {
                    _log.InfoFormat("Delete {0}", srcfile);
                    File.Delete(srcfile);
                  }
                }
              }
              else
              {
                _log.ErrorFormat("file-Element is missing");
              }
            }
            else
            {
              _log.ErrorFormat("primarycontent-Element is missing");
            }
          }
          catch (Exception ex)
          {
            // Errors are caught per document, so later documents in the same index still run.
            _log.Error(ex);
          }
        }

        // The index file is removed even if some of its documents failed; a load error, by
        // contrast, is not caught and ends the whole run.
        if (!String.IsNullOrEmpty(backupPath))
        {
          _log.InfoFormat("Move {0} to {1}", fileName, backupPath);
          File.Move(fileName, Path.Combine(backupPath, Path.GetFileName(fileName)));
        }
        else
        {
          _log.InfoFormat("Delete {0}", fileName);
          File.Delete(fileName);
        }
      }
    }
  }
}
