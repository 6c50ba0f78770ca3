/*
 * Encrypts and decrypts bytes or strings with DES in ECB mode with zero padding. The key comes
 * from the Key string through Encoding, which defaults to UTF-8. The string methods wrap the byte
 * methods: Encrypt3DES encodes the text, encrypts it and returns Base64, and Decrypt3DES reverses
 * these steps and strips the trailing NUL characters that zero padding leaves.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    public class Crypto3DES
    {
        string key_;
        public Crypto3DES(string key)
        {
            key_ = key;
        }
        public string Key
        {
            get
            {
                return key_;
            }
        }

        Encoding encoding;
        public Encoding Encoding
        {
            get
            {
                // UTF-8 is used until a caller assigns another encoding, and assigning null falls
                // back to UTF-8 again.
                if (encoding == null)
                {
                    encoding = Encoding.UTF8;
                }
                return encoding;
            }
            set
            {
                encoding = value;
            }
        }

        public byte[] Encrypt3DESBytes(byte[] Buffer)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            DES.Mode = CipherMode.ECB;
            // The key bytes come from the same Encoding as the text, so encrypting and decrypting
            // sides must share both Key and Encoding; DES accepts only an 8-byte key.
            DES.Key = Encoding.GetBytes(Key);
            // Zero padding extends the input to a multiple of 8 bytes, and an input that is
            // already a multiple gets no extra block.
            DES.Padding = PaddingMode.Zeros;
            var ict = DES.CreateEncryptor();
            var bt = ict.TransformFinalBlock(Buffer, 0, Buffer.Length);
            ict.Dispose();
            DES.Dispose();
            return bt;
        }

        public string Encrypt3DES(string strString)
        {
            return Convert.ToBase64String(this.Encrypt3DESBytes(Encoding.GetBytes(strString)));
        }
        public byte[] Decrypt3DESBytes(byte[] Buffer)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            DES.Key = Encoding.GetBytes(this.Key);
            DES.Mode = CipherMode.ECB;
            DES.Padding = PaddingMode.Zeros;
            var ict = DES.CreateDecryptor();
            var bt = ict.TransformFinalBlock(Buffer, 0, Buffer.Length);
            ict.Dispose();
            DES.Dispose();
            return bt;
        }

        public string Decrypt3DES(string strString)
        {
            var bt = Convert.FromBase64String(strString);
            // TrimEnd removes the zero padding, together with any NUL characters that ended the
            // original text.
            return Encoding.GetString(this.Decrypt3DESBytes(bt)).TrimEnd('\0');
        }
    }
}
