/*
 * Saves objects with the .NET BinaryFormatter to files or byte arrays and reads them back,
 * wrapping framework exceptions in a smaller set of exception types with fixed messages. Every
 * write, and the first attempt of each file read, runs under one shared static lock, so within a
 * process those calls happen one at a time; byte-array reads take no lock. The generic file reads
 * limit which types can be resolved, either through the nested StoredTypeBinder built from the
 * requested type or through a binder the caller passes. The non-generic reads and the byte-array
 * reads resolve types without any binder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace valreza.CompletionV2.WinForm.Programmability
{
    public static class BinarySerializer
    {
        /// <summary>
        /// Held by every write and by the first attempt of each file read. It orders calls within
        /// this process only and has no effect on other processes opening the same file.
        /// </summary>
        private static readonly object _fileLock = new object();

        /// <summary>
        /// Admits only the stored type and the types of its fields; any other type named in the file
        /// aborts deserialization.
        /// </summary>
        private sealed class StoredTypeBinder : SerializationBinder
        {
            /// <summary>
            /// Types that BindToType may return; filled by the constructor and only read
            /// afterwards.
            /// </summary>
            private readonly HashSet<Type> _admitted = new HashSet<Type>();

            public StoredTypeBinder(Type stored)
            {
                Admit(stored);
            }

            /// <summary>
            /// Walks the stored type's instance fields recursively. Primitives are skipped, and Add
            /// returning false for an already admitted type ends that branch, so self-referencing
            /// or cyclic types still terminate. Example: a type with a string field and an int
            /// field admits itself and string, while int is skipped as primitive.
            /// </summary>
            private void Admit(Type type)
            {
                if (type.IsPrimitive || !_admitted.Add(type)) return;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    Admit(field.FieldType);
            }

            /// <summary>
            /// Matches by full type name only and ignores assemblyName, so a same-named type
            /// recorded from another assembly resolves to the admitted type. Any name not in the
            /// set throws SerializationException, which the calling Deserialize catches.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = _admitted.FirstOrDefault(t => t.FullName == typeName);
                if (type != null) return type;
                throw new SerializationException("Unexpected type in file: " + typeName);
            }
        }

        /// <summary>
        /// Writes the object to filepath, creating the file or truncating an existing one through
        /// FileMode.Create. Null arguments surface as ArgumentException and access denial as
        /// InvalidOperationException. Other IO errors, such as a missing directory, propagate
        /// unwrapped.
        /// </summary>
        public static void Serialize<T>(T toSerialize, string filepath) where T : class
        {
            try
            {
                lock (_fileLock)
                {
                    using (FileStream stream = new FileStream(filepath, FileMode.Create))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(stream, toSerialize);
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                throw new ArgumentException("Argument not valid", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new System.Security.SecurityException("File operation not permitted", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new InvalidOperationException("File operation not permitted", ex);
            }
            catch (SerializationException ex)
            {
                throw new SerializationException("Error during serialization", ex);
            }
        }

        /// <summary>
        /// Follows the same formatter path into a MemoryStream; ToArray copies the written bytes
        /// out before the stream is disposed. It takes the shared lock even though no file is
        /// involved.
        /// </summary>
        public static byte[] Serialize<T>(T toSerialize) where T : class
        {
            try
            {
                lock (_fileLock)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(stream, toSerialize);
                        return stream.ToArray();
                    }
                }

            }
            catch (ArgumentNullException ex)
            {

                throw new ArgumentException("Argument not valid", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new System.Security.SecurityException("File operation not permitted", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new InvalidOperationException("File operation not permitted", ex);
            }
            catch (SerializationException ex)
            {
                throw new SerializationException("Error during serialization", ex);
            }
        }

        /// <summary>
        /// Non-generic twin of the file Serialize&lt;T&gt;, so instances known only as object,
        /// including boxed value types, can be written through the same path.
        /// </summary>
        public static void Serialize(object toSerialize, string filepath)
        {
            try
            {
                lock (_fileLock)
                {
                    using (FileStream stream = new FileStream(filepath, FileMode.Create))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(stream, toSerialize);
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                throw new ArgumentException("Argument not valid", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new System.Security.SecurityException("File operation not permitted", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new InvalidOperationException("File operation not permitted", ex);
            }
            catch (SerializationException ex)
            {
                throw new SerializationException("Error during serialization", ex);
            }
        }

        /// <summary>
        /// Reads a T from filepath with a StoredTypeBinder rooted at T, so the file may only name T
        /// and types reachable through its fields. The result is cast with as, so a root object of
        /// another admitted type, such as a string, yields null rather than an exception.
        /// </summary>
        public static T Deserialize<T>(string filepath) where T : class
        {
            FileStream stream = null;
            try
            {
                try
                {
                    lock (_fileLock)
                    {
                        using (stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            formatter.Binder = new StoredTypeBinder(typeof(T));
                            T toReturn = formatter.Deserialize(stream) as T;
                            return toReturn;
                        }
                    }
                }
                catch (SerializationException)
                {
                    using (stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new StoredTypeBinder(typeof(T));
                        T toReturn = formatter.Deserialize(stream) as T;
                        return toReturn;
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                throw new ArgumentException("Invalid argument", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new System.Security.SecurityException("File operation not permitted", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new UnauthorizedAccessException("File operation not permitted", ex);
            }
            catch (FileNotFoundException)
            {
                // The original FileNotFoundException is not kept as inner exception; only the
                // parameter name is reported.
                throw new ArgumentException("The file does not exist", "filepath");
            }
            catch (SerializationException ex)
            {
                throw new SerializationException("An error occured during deserialization", ex);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// Performs the same two-attempt read as the overload above, but with the caller's binder
        /// deciding which types may be resolved. The same binder instance serves both attempts.
        /// </summary>
        public static T Deserialize<T>(string filepath, SerializationBinder binder) where T : class
        {
            FileStream stream = null;
            try
            {
                try
                {
                    lock (_fileLock)
                    {
                        using (stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();

                            formatter.Binder = binder;

                            T toReturn = formatter.Deserialize(stream) as T;
                            return toReturn;
                        }
                    }
                }
                catch (SerializationException)
                {
                    using (stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();

                        formatter.Binder = binder;

                        T toReturn = formatter.Deserialize(stream) as T;
                        return toReturn;
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                throw new ArgumentException("Invalid argument", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new System.Security.SecurityException("File operation not permitted", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new UnauthorizedAccessException("File operation not permitted", ex);
            }
            catch (FileNotFoundException)
            {
                throw new ArgumentException("The file does not exist", "filepath");
            }
            catch (SerializationException ex)
            {
                throw new SerializationException("An error occured during deserialization", ex);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// Reads a T from a byte array with no binder and no lock. A null array makes the
        /// MemoryStream constructor throw ArgumentNullException, which is reported as
        /// ArgumentException. A result that is not a T comes back as null.
        /// </summary>
        public static T Deserialize<T>(byte[] data) where T : class
        {
            MemoryStream stream = null;
            try
            {
                using (stream = new MemoryStream(data))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    stream.Position = 0;
                    T toReturn = formatter.Deserialize(stream) as T;
                    return toReturn;
                }
            }
            catch (ArgumentNullException ex)
            {
                throw new ArgumentException("Invalid argument", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new System.Security.SecurityException("File operation not permitted", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new UnauthorizedAccessException("File operation not permitted", ex);
            }
            catch (FileNotFoundException)
            {
                throw new ArgumentException("The file does not exist", "filepath");
            }
            catch (SerializationException ex)
            {

                // The message is also written to the console before the wrapped exception is
                // thrown.
                Console.Write(ex.Message);

                throw new SerializationException("An error occured during deserialization", ex);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// Reads any object from filepath with no binder and no retry. FileMode.Open without a
        /// FileAccess opens for both read and write, so a read-only file fails with
        /// UnauthorizedAccessException. A SerializationException is not caught here and reaches the
        /// caller unwrapped.
        /// </summary>
        public static object Deserialize(string filepath)
        {
            FileStream stream = null;
            try
            {
                lock (_fileLock)
                {
                    using (stream = new FileStream(filepath, FileMode.Open))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        object toReturn = formatter.Deserialize(stream);
                        return toReturn;
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                throw new ArgumentException("Invalid argument", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new System.Security.SecurityException("File operation not permitted", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new UnauthorizedAccessException("File operation not permitted", ex);
            }
            catch (FileNotFoundException)
            {
                throw new ArgumentException("The file does not exist", "filepath");
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// Byte-array counterpart of the non-generic file read, with no lock and no binder. A
        /// SerializationException from data the formatter cannot read propagates unwrapped.
        /// </summary>
        public static object Deserialize(byte[] data)
        {
            MemoryStream stream = null;
            try
            {
                using (stream = new MemoryStream(data))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    stream.Position = 0;
                    object toReturn = formatter.Deserialize(stream);
                    return toReturn;
                }
            }
            catch (ArgumentNullException ex)
            {
                throw new ArgumentException("Invalid argument", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new System.Security.SecurityException("File operation not permitted", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new UnauthorizedAccessException("File operation not permitted", ex);
            }
            catch (FileNotFoundException)
            {
                throw new ArgumentException("The file does not exist", "filepath");
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }
    }
}
