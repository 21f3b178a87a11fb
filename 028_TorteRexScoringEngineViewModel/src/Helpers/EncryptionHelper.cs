/*
 * Provides static string helpers for AES and ARC4 encryption, SHA-1 hashing, dash grouping, PIN
 * derivation from an account number and numeric codes built from network adapter MAC addresses.
 * The AES methods and ARC4DecryptString carry binary data as hex text, converting through the
 * private ToHex and FromHex routines and using the shared hexKey. The string ARC4 overloads
 * instead use UTF-16 text with Base64 output. Every ARC4 entry point runs the same key setup and
 * XOR keystream, so one transform both encrypts and decrypts. The class keeps no state between
 * calls apart from the constant key string.
 */
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Markup;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static class EncryptionHelper
    {
        /// <summary>
        /// Hex text decoded by FromHex on each use; for AES it must decode to 16 bytes to match the
        /// 128-bit KeySize.
        /// </summary>
        private static string hexKey = "00000000000000000000000000000000";

        public static string AESDecryptString(string stringToDecrypt)
        {
            // Declare the string used to hold
            // the decrypted text.
            string plaintext = null;

            // Despite its name, this array holds the ciphertext bytes, which become the source of
            // the read stream below.
            byte[] ivArray = FromHex(stringToDecrypt);

            // Create an Aes object
            // with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                // These settings must mirror AESEncryptString exactly, or the padding check fails
                // or the output is garbled.
                aesAlg.Mode = CipherMode.ECB;
                aesAlg.KeySize = 128;
                aesAlg.Key = FromHex(hexKey);
                aesAlg.Padding = PaddingMode.PKCS7;

                // Create a decryptor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(ivArray))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        // The reader decodes the plaintext bytes as UTF-8 by default, matching the
                        // StreamWriter used by AESEncryptString.
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {

                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plaintext;
        }

        public static string AESEncryptString(string stringToEncrypt)
        {
            byte[] encrypted;

            // Create an Aes object
            // with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Mode = CipherMode.ECB;
                aesAlg.KeySize = 128;
                aesAlg.Key = FromHex(hexKey);
                aesAlg.Padding = PaddingMode.PKCS7;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {

                            //Write all data to the stream.
                            swEncrypt.Write(stringToEncrypt);
                        }
                        // This is read only after the writer's using block has closed, because
                        // disposing the writer flushes and closes the CryptoStream, which writes
                        // the final PKCS7-padded block; an earlier read would lose it.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            // Return the encrypted bytes from the memory stream.
            return ToHex(encrypted);
        }

        public static string ARC4DecryptString(string stringToDecrypt)
        {
            byte[] phraseArray = FromHex(stringToDecrypt);
            // Uses the hex-decoded shared key, unlike the string ARC4 overloads, which take a
            // caller key as UTF-16 bytes.
            byte[] decryptedArray = EncryptionHelper.ARC4Decrypt(FromHex(hexKey), phraseArray);
            return System.Text.Encoding.UTF8.GetString(decryptedArray, 0, decryptedArray.Length);
        }

        public static string SHA1EncryptString(string stringToEncrypt)
        {
            SHA1 sha1 = SHA1.Create();

            // Encoding.Default is platform dependent, so the digest of non-ASCII input can differ
            // between runtimes.
            byte[] value = sha1.ComputeHash(Encoding.Default.GetBytes(stringToEncrypt));

            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < value.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, giving a 40-character result for the
                // 20-byte SHA-1 digest.
                stringBuilder.Append(String.Format("{0:x2}", value[i]));
            }            

            return stringBuilder.ToString();
        }

        public static string DashUpString(string stringToDash, int lengthBetweenDashes)
        {
            if (stringToDash == null)
                return null;

            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < stringToDash.Length; i++)
            {
                stringBuilder.Append(stringToDash[i]);

                // Adds a dash after every full group except at the end; for example, "ABCDEFGH"
                // with 4 gives "ABCD-EFGH". A group length of 0 throws DivideByZeroException.
                if (((i % lengthBetweenDashes) == (lengthBetweenDashes - 1)) && (i > 0) && (i < stringToDash.Length - 1))
                {
                    stringBuilder.Append("-");
                }
            }

            return stringBuilder.ToString();

        }

        public static string PINGeneration(long accountID)
        {
            // Computes accountID squared over 12, rounded to two places with banker's rounding.
            // For example, 10 gives 8.333… which rounds to 8.33.
            decimal a = Math.Round((((decimal)accountID / (decimal)4) / (decimal)3) * (decimal)accountID, 2);
            // The invariant culture guarantees '.' as the separator, whatever the machine's
            // locale.
            string[] pinStringArray = a.ToString(CultureInfo.InvariantCulture).Split('.');

            string int1 = pinStringArray[0].PadLeft(2, '0');
            string int2 = "00";

            if (pinStringArray.Length > 1)
            {
                int2 = pinStringArray[1].PadRight(2, '0');
            }

            // Keeps the last two integer digits and the first two decimals, so 8.33 becomes "08"
            // and "33", giving the PIN "0833".
            string c1 = int1.Substring((int1.Length - 2), 2);
            string c2 = int2.Substring(0, 2);

            string pinString = c1 + c2;

            return pinString;
        }

        public static List<string> GetMACAddressCodes()
        {
            List<string> macAddressStringCodes = new List<string>();

            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                IPInterfaceProperties properties = networkInterface.GetIPProperties();

                string macAddressString = EncryptionHelper.ConvertMACAddressToCode(networkInterface.GetPhysicalAddress().ToString());

                // Interfaces with no physical address, such as loopback, convert to all zeros and
                // are skipped.
                if (macAddressString != "000000000000")
                {
                    macAddressStringCodes.Add(macAddressString);
                }

            }

            // Different addresses can map to the same code, because A–F reuse the digits 0–5, and
            // Distinct merges them.
            return macAddressStringCodes.Distinct().OrderBy(x => x).ToList();
        }

        public static string ConvertMACAddressToCode(string MACAddress)
        {
            // PhysicalAddress.ToString gives uppercase hex with no separators, so "001A2B3C4D5E"
            // becomes "001021324354".
            string code = MACAddress.Replace("A", "0").Replace("B", "1").Replace("C", "2").Replace("D", "3").Replace("E", "4").Replace("F", "5");

            if (code.Length > 12)
            {
                code = code.Substring(0, 12);
            }

            code = code.PadLeft(12, '0');

            return code;
        }

        private static string ToHex(byte[] data)
        {
            return ToHex(data, "");
        }

        private static string ToHex(byte[] data, string prefix)
        {
            char[] lookUp = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
            int offset = 0,
                index = prefix.Length,
                length = data.Length;

            // Two characters per byte, plus room for the prefix at the front.
            char[] result = new char[length * 2 + index];

            while (offset < index)
                result[offset] = prefix[offset++];

            byte value;
            // Both counters start one position early because the loop pre-increments them before
            // each use.
            offset = -1;
            --length;
            --index;

            while (offset < length)
            {
                value = data[++offset];
                // The high nibble comes first, so 0x3C is written as "3C".
                result[++index] = lookUp[value >> 4];
                result[++index] = lookUp[value & 0x0F];
            }

            return new string(result, 0, result.Length);
        }

        private static byte[] FromHex(string str)
        {
            return FromHex(str, 0, 0, 0);
        }

        private static byte[] FromHex(string str, int offset, int step)
        {
            return FromHex(str, offset, step, 0);
        }

        private static byte[] FromHex(string str, int offset, int step, int tail)
        {
            // Step is the number of separator characters between hex pairs, so "0A-1B" with step 1
            // gives (5+1)/3 = 2 bytes.
            byte[] result = new byte[(str.Length - offset - tail + step) / (2 + step)];
            byte part;
            byte code;

            int strLength = str.Length - tail;
            int forward = step + 1;
            int j = 0;
            
            for (int i = offset; i < strLength; i += forward)
            {
                part = (byte)str[i];

                if (part > 0x60)
                    part -= (byte)0x57;   // a-f (0x61..0x66 - 0x57 == 0x0a .. 0x0f)
                else if (part > 0x40)
                    part -= (byte)0x37;   // A-F (0x41..0x46 - 0x37 == 0x0A .. 0x0F)
                else
                    part -= (byte)0x30;

                // With an odd number of digits, this read runs past the end and throws
                // IndexOutOfRangeException. Characters that are not hex digits are not rejected.
                code = (byte)str[++i];

                if (code > 0x60)
                    code -= (byte)0x57;   // a-f (0x61..0x66 - 0x57 == 0x0a .. 0x0f)
                else if (code > 0x40)
                    code -= (byte)0x37;   // A-F (0x41..0x46 - 0x37 == 0x0A .. 0x0F)
                else
                    code -= (byte)0x30;

                result[j] = (byte)((part << 4) + code);
                j++;
            }


            return result;
        }


        public static string ARC4Encrypt(string key, string data)
        {
            Encoding encoding = Encoding.Unicode;
            // Key and data are both read as UTF-16, and the ciphertext is returned as Base64.
            return Convert.ToBase64String(ARC4Encrypt(encoding.GetBytes(key), encoding.GetBytes(data)));
        }

        public static string ARC4Decrypt(string key, string data)
        {
            Encoding encoding = Encoding.Unicode;
            // Calls ARC4Encrypt, since XOR with the same keystream undoes the encryption.
            return encoding.GetString(ARC4Encrypt(encoding.GetBytes(key), Convert.FromBase64String(data)));
        }

        public static byte[] ARC4Encrypt(byte[] key, byte[] data)
        {
            return ARC4EncryptOutput(key, data).ToArray();
        }

        public static byte[] ARC4Decrypt(byte[] key, byte[] data)
        {
            return ARC4EncryptOutput(key, data).ToArray();
        }

        private static byte[] ARC4EncryptInitalize(byte[] key)
        {
            byte[] s = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();

            // This is the RC4 key schedule, which permutes 0–255 with the key bytes repeated
            // cyclically. An empty key throws DivideByZeroException.
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + key[i % key.Length] + s[i]) & 255;

                ARC4Swap(s, i, j);
            }

            return s;
        }

        private static IEnumerable<byte> ARC4EncryptOutput(byte[] key, IEnumerable<byte> data)
        {
            byte[] s = ARC4EncryptInitalize(key);
            int i = 0;
            int j = 0;

            // The keystream is produced lazily, and the closure changes i, j and s on each
            // element. The callers in this class enumerate it exactly once, through ToArray.
            return data.Select((b) =>
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;

                ARC4Swap(s, i, j);

                //PRG [i] [j]
                return (byte)(b ^ s[(s[i] + s[j]) & 255]);
            });
        }

        private static void ARC4Swap(byte[] s, int i, int j)
        {
            byte c = s[i];

            s[i] = s[j];
            s[j] = c;
        }        

    }
}
