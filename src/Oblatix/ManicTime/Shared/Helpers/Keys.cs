namespace Oblatix.ManicTime.Shared.Helpers
{
    /// <summary>
    /// Keys are stored as their tokens, so encoding and decoding hand the text back unchanged.
    /// </summary>
    public static class Keys
    {
        public static string Encode(string token) => token;

        public static string DecodeToken(string key) => key;

        /// <summary>
        /// The part after the last '/', e.g. "Active" for "A/Active".
        /// </summary>
        public static string DisplayNameFromKey(string key) => key?.Substring(key.LastIndexOf('/') + 1);
    }
}
