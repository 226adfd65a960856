/*
 * Holds an IP address in both string and numeric form, plus a settable Id, and round-trips the
 * whole object through bytes with BinaryFormatter. ToByteArray serializes all three private
 * fields, including Id. ToObject reads them back and passes every type name through the nested
 * binder, so only this class can be produced.
 */
using System;
using System.Linq;

namespace valreza.Learning.Core.Services.Licensing
{
    [Serializable]
    public class DatabaseLicensingData
    {
        private readonly string _ipAdress = string.Empty;
        private readonly long _ipAdressLong = -1;
        private int _id = -1;

        public DatabaseLicensingData(string ipAdress, long ipLong)
        {
            _ipAdress = ipAdress;
            _ipAdressLong = ipLong;
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string IPAdress
        {
            get { return _ipAdress; }
        }

        public long IPAdressLong
        {
            get { return _ipAdressLong; }
        }

        /// <summary>
        /// A null array makes the MemoryStream constructor throw. An empty array, or bytes that
        /// name any other type, make deserialization throw.
        /// </summary>
        public static DatabaseLicensingData ToObject(byte[] arrBytes)
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(arrBytes))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binaryFormatter.Binder = new LicensingDataBinder();
                stream.Write(arrBytes, 0, arrBytes.Length);
                // Write leaves the position at the end of the stream, so seeking back to the start
                // is needed or Deserialize would find nothing to read.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                DatabaseLicensingData dlicensingData = (DatabaseLicensingData)binaryFormatter.Deserialize(stream);
                return dlicensingData;
            }
        }
        public byte[] ToByteArray()
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                binaryFormatter.Serialize(ms, this);
                return ms.ToArray();
            }
        }

        private sealed class LicensingDataBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the full type name is compared and assemblyName is ignored, so the same
                // class from a differently named assembly still binds.
                if (typeName == typeof(DatabaseLicensingData).FullName)
                {
                    return typeof(DatabaseLicensingData);
                }
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in licensing data: " + typeName);
            }
        }
    }
}
