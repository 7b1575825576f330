using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SkyLocatorTool
{
    /// <summary>
    /// Reads and writes the OpenSSL "Salted__" container: an 8-byte ASCII prefix, an 8-byte salt,
    /// then AES-256-CBC ciphertext with PKCS7 padding.
    /// </summary>
    class AES256CBC
    {
        const int AES_IV_SZ = 16;
        const int AES_KEYLEN = 32;
        const int SALT_SIZE = 8;
        const int SALT_POS = 8;
        const string OPENSSL_PREFIX = "Salted__";
        public const string KWN_PASSWORD = "<PASSWORD>";

        /// <summary>
        /// MD5-based derivation in the style of OpenSSL's EVP_BytesToKey with one iteration. Each
        /// round hashes the previous digest, the password and the salt. Digest bytes fill the
        /// 32-byte key first, then the 16-byte IV. Round 1 gives key[0..15], round 2 gives
        /// key[16..31], round 3 gives the IV. Changing it breaks compatibility with existing
        /// ciphertext.
        /// </summary>
        static Tuple<byte[], byte[]> _OpenSSLKdf(string password, byte[] salt)
        {
            byte[] iv = new byte[AES_IV_SZ];
            byte[] key = new byte[AES_KEYLEN];
            // Sized for one previous digest plus the password bytes plus the salt, which is the
            // longest input any round hashes.
            byte[] data = new byte[AES_IV_SZ + Encoding.UTF8.GetByteCount(password) + SALT_SIZE];
            int data_len = 0;
            byte[] saved_digest = new byte[64];
            int key_left = AES_KEYLEN;
            int iv_left = AES_IV_SZ;
            int nrounds = 0;
            // Equals the MD5 digest length, 16 bytes, which is what the copy loops assume.
            int md_len = AES_IV_SZ;
            int i = 0;

            int passwordLen = Encoding.UTF8.GetByteCount(password);
            byte[] passwdData = Encoding.UTF8.GetBytes(password);

            MD5 md5 = new MD5CryptoServiceProvider();
            do
            {
                data_len = 0;

                // The first round has no previous digest to prepend.
                if (nrounds != 0)
                {
                    Array.Copy(saved_digest, 0, data, data_len, md_len);
                    data_len += md_len;
                }

                nrounds++;

                Array.Copy(passwdData, 0, data, data_len, passwordLen);
                data_len += passwordLen;

                Array.Copy(salt, 0, data, data_len, SALT_SIZE);
                data_len += SALT_SIZE;

                byte[] dataIn = new byte[data_len];
                Array.Copy(data, 0, dataIn, 0, data_len);

                byte[] dataOut = md5.ComputeHash(dataIn);
                Array.Copy(dataOut, 0, saved_digest, 0, dataOut.Length);

                i = 0;
                if (key_left > 0)
                {
                    while (true)
                    {
                        if ((key_left == 0) || (i == md_len))
                        {
                            break;
                        }
                        key[AES_KEYLEN - key_left] = saved_digest[i];
                        key_left--;
                        i++;
                    }
                }

                if (iv_left > 0)
                {
                    // The IV only takes digest bytes the key did not use. With a 32-byte key,
                    // whole digests go to the key, so the IV always comes from round 3.
                    if (i != md_len)
                    {
                        while (true)
                        {
                            if ((iv_left == 0) || (i == md_len))
                            {
                                break;
                            }
                            iv[AES_IV_SZ - iv_left] = saved_digest[i];
                            iv_left--;
                            i++;
                        }
                    }
                }
            } while (key_left != 0 || iv_left != 0);
            md5.Dispose();

            return Tuple.Create(iv, key);
        }

        /// <summary>
        /// Output length is 16 + the padded ciphertext. A 20-byte plaintext pads to 32, giving 8
        /// prefix + 8 salt + 32 = 48 bytes.
        /// </summary>
        public static byte[] Encrypt(byte[] plainData, string password)
        {
            // Setup random salt bytes.
            byte[] salt = new byte[SALT_SIZE];
            // A fresh random salt per call means the same plaintext and password give different
            // output each time.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }

            var opensslKdf = _OpenSSLKdf(password, salt);

            byte[] encrypted;

            Aes encryptor = Aes.Create();
            encryptor.IV = opensslKdf.Item1;
            encryptor.Key = opensslKdf.Item2;
            encryptor.Mode = CipherMode.CBC;
            encryptor.Padding = PaddingMode.PKCS7;
            // Create encryptor from encryptor object
            // * Unique key and iv
            // * Requires padding of data to become a multiple of 128 bits (16 bytes)
            ICryptoTransform encryptorTransform = encryptor.CreateEncryptor(encryptor.Key, encryptor.IV);
            using (encryptor)
            using (encryptorTransform)
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                // Disposing the CryptoStream writes the final padded block, so ToArray must come
                // after this block closes.
                using (CryptoStream csEncrypt =
                    new CryptoStream(msEncrypt, encryptorTransform, CryptoStreamMode.Write))
                {
                    csEncrypt.Write(plainData, 0, plainData.Length);
                }
                encrypted = msEncrypt.ToArray();
            }

            byte[] openssl_prefix = Encoding.UTF8.GetBytes(OPENSSL_PREFIX);

            byte[] output = new byte[openssl_prefix.Length + salt.Length + encrypted.Length];

            int index = 0;
            Array.Copy(openssl_prefix, 0, output, index, openssl_prefix.Length);
            index += openssl_prefix.Length;
            Array.Copy(salt, 0, output, index, salt.Length);
            index += salt.Length;
            Array.Copy(encrypted, 0, output, index, encrypted.Length);

            Console.WriteLine("----------------- ENCRYPTION -----------------");
            Console.WriteLine(Convert.ToBase64String(output));
            Console.WriteLine("----------------------------------------------");

            return output;
        }

        public static byte[] Decrypt(byte[] encryptedData, string password)
        {
            // Needs at least the 16-byte header plus one 16-byte cipher block. Short input returns
            // null instead of throwing.
            if (encryptedData.Length < AES_KEYLEN)
            {
                Console.WriteLine("Encrypted data size is too small");
                return null;
            }

            byte[] prefix = new byte[SALT_POS];
            Array.Copy(encryptedData, 0, prefix, 0, SALT_POS);
            string prefixStr = Encoding.UTF8.GetString(prefix, 0, prefix.Length);

            // Input without the OpenSSL prefix returns null.
            if (prefixStr != OPENSSL_PREFIX)
            {
                Console.WriteLine(OPENSSL_PREFIX);
                Console.WriteLine(prefixStr);
                Console.WriteLine("Wrong OpenSSL prefix");
                return null;
            }

            byte[] salt = new byte[SALT_SIZE];
            Array.Copy(encryptedData, SALT_POS, salt, 0, SALT_SIZE);

            var opensslKdf = _OpenSSLKdf(password, salt);

            // Create a new Aes object
            // with the specified key and IV.
            Aes decryptor = Aes.Create();

            decryptor.IV = opensslKdf.Item1;
            decryptor.Key = opensslKdf.Item2;
            decryptor.Mode = CipherMode.CBC;
            decryptor.Padding = PaddingMode.PKCS7;

            // Create a decryptor to perform the stream transform.
            // Create the streams used for decryption.
            ICryptoTransform decryptorTransform = decryptor.CreateDecryptor(decryptor.Key, decryptor.IV);

            // Skips the 8-byte prefix and 8-byte salt. The constant's value happens to equal that
            // header length.
            int dataOffset = AES_IV_SZ;
            using (decryptor)
            using (decryptorTransform)
            using (MemoryStream msDecrypt = new MemoryStream(encryptedData, dataOffset, encryptedData.Length - dataOffset))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptorTransform, CryptoStreamMode.Read))
                {
                    // Plaintext is never longer than the ciphertext, so the whole input length is
                    // enough room.
                    byte[] buffer = new byte[encryptedData.Length];
                    int decryptedBytes = 0;
                    int readBytes;
                    // A wrong password usually shows up here as a padding CryptographicException
                    // rather than a null return.
                    while ((readBytes = csDecrypt.Read(buffer, decryptedBytes, buffer.Length - decryptedBytes)) > 0)
                    {
                        decryptedBytes += readBytes;
                    }

                    byte[] bufOrg = new byte[decryptedBytes];
                    Array.Copy(buffer, 0, bufOrg, 0, decryptedBytes);

                    Console.WriteLine("----------------- DECRYPTION -----------------");
                    Console.WriteLine(Convert.ToBase64String(encryptedData));
                    Console.WriteLine("----------------------------------------------");
                    return bufOrg;
                }
            }
        }
    }
}
