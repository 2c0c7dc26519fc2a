/*
 * String helpers used in signing: unpadded Base64 encoding and decoding of UTF-8 text, lowercase
 * hex SHA-1 and MD5 digests, and random salt strings.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace PluginSDK
{
    public static class Utility
    {
        public static string ToBase64NoPadding(string input)
        {
            var inputBytes = Encoding.UTF8.GetBytes(input);
            string base64 = Convert.ToBase64String(inputBytes);
            return base64.Replace("=", "");
        }

        public static string FromBase64NoPadding(string input)
        {
            // Restores the padding that ToBase64NoPadding removed: a 22-character input gets (4 -
            // 2) % 4 = 2 '=' signs, and a 24-character input gets none.
            int size = (4 - input.Length % 4) % 4;
            for (var i = 0; i < size; i ++)
                input += "=";

            var inputBytes = Convert.FromBase64String(input);
            return Encoding.UTF8.GetString(inputBytes);
        }
        public static string SHA1HexDigest(string input)
        {
            SHA1 sha1Hash = new SHA1CryptoServiceProvider(); 

            // 將輸入字串轉換為位元組陣列並計算雜湊資料 
            byte[] data = Encoding.UTF8.GetBytes(input); 
            byte[] hashData = sha1Hash.ComputeHash(data); 
            // SHA-1 gives 20 bytes, so the result is 40 lowercase hex characters, the form
            // CreateSignature joins with the access key.
            return ToHexString(hashData); 
        }

        public static string MD5HexDigest(string input)
        {
            // Create a new instance of the MD5 object.
            MD5 sourceHash = MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = Encoding.UTF8.GetBytes(input);
            byte[] hashData = sourceHash.ComputeHash(data);
            return ToHexString(hashData);
        }

        /// <summary>
        /// Random nonzero bytes are hashed with MD5 to 16 bytes, whose Base64 form is always 24
        /// characters. The first length characters are returned, so a length above 24 makes
        /// Substring throw, and 16 yields 16 Base64 characters.
        /// </summary>
        public static string RandomSalt(int length)
        {
            byte[] bytes = new byte[length];
            using (var rngCsp = new RNGCryptoServiceProvider())
            {
                // Fill the array with a random value.
                rngCsp.GetNonZeroBytes(bytes);
            }
            MD5 sourceHash = MD5.Create();
            byte[] data = sourceHash.ComputeHash(bytes);
            string randomString = System.Convert.ToBase64String(data);

            return randomString.Substring(0, length);
        }

        private static string ToHexString(byte[] bytes)
        {
            // Null input gives an empty string; otherwise each byte becomes two lowercase hex
            // digits.
            var hex = String.Empty;
            if (bytes != null)
            {
                var stringBuilder = new StringBuilder();
                for (var i = 0; i < bytes.Length; i++)
                {
                    stringBuilder.Append(bytes[i].ToString("x2", CultureInfo.InvariantCulture));
                }
                hex = stringBuilder.ToString();
            }

            return hex;
        }
    }
}
