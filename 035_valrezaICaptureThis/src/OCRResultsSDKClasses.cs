/*
 * Turns objects into byte arrays with the binary formatter and back, copies byte arrays to and
 * from disk, and saves an OCRResultsSDK graph as an XML file and loads it again. The other classes
 * are the data model that these methods carry. OCRResultsSDK holds the page count, table locations
 * and the OCRResultSDK field values, plus two Supplier records that each hold up to three Bank
 * entries. OCRResultsPosition describes one line item, with a Rectangle next to each value. No
 * state is shared, and each method opens and closes its own stream.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;

namespace valreza.ICaptureThis
{
    public class Serialize
    {
        /// <summary>
        /// Writes the whole object graph into a memory stream. Every object reached must be marked
        /// Serializable, or the formatter throws. ToArray still works after Close, so all the
        /// written bytes are returned.
        /// </summary>
        public static byte[] Bin_Serialize(Object o)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream memStr = new MemoryStream();
            bf.Serialize(memStr, o);
            memStr.Close();
            return memStr.ToArray();
        }

        /// <summary>
        /// Rebuilds the object graph from the bytes that Bin_Serialize produced. It returns a plain
        /// Object, so the caller must cast it to the expected type.
        /// </summary>
        public static Object Bin_DeSerialize(byte[] o)
        {
            Object obj;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream memStr = new MemoryStream(o);
            obj = bf.Deserialize(memStr);
            memStr.Close();
            return obj;
        }
        /// <summary>
        /// Reads the whole file in one call. A missing file throws from File.Open. A length above
        /// int.MaxValue makes Convert.ToInt32 throw OverflowException, so files must stay under
        /// about 2 GB.
        /// </summary>
        public static byte[] GetFile(string filename)
        {
            using (FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read))
            {
                var reader = new BinaryReader(fs);
                reader.BaseStream.Position = 0;
                var binFile = reader.ReadBytes(Convert.ToInt32(reader.BaseStream.Length));
                reader.Close();
                return binFile;
            }
        }

        public static void PutFile(byte[] buffer, string filename)
        {
            // The existing file is deleted first because FileMode.CreateNew throws IOException
            // when the target already exists.
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            using (FileStream fs = File.Open(filename, FileMode.CreateNew, FileAccess.ReadWrite))
            {
                var writer = new BinaryWriter(fs);
                writer.Write(buffer);
                writer.Close();
            }
        }

        /// <summary>
        /// StreamWriter overwrites any existing file. The method returns true on every path, so a
        /// failure shows up only as a thrown exception.
        /// </summary>
        public static bool OCRResultsToXML(OCRResultsSDK OCRResults, string FileName)
        {
            // XmlSerializer can only build types with a public parameterless constructor, which is
            // why the model classes below keep an empty constructor.
            XmlSerializer serializer = new XmlSerializer(typeof(valreza.ICaptureThis.OCRResultsSDK));
            // Write out the xml.
            using (TextWriter writer = new StreamWriter(FileName))
            {
                serializer.Serialize(writer, OCRResults);
                serializer = null;
            }

            return true;
        }
        /// <summary>
        /// Any failure here, such as a missing file, malformed XML or an element that does not
        /// match the model, is rethrown as a plain Exception. Its message is only the file name,
        /// and the original exception is not kept.
        /// </summary>
        public static OCRResultsSDK XMLtoOCRResults(string OCRResultsXMLFile)
        {
            OCRResultsSDK OCRResults;
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(valreza.ICaptureThis.OCRResultsSDK));
                // Read in the xml.
                using (TextReader reader = new StreamReader(OCRResultsXMLFile))
                {
                    OCRResults = (OCRResultsSDK)deserializer.Deserialize(reader);
                    deserializer = null;
                }
            }
            catch
            {
                throw new Exception(Path.GetFileName(OCRResultsXMLFile));
            }
            return OCRResults;
        }
        #region writing to Files

        /// <summary>
        /// write the incoming stream into a file
        /// </summary>
        /// <param name="buff">buffer-byte array</param>
        /// <param name="fileName">filename</param>
        public static bool writeByteArrayToFile(byte[] buff, string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
                BinaryWriter ofile = new BinaryWriter(file);
                ofile.Write(buff);
                ofile.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// read a file from disk into a byte array
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static byte[] readByteArrayFromFile(string fileName)
        {
            byte[] buff = null;
            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                long numBytes = new FileInfo(fileName).Length;
                buff = br.ReadBytes((int)numBytes);
                br.Close();
                return buff;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Describes where a table sits: its page, its bounding Rectangle, and its top and bottom line
    /// numbers.
    /// </summary>
    [Serializable]
    public class TableInfo
    {
        private int _TopLine;
        private int _BottomLine;
        private Rectangle _region;
        private int _page;

        public TableInfo()
        {
        }

        public TableInfo(Rectangle region, int page, int Topline, int BottomLine)
        {
            _region = region;
            _page = page;
            _TopLine = Topline;
            _BottomLine = BottomLine;
        }

        public int TopLine
        {
            set { _TopLine = value; }
            get { return _TopLine; }
        }

        public int BottomLine
        {
            set { _BottomLine = value; }
            get { return _BottomLine; }
        }

        public Rectangle Region
        {
            set { _region = value; }
            get { return _region; }
        }
        public int Page
        {
            set { _page = value; }
            get { return _page; }
        }
    }

    /// <summary>
    /// Root type of the XML document written by OCRResultsToXML. Only supplier and receiver start
    /// out non-null on a new instance. TableInfo and every OCRResultSDK field stay null until they
    /// are set or deserialized.
    /// </summary>
    [Serializable]
    public class OCRResultsSDK
    {
        public TableInfo[] TableInfo;
        public int         DocPages;
        public OCRResultSDK Rechnungsdatum;
        public OCRResultSDK Rechnungsnr;
        public OCRResultSDK MWST;
        public OCRResultSDK Netto;
        public OCRResultSDK Brutto;
        public OCRResultSDK TableRange;

        /// <summary>
        /// These are created up front so that code can fill in their fields without first checking
        /// for null.
        /// </summary>
        public Supplier supplier = new Supplier();
        public Supplier receiver = new Supplier();

        public OCRResultsSDK()
		{

		} 
    }

    /// <summary>
    /// Shared shape of both parties, the supplier and the receiver. Each field is an OCRResultSDK
    /// value, with an int Quality and up to three Bank entries.
    /// </summary>
    [Serializable]
    public class Supplier
    {
        public OCRResultSDK ID;
        public OCRResultSDK Surname;
        public OCRResultSDK Name;
        public OCRResultSDK Street;
        public OCRResultSDK PostCode;
        public OCRResultSDK City;
        public OCRResultSDK Country;
        public OCRResultSDK Phone;
        public OCRResultSDK Fax;
        public OCRResultSDK TaxNo;
        public OCRResultSDK VATID;
        public OCRResultSDK eMail;
        public OCRResultSDK WebSite;
        public int Quality;
        public Bank Bank1;
        public Bank Bank2;
        public Bank Bank3;
    }
    /// <summary>
    /// The two-argument constructor assigns Blz to BankCode and Kontonr to AccountNr. The empty
    /// constructor is there for XmlSerializer.
    /// </summary>
    [Serializable]
    public class Bank
    {
        public OCRResultSDK BankCode;
        public OCRResultSDK AccountNr;

        public Bank()
        {
        }
        public Bank(OCRResultSDK Blz, OCRResultSDK Kontonr)
        {
            BankCode = Blz;
            AccountNr = Kontonr;
        }
    }
    /// <summary>
    /// One recognized line item. Page and Line locate it, and each value such as PartNo or
    /// UnitPrice is paired with the Rectangle it was read from.
    /// </summary>
    [Serializable]
    public class OCRResultsPosition
    {
        public int Page;    // Index of Pageinfo
        public int Line;    // Index of Line (per page)
        public Rectangle LineRec;
        public int InternalNo;
        public int PosQualitiy;     // Quality 0 % - 100 %
        public string PartNo;
        public Rectangle PartNoRec;
        public string PartDescription;
        public Rectangle PartDescriptionRec;
        public double Quantity;
        public Rectangle QuantityRec;
        public string Unit;
        public Rectangle UnitRec;
        public double UnitPrice;
        public Rectangle UnitPriceRec;
        public double TotalPrice;
        public Rectangle TotalPriceRec;
        public double SalesDiscount;
        public Rectangle SalesDiscountRec;

        /// <summary>
        /// Stored as a string, so it serializes as plain text.
        /// </summary>
        public string Guid;
    }
}
