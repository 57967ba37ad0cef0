/*
 * String constants naming two document kinds, website and file.
 */
namespace Oblatix.ManicTime.Shared.DocumentTracking
{
    public static class DocumentTypes
    {
        public const string WebSite = "WebSite";
        public const string File = "File";
    }
}
