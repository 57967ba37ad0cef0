namespace Oblatix.ManicTime.Shared.Platform.Security
{
    public static class DataObfuscation
    {
        /// <summary>
        /// Salt mixed into database passwords before they are used.
        /// </summary>
        public const string ObfuscationPassword = "DataObfuscation";
    }
}
