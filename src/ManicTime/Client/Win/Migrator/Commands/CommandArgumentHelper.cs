/*
 * Matches a command-line argument name against an expected key and, when its value passes a check,
 * passes that value to a setter and reports whether the argument was taken.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands
{
    public static class CommandArgumentHelper
    {
        public static bool TryParse(string arg, string value, string key, Func<string, bool> isValid)
        {
            // A do-nothing setter is passed, so this overload only reports whether the argument
            // matches and its value is valid.
            return TryParse(arg, value, key, isValid, v => { });
        }

        public static bool TryParse(string arg, string value, string key, Func<string, bool> isValid, Action<string> set)
        {
            // The key compare ignores case, so "PATH" matches "path"; a null value fails before
            // isValid runs, so validators never receive null.
            if (arg.Equals(key, StringComparison.InvariantCultureIgnoreCase) && value != null && isValid(value))
            {
                set(value);
                return true;
            }

            return false;
        }
    }
}
