/*
 * Stores a per-database document counter record (client id, local and global counters, last access
 * time) under the current user's registry, with each numeric value DES-encrypted.
 * UpdateRecognizedDocumentCounter writes each value as a length byte followed by its bytes. It
 * pads that to a multiple of 8 with random bytes and encrypts it block by block under a freshly
 * generated key and IV. It then stores ciphertext, key and IV beside a ClientId string.
 * GetOrCreateRecognizedDocumentCounter reverses these steps, or creates and stores a zeroed record
 * when no ClientId exists yet. Both methods take a named mutex lock with the same keyword around
 * their registry work.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Threading;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Lock;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Licensing;

namespace valreza.Learning.Data.Repositories
{
     public sealed class ClientCounterRegistryRepository : IClientCounterRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClientCounterRegistryRepository));

        /// <summary>
        /// Returns the stored counter for databaseId, or creates one with a new client id, zero
        /// counters and the current local time and writes it before returning. Any failure while
        /// reading or decoding an existing entry is logged as fatal and surfaces as a
        /// SecurityException.
        /// </summary>
        public RecognizedDocumentCounter GetOrCreateRecognizedDocumentCounter(Guid databaseId)
        {
            // The empty Guid is treated as a missing argument and reported with
            // ArgumentNullException.
            if (databaseId == Guid.Empty)
                throw new ArgumentNullException("databaseId");

            RecognizedDocumentCounter rdc ;

            // Same keyword as in UpdateRecognizedDocumentCounter, so both methods contend for one
            // named lock.
            const string lockKeyword = @"valreza.capturethis.lic-reg.lock";
            // Mutex Lock
            using (var tasklock = new MutexTaskLock(lockKeyword))
            {
                var status = tasklock.TrySetLock(10000, 10, true);
                // CreateSubKey opens the key if present and creates it otherwise, so the
                // per-database subkey under SOFTWARE\Valreza exists after these two calls even on
                // first use.
                RegistryKey regKeySw = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Valreza");
                var regKey = regKeySw.CreateSubKey(databaseId.ToString());
                // Look if client has already an ID!
                object obClientId = regKey.GetValue("ClientId");
                // A present ClientId is what marks an existing record; the encrypted values, key
                // and IV are then expected to be there too.
                if (obClientId != null)
                {
                    try
                    {
                        // ClientId found

                        // Get all Data
                        byte[] encryptedLastUpdate = (byte[])regKey.GetValue(@"LastUpdate");
                        byte[] encryptedLocalReference = (byte[])regKey.GetValue(@"localReference");
                        byte[] encryptedGlobalReference = (byte[])regKey.GetValue(@"globalReference");
                        // Key and IV are regenerated on every write, so they only decode the
                        // ciphertext written together with them.
                        byte[] keyDES = (byte[])regKey.GetValue(@"KValue");
                        byte[] iVDES = (byte[])regKey.GetValue(@"IValue");

                        // Split encrypted data to 8 Byte blocks
                        List<byte[]> encryptedLastUpdateBlocks = new List<byte[]>();
                        // Each ciphertext must be a whole number of 8-byte blocks; a leftover
                        // partial block raises SecurityException, which the catch below logs and
                        // rewraps.
                        List<byte> tempQueue = new List<byte>();
                        foreach (var b in encryptedLastUpdate)
                        {
                            tempQueue.Add(b);
                            if (tempQueue.Count == 8)
                            {
                                encryptedLastUpdateBlocks.Add(tempQueue.ToArray());
                                tempQueue = new List<byte>();
                            }
                        }
                        if (tempQueue.Count != 0)
                            throw new SecurityException("Registry-Einträge der Machine für 'DateTime' wurden verändert");


                        // Same 8-byte block split, for the local counter ciphertext.
                        List<byte[]> encryptedLocalReferenceBlocks = new List<byte[]>();
                        tempQueue = new List<byte>();
                        foreach (var b in encryptedLocalReference)
                        {
                            tempQueue.Add(b);
                            if (tempQueue.Count == 8)
                            {
                                encryptedLocalReferenceBlocks.Add(tempQueue.ToArray());
                                tempQueue = new List<byte>();
                            }
                        }
                        if (tempQueue.Count != 0)
                            throw new SecurityException("Registry-Einträge der Machine für 'LocalCounter' wurden verändert");

                        // Same 8-byte block split, for the global counter ciphertext.
                        List<byte[]> encryptedGlobalReferenceBlocks = new List<byte[]>();
                        tempQueue = new List<byte>();
                        foreach (var b in encryptedGlobalReference)
                        {
                            tempQueue.Add(b);
                            if (tempQueue.Count == 8)
                            {
                                encryptedGlobalReferenceBlocks.Add(tempQueue.ToArray());
                                tempQueue = new List<byte>();
                            }
                        }
                        if (tempQueue.Count != 0)
                            throw new SecurityException("Registry-Einträge der Machine für 'ValbeNorounter' wurden verändert");


                        // Decrypt
                        var tdes = new DESCryptoServiceProvider();
                        // One decryptor instance handles all three values in the order last
                        // update, global, local, the same order the encryptor uses in
                        // UpdateRecognizedDocumentCounter. The transform carries chaining state
                        // from block to block, so changing the order on one side only would change
                        // the decrypted bytes.
                        var dtor = tdes.CreateDecryptor(keyDES, iVDES);
                        List<byte> encryptedLastUpdateBytes = new List<byte>();
                        List<byte> encryptedLocalReferenceBytes = new List<byte>();
                        List<byte> encryptedGlobalReferenceBytes = new List<byte>();
                        // One output buffer is reused for every block; its bytes are appended to
                        // the result list right after each block, before the next transform
                        // overwrites them.
                        var bytes = new byte[8];
                        for (int i = 0; i < 8; i++)
                        {
                            bytes[i] = (byte)i;
                        }
                        foreach (var toDecrypt in encryptedLastUpdateBlocks)
                        {
                            dtor.TransformBlock(toDecrypt, 0, 8, bytes, 0);
                            dtor.TransformBlock(toDecrypt, 0, 8, bytes, 0);
                            foreach (var b in bytes)
                            {
                                encryptedLastUpdateBytes.Add(b);
                            }
                        }

                        foreach (var toDecrypt in encryptedGlobalReferenceBlocks)
                        {
                            dtor.TransformBlock(toDecrypt, 0, 8, bytes, 0);
                            dtor.TransformBlock(toDecrypt, 0, 8, bytes, 0);
                            foreach (var b in bytes)
                            {
                                encryptedGlobalReferenceBytes.Add(b);
                            }
                        }

                        foreach (var toDecrypt in encryptedLocalReferenceBlocks)
                        {
                            dtor.TransformBlock(toDecrypt, 0, 8, bytes, 0);
                            dtor.TransformBlock(toDecrypt, 0, 8, bytes, 0);
                            foreach (var b in bytes)
                            {
                                encryptedLocalReferenceBytes.Add(b);
                            }
                        }

                        // Remove invalid bytes
                        List<byte> dateTimeBitesCorrectLength = new List<byte>();
                        // The first decrypted byte holds the payload length written by Update, and
                        // bytes 1 to length are the payload; the remaining bytes are random
                        // padding. For the last update the length byte is 8, so bytes 1 to 8 form
                        // the Int64 passed to DateTime.FromBinary.
                        for (int i = 1; i < encryptedLastUpdateBytes[0] + 1; i++)
                        {
                            var b = encryptedLastUpdateBytes[i];
                            dateTimeBitesCorrectLength.Add(b);

                        }

                        var dt = DateTime.FromBinary(BitConverter.ToInt64(dateTimeBitesCorrectLength.ToArray(), 0));

                        List<byte> localCounterCorrectLength = new List<byte>();
                        // The length byte is 4 for an Int32 counter; a stored counter of 5
                        // decrypts to 04 05 00 00 00 followed by three padding bytes on a
                        // little-endian machine.
                        for (int i = 1; i < encryptedLocalReferenceBytes[0] + 1; i++)
                        {
                            var b = encryptedLocalReferenceBytes[i];
                            localCounterCorrectLength.Add(b);
                        }

                        var localCounter = BitConverter.ToInt32(localCounterCorrectLength.ToArray(), 0);

                        List<byte> valbeNorounterCorrectLength = new List<byte>();
                        for (int i = 1; i < encryptedGlobalReferenceBytes[0] + 1; i++)
                        {
                            var b = encryptedGlobalReferenceBytes[i];
                            valbeNorounterCorrectLength.Add(b);
                        }

                        var valbeNorounter = BitConverter.ToInt32(valbeNorounterCorrectLength.ToArray(), 0);

                        // ClientId is stored as a string value and parsed back into a Guid; a
                        // malformed string throws and ends in the catch below.
                        rdc = new RecognizedDocumentCounter(new Guid(obClientId.ToString()), localCounter, valbeNorounter, dt);
                        
                    }
                    catch (Exception e)
                    {
                        // Every exception from the read path, including the SecurityExceptions
                        // raised above, is logged as fatal and rethrown as a new SecurityException
                        // whose message contains the original exception text.
                        string error = $"Registry für {databaseId} wurde modifiziert! {e}";
                        _log.FatalFormat(error);
                        throw new SecurityException(error);
                    }
                }
                else
                {
                    //No ClientId
                    Guid clientId = Guid.NewGuid();

                    // Save new ClientID
                    rdc = new RecognizedDocumentCounter(clientId, 0, 0, DateTime.Now);
                    // The new record is written at once, so a later call finds the ClientId and
                    // takes the decode path. This call runs inside this method's lock scope, and
                    // Update opens its own lock with the same keyword.
                    UpdateRecognizedDocumentCounter(rdc, databaseId);
                }
                return rdc;
            }
        }

        /// <summary>
        /// Overwrites the stored record for databaseId with the given counter values, encrypted
        /// under a DES key and IV generated anew on each call.
        /// </summary>
        public void UpdateRecognizedDocumentCounter(RecognizedDocumentCounter recognizedDocumentCounter, Guid databaseId)
        {
          if (recognizedDocumentCounter == null)
              throw new ArgumentNullException("recognizedDocumentCounter");

          if (databaseId == Guid.Empty)
              throw new ArgumentNullException("databaseId");

          // Same lock keyword as GetOrCreateRecognizedDocumentCounter.
          const string lockKeyword = @"valreza.capturethis.lic-reg.lock";
          // Mutex Lock
          using (var tasklock = new MutexTaskLock(lockKeyword))
          {
            var status = tasklock.TrySetLock(10000, 10, true);
            RegistryKey regKeySw = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Valreza");
            var regKey = regKeySw.CreateSubKey(databaseId.ToString());
            // CreateSubKey returns null when the key cannot be created or opened; that case is
            // reported as OperationCanceledException.
            if (regKey == null)
              throw new OperationCanceledException("DatabaseKey not created!");

            // Create new Secret Key for Encryption
            var tdes = new DESCryptoServiceProvider();
            // The key and IV are new on every call, so the ciphertext and the KValue/IValue
            // entries written below belong together; old ciphertext paired with a new key will not
            // decode.
            tdes.GenerateKey();
            tdes.GenerateIV();
            byte[] keyDES = tdes.Key;
            byte[] iVDES = tdes.IV;
            var valbeNorounter = recognizedDocumentCounter.GlobalDocumentCounter;
            var globalReference = BitConverter.GetBytes(valbeNorounter);

            // Random only supplies padding bytes.
            Random r = new Random();
            List<byte> globalReferenceBytes = new List<byte>();
            // Layout is one length byte (4 for an Int32) followed by the value's bytes, then
            // padding.
            globalReferenceBytes.Add((byte)globalReference.Length);
            foreach (var b in globalReference)
            {
                globalReferenceBytes.Add(b);
            }

            // Pads to a multiple of 8: k becomes count mod 8, then 8 minus that. With 1+4=5 bytes,
            // k is 5, then 3, so three bytes are added for 8 in total. When the count is already a
            // multiple of 8, k is 8 and nothing is added.
            var k = globalReferenceBytes.Count;
            while (k >= 8)
            {
                k = k - 8;
            }
            k = 8 - k;
            if (k < 8)
            {
                while (k > 0)
                {
                    // Each padding byte is k plus a random value from 2 to 233, cast to byte, so
                    // it can wrap past 255; the reader skips padding by using the length byte.
                    globalReferenceBytes.Add((byte)((byte)k + (byte)r.Next(2, 234)));
                    k--;
                }
            }

            var localCounter = recognizedDocumentCounter.LocalDocumentCounter;

            var localReference = BitConverter.GetBytes(localCounter);

            List<byte> localReferenceBytes = new List<byte>();
            localReferenceBytes.Add((byte)localReference.Length);
            foreach (var b in localReference)
            {
                localReferenceBytes.Add(b);
            }

            // Same padding for the local counter: 5 bytes grow to 8.
            k = localReferenceBytes.Count;
            while (k >= 8)
            {
                k = k - 8;
            }
            k = 8 - k;
            if (k < 8)
            {
                while (k > 0)
                {
                    localReferenceBytes.Add((byte)((byte)k + (byte)r.Next(2, 234)));
                    k--;
                }
            }


            var lastUpdate = recognizedDocumentCounter.LastDBAccess;
            var lastUpdateBytes = BitConverter.GetBytes(lastUpdate.ToBinary());

            List<byte> lastUpdateBytesCorrectLength = new List<byte>();
            lastUpdateBytesCorrectLength.Add((byte)lastUpdateBytes.Length);
            foreach (var b in lastUpdateBytes)
            {
                lastUpdateBytesCorrectLength.Add(b);
            }

            // The last update is 1+8=9 bytes, so k is 1, then 7, and seven padding bytes make 16.
            k = lastUpdateBytesCorrectLength.Count;
            while (k >= 8)
            {
                k = k - 8;
            }
            k = 8 - k;
            if (k < 8)
            {
                while (k > 0)
                {
                    lastUpdateBytesCorrectLength.Add((byte)((byte)k + (byte)r.Next(2, 234)));
                    k--;
                }
            }


            // Convert Data by splitting into 8byte parts and encrypting
            var listOfEncryptedLastUpdateBlocks = new List<byte[]>();
            var listOfEncryptedLocalReferenceBlocks = new List<byte[]>();
            var listOfEncryptedGlobalReferenceBlocks = new List<byte[]>();

            // One tempQueue is shared by the three splits. It is empty after each loop only
            // because padding made every list a multiple of 8; otherwise leftover bytes would
            // start the next value's first block.
            var tempQueue = new List<byte>();
            foreach (var b in localReferenceBytes)
            {
                tempQueue.Add(b);
                if (tempQueue.Count == 8)
                {
                    listOfEncryptedLocalReferenceBlocks.Add(tempQueue.ToArray());
                    tempQueue = new List<byte>();
                }
            }
            foreach (var b in lastUpdateBytesCorrectLength)
            {
                tempQueue.Add(b);
                if (tempQueue.Count == 8)
                {
                    listOfEncryptedLastUpdateBlocks.Add(tempQueue.ToArray());
                    tempQueue = new List<byte>();
                }
            }
            foreach (var b in globalReferenceBytes)
            {
                tempQueue.Add(b);
                if (tempQueue.Count == 8)
                {
                    listOfEncryptedGlobalReferenceBlocks.Add(tempQueue.ToArray());
                    tempQueue = new List<byte>();
                }
            }

            // Encrypt
            List<byte> lastUpdateEncrypted = new List<byte>();
            List<byte> localReferenceEncrypted = new List<byte>();
            List<byte> globalReferenceEncrypted = new List<byte>();
            // The same encryptor is used for all blocks in the order last update, global, local,
            // which matches the decrypt order in GetOrCreateRecognizedDocumentCounter.
            var etor = tdes.CreateEncryptor(keyDES, iVDES);
            foreach (var toEncrypt in listOfEncryptedLastUpdateBlocks)
            {
                var output = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    output[i] = (byte)i;
                }
                etor.TransformBlock(toEncrypt, 0, 8, output, 0);
                foreach (var b in output)
                {
                    lastUpdateEncrypted.Add(b);
                }
            }


            foreach (var toEncrypt in listOfEncryptedGlobalReferenceBlocks)
            {
                var output = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    output[i] = (byte)i;
                }
                etor.TransformBlock(toEncrypt, 0, 8, output, 0);
                foreach (var b in output)
                {
                    globalReferenceEncrypted.Add(b);
                }
            }

            foreach (var toEncrypt in listOfEncryptedLocalReferenceBlocks)
            {
                var output = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    output[i] = (byte)i;
                }

                etor.TransformBlock(toEncrypt, 0, 8, output, 0);
                foreach (var b in output)
                {
                    localReferenceEncrypted.Add(b);
                }
            }


            // Save to Registry
            regKey.SetValue("ClientId", recognizedDocumentCounter.ClientComputerId.ToString());
            regKey.SetValue("globalReference", globalReferenceEncrypted.ToArray());
            regKey.SetValue("localReference", localReferenceEncrypted.ToArray());
            regKey.SetValue("LastUpdate", lastUpdateEncrypted.ToArray());
            regKey.SetValue("KValue", keyDES);
            regKey.SetValue("IValue", iVDES);

            // Flush writes the values out before Close releases the key handle.
            regKey.Flush();

            regKey.Close();
          }
        }
    }
}
