/*
 * Holds one licensed feature of a database and converts it to and from an encrypted byte form. The
 * readable fields are the dates, the feature text, the active flag, the database Guid and the
 * activation key. They are either set through the constructors or restored by Decrypt. Encrypt
 * packs them into a length-prefixed byte layout, pads it to whole 8-byte blocks and encrypts it
 * with DES under a freshly generated key and IV, storing key, IV and ciphertext in Key, IV and
 * CryDat. Decrypt reverses the layout only with the same key and IV, then rejects the result
 * unless its Guid matches the database Guid passed in. DokumentCount and ToString interpret the
 * feature text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security;

namespace valreza.Learning.Domain.Entities.Licensing
{
    /// <summary>
    /// Stellt die Daten eines aktiven Features dar.
    /// </summary>
    [Serializable]
    public sealed class FeatureData : EntityBase
    {
        /// <summary>
        /// Initialisiert ein neues FeatureData Objekt.
        /// Diese Version des Kontrukors soll NICHT von client code verwendet werden, sondern muss nur von NHibernate verwendet werden!
        /// </summary>
        /// <param name="id">Database id</param>
        /// <param name="activationDate">Zeitpunkt das Featureaktiviert wurde.</param>
        /// <param name="expirationDate">Zeitpunkt zu dem das Feature abläuft.</param>
        /// <param name="feature">Bezeichnung des Features, wie vom Masterserver geliefert.</param>
        /// <param name="active">True, wenn das Feature aktiv ist.</param>
        /// <param name="dbIdentifier">Guid der Database für die dieses Feature aktiviert wurde.</param>
        /// <param name="activationKey">Aktivierungsschlüssel für dieses Feature.</param>
        public FeatureData(int id, DateTime activationDate, DateTime expirationDate, string feature, bool active, Guid dbIdentifier, string activationKey)
            : this(activationDate, expirationDate, feature, active, dbIdentifier, activationKey)
        {
            // The chained constructor first checks the Guid and sets Id to -1; only afterwards is
            // the given id written over it.
            this.Id = id;
        }

        /// <summary>
        /// Das Crypto Objekt
        /// </summary>
        [NonSerialized]
        private DESCryptoServiceProvider crypto = new DESCryptoServiceProvider();

        /// <summary>
        /// Default Ctor
        /// </summary>
        /// <param name="activationDate">Zeitpunkt das Featureaktiviert wurde.</param>
        /// <param name="expirationDate">Zeitpunkt zu dem das Feature abläuft.</param>
        /// <param name="feature">Bezeichnung des Features, wie vom Masterserver geliefert.</param>
        /// <param name="active">True, wenn das Feature aktiv ist.</param>
        /// <param name="dbIdentifier">Guid der Database für die dieses Feature aktiviert wurde.</param>
        /// <param name="activationKey">Aktivierungsschlüssel für dieses Feature.</param>
        public FeatureData(DateTime activationDate, DateTime expirationDate, string feature, bool active, Guid dbIdentifier, string activationKey)
        {
            // An empty Guid is rejected here because Decrypt treats an empty database Guid as an
            // error, so a feature encrypted with it could not be read back.
            if (dbIdentifier == Guid.Empty)
                throw new ArgumentNullException("dbIdentifier");

            // Only the readable fields are set here; Key, IV and CryDat stay null until Encrypt
            // fills them.
            this.activationDate = activationDate;
            this._expirationDate = expirationDate;
            this.feature = feature;
            this.active = active;
            this.dbIdentifier = dbIdentifier;
            this.activationKey = activationKey;
            // -1 is the Id of an object built without a database id; the id-taking constructor
            // overwrites it.
            this.Id = -1;
        }

        /// <summary>
        /// Builds the object from its stored encrypted form. The readable fields keep their
        /// defaults until Decrypt runs, which happens here only when a non-blank database Guid
        /// string is given; Decrypt's SecurityException or OperationCanceledException then leaves
        /// the constructor.
        /// </summary>
        public FeatureData(int id, byte[] key, byte[] IV, byte[] data, string secondary, string guidOfDatabase = null)
        {
            this.Id = id;
            this.key = key;
            this.iv = IV;
            this.cryDat = data;
            this.dummy = secondary;
            if (!string.IsNullOrWhiteSpace(guidOfDatabase))
                this.Decrypt(guidOfDatabase);
        }
        /// <summary>
        /// Zeitpunkt zu dem das Feature abläuft.
        /// </summary>
        public DateTime ExpirationDate
        {
            get { return _expirationDate; }
            set { _expirationDate = value; }
        }
        /// <summary>
        /// Zeitpunkt das Featureaktiviert wurde.
        /// </summary>
        public DateTime ActivationDate
        {
            get { return activationDate; }
            set { activationDate = value; }
        }
        /// <summary>
        /// Bezeichnung des Features, wie vom Masterserver geliefert.
        /// </summary>
        public string Feature
        {
            get { return feature; }
            set { feature = value; }
        }

        /// <summary>
        /// Ermittelt die maximal zur Verfügung stehende Anzahl an Dokumenten anhand des Features.
        /// </summary>
        public int DokumentCount
        {
            get
            {
                // Null or empty feature text yields 0, the same as any text that matches none of
                // the prefixes below.
                if (!string.IsNullOrEmpty(this.feature))
                {
                    // The count is the text between the first and second colon: "Dokumente:500"
                    // splits into "Dokumente" and "500" and returns 500, and "Dokumente:500:x"
                    // also returns 500. A non-numeric part such as "Dokumente:abc" throws, and the
                    // catch turns any failure into an exception with the same message.
                    if (this.feature.StartsWith("Dokumente:"))
                    {
                        try
                        {
                            string[] split = this.feature.Split(":".ToCharArray());
                            string s = split[1];
                            int countVal;
                            if (int.TryParse(s, out countVal))
                                return countVal;
                            else
                                throw new Exception("Documentcount konnte nicht geparst werden.");
                        }
                        catch { throw new Exception("Documentcount konnte nicht geparst werden."); }
                    }
                    // Needs its own check because "DummyDokumente:" does not start with
                    // "Dokumente:".
                    if (this.feature.StartsWith("DummyDokumente:"))
                    {
                        try
                        {
                            string[] split = this.feature.Split(":".ToCharArray());
                            string s = split[1];
                            int countVal;
                            if (int.TryParse(s, out countVal))
                                return countVal;
                            else
                                throw new Exception("Documentcount konnte nicht geparst werden.");
                        }
                        catch { throw new Exception("Documentcount konnte nicht geparst werden."); }
                    }
                    // "DummyDokumentePersistent:5" does not match the previous prefix, since after
                    // "DummyDokumente" comes "P" and not a colon, so this third branch is reached
                    // and returns 5.
                    if (this.feature.StartsWith("DummyDokumentePersistent:"))
                    {
                        try
                        {
                            string[] split = this.feature.Split(":".ToCharArray());
                            string s = split[1];
                            int countVal;
                            if (int.TryParse(s, out countVal))
                                return countVal;
                            else
                                throw new Exception("Documentcount konnte nicht geparst werden.");
                        }
                        catch { throw new Exception("Documentcount konnte nicht geparst werden."); }
                    }
                    // These prefixes return -1, which is kept apart from the 0 returned when
                    // nothing matched.
                    if (this.feature.StartsWith("Unlimitiert"))
                        return -1;

                    // "DummyUnlimitiert" does not start with "Unlimitiert", so it is tested on its
                    // own.
                    if (this.feature.StartsWith("DummyUnlimitiert"))
                        return -1;
                }

                return 0;
            }
        }
        /// <summary>
        /// True, wenn das Feature aktiv ist.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }
        /// <summary>
        /// Guid der Database für die dieses Feature aktiviert wurde.
        /// </summary>
        public Guid DbIdentifier
        {
            get { return dbIdentifier; }
            set { dbIdentifier = value; }
        }

        /// <summary>
        /// Aktivierungsschlüssel für dieses Feature.
        /// </summary>
        public string ActivationKey
        {
            get { return activationKey; }
            set { activationKey = value; }
        }

        /// <summary>
        /// Key, IV and CryDat are written together by Encrypt and read together by Decrypt, so all
        /// three must come from the same Encrypt call.
        /// </summary>
        public byte[] Key
        {
            get { return key; }
            set { key = value; }
        }

        public byte[] IV
        {
            get { return iv; }
            set { iv = value; }
        }

        public string Dummy
        {
            get { return dummy; }
            set { dummy = value; }
        }

        public byte[] CryDat
        {
            get { return cryDat; }
            set { cryDat = value; }
        }

        /// <summary>
        /// Feld für den Schlüssel.
        /// </summary>
        private byte[] key;
        /// <summary>
        /// Feld für den initialization vector.
        /// </summary>
        private byte[] iv;
        /// <summary>
        /// Ein Dummy Feld, das nur dazu da ist im Code irgwelche Werte zu halten.
        /// </summary>
        private string dummy;
        /// <summary>
        /// Hier liegen die verschlüsselten Daten in schöner Byte Form vor.
        /// </summary>
        private byte[] cryDat;

        /// <summary>
        /// Ablaufdatum
        /// </summary>
        private DateTime _expirationDate;

        /// <summary>
        /// Activation Date
        /// </summary>
        private DateTime activationDate;

        /// <summary>
        /// Featurename
        /// </summary>
        private string feature;

        /// <summary>
        /// Schaltet das Feature ein und aus
        /// </summary>
        private bool active;

        /// <summary>
        /// Die Datenbankidentifier um die Lizenz eindeutig einer Datenbank zuord
        /// </summary>
        private Guid dbIdentifier;

        /// <summary>
        /// Der Aktivierungsschlüssel
        /// </summary>
        private string activationKey;

        /// <summary>
        /// Verschlüsselt die Daten.
        /// </summary>
        public void Encrypt()
        {
            // Every failure inside, including a null feature or activation key text, is rethrown
            // as a SecurityException carrying the original as inner exception.
            try
            {
                // crypto is not serialized, so after deserialization it is null and is recreated
                // here before use.
                if (this.crypto == null)
                {
                    this.crypto = new DESCryptoServiceProvider();
                }

                GenerateKey();

                // Each call produces a new random key and IV, so the same data encrypts to a
                // different CryDat every time and earlier Key and IV values are replaced.
                crypto.GenerateKey();
                crypto.GenerateIV();

                this.key = crypto.Key;
                this.iv = crypto.IV;

                // ToBinary keeps ticks and DateTimeKind in 8 bytes; Decrypt turns them back with
                // FromBinary.
                byte[] activationBytes = BitConverter.GetBytes(this.activationDate.ToBinary());
                byte lenActivation = (byte)activationBytes.Length;

                byte[] expirationBytes = BitConverter.GetBytes(this._expirationDate.ToBinary());
                byte lenExpiration = (byte)expirationBytes.Length;

                byte[] featBytes = StringToByteArray(this.feature);
                // feature.Length equals the byte count because ASCII encodes one byte per
                // character. Each length is stored in a single byte, so the layout holds fields of
                // at most 255 bytes.
                byte lenFeature = (byte)feature.Length;

                // The flag is stored as 1 or 0; Decrypt treats only 1 as active.
                byte isActiveVal = (byte)(this.active ? 1 : 0);

                byte[] dbGuidBytes = this.dbIdentifier.ToByteArray();
                byte lenDbGuid = (byte)dbGuidBytes.Length;

                byte[] keyBytes = StringToByteArray(this.activationKey);
                byte lenKey = (byte)keyBytes.Length;

                // Plain-text size is 7 header bytes plus all field lengths. With 8 bytes per date,
                // a 13-character feature such as "Dokumente:500", a 16-byte Guid and a
                // 10-character key this is 7+8+8+13+16+10 = 62.
                byte twerkS = (byte)(7 + lenActivation + lenExpiration + lenFeature + lenDbGuid + lenKey);
                // wasMissing becomes the size modulo 8 by repeated subtraction, so 62 gives 6.
                // Byte arithmetic wraps at 256, which is a multiple of 8, so the remainder stays
                // right even when the sum exceeds 255.
                byte wasMissing = twerkS;
                while (wasMissing >= 8)
                    wasMissing -= 8;
                // A non-zero remainder calls for 8 - wasMissing pad bytes, 2 in the example,
                // bringing the total to a multiple of 8 (64).
                if (wasMissing != 0)
                    twerkS += (byte)(8 - wasMissing);

                // Layout: seven header bytes (activation length, expiration length, feature
                // length, active flag, Guid length, key length, remainder), then activation date,
                // expiration date, feature text, Guid bytes, key text and padding. Decrypt reads
                // in this same order, so both must change together.
                List<byte> pBytes = new List<byte>();

                //meta data
                pBytes.Add(lenActivation);
                pBytes.Add(lenExpiration);
                pBytes.Add(lenFeature);
                pBytes.Add(isActiveVal);
                pBytes.Add(lenDbGuid);
                pBytes.Add(lenKey);
                // The remainder is stored in the header, but Decrypt locates every field from the
                // lengths alone and does not read the padding.
                pBytes.Add(wasMissing);

                //time
                foreach (byte b in activationBytes)
                {
                    pBytes.Add(b);
                }

                foreach (byte e in expirationBytes)
                {
                    pBytes.Add(e);
                }

                //string data
                foreach (byte f in featBytes)
                {
                    pBytes.Add(f);
                }

                //guid
                foreach (byte d in dbGuidBytes)
                {
                    pBytes.Add(d);
                }

                foreach (byte k in keyBytes)
                {
                    pBytes.Add(k);
                }
                //twerk
                if (wasMissing != 0)
                {
                    for (int i = 0; i < 8 - wasMissing; i++)
                    {
                        // Pad bytes count up from the remainder: for a remainder of 6 they are 6
                        // and 7.
                        pBytes.Add((byte)(wasMissing + i));
                    }
                }

                // Splits the plain text into 8-byte DES blocks; the padding ensures no bytes are
                // left in tmpBytes at the end.
                List<byte[]> blocks = new List<byte[]>();
                List<byte> tmpBytes = new List<byte>();
                foreach (byte b in pBytes)
                {
                    tmpBytes.Add(b);

                    if (tmpBytes.Count == 8)
                    {
                        blocks.Add(tmpBytes.ToArray());
                        tmpBytes = new List<byte>();
                    }
                }

                List<byte> cryTmp = new List<byte>();

                // One encryptor is used for all blocks, so its chaining state carries from block
                // to block. TransformBlock adds no padding of its own, so CryDat is exactly as
                // long as the padded plain text.
                ICryptoTransform crytoTrans = crypto.CreateEncryptor(this.key, this.iv);
                foreach (byte[] block in blocks)
                {
                    byte[] outputBytes = new byte[8];
                    crytoTrans.TransformBlock(block, 0, 8, outputBytes, 0);

                    foreach (byte b in outputBytes)
                    {
                        cryTmp.Add(b);
                    }
                }
                this.cryDat = cryTmp.ToArray();
            }
            catch (Exception e)
            {
                throw new SecurityException("Fehler beim Verschlüsseln: \n" + e.Message, e);
            }
        }

        /// <summary>
        /// Entschlüsselt die Daten.
        /// </summary>
        /// <param name="guidOfDatabase">Guid der Datenbank</param>
        public void Decrypt(string guidOfDatabase)
        {
            try
            {
                // Decrypt needs Key, IV and CryDat from one Encrypt call. A null CryDat fails in
                // the loop below and, like other failures, surfaces as a SecurityException.
                if (this.crypto == null)
                {
                    this.crypto = new DESCryptoServiceProvider();
                }

                // Cuts CryDat into 8-byte blocks. A length that is not a multiple of 8 leaves
                // bytes in cryBytes and is rejected below.
                List<byte[]> blocks = new List<byte[]>();
                List<byte> cryBytes = new List<byte>();

                //Blocks bauen
                foreach (byte b in cryDat)
                {
                    cryBytes.Add(b);
                    if (cryBytes.Count == 8)
                    {
                        blocks.Add(cryBytes.ToArray());
                        cryBytes = new List<byte>();
                    }
                }

                if (cryBytes.Count != 0)
                    throw new SecurityException("Lizenzdaten fehlerhaft!");
                //Daten entschlüsseln

                List<byte> cleDat = new List<byte>();
                byte[] outbytes = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    outbytes[i] = (byte)i;
                }

                // The decryptor is built from the stored Key and IV, so CryDat only decrypts with
                // the pair Encrypt produced alongside it.
                ICryptoTransform crytoTrans = crypto.CreateDecryptor(this.key, this.iv);
                foreach (byte[] block in blocks)
                {
                    crytoTrans.TransformBlock(block, 0, 8, outbytes, 0);

                    crytoTrans.TransformBlock(block, 0, 8, outbytes, 0);

                    foreach (byte b in outbytes)
                    {
                        cleDat.Add(b);
                    }

                }

                byte[] dec = cleDat.ToArray();

                // The first seven bytes are the header written by Encrypt, and its field lengths
                // drive all slicing below. A length pointing past the data throws
                // IndexOutOfRangeException, which the catch wraps.
                byte lenActivation = dec[0];
                byte lenExpiration = dec[1];
                byte lenFeature = dec[2];
                byte isActiveVal = dec[3];
                byte lenDbGuid = dec[4];
                byte lenKey = dec[5];
                byte wasMissing = dec[6];

                byte[] actBytes = new byte[lenActivation];
                byte[] expBytes = new byte[lenExpiration];
                byte[] featBytes = new byte[lenFeature];
                byte[] dbGuidBytes = new byte[lenDbGuid];
                byte[] keyBytes = new byte[lenKey];

                // Fields follow the header back to back, each starting where the previous ended.
                // With the example lengths, activation starts at 7, expiration at 15, feature at
                // 23, Guid at 36 and key at 52.
                int start = 7;
                int count = 0;
                for (int i = start; i < start + lenActivation; i++)
                {
                    actBytes[count] = dec[i];
                    count += 1;
                }
                start += lenActivation;


                count = 0;
                for (int i = start; i < start + lenExpiration; i++)
                {
                    expBytes[count] = dec[i];
                    count += 1;
                }

                start += lenExpiration;

                count = 0;
                for (int i = start; i < start + lenFeature; i++)
                {
                    featBytes[count] = dec[i];
                    count += 1;
                }

                start += lenFeature;


                count = 0;
                for (int i = start; i < start + lenDbGuid; i++)
                {
                    dbGuidBytes[count] = dec[i];
                    count += 1;
                }

                start += lenDbGuid;

                count = 0;
                for (int i = start; i < start + lenKey; i++)
                {
                    keyBytes[count] = dec[i];
                    count += 1;
                }

                // BitConverter.ToInt64 needs 8 bytes, matching the 8 that Encrypt stores for each
                // date; FromBinary restores ticks and kind.
                this.activationDate = DateTime.FromBinary(BitConverter.ToInt64(actBytes, 0));
                this._expirationDate = DateTime.FromBinary(BitConverter.ToInt64(expBytes, 0));
                this.activationKey = ByteArrayToString(keyBytes);
                this.feature = ByteArrayToString(featBytes);
                // new Guid(byte[]) requires exactly 16 bytes; any other length throws and is
                // wrapped by the catch below.
                this.dbIdentifier = new Guid(dbGuidBytes);
                this.active = isActiveVal == 1;

                // An all-zero Guid raises OperationCanceledException, which the first catch
                // rethrows unchanged instead of wrapping, so callers can tell it apart from other
                // decryption errors.
                if (this.dbIdentifier == Guid.Empty)
                {
                    throw new OperationCanceledException("DbIdentifierIsEmptyBug");
                }

                // Guid.ToString() gives lowercase hex with hyphens, so guidOfDatabase must use
                // that exact form; the same value in uppercase or in braces is rejected. The
                // SecurityException thrown here is also caught below and rewrapped with the
                // "Fehler beim Entschlüsseln" prefix.
                if (this.dbIdentifier.ToString() != guidOfDatabase)
                {
                    string message = string.Format("Datenbanklizenzen konnten nicht für diese Datenbank validiert werden. {0} != {1} ggf. muss die Lizenz neu erzeugt werden!", this.dbIdentifier, guidOfDatabase);
                    throw new SecurityException(message);
                }

            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SecurityException("Fehler beim Entschlüsseln: \n" + e.Message, e);
            }
        }

        /// <summary>
        /// Hilfsmethode um einen String in ein byte array zu konvertieren.
        /// </summary>
        /// <param name="text">string to convert</param>
        /// <returns>converted bytes</returns>
        private byte[] StringToByteArray(string text)
        {
            // ASCII turns every character outside 0-127 into '?', so such characters do not
            // survive a round trip through Encrypt and Decrypt.
            return System.Text.Encoding.ASCII.GetBytes(text);
        }

        /// <summary>
        /// Hilfsmethode um ein array auf Bytes in einen Text umzuwandeln
        /// </summary>
        /// <param name="bytes">Bytes to convert</param>
        /// <returns>Converted String</returns>
        private string ByteArrayToString(byte[] bytes)
        {
            return System.Text.Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Erzeugt einen Schlüssel
        /// </summary>
        private void GenerateKey()
        {
            Random r = new Random(DateTime.Now.Millisecond);

            byte[] tmp = new byte[16];

            r.NextBytes(tmp);

            this.dummy = tmp.ToString();
        }

        public override string ToString()
        {
            try
            {
                // The date is shown only for years strictly between 2000 and 3000, so a default
                // DateTime (year 1) yields just the feature text. Otherwise the result is the
                // feature followed by the date in dd.MM.yy form in parentheses.
                if (this.ExpirationDate.Year > 2000 && this.ExpirationDate.Year < 3000)
                {
                    return this.feature + " (" + this.ExpirationDate.ToString("dd.MM.yy") + ")";
                }
                else
                    return this.feature;
            }
            catch
            {
                // Fallback when formatting fails: the feature text if present, else a fixed
                // placeholder.
                if (!string.IsNullOrEmpty(this.feature))
                    return this.feature;

                return "Unknown Feature";
            }
        }
    }
}
