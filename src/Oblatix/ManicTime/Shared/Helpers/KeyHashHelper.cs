using System.Security.Cryptography;
using System.Text;

namespace Oblatix.ManicTime.Shared.Helpers
{
    public static class KeyHashHelper
    {
        /// <summary>
        /// The SHA-256 hash of the key's UTF-8 bytes, as lower-case hex.
        /// </summary>
        public static string ComputeHashFor(string key)
        {
            using (var sha256 = SHA256.Create())
            {
                var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(key));
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    text.Append(b.ToString("x2"));
                return text.ToString();
            }
        }
    }
}
