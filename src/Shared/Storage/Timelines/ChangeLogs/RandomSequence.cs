namespace Shared.Storage.Timelines.ChangeLogs
{
    /// <summary>
    /// Position of a change in a change log. Each value follows the one it was made from.
    /// </summary>
    public class RandomSequence
    {
        public RandomSequence(long value)
        {
            Value = value;
        }

        public long Value { get; }
    }

    public static class RandomSequenceExtensions
    {
        /// <summary>
        /// A null sequence is the start of a change log, so its next value is the first one.
        /// </summary>
        public static RandomSequence Next(this RandomSequence sequence)
        {
            return new RandomSequence((sequence?.Value ?? 0) + 1);
        }
    }
}
