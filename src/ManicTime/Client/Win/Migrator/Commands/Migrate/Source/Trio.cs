/*
 * Read-only triple of three possibly different types, set once through the constructor and read as
 * First, Second and Third.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public class Trio<T1, T2, T3>
    {
        public Trio(T1 first, T2 second, T3 third)
        {
            First = first;
            Second = second;
            Third = third;
        }

        public T1 First { get; }

        public T2 Second { get; }

        public T3 Third { get; }
    }
}
