/*
 * Three settable holders for parts of a saved timesheet view: which columns appear and how, the
 * date range, and the rounding settings. Each property simply reads and writes its own field, with
 * no checks.
 */
using Oblatix.ManicTime.Shared.TimeSheet;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets {
    public class SourceColumnsViewSave {
        private bool _includeComments;
        private bool _hideZeroResultColumns;
        /// <summary>
        /// Null until assigned. Entries are raw ints with no range check.
        /// </summary>
        private int[] _columnTypes;

        public bool IncludeComments {
            get { return _includeComments; }
            set { _includeComments = value; }
        }

        public bool HideZeroResultColumns {
            get { return _hideZeroResultColumns; }
            set { _hideZeroResultColumns = value; }
        }

        public int[] ColumnTypes {
            get { return _columnTypes; }
            set { _columnTypes = value; }
        }
    }

    /// <summary>
    /// Date range part of a saved view. Its From and To are plain ints stored together with the
    /// range type.
    /// </summary>
    public class SourceDateRangeViewSave {
        private SourceDateRangeType _dateRangeType;
        private int _from;
        private int _to;

        public SourceDateRangeType DateRangeType {
            get { return _dateRangeType; }
            set { _dateRangeType = value; }
        }

        public int From {
            get { return _from; }
            set { _from = value; }
        }

        public int To {
            get { return _to; }
            set { _to = value; }
        }
    }

    /// <summary>
    /// Rounding part of a saved view. RoundingOption is the shared timesheet enum, and precision
    /// and the never-round-to-zero flag are stored as given.
    /// </summary>
    public class SourceRoundViewSave {
        private bool _enableRounding;
        private int _roundingPrecision;
        private RoundingOption _roundingOption;
        /// <summary>
        /// Defaults to false, like every bool in these three classes, until it is assigned.
        /// </summary>
        private bool _neverRoundToZero;

        public bool EnableRounding {
            get { return _enableRounding; }
            set { _enableRounding = value; }
        }

        public int RoundingPrecision {
            get { return _roundingPrecision; }
            set { _roundingPrecision = value; }
        }

        public RoundingOption RoundingOption {
            get { return _roundingOption; }
            set { _roundingOption = value; }
        }

        public bool NeverRoundToZero {
            get { return _neverRoundToZero; }
            set { _neverRoundToZero = value; }
        }
    }
}
