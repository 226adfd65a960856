/*
 * Converts objects to and from BinaryFormatter bytes, either in memory or in a file. The generic
 * readers cast the result, and the file methods share one lock.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace valreza.AF.Common.Serialization
{
    /// <summary>
    /// Speichert und lädt Objekte mit dem BinaryFormatter, als Datei oder als Byte-Array.
    /// Dateizugriffe laufen nacheinander, damit sich Schreiben und Lesen derselben Datei nicht kreuzen.
    /// </summary>
    public static class BinarySerializer
    {
        /// <summary>
        /// One lock for all paths, so any two file operations in this process wait for each other,
        /// even on different files. The byte-array methods take no lock because each uses its own
        /// MemoryStream.
        /// </summary>
        private static readonly object _fileLock = new object();

        public static void Serialize<T>(T toSerialize, string filepath)
        {
            lock (_fileLock)
            {
                // FileMode.Create makes a new file or empties an existing one before writing.
                using (var stream = new FileStream(filepath, FileMode.Create))
                {
                    new BinaryFormatter().Serialize(stream, toSerialize);
                }
            }
        }

        public static byte[] Serialize<T>(T toSerialize)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, toSerialize);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Ein Objekt eines anderen Typs gibt null.
        /// </summary>
        public static T Deserialize<T>(string filepath) where T : class
        {
            // The cast also gives null when the stored object itself is null.
            return Deserialize(filepath) as T;
        }

        public static T Deserialize<T>(byte[] data) where T : class
        {
            return Deserialize(data) as T;
        }

        public static object Deserialize(string filepath)
        {
            lock (_fileLock)
            {
                // FileMode.Open with read access needs an existing file; a missing file throws
                // instead of returning null.
                using (var stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                {
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
        }

        public static object Deserialize(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
