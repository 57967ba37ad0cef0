/*
 * Builds encoded keys for the Active, Away, SessionLocked and PowerOff computer-usage states in
 * the static constructor, then answers lookups by key hash. The constructor encodes each token
 * with Keys.Encode, pairs every key with its token, pairs every token with its
 * Keys.DisplayNameFromKey text, and rehashes the keys with KeyHashHelper into the hash-to-token
 * table. GetKeyHashFromKey uses that same hash function, so the hash it returns for one of the
 * four public keys resolves in GetDisplayKeyFromKeyHash.
 */
using System.Collections.Generic;
using System.Linq;
using Oblatix.ManicTime.Shared.Helpers;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public static class ComputerUsageKeys
    {
        private const string KeyPrefix = @"ManicTime/";

        private const string ActiveToken = @"ManicTime/Active";
        private const string AwayToken = @"ManicTime/Away";
        private const string SessionLockedToken = @"ManicTime/SessionLocked";
        private const string PowerOffToken = @"ManicTime/PowerOff";

        public static readonly string Active;
        public static readonly string Away;
        public static readonly string SessionLocked;
        public static readonly string PowerOff;

        private static readonly Dictionary<string, string> TokensByKey;
        private static readonly Dictionary<string, string> DisplayNamesByToken;
        private static readonly Dictionary<string, string> DisplayKeysByKeyHash;

        static ComputerUsageKeys()
        {
            // The public keys must be assigned before the dictionaries below, because those
            // dictionaries read them as entries.
            Active = Keys.Encode(ActiveToken);
            Away = Keys.Encode(AwayToken);
            SessionLocked = Keys.Encode(SessionLockedToken);
            PowerOff = Keys.Encode(PowerOffToken);

            TokensByKey = new Dictionary<string, string>
            {
                { Active, ActiveToken },
                { Away, AwayToken },
                { SessionLocked, SessionLockedToken },
                { PowerOff, PowerOffToken },
            };

            DisplayNamesByToken = new Dictionary<string, string>
            {
                { ActiveToken, Keys.DisplayNameFromKey(ActiveToken) },
                { AwayToken, Keys.DisplayNameFromKey(AwayToken) },
                { SessionLockedToken, Keys.DisplayNameFromKey(SessionLockedToken) },
                { PowerOffToken, Keys.DisplayNameFromKey(PowerOffToken) },
            };

            // ToDictionary throws if two of the four keys produce the same hash, which would fail
            // the type initializer and every later use of the class.
            DisplayKeysByKeyHash = TokensByKey.ToDictionary(x => KeyHashHelper.ComputeHashFor(x.Key), y => y.Value);
        }

        public static string GetDisplayKeyFromKeyHash(string keyHash)
        {
            string key;
            // On a miss TryGetValue sets key to null, so an unknown hash returns null rather than
            // throwing.
            DisplayKeysByKeyHash.TryGetValue(keyHash, out key);

            return key;
        }

        public static string GetDisplayNameFromKeyHash(string keyHash)
        {
            // This path does not use DisplayKeysByKeyHash; it decodes the argument with
            // Keys.DecodeToken and returns null when decoding gives null or the token is not one
            // of the four.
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
