/*
 * Lazily streams SourceFolder records out of the source database through three enumerator classes
 * that differ only in the query they run: one bounded by a row limit, one filtered by integer ids
 * and one filtered by folder paths. On the first MoveNext, each enumerator opens a disposable
 * scope, then a connection from Reader.OpenConnection, then runs its query, and keeps all three
 * open while rows are read. The integer state field records which of these are held, so Dispose
 * and any failure release exactly those, in reverse order. PathDelegateCache holds static delegate
 * fields, some filled on first use from methods of its Shared instance; here one of them wraps
 * each folder path before it is joined into the query text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared.Database;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        /// <summary>
        /// Acts as both enumerable and enumerator. In MoveNext's state machine, -2 means not yet
        /// handed out, 0 ready to start, -1 running or finished with nothing held, -3 scope held,
        /// -4 scope and connection held, -5 scope, connection and rows held, and 1 a row has just
        /// been returned with all three still held.
        /// </summary>
        internal sealed class FolderQueryEnumerator : IEnumerable<SourceFolder>, IEnumerator<SourceFolder>
        {
            private int state;
            private SourceFolder current;
            /// <summary>
            /// Thread that built the object; GetEnumerator reuses this instance only on that
            /// thread.
            /// </summary>
            private readonly int initialThreadId;
            /// <summary>
            /// Supplies the connection, and is copied into any fresh enumerator GetEnumerator
            /// creates.
            /// </summary>
            public SourceDatabaseReader Reader;
            /// <summary>
            /// MoveNext checks this private copy, not the public Token. GetEnumerator sets it, so
            /// changing Token afterwards doesn't reach an enumerator already handed out.
            /// </summary>
            private CancellationToken token;
            public CancellationToken Token;
            /// <summary>
            /// Formatted into the query text; copied from QueryLimit by GetEnumerator in the same
            /// way as the token.
            /// </summary>
            private int queryLimit;
            public int QueryLimit;
            /// <summary>
            /// Resources opened in this order and disposed in reverse: scope, connection, then the
            /// enumerator over the query's rows.
            /// </summary>
            private IDisposable scope;
            private SqlCeConnection connection;
            private IEnumerator<object[]> rows;

            /// <summary>
            /// A state of -2 marks an enumerable that GetEnumerator may hand out as itself; 0 makes
            /// the object ready for MoveNext at once.
            /// </summary>
            [DebuggerHidden]
            public FolderQueryEnumerator(int state)
            {
                this.state = state;
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                // The state is read once up front because each Release helper overwrites it.
                var currentState = state;
                // Only states -5, -4, -3 and 1 hold anything. Example: state -4 skips ReleaseRows,
                // runs ReleaseConnection and then ReleaseScope, and ends at -1.
                if (currentState != -5 && currentState != -4 && currentState != -3 && currentState != 1)
                    return;

                try
                {
                    // Returning here in state -3 still runs the outer finally, so only the scope
                    // is released.
                    if (currentState != -5 && currentState != -4 && currentState != 1)
                        return;

                    try
                    {
                        // Rows exist only in -5 and 1; in state -4 the query had not produced them
                        // yet.
                        if (currentState == -5 || currentState == 1)
                            ReleaseRows();
                    }
                    finally
                    {
                        ReleaseConnection();
                    }
                }
                finally
                {
                    // Runs last and leaves state at -1, so a later MoveNext falls to the default
                    // case and returns false.
                    ReleaseScope();
                }
            }

            /// <summary>
            /// handled is set just before each normal return. If an exception escapes from
            /// cancellation, opening, querying or reading a column, the finally still sees false
            /// and calls Dispose, which releases whatever the state says is held.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                var handled = false;
                try
                {
                    switch (state)
                    {
                        case 0:
                            // State advances right after each resource is acquired, so a throw on
                            // the next step leaves exactly the acquired resources recorded.
                            // Example: a failure in OpenConnection leaves -3, and Dispose releases
                            // only the scope.
                            state = -1;
                            scope = DisposableFactory.Create(StringLookup.Get(30733), null);
                            state = -3;
                            // Cancellation is checked before connecting, with the scope already
                            // recorded so it is released if this throws.
                            token.ThrowIfCancellationRequested();
                            connection = Reader.OpenConnection(token);
                            state = -4;
                            // The limit goes into the query text itself; ExecuteQuery gets an
                            // empty parameter list.
                            var query = string.Format(StringLookup.Get(30843), queryLimit);
                            rows = connection.ExecuteQuery(query, Array.Empty<KeyValuePair<string, object>>()).GetEnumerator();
                            state = -5;
                            break;
                        // Resuming after a returned row: the resources are still open, so state
                        // returns to -5 and reading continues from the same row enumerator.
                        case 1:
                            state = -5;
                            break;
                        // Any other state, such as -1 after the end or after Dispose, or -2 on an
                        // object never passed through GetEnumerator, returns false without
                        // touching resources.
                        default:
                            handled = true;
                            return false;
                    }

                    if (rows.MoveNext())
                    {
                        var values = rows.Current;
                        // Cancellation is checked per row, after the row is fetched and before it
                        // is converted; a throw here disposes everything through the finally.
                        token.ThrowIfCancellationRequested();
                        // Each row is read as four columns. Columns 0 and 2 go through
                        // ValueReader.Read, and columns 1 and 3 go through JsonTextSource.Read.
                        current = new SourceFolder(
                            ValueReader.Read(values[0]),
                            JsonTextSource.Read(values[1], null),
                            ValueReader.Read(values[2]),
                            JsonTextSource.Read(values[3], null));
                        // All three resources stay open until the next MoveNext or Dispose.
                        state = 1;
                        handled = true;
                        return true;
                    }

                    // At the end of the rows, resources are released in reverse order of
                    // acquisition and their fields cleared. ReleaseScope leaves state at -1, so
                    // the enumerator is finished.
                    ReleaseRows();
                    rows = null;
                    ReleaseConnection();
                    connection = null;
                    ReleaseScope();
                    scope = null;
                    handled = true;
                    return false;
                }
                finally
                {
                    if (!handled)
                        ((IDisposable)this).Dispose();
                }
            }

            /// <summary>
            /// Each helper first sets the state that describes what is still held after its
            /// release, then disposes its resource if present. Nothing remains after the scope,
            /// hence -1.
            /// </summary>
            private void ReleaseScope()
            {
                state = -1;
                if (scope != null)
                    scope.Dispose();
            }

            /// <summary>
            /// Only the scope remains after the connection goes, hence -3.
            /// </summary>
            private void ReleaseConnection()
            {
                state = -3;
                if (connection != null)
                    connection.Dispose();
            }

            /// <summary>
            /// The connection and scope remain after the rows go, hence -4.
            /// </summary>
            private void ReleaseRows()
            {
                state = -4;
                if (rows != null)
                    rows.Dispose();
            }

            /// <summary>
            /// Holds the last converted row; before the first successful MoveNext it is the field's
            /// default value, and after the end it keeps the last row.
            /// </summary>
            SourceFolder IEnumerator<SourceFolder>.Current
            {
                [DebuggerHidden]
                get { return current; }
            }

            [DebuggerHidden]
            void IEnumerator.Reset()
            {
                // This object cannot rewind. Calling GetEnumerator again returns a new instance
                // that reruns the query.
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                [DebuggerHidden]
                get { return current; }
            }

            [DebuggerHidden]
            IEnumerator<SourceFolder> IEnumerable<SourceFolder>.GetEnumerator()
            {
                FolderQueryEnumerator enumerator;
                // Only the first call on the constructing thread, while state is still -2, reuses
                // this object. Every other call builds a new instance in state 0 with its own
                // scope, connection and rows, so repeated or parallel enumerations don't share
                // them.
                if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new FolderQueryEnumerator(0);
                    enumerator.Reader = Reader;
                }

                // Both branches copy the parameters, so the enumerator uses QueryLimit and Token
                // as they are at this call.
                enumerator.queryLimit = QueryLimit;
                enumerator.token = Token;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<SourceFolder>)this).GetEnumerator();
            }
        }

        /// <summary>
        /// Uses the same state machine, resource order and row layout as FolderQueryEnumerator;
        /// only the query differs, built from IdFilter.
        /// </summary>
        internal sealed class FoldersByIdsIterator : IEnumerable<SourceFolder>, IEnumerator<SourceFolder>
        {
            private int state;
            private SourceFolder current;
            private readonly int initialThreadId;
            public SourceDatabaseReader Reader;
            private CancellationToken token;
            public CancellationToken Token;
            /// <summary>
            /// GetEnumerator copies only the array reference, so changing the array's contents
            /// before the first MoveNext changes the query.
            /// </summary>
            private int[] idFilter;
            public int[] IdFilter;
            private IDisposable scope;
            private SqlCeConnection connection;
            private IEnumerator<object[]> rows;

            [DebuggerHidden]
            public FoldersByIdsIterator(int state)
            {
                this.state = state;
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                var currentState = state;
                // As in FolderQueryEnumerator: -3 releases only the scope, -4 the connection and
                // the scope, and -5 or 1 all three.
                if (currentState != -5 && currentState != -4 && currentState != -3 && currentState != 1)
                    return;

                try
                {
                    if (currentState != -5 && currentState != -4 && currentState != 1)
                        return;

                    try
                    {
                        if (currentState == -5 || currentState == 1)
                            ReleaseRows();
                    }
                    finally
                    {
                        ReleaseConnection();
                    }
                }
                finally
                {
                    ReleaseScope();
                }
            }

            bool IEnumerator.MoveNext()
            {
                var handled = false;
                try
                {
                    switch (state)
                    {
                        case 0:
                            state = -1;
                            scope = DisposableFactory.Create(StringLookup.Get(30733), null);
                            state = -3;
                            token.ThrowIfCancellationRequested();
                            connection = Reader.OpenConnection(token);
                            state = -4;
                            // The ids are joined with a looked-up separator between a looked-up
                            // prefix and suffix, with no parameters. Example: {4, 9} gives prefix,
                            // 4, separator, 9, suffix. An empty array leaves nothing between
                            // prefix and suffix. A null array makes string.Join throw
                            // ArgumentNullException; the finally then disposes, in state -4, the
                            // connection and the scope.
                            var query = string.Concat(StringLookup.Get(31661), string.Join<int>(StringLookup.Get(27786), idFilter), StringLookup.Get(31696));
                            rows = connection.ExecuteQuery(query, Array.Empty<KeyValuePair<string, object>>()).GetEnumerator();
                            state = -5;
                            break;
                        case 1:
                            state = -5;
                            break;
                        default:
                            handled = true;
                            return false;
                    }

                    if (rows.MoveNext())
                    {
                        var values = rows.Current;
                        token.ThrowIfCancellationRequested();
                        // The four columns are read the same way as in FolderQueryEnumerator.
                        current = new SourceFolder(
                            ValueReader.Read(values[0]),
                            JsonTextSource.Read(values[1], null),
                            ValueReader.Read(values[2]),
                            JsonTextSource.Read(values[3], null));
                        state = 1;
                        handled = true;
                        return true;
                    }

                    ReleaseRows();
                    rows = null;
                    ReleaseConnection();
                    connection = null;
                    ReleaseScope();
                    scope = null;
                    handled = true;
                    return false;
                }
                finally
                {
                    if (!handled)
                        ((IDisposable)this).Dispose();
                }
            }

            private void ReleaseScope()
            {
                state = -1;
                if (scope != null)
                    scope.Dispose();
            }

            private void ReleaseConnection()
            {
                state = -3;
                if (connection != null)
                    connection.Dispose();
            }

            private void ReleaseRows()
            {
                state = -4;
                if (rows != null)
                    rows.Dispose();
            }

            SourceFolder IEnumerator<SourceFolder>.Current
            {
                [DebuggerHidden]
                get { return current; }
            }

            [DebuggerHidden]
            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                [DebuggerHidden]
                get { return current; }
            }

            [DebuggerHidden]
            IEnumerator<SourceFolder> IEnumerable<SourceFolder>.GetEnumerator()
            {
                FoldersByIdsIterator enumerator;
                // Same reuse rule as FolderQueryEnumerator; IdFilter and Token are copied on every
                // call.
                if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new FoldersByIdsIterator(0);
                    enumerator.Reader = Reader;
                }

                enumerator.idFilter = IdFilter;
                enumerator.token = Token;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<SourceFolder>)this).GetEnumerator();
            }
        }

        /// <summary>
        /// Callers check a static delegate field for null and, on first use, fill it from a method
        /// of Shared. Later calls then reuse that one delegate instead of creating a new one each
        /// time.
        /// </summary>
        [Serializable]
        internal sealed class PathDelegateCache
        {
            /// <summary>
            /// FoldersByKeysIterator.MoveNext fills this with NormalizeKeyText.
            /// </summary>
            public static Func<string, string> KeyTextMapper;
            public static Func<string, string> ValueTextMapper;
            public static Func<object[], Trio<int, int, int>> TripleFromRowSelector;
            public static Func<Trio<int, int, int>, int> TripleIdSelector;
            public static Func<IGrouping<int, Trio<int, int, int>>, int> GroupCountSelector;
            public static Func<Trio<int, int, int>, int> TripleSecondKeySelector;
            public static Func<Trio<int, int, int>, int> TripleThirdKeySelector;
            public static Func<IGrouping<int, Trio<int, int, int>>, int[]> GroupIdsSelector;
            public static readonly PathDelegateCache Shared = new PathDelegateCache();

            /// <summary>
            /// Places the text between two copies of the same looked-up string without changing it;
            /// null text leaves the two copies side by side, since string.Concat treats null as
            /// empty.
            /// </summary>
            internal string NormalizeKeyText(string text)
            {
                return string.Concat(StringLookup.Get(31710), text, StringLookup.Get(31710));
            }

            /// <summary>
            /// Produces the same result as NormalizeKeyText.
            /// </summary>
            internal string NormalizeValueText(string text)
            {
                return string.Concat(StringLookup.Get(31710), text, StringLookup.Get(31710));
            }

            /// <summary>
            /// Reads the first three columns of a row through ValueReader.Read. A row with fewer
            /// than three values makes the indexing throw.
            /// </summary>
            internal Trio<int, int, int> CreateTriple(object[] values)
            {
                return new Trio<int, int, int>(ValueReader.Read(values[0]), ValueReader.Read(values[1]), ValueReader.Read(values[2]));
            }

            internal int TripleToId(Trio<int, int, int> triple)
            {
                return triple.First;
            }

            /// <summary>
            /// Counting enumerates the whole grouping.
            /// </summary>
            internal int GroupToCount(IGrouping<int, Trio<int, int, int>> group)
            {
                return group.Count();
            }

            /// <summary>
            /// Orders the group's triples by Second and returns their Third values in that order,
            /// filling the two selector fields on first use. Example: (5,2,40) and (5,1,30) give
            /// [30, 40]. OrderBy is stable, so triples with equal Second keep their order within
            /// the group.
            /// </summary>
            internal int[] GroupToOrderedIds(IGrouping<int, Trio<int, int, int>> group)
            {
                if (TripleSecondKeySelector == null)
                    TripleSecondKeySelector = Shared.TripleSecondKey;
                var ordered = group.OrderBy(TripleSecondKeySelector);
                if (TripleThirdKeySelector == null)
                    TripleThirdKeySelector = Shared.TripleThirdKey;
                return ordered.Select(TripleThirdKeySelector).ToArray();
            }

            internal int TripleSecondKey(Trio<int, int, int> triple)
            {
                return triple.Second;
            }

            internal int TripleThirdKey(Trio<int, int, int> triple)
            {
                return triple.Third;
            }
        }

        internal sealed partial class FoldersByKeysIterator : IEnumerable<SourceFolder>, IEnumerator<SourceFolder>
        {
            private int state;
            private SourceFolder current;
            private readonly int initialThreadId;
            public SourceDatabaseReader Reader;
            /// <summary>
            /// MoveNext checks this token. GetEnumerator copies it from ExternalCancellationToken.
            /// </summary>
            private CancellationToken cancellationToken;
            public CancellationToken ExternalCancellationToken;
            /// <summary>
            /// GetEnumerator copies only the array reference, so changes to its contents before the
            /// first MoveNext reach the query.
            /// </summary>
            private string[] folderPaths;
            public string[] FolderPaths;
            private IDisposable scope;
            private SqlCeConnection connection;
            private IEnumerator<object[]> rows;

            [DebuggerHidden]
            public FoldersByKeysIterator(int state)
            {
                this.state = state;
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                var currentState = state;
                // Same state checks as the other iterators. Release goes through ReleaseRows,
                // then ReleaseConnection, then ReleaseScope, and each later step runs even if an
                // earlier one throws.
                if (currentState != -5 && currentState != -4 && currentState != -3 && currentState != 1)
                    return;

                try
                {
                    if (currentState != -5 && currentState != -4 && currentState != 1)
                        return;

                    try
                    {
                        if (currentState == -5 || currentState == 1)
                            ReleaseRows();
                    }
                    finally
                    {
                        ReleaseConnection();
                    }
                }
                finally
                {
                    ReleaseScope();
                }
            }

            bool IEnumerator.MoveNext()
            {
                var handled = false;
                try
                {
                    switch (state)
                    {
                        case 0:
                            state = -1;
                            scope = DisposableFactory.Create(StringLookup.Get(30733), null);
                            state = -3;
                            // Checked at the same points as in the other two iterators: before
                            // connecting and after each fetched row.
                            cancellationToken.ThrowIfCancellationRequested();
                            connection = Reader.OpenConnection(cancellationToken);
                            state = -4;
                            // The paths are quoted by NormalizeKeyText and joined into the query
                            // text in the order given, as the ids are in FoldersByIdsIterator.
                            if (PathDelegateCache.KeyTextMapper == null)
                                PathDelegateCache.KeyTextMapper = PathDelegateCache.Shared.NormalizeKeyText;
                            // Uses the same prefix, separator and suffix lookups as
                            // FoldersByIdsIterator. Example: paths a and b give prefix, wrapped a,
                            // separator, wrapped b, suffix. A null FolderPaths makes Select throw
                            // ArgumentNullException; the finally then disposes in state -4.
                            var query = string.Concat(StringLookup.Get(31661), string.Join(StringLookup.Get(27786), folderPaths.Select(PathDelegateCache.KeyTextMapper)), StringLookup.Get(31696));
                            rows = connection.ExecuteQuery(query, Array.Empty<KeyValuePair<string, object>>()).GetEnumerator();
                            state = -5;
                            break;
                        case 1:
                            state = -5;
                            break;
                        default:
                            handled = true;
                            return false;
                    }

                    if (rows.MoveNext())
                    {
                        var values = rows.Current;
                        cancellationToken.ThrowIfCancellationRequested();
                        // Uses the same four-column layout as the other two iterators.
                        current = new SourceFolder(
                            ValueReader.Read(values[0]),
                            JsonTextSource.Read(values[1], null),
                            ValueReader.Read(values[2]),
                            JsonTextSource.Read(values[3], null));
                        state = 1;
                        handled = true;
                        return true;
                    }

                    // End of rows: release and clear in reverse order, ending at state -1.
                    ReleaseRows();
                    rows = null;
                    ReleaseConnection();
                    connection = null;
                    ReleaseScope();
                    scope = null;
                    handled = true;
                    return false;
                }
                finally
                {
                    if (!handled)
                        ((IDisposable)this).Dispose();
                }
            }

            private void ReleaseScope()
            {
                state = -1;
                if (scope != null)
                    scope.Dispose();
            }

            private void ReleaseConnection()
            {
                state = -3;
                if (connection != null)
                    connection.Dispose();
            }

            private void ReleaseRows()
            {
                state = -4;
                if (rows != null)
                    rows.Dispose();
            }

            SourceFolder IEnumerator<SourceFolder>.Current
            {
                [DebuggerHidden]
                get { return current; }
            }

            [DebuggerHidden]
            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                [DebuggerHidden]
                get { return current; }
            }

            [DebuggerHidden]
            IEnumerator<SourceFolder> IEnumerable<SourceFolder>.GetEnumerator()
            {
                FoldersByKeysIterator enumerator;
                // Same reuse rule; FolderPaths and ExternalCancellationToken are copied on every
                // call.
                if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new FoldersByKeysIterator(0);
                    enumerator.Reader = Reader;
                }

                enumerator.folderPaths = FolderPaths;
                enumerator.cancellationToken = ExternalCancellationToken;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<SourceFolder>)this).GetEnumerator();
            }
        }
    }
}
