/*
 * Converts a DisplayNameTranslationContainer to and from a single line of quoted "LCID=text" items
 * joined by semicolons. CSVStringConverter splits and joins on one separator character, with no
 * handling of quotes or escapes. That is why ToCSV replaces semicolons inside texts before
 * joining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;

namespace valreza.Translation.Domain
{
    public class CSVStringConverter
    {
        private readonly char _splitter = ';';

        public CSVStringConverter(char splitter = ';')
        {
            _splitter = splitter;
        }

        public String[] FromCSV(String csv)
        {
            // Blank input gives an empty array rather than an array holding one empty item.
            if (String.IsNullOrWhiteSpace(csv))
                return new string[0];

            // Splits on every separator, so a separator inside a value breaks that value into
            // separate items.
            return csv.Split(_splitter);
        }

        public String ToCSV(IEnumerable<String> data)
        {
            return String.Join(_splitter.ToString(), data);
        }

        public String ToCSV(params String[] data)
        {
            return String.Join(_splitter.ToString(), data);
        }
    }

    public class DisplayNameTranslationContainerCSVConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DisplayNameTranslationContainerCSVConverter));

        public DisplayNameTranslationContainer FromCSV(String csv)
        {
            if (String.IsNullOrWhiteSpace(csv))
                return null;

            DisplayNameTranslationContainer csvContainer = new DisplayNameTranslationContainer();

            CSVStringConverter converter = new CSVStringConverter(';');
            String[] entries = converter.FromCSV(csv);

            foreach (String fromCSV in entries)
            {
                // An item that fails is logged and skipped, and the remaining items are still
                // read. Failures include an item without '=' (IndexOf gives -1 and Substring
                // throws) and an item with a non-numeric LCID.
                try
                {
                    String txt = fromCSV.Trim('"');
                    // Each item is "LLLL=text" with an LCID of at least four digits before the first
                    // '=' and the text after it, so an item needs more than 5 characters; e.g.
                    // "1031=Haus" gives LCID 1031 and text "Haus".
                    if (txt.Length > 5)
                    {
                        DisplayNameTranslationContainerEntry entry = new DisplayNameTranslationContainerEntry();
                        int separator = txt.IndexOf('=');
                        String lcid = txt.Substring(0, separator);
                        entry.LCID = Int32.Parse(lcid);
                        String text = txt.Substring(separator + 1);
                        entry.Text = text;

                        csvContainer.Add(entry);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return csvContainer;
        }

        public String ToCSV(DisplayNameTranslationContainer displayNameTranslationContainer)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DisplayNameTranslationContainerEntry entry in displayNameTranslationContainer)
            {
                // Pads the LCID with leading zeros to at least four digits.
                String lcid = (entry.LCID.ToString() ?? "").PadLeft(4, '0');
                String text = entry.Text.Replace(";", ",");
                // Each entry becomes a quoted LCID=text item followed by a semicolon. For example,
                // LCID 1031 with text A;B is written as "1031=A,B";, and the replacement keeps the
                // text a single item when it is read back.
                sb.AppendFormat("\"{0}={1}\";", lcid, text);
            }

            // Trims the trailing separator; an empty container gives an empty string.
            String ret = sb.ToString().Trim(';');

            return ret;
        }
    }
}
