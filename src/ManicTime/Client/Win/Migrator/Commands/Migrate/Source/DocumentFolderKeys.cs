/*
 * Builds encoded keys for the website and file document folders from the DocumentTypes values, and
 * resolves key hashes back to tokens or display names. The static constructor encodes both tokens
 * with Keys.Encode, maps each key to its token and each token to its Keys.DisplayNameFromKey text,
 * then rehashes the keys with KeyHashHelper. GetKeyHashFromKey shares that hash function, so its
 * output for WebSites or Files matches an entry in the hash table.
 */
using System.Collections.Generic;
using System.Linq;
using Oblatix.ManicTime.Shared.DocumentTracking;
using Oblatix.ManicTime.Shared.Helpers;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public class DocumentFolderKeys
    {
        /// <summary>
        /// These static initializers run before the static constructor body, so both tokens are set
        /// when the constructor encodes them.
        /// </summary>
        private static readonly string WebSitesToken = DocumentTypes.WebSite;
        private static readonly string FilesToken = DocumentTypes.File;

        public static readonly string WebSites;
        public static readonly string Files;

        private static readonly Dictionary<string, string> TokensByKey;
        private static readonly Dictionary<string, string> DisplayNamesByToken;
        private static readonly Dictionary<string, string> DisplayKeysByKeyHash;

        static DocumentFolderKeys()
        {
            WebSites = Keys.Encode(WebSitesToken);
            Files = Keys.Encode(FilesToken);

            TokensByKey = new Dictionary<string, string>
            {
                { WebSites, WebSitesToken },
                { Files, FilesToken },
            };

            DisplayNamesByToken = new Dictionary<string, string>
            {
                { WebSitesToken, Keys.DisplayNameFromKey(WebSitesToken) },
                { FilesToken, Keys.DisplayNameFromKey(FilesToken) },
            };

            // A hash collision between the two keys makes ToDictionary throw and the type
            // unusable.
            DisplayKeysByKeyHash = TokensByKey.ToDictionary(x => KeyHashHelper.ComputeHashFor(x.Key), y => y.Value);
        }

        public static string GetDisplayKeyFromKeyHash(string keyHash)
        {
            string key;
            // An unknown hash leaves key null, which is what the method returns.
            DisplayKeysByKeyHash.TryGetValue(keyHash, out key);

            return key;
        }

        public static string GetDisplayNameFromKeyHash(string keyHash)
        {
            // The token is decoded from the argument itself; null comes back when decoding fails
            // or the token is neither of the two folder tokens.
            var token = Keys.DecodeToken(keyHash);
            if (token != null)
            {
                return DisplayNamesByToken.TryGetValue(token, out var name) ? name : null;
            }

            return null;
        }

        public static string GetKeyHashFromKey(string key)
        {
            return KeyHashHelper.ComputeHashFor(key);
        }
    }
}
