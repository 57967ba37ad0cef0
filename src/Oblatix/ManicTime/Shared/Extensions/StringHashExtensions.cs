using System.Security.Cryptography;
using System.Text;

namespace Oblatix.ManicTime.Shared.Extensions
{
    public static class StringHashExtensions
    {
        /// <summary>
        /// Returns the text with the SHA-256 hash (lower-case hex) of text and salt put in front.
        /// </summary>
        public static string WithHashAsPrefix(this string text, string salt)
        {
            using (var sha256 = SHA256.Create())
            {
                var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(salt + text));
                var prefix = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    prefix.Append(b.ToString("x2"));
                return prefix + text;
            }
        }
    }
}
