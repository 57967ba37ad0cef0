/*
 * Models console output as a closed set of entry kinds (error, info and progress), each exposing
 * its content through Text.
 */
namespace ManicTime.Client.Win.Migrator.Infrastructure.ConsoleWriting
{
    public class ConsoleEntry
    {
        /// <summary>
        /// Being private, this constructor lets only types nested inside ConsoleEntry derive from
        /// it, which keeps the set of entry kinds fixed.
        /// </summary>
        private ConsoleEntry()
        {
            
        }

        public virtual string Text => string.Empty;

        public class Error : ConsoleEntry
        {
            public string Message { get; }

            public Error(string message)
            {
                Message = message;
            }

            public override string Text => Message;
        }

        public class Info : ConsoleEntry
        {
            public string Message { get; }

            public Info(string message)
            {
                Message = message;
            }

            public override string Text => Message;
        }

        public class Progress : ConsoleEntry
        {
            public int Value { get; }

            public Progress(int value)
            {
                Value = value;
            }

            /// <summary>
            /// Progress renders its integer as text, so a value of 42 yields "42".
            /// </summary>
            public override string Text => Value.ToString();
        }
    }
}
