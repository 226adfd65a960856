/*
 * Provides general-purpose extension methods: shallow copies of lists and dictionaries, lazy
 * chunking and flattening of sequences, BinaryFormatter serialization with an optional GZip layer,
 * file copy and move helpers that carry a companion file along, conversion between absolute and
 * "..\" relative paths, umlaut and accent substitution, digit padding, and mapping integers to
 * Windows Forms keys. The zip pair shares one byte layout. ToZipByteArray serializes through
 * ToByteArray, compresses the result and prefixes the uncompressed length.
 * ToObjectFromZipByteArray reads that prefix back, decompresses the rest and hands the bytes to
 * ToObject. The file helpers derive every companion name through GetNewFileName, and
 * GetFilenameWithDirectory reverses what GetRelativeFileName produces.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using Ionic.Zlib;

#endregion

namespace valreza.AF.Common.Extensions
{
    #region

    public static class CoreExtensions
    {
        /// <summary>
        /// Used only by MoveFilesTo to record move and delete failures.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger( typeof( CoreExtensions ) );

        #region Methods

        #region List

        /// <summary>
        /// Included: List&lt;List&lt;T&gt;&gt;  - Dictionary&lt;TKey, List&lt;T&gt;&gt; -Dictionary&lt;TKey, T[]&gt;
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="toCombine"></param>
        /// <returns></returns>
        public static IEnumerable<T> Combine<T>(this IEnumerable<ICollection<T>> toCombine)
        {
            // Flattens lazily with SelectMany, so [[1,2],[3]] yields 1, 2, 3 in order, and nothing
            // is read until the result is enumerated.
            return toCombine.SelectMany(v => v);
        }

        /// <summary>
        /// Clones the specified input.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static List<T> Clone<T>(this List<T> input)
        {
            // Items that implement ICloneable are replaced by their Clone result. All other items
            // are added as the same reference, so the copy is only as deep as each item's Clone. A
            // null list throws when the foreach starts, unlike the string overload below.
            var array = new List<T>();
            foreach (var obj in input)
            {
                if (obj is ICloneable)
                {
                    array.Add((T)((ICloneable)obj).Clone());
                }
                else
                {
                    array.Add(obj);
                }
            }

            return array;
        }

        /// <summary>
        /// Clones the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static List<string> Clone(this List<string> input)
        {
            // A List<string> argument binds to this overload rather than the generic one. Null is
            // passed through, and because strings are immutable, copying the references gives an
            // independent list.
            if (input == null)
                return null;
            List<string> array = new List<string>();
            foreach (var item in input)
            {
                array.Add(item);
            }

            return array;
        }

        /// <summary>
        /// Chunks the specified source.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">The source.</param>
        /// <param name="chunksize">The size chunk.</param>
        /// <returns></returns>
        public static IEnumerable<IEnumerable<T>> Chunk<T>( this IEnumerable<T> source, int chunksize )
        {
            // Because this is an iterator method, the null check runs only when enumeration
            // begins, not at the call itself.
            if ( source == null )
            {
                throw new ArgumentNullException( "source" );
            }

            // Each round re-runs Any, Take and Skip over an ever longer Skip chain, so the source
            // is re-enumerated from its start every time. For example, 5 items with chunksize 2
            // give [1,2], [3,4], [5]. Each yielded chunk is itself lazy.
            while ( source.Any() )
            {
                yield return source.Take( chunksize );
                source = source.Skip( chunksize );
            }
        }

        #endregion

        #region Hashtable

        /// <summary>
        /// Clones the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static Dictionary<string, string> Clone( this Dictionary<string, string> input )
        {
            // Null is passed through. The copy uses the default string comparer, not the comparer
            // of input.
            if ( input == null )
                return null;
            Dictionary<string, string> array = new Dictionary<string, string>();
            foreach ( KeyValuePair<string, string> item in input )
            {
                array.Add( item.Key, item.Value );
            }

            return array;
        }

        #endregion

        #region Object

        /// <summary>
        /// Konvertiert in Object
        /// </summary>
        /// <param name="input">byte[]</param>
        /// <returns></returns>
        public static object ToObject(this object input)
        {
            // Null and DBNull.Value both map to null. Any other value must be a byte[], or the
            // cast throws InvalidCastException. The cast also makes the call bind to the byte[]
            // overload instead of this one.
            if ( input == null )
            {
                return null;
            }
            if (input == DBNull.Value)
            {
                return null;
            }
            return ToObject((byte[])input);
        }

        /// <summary>
        /// Dekomprimiert byte[] und konvertiert diese in das entsprechende Object
        /// </summary>
        /// <typeparam name="T">Zu returnierendes Object</typeparam>
        /// <param name="arrBytes"></param>
        /// <returns></returns>
        public static T ToObjectFromZipByteArray<T>( this byte[] arrBytes )
        {
            // The cast to object selects the non-generic overload, and its result is then cast to
            // T, which throws InvalidCastException on a type mismatch.
            return (T)ToObjectFromZipByteArray( (object)arrBytes );
        }

        /// <summary>
        /// Dekomprimiert byte[] und konvertiert diese in das entsprechende Object
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static object ToObjectFromZipByteArray(this object input)
        {
            if ( input == null )
            {
                return null;
            }
            if (input == DBNull.Value)
            {
                return null;
            }
            // The first four bytes hold the uncompressed length that ToZipByteArray wrote with
            // BitConverter. For example, a 1000-byte serialized object that compresses to 300
            // bytes arrives as 304 bytes whose prefix decodes to 1000, and that value sizes the
            // buffer.
            byte[] byteArray = (byte[])input;
            var buffer = new byte[BitConverter.ToInt32( byteArray, 0 )];
            using( MemoryStream ms = new MemoryStream() )
            {
                // Only the bytes after the four-byte prefix are GZip data, so only they are
                // copied, and the stream is rewound before the decompressor reads it.
                ms.Write( byteArray, 4, byteArray.Length - 4 );
                ms.Position = 0;

                GZipStream gzip = new GZipStream( ms, CompressionMode.Decompress );
                gzip.Read( buffer, 0, buffer.Length );
                // The decompressed bytes always go through BinaryFormatter deserialization in
                // ToObject.
                return ToObject(buffer);
            }

        }

        /// <summary>
        /// Komprimiert Object in byte[]
        /// </summary>
        /// <param name="obj">Zu komprimierende Object</param>
        /// <returns></returns>
        public static byte[] ToZipByteArray( this object obj )
        {
            if ( obj == null )
            {
                return null;
            }

            // ToByteArray returns a byte[] unchanged and serializes anything else. The length is
            // taken before compression because the reader needs it to size its buffer.
            var input = ToByteArray(obj);
            var length = input.Length;
            using ( MemoryStream ms = new MemoryStream() )
            {
                // The third argument keeps ms open after the GZip stream is closed, so its
                // contents can still be read below.
                Stream compressedStream = new GZipStream(ms, CompressionMode.Compress, true);

                compressedStream.Write( input, 0, input.Length );
                compressedStream.Flush();
                // Closing writes the remaining compressed data and the GZip trailer, so ToArray is
                // called only after this.
                compressedStream.Close();

                byte[] arrOut;
                // Output layout: the four length bytes at offset 0, followed by the compressed
                // bytes from offset 4. ToObjectFromZipByteArray reads exactly this layout.
                arrOut = new byte[ms.ToArray().Length + 4];
                Buffer.BlockCopy( ms.ToArray(), 0, arrOut, 4, ms.ToArray().Length );
                Buffer.BlockCopy( BitConverter.GetBytes( length ), 0, arrOut, 0, 4 );
                return arrOut;
            }
        }

        /// <summary>
        /// Konvertiert in Object
        /// </summary>
        /// <param name="arrBytes"></param>
        /// <returns></returns>
        public static object ToObject( this byte[] arrBytes )
        {
            // An empty array yields null, while a null array throws on Length.
            if (arrBytes.Length == 0)
            {
                return null;
            }
            using ( MemoryStream ms = new MemoryStream() )
            {
                var binForm = new BinaryFormatter();
                ms.Write( arrBytes, 0, arrBytes.Length );
                // The stream is rewound after writing so that Deserialize starts at the first
                // byte.
                ms.Seek( 0, SeekOrigin.Begin );
                return binForm.Deserialize( ms );
            }
        }

        /// <summary>
        /// Konvertiert in Object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="arrBytes"></param>
        /// <returns></returns>
        public static T ToObject<T>( this byte[] arrBytes )
        {
            return (T)ToObject( arrBytes );
        }

        /// <summary>
        /// Konvertiert Object in byte[]
        /// </summary>
        /// <param name="obj">Zu komprimierende Object</param>
        /// <returns></returns>
        public static byte[] ToByteArray( this object obj )
        {
            if ( obj == null )
            {
                return null;
            }

            // A byte[] comes back as the same instance, not a copy, so the caller and the result
            // share it.
            var returnByteArray = obj as byte[];
            if ( returnByteArray != null )
            {
                return returnByteArray;
            }

            BinaryFormatter formatter = new BinaryFormatter();
            using ( MemoryStream ms = new MemoryStream() )
            {
                // BinaryFormatter throws SerializationException for types not marked as
                // serializable.
                formatter.Serialize( ms, obj );
                return ms.ToArray();
            }
        }

        #endregion

        #region String

        /// <summary>
        /// Kopiert eine Datei an einen neuen Dateipfad
        /// </summary>
        /// <param name="input">Datei, um kopiert zu werden</param>
        /// <param name="newDir">neuer Pfad (nur bis zum Ordner)</param>
        /// <param name="overwrite">Wenn True, Datei wird ueberschrieben</param>
        /// <param name="copyOther">Wenn True, andere Dateien (mit gleichem Namen)
        /// wie die original werden auch kopiert</param>
        public static void CopyFilesTo( this string input, string newDir, bool overwrite, bool copyOther )
        {
            // The extension comparison ignores case through ToUpper, so .xml, .XML and .Xml all
            // take the first branch.
            string ext = Path.GetExtension( input );
            // Makes newDir end in exactly one backslash so file names can be appended directly.
            // Both C:\out and C:\out\\ become C:\out\.
            newDir = newDir.TrimEnd('\\') + "\\";
            if (ext != null && ext.ToUpper() == ".XML")
            {
                // For an XML input, the companion is the first file that exists among .pdf, .tif
                // and .tiff with the same base name. It is copied under that base name. If none
                // exists, the exception is thrown before the XML itself is copied.
                if ( copyOther )
                {
                    if ( File.Exists( input.GetNewFileName( "pdf" ) ) )
                        File.Copy( input.GetNewFileName( "pdf" ), newDir + Path.GetFileNameWithoutExtension( input ) + ".pdf", overwrite );
                    else if ( File.Exists( input.GetNewFileName( "tif" ) ) )
                        File.Copy( input.GetNewFileName( "tif" ), newDir + Path.GetFileNameWithoutExtension( input ) + ".tif", overwrite );
                    else if ( File.Exists( input.GetNewFileName( "tiff" ) ) )
                        File.Copy( input.GetNewFileName( "tiff" ), newDir + Path.GetFileNameWithoutExtension( input ) + ".tiff", overwrite );
                    else
                        throw new Exception( "Keine dazu gehörige Datei vorhanden: " + input );
                }
                // The main file keeps its own name. File.Copy throws if the target exists and
                // overwrite is false.
                File.Copy( input, newDir + Path.GetFileName( input ), overwrite );
            }
            else
            {
                // For any other input, the companion is the .xml file with the same base name, and
                // it is copied before the input.
                if ( copyOther )
                {
                    if ( File.Exists( input.GetNewFileName( "xml" ) ) )
                        File.Copy( input.GetNewFileName( "xml" ), newDir + Path.GetFileNameWithoutExtension( input ) + ".xml", overwrite );
                    else
                        throw new Exception( "Keine dazu gehörige Datei vorhanden: " + input );
                }
                File.Copy( input, newDir + Path.GetFileName( input ), overwrite );
            }
        }

        /// <summary>
        /// Reduziert das Textfelder auf die angegebene Länge und fügt am Ende ... an.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string ReduceString( this string input, int maxLength )
        {
            // Limits below 10 are raised to 10, so the result always has room for at least seven
            // characters plus the ellipsis.
            maxLength = Math.Max( maxLength, 10 );
            if ( input.Length > maxLength )
            {
                // Keeps maxLength minus three characters and appends "...", so the result is
                // exactly maxLength long. For example, a 15-character input with maxLength 5
                // becomes its first 7 characters plus "...". A null input throws on Length.
                return input.Substring(0, maxLength - "...".Length) + "...";
            }
            return input;
        }

        /// <summary>
        /// verschiebt eine Datei an einen neuen Dateipfad
        /// </summary>
        /// <param name="input"></param>
        /// <param name="newDir"></param>
        /// <param name="overwrite"></param>
        /// <param name="copyOther"></param>
        /// <param name="newFileName">the new file name of input file</param>
        public static void MoveFilesTo( this string input, string newDir, bool overwrite, bool copyOther, string newFileName )
        {
            if ( input == null )
                throw new ArgumentNullException( "input" );
            newDir = newDir.TrimEnd('\\') + "\\";

            // newFileName names the moved main file, and its base name is reused for the
            // companion. For example, input C:\in\a.tif with newDir C:\out and newFileName b.tif
            // moves C:\in\a.xml to C:\out\b.xml and the input to C:\out\b.tif.
            string newFilePath = Path.Combine(newDir, newFileName);
            string newBaseName = newDir + Path.GetFileNameWithoutExtension(newFileName);
            string newXmlName = newBaseName + ".xml";
            if (Path.GetExtension(input).ToUpper() == ".XML")
            {
                // The companion search order matches CopyFilesTo: pdf, then tif, then tiff. The
                // companion moves first, so a missing one throws before the XML moves.
                if (copyOther)
                {
                    if (File.Exists(input.GetNewFileName("pdf")))
                        File.Move(input.GetNewFileName("pdf"), newBaseName + ".pdf");
                    else if (File.Exists(input.GetNewFileName("tif")))
                        File.Move(input.GetNewFileName("tif"), newBaseName + ".tif");
                    else if (File.Exists(input.GetNewFileName("tiff")))
                        File.Move(input.GetNewFileName("tiff"), newBaseName + ".tiff");
                    else
                        throw new Exception("Keine dazu gehörige Datei vorhanden: " + input);
                }
                // File.Move throws if newFilePath already exists. Only the non-XML branch clears
                // its targets beforehand.
                File.Move(input, newFilePath);
            }
            else
            {
                if ( copyOther )
                {
                    // Existing targets are deleted first because File.Move does not replace files.
                    // File.Delete ignores a missing file. A failure deleting the XML target
                    // propagates, while a failure deleting the main target is only logged.
                    File.Delete( newXmlName );
                    try
                    {
                        File.Delete( newFilePath );
                    }
                    catch (Exception ex)
                    {
                        Log.Warn( ex );
                    }
                    // GetXmlFileName swaps the input's extension for .xml in the same folder.
                    var fileName = input.GetXmlFileName();
                    if ( File.Exists( fileName ) )
                    {
                        File.Move( fileName, newXmlName );
                    }
                    else
                    {
                        throw new Exception( "Keine dazu gehörige Datei vorhanden: " + input );
                    }
                }
                try
                {
                    File.Move( input, newFilePath );
                }
                catch (Exception ex)
                {
                    // A failed main move is logged and then rethrown unchanged.
                    Log.Warn( ex );
                    throw;
                }
            }
        }

        /// <summary>
        /// Copied all dirs and files without deleting orphan files
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <param name="targetFolder"></param>
        public static void CopyFolder( this string sourceFolder, string targetFolder )
        {
            // Recurses depth first. The target directory is created first (this does nothing if it
            // already exists). Each subdirectory is mirrored by substituting targetFolder into its
            // path, and then the files are copied with overwrite. Files in the target that have no
            // source counterpart are left in place.
            var directories = Directory.GetDirectories(sourceFolder);

            Directory.CreateDirectory( targetFolder );

            foreach ( var srcPath in directories )
            {
                var tgtPath = srcPath.Replace( sourceFolder, targetFolder );
                CopyFolder( srcPath, tgtPath );
            }

            foreach ( var f in Directory.GetFiles( sourceFolder ) )
            {
                var t = Path.Combine(targetFolder, Path.GetFileName(f));
                File.Copy( f, t, true );
            }
        }

        /// <summary>
        /// ermittelt den relativen Dateipfad ausgehen von dem angegebenem scriptPath
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="scriptPath"></param>
        /// <returns></returns>
        public static string GetRelativeFileName( this string fileName, string scriptPath )
        {
            // Trailing backslashes are stripped from both paths so that C:\a\ and C:\a compare
            // equal.
            string directory = Path.GetDirectoryName(fileName).TrimEnd('\\');
            scriptPath = scriptPath.TrimEnd( '\\' );

            // Same folder, compared ignoring case: only the bare file name is returned.
            if ( scriptPath.ToLower() == directory.ToLower() )
                return Path.GetFileName( fileName );

            else if ( scriptPath.IndexOf( directory, StringComparison.Ordinal ) > -1 )
            {
                // scriptPath lies below the file's folder, so the loop climbs from scriptPath one
                // parent at a time and adds ..\ per level. For example, file C:\a\f.txt with
                // script C:\a\b\c gives ..\..\f.txt. The containment test and the loop comparison
                // are case-sensitive, and reaching the root without a match returns null.
                string newDir = "";
                while ( scriptPath != directory )
                {
                    var dir = Directory.GetParent(scriptPath);
                    if ( dir == null )
                        return null;
                    scriptPath = dir.FullName.TrimEnd( '\\' );
                    newDir += "..\\";
                }
                return newDir += Path.GetFileName( fileName );
            }
            else if ( directory.IndexOf( scriptPath, StringComparison.Ordinal ) > -1 )
            {
                // The file's folder lies below scriptPath, so scriptPath and the leading backslash
                // are stripped. For example, file C:\a\b\f.txt with script C:\a gives b\f.txt.
                return fileName.Replace( scriptPath, "" ).TrimStart( '\\' );
            }

            // For unrelated paths, the absolute fileName is returned unchanged.
            return fileName;
        }

        /// <summary>
        /// Erzeugt einen vollständigen Pfad für die angegebenen Eingangsparameter.
        /// Z.B. C: und 1\2 => C:\1\2
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="directory"></param>
        /// <returns></returns>
        public static string GetFilenameWithDirectory(this string filePath, string directory)
        {
            // Reverses GetRelativeFileName. Without a base directory, the path is returned as
            // given.
            if (string.IsNullOrEmpty(directory))
                return filePath;

            int numberOfLevels = 0;
            // Counts and strips each leading ..\. For example, ..\..\f.txt with directory C:\a\b\c
            // counts two levels, climbs to C:\a and returns C:\a\f.txt.
            while(filePath.StartsWith("..\\"))
            {
                filePath = filePath.Substring(3);
                numberOfLevels++;
            }


            directory = directory.TrimEnd('\\');

            //bis zum angegebenen Verzeichnis hochsteigen
            for (int i = 0; i < numberOfLevels; i++)
            {
                var parent = Directory.GetParent(directory);
                // Climbing past the root yields null.
                if (parent == null)
                    return null;
                directory = parent.FullName;
            }

            directory = directory.TrimEnd('\\');
            // Trimming both parts leaves exactly one backslash between them.
            filePath = filePath.TrimStart('\\');
            return directory + "\\" + filePath;
        }

        /// <summary>
        /// ersetzt umlaute nach dem gängigen Prinzip -- ä -> ae; ö -> oe; ü -> ue...
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ReplaceUmlaut(this string input)
        {
            // Only ä, ö, ü and their capitals are handled, and capitals become all-uppercase
            // pairs, so Ä becomes AE. ß is left unchanged.
            input = input.Replace("ä", "ae");
            input = input.Replace("Ä", "AE");
            input = input.Replace("Ü", "UE");
            input = input.Replace("ü", "ue");
            input = input.Replace("ö", "oe");
            input = input.Replace("Ö", "OE");
            return input;
        }

        /// <summary>
        /// entfernt die Punkte der Umlaute -- ä -> a; ö -> o; ü -> u...
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveUmlautPoints(this string text)
        {
            // Drops the diaeresis and keeps one letter per umlaut, unlike the two-letter form that
            // ReplaceUmlaut produces.
            return text.Replace("ä", "a").Replace("ö", "o").Replace("ü", "u").Replace("Ä", "A").Replace("Ö", "O").Replace("Ü", "U");
        }

        /// <summary>
        /// restores umlaute nach dem gängigen Prinzip: ae -> ä;  oe -> ö; ue -> ü ...
        /// it's the reverse to ReplaceUmlaut
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string RestoreUmlaut(this string input)
        {
            // Only lower-case and all-upper-case pairs are matched, so Ae, Oe and Ue stay as they
            // are.
            input = input.Replace("ae", "ä");
            input = input.Replace("AE", "Ä");
            input = input.Replace("UE", "Ü");
            input = input.Replace("ue", "ü");
            input = input.Replace("oe", "ö");
            input = input.Replace("OE", "Ö");
            return input;
        }

        /// <summary>
        /// Replaces all foreign characters to their nearest analogon. (à -> a, ß -> s, ó -> o ...)
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ReplaceForeignCharacters( this string input )
        {
            // ß becomes a single s here. ReplaceUmlaut runs last and expands umlauts to two
            // letters, so Ä becomes AE while á becomes a.
            input = input.Replace( "ß", "s" );
            input = input.Replace( "ó", "o" );
            input = input.Replace( "Ú", "U" );
            input = input.Replace( "é", "e" );
            input = input.Replace( "à", "a" );
            input = input.Replace( "í", "i" );
            input = input.Replace( "á", "a" );
            input = input.Replace( "ê", "e" );
            input = input.Replace( "û", "u" );
            input = input.Replace( "ý", "y" );
            input = input.Replace( "ã", "a" );

            input = (input.ReplaceUmlaut());
            return input;
        }

        /// <summary>
        /// ersetzt umlaut-synonyme nach dem Prinzip: ae -> a; oe -> o; AE -> A ...
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ReplaceUmlautSynonyms(this string input)
        {
            // Reduces the two-letter spellings to single base letters, the same result
            // RemoveUmlautPoints gives for real umlauts, so both spellings end up identical.
            input = input.Replace("ae", "a");
            input = input.Replace("AE", "A");
            input = input.Replace("UE", "U");
            input = input.Replace("ue", "u");
            input = input.Replace("oe", "o");
            input = input.Replace("OE", "O");
            return input;
        }

        /// <summary>
        /// generiert xml filename
        /// </summary>
        /// <param name="file">file without extn</param>
        /// <returns></returns>
        public static string GetXmlFileName( this string file )
        {
            return file.GetNewFileName( "xml" );
        }

        /// <summary>
        /// sets the extension
        /// </summary>
        /// <param name="file"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string GetNewFileName( this string file, string extension )
        {
            // Keeps the directory and base name and replaces only the last extension. C:\in\a.tif
            // with "xml" gives C:\in\a.xml, and a.b.tif gives a.b.xml. Null or empty input returns
            // an empty string.
            if ( !string.IsNullOrEmpty( file ) )
                return Path.GetDirectoryName( file )
                       + "\\"
                       + Path.GetFileNameWithoutExtension( file )
                       + "." + extension;
            return string.Empty;
        }

        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static string GetTypeName(this Type type)
        {
            // Combines the full type name with the assembly's simple name, without version,
            // culture or key, for example System.Text.StringBuilder, mscorlib.
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        /// <summary>
        /// Convert an int to a string. If value is shorter than maxLength, pad with leading character
        /// </summary>
        /// <param name="value"></param>
        /// <param name="maxLength"></param>
        /// <param name="leadingCharacter"></param>
        /// <returns></returns>
        public static String ConvertToStringWithLeadingCharacter( this int value, int maxLength, char leadingCharacter )
        {
            if ( maxLength < 1 )
                throw new ArgumentException( "Cannot convert to zero length string", "maxLength" );
            // Adds one pad character for each digit the number is short of maxLength. For example,
            // 42 with maxLength 5 and '0' gives 00042, while 12345 with maxLength 3 throws.
            int numberOfValueDigits = GetDigitCount( value );
            if ( numberOfValueDigits > maxLength )
                throw new ArgumentException( "Number of digits is greater than maxLength", "maxLength" );

            StringBuilder stringBuilder = new StringBuilder();
            for ( int i = numberOfValueDigits; i < maxLength; i++ )
                stringBuilder.Append( leadingCharacter );
            stringBuilder.Append( value );
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Convert an int to a string. If value is shorter than maxLength, pad with trailing character
        /// </summary>
        /// <param name="value"></param>
        /// <param name="maxLength"></param>
        /// <param name="trailingCharacter"></param>
        /// <returns></returns>
        public static String ConvertToStringWithTrailingCharacter( this int value, int maxLength, char trailingCharacter )
        {
            if ( maxLength < 1 )
                throw new ArgumentException( "Cannot convert to zero length string", "maxLength" );
            int numberOfValueDigits = GetDigitCount( value );
            if ( numberOfValueDigits > maxLength )
                throw new ArgumentException( "Number of digits is greater than maxLength", "maxLength" );

            StringBuilder stringBuilder = new StringBuilder();
            // Uses the same count as the leading variant but appends the padding after the digits,
            // so 42 with maxLength 5 and '*' gives 42***.
            stringBuilder.Append( value );
            for ( int i = numberOfValueDigits; i < maxLength; i++ )
                stringBuilder.Append( trailingCharacter );

            return stringBuilder.ToString();
        }

        public static int GetDigitCount( this int value )
        {
            // Multiplies by ten until the power exceeds value. For 345, i runs 10, 100, 1000 and
            // the result is 3. The do-while always counts at least one digit, so 0 gives 1.
            int length = 0;
            int i = 1;
            do
            {
                i *= 10;
                length++;
            } while ( i <= value );
            return length;
        }

        /// <summary>
        /// Returns an int number from 0..9 in Keys.NumPad
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Keys ToNumPadKey( this int key )
        {
            // Values above 9 clamp to NumPad9 and 1 to 9 map directly. Zero and anything else fall
            // through to NumPad0.
            if ( key > 9 )
                return Keys.NumPad9;
            else if ( key == 1 )
                return Keys.NumPad1;
            else if ( key == 2 )
                return Keys.NumPad2;
            else if ( key == 3 )
                return Keys.NumPad3;
            else if ( key == 4 )
                return Keys.NumPad4;
            else if ( key == 5 )
                return Keys.NumPad5;
            else if ( key == 6 )
                return Keys.NumPad6;
            else if ( key == 7 )
                return Keys.NumPad7;
            else if ( key == 8 )
                return Keys.NumPad8;
            else if ( key == 9 )
                return Keys.NumPad9;
            return Keys.NumPad0;
        }

        /// <summary>
        /// Returns an int number from 1..12 in Keys.F-x
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Keys ToFKey( this int key )
        {
            // Values above 12 clamp to F12, and 1 to 12 map to the matching function key.
            if ( key > 12 )
                return Keys.F12;
            else if ( key == 1 )
                return Keys.F1;
            else if ( key == 2 )
                return Keys.F2;
            else if ( key == 3 )
                return Keys.F3;
            else if ( key == 4 )
                return Keys.F4;
            else if ( key == 5 )
                return Keys.F5;
            else if ( key == 6 )
                return Keys.F6;
            else if ( key == 7 )
                return Keys.F7;
            else if ( key == 8 )
                return Keys.F8;
            else if ( key == 9 )
                return Keys.F9;
            else if ( key == 10 )
                return Keys.F10;
            else if ( key == 11 )
                return Keys.F11;
            else if ( key == 12 )
                return Keys.F12;
            return Keys.NumPad0;
        }
        #endregion




        #endregion
    }

    #endregion
}
