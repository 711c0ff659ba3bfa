using System.Security.Cryptography;
using System.Text;

namespace WeldeBex.Utils
{
    /// <summary>
    /// Hashes the credentials the way the portal expects them: lowercase hexadecimal of the UTF-8
    /// bytes.
    /// </summary>
    public static class Encryption
    {
        public static string ComputeSha256(string value)
        {
            using (var sha256 = SHA256.Create())
                return ToHex(sha256.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }

        public static string ComputeMD5(string value)
        {
            using (var md5 = MD5.Create())
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }

        private static string ToHex(byte[] bytes)
        {
            var builder = new StringBuilder();
            foreach (var b in bytes)
                builder.Append(b.ToString("x2"));
            return builder.ToString();
        }
    }
}
