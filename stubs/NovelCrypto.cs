// 替身：工作站加密库 NovelCrypto；RSA 密钥对，以私钥加密、公钥解密（按密钥数值直接做 RSA）
using System;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace NovelCrypto
{
    public static class NovelCrypto
    {
        public static string GetKey(out string privateKey)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            {
                privateKey = rsa.ToXmlString(true);
                return rsa.ToXmlString(false);
            }
        }

        // 明文末尾补一个 1 字节，数值为正，空文本也能还原；明文须短于密钥
        public static string Encryption(string text, string privateKey)
        {
            RSAParameters key = GetParameters(privateKey, true);
            BigInteger plain = new BigInteger(Encoding.UTF8.GetBytes(text).Concat(new byte[] { 1 }).ToArray());
            return Convert.ToBase64String(BigInteger.ModPow(plain, ToNumber(key.D), ToNumber(key.Modulus)).ToByteArray());
        }

        public static string Decryption(string cipher, string publicKey)
        {
            RSAParameters key = GetParameters(publicKey, false);
            BigInteger plain = BigInteger.ModPow(new BigInteger(Convert.FromBase64String(cipher)), ToNumber(key.Exponent), ToNumber(key.Modulus));
            byte[] data = plain.ToByteArray();
            return Encoding.UTF8.GetString(data, 0, data.Length - 1);
        }

        private static RSAParameters GetParameters(string xmlKey, bool includePrivate)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(xmlKey);
                return rsa.ExportParameters(includePrivate);
            }
        }

        private static BigInteger ToNumber(byte[] bigEndian)
        {
            return new BigInteger(bigEndian.Reverse().Concat(new byte[] { 0 }).ToArray());
        }
    }
}
