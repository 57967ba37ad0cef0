/*
 * Constant tag label strings. Being const, their values are copied into callers when those are
 * compiled.
 */
namespace Oblatix.ManicTime.Shared.Tags.Labels
{
    public static class TagLabels
    {
        public const string Billable = "billable";
    }
}
