using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FennoVan
{
    /// <summary>
    /// The adapter's user name and password as the settings keep them (UserNamePassword):
    /// encrypted with AES under a key made from this phone's id, so another phone cannot read them.
    /// </summary>
    public static class Encryption
    {
        public static byte[] GetUserNamePassword(string UserName, string Password)
        {
            return Encoding.UTF8.GetBytes(UserName + "\n" + Password);
        }

        /// <summary>
        /// Encrypts the bytes, the IV first; IsDecrypting turns such bytes back.
        /// </summary>
        public static byte[] EncryptBytes(byte[] Data, bool IsDecrypting)
        {
            using (Aes Cipher = Aes.Create())
            using (SHA256 Hash = SHA256.Create())
            {
                Cipher.Key = Hash.ComputeHash(Encoding.UTF8.GetBytes(Adapter.CreateDeviceId()));
                if (IsDecrypting)
                {
                    Cipher.IV = Data.AsSpan(0, Cipher.IV.Length).ToArray();
                    return Cipher.DecryptCbc(Data.AsSpan(Cipher.IV.Length), Cipher.IV);
                }

                using (MemoryStream Encrypted = new MemoryStream())
                {
                    Encrypted.Write(Cipher.IV, 0, Cipher.IV.Length);
                    byte[] Bytes = Cipher.EncryptCbc(Data, Cipher.IV);
                    Encrypted.Write(Bytes, 0, Bytes.Length);
                    return Encrypted.ToArray();
                }
            }
        }
    }
}
