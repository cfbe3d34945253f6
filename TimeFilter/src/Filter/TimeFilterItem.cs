using System;
using System.Globalization;
using BosMon.Data.Telegrams;
using BosMon.Prefs;

namespace TimeFilter.Filter
{
    /// <summary>
    /// A time filter item: ranges (from, to, both included) of day, week, month, hour and minute.
    /// A date matches when it lies in every enabled range; a range whose from is above its to wraps
    /// around (hour 22..6 takes in the night). Negated is read by the list, as for telegram filters.
    /// </summary>
    public class TimeFilterItem : BosMonConfiguration, ITimeFilterItem
    {
        private static readonly string[] Names = { "day", "month", "week", "hour", "minute" };

        private readonly bool[] m_enabled = new bool[5];
        private readonly Tuple<int, int>[] m_ranges = { Tuple.Create(1, 1), Tuple.Create(1, 1), Tuple.Create(1, 1), Tuple.Create(0, 0), Tuple.Create(0, 0) };
        private bool m_negated;
        private DayTypes m_dayType;
        private WeekTypes m_weekType;

        public TimeFilterItem() { }

        public TimeFilterItem(IBosMonConfigurationStorage storage)
        {
            LoadStorage(storage);
        }

        public IBosMonConfigurationStorage ConfigBackend
        {
            get { return Storage; }
            set { Storage = value; }
        }

        public bool Negated { get { return m_negated; } set { m_negated = value; WriteIfNotNull("negated", value); } }
        public DayTypes DayType { get { return m_dayType; } set { m_dayType = value; WriteIfNotNull("dayType", (int)value); } }
        public WeekTypes WeekType { get { return m_weekType; } set { m_weekType = value; WriteIfNotNull("weekType", (int)value); } }

        public bool EnableDay { get { return m_enabled[0]; } set { SetEnabled(0, value); } }
        public bool EnableMonth { get { return m_enabled[1]; } set { SetEnabled(1, value); } }
        public bool EnableWeek { get { return m_enabled[2]; } set { SetEnabled(2, value); } }
        public bool EnableHour { get { return m_enabled[3]; } set { SetEnabled(3, value); } }
        public bool EnableMinute { get { return m_enabled[4]; } set { SetEnabled(4, value); } }

        public Tuple<int, int> Day { get { return m_ranges[0]; } set { SetRange(0, value); } }
        public Tuple<int, int> Month { get { return m_ranges[1]; } set { SetRange(1, value); } }
        public Tuple<int, int> Week { get { return m_ranges[2]; } set { SetRange(2, value); } }
        public Tuple<int, int> Hour { get { return m_ranges[3]; } set { SetRange(3, value); } }
        public Tuple<int, int> Minute { get { return m_ranges[4]; } set { SetRange(4, value); } }

        private void SetEnabled(int i, bool value)
        {
            m_enabled[i] = value;
            WriteIfNotNull("enable_" + Names[i], value);
        }

        private void SetRange(int i, Tuple<int, int> value)
        {
            m_ranges[i] = value;
            WriteIfNotNull(Names[i] + "From", value.Item1);
            WriteIfNotNull(Names[i] + "To", value.Item2);
        }

        /// <summary>
        /// The values of a date that the five ranges are compared with.
        /// </summary>
        private int[] ValuesOf(DateTime date)
        {
            int day = m_dayType == DayTypes.DayOfYear ? date.DayOfYear
                : m_dayType == DayTypes.DayOfWeek ? (int)date.DayOfWeek
                : m_dayType == DayTypes.DayOfMonth ? date.Day
                : (date.Day - 1) / 7 + 1;
            int week = m_weekType == WeekTypes.WeekOfYear
                ? CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday)
                : (date.Day + (int)new DateTime(date.Year, date.Month, 1).DayOfWeek - 1) / 7 + 1;
            return new[] { day, date.Month, week, date.Hour, date.Minute };
        }

        private static bool InRange(Tuple<int, int> range, int value)
        {
            return range.Item1 <= range.Item2
                ? value >= range.Item1 && value <= range.Item2
                : value >= range.Item1 || value <= range.Item2;
        }

        public bool IsMatching(DateTime date)
        {
            int[] values = ValuesOf(date);
            for (int i = 0; i < values.Length; i++)
                if (m_enabled[i] && !InRange(m_ranges[i], values[i]))
                    return false;
            return true;
        }

        public bool IsMatching(long timestamp) { return IsMatching(new DateTime(timestamp)); }
        public bool IsMatching(ITelegram telegram) { return IsMatching(telegram.Timestamp); }

        /// <summary>
        /// True only in the minute a matching period starts: the date matches, and an enabled hour
        /// or minute range is at its from value (a minute range that is off counts as minute 0).
        /// </summary>
        public bool IsExactMatching(DateTime date)
        {
            if (!IsMatching(date))
                return false;
            if (m_enabled[3] && date.Hour != m_ranges[3].Item1)
                return false;
            return date.Minute == (m_enabled[4] ? m_ranges[4].Item1 : 0);
        }

        public bool IsExactMatching(long timestamp) { return IsExactMatching(new DateTime(timestamp)); }
        public bool IsExactMatching(ITelegram telegram) { return IsExactMatching(telegram.Timestamp); }

        public object Clone()
        {
            TimeFilterItem item = new TimeFilterItem { m_negated = m_negated, m_dayType = m_dayType, m_weekType = m_weekType };
            Array.Copy(m_enabled, item.m_enabled, m_enabled.Length);
            Array.Copy(m_ranges, item.m_ranges, m_ranges.Length);
            return item;
        }

        public override string ToString()
        {
            string text = m_negated ? "!" : string.Empty;
            for (int i = 0; i < Names.Length; i++)
                if (m_enabled[i])
                    text += Names[i] + " " + m_ranges[i].Item1 + "-" + m_ranges[i].Item2 + " ";
            return text.Length == 0 ? "*" : text.TrimEnd();
        }

        public override TKeyVal<bool>[] BoolVariables
        {
            get
            {
                TKeyVal<bool>[] vars = new TKeyVal<bool>[Names.Length + 1];
                for (int i = 0; i < Names.Length; i++)
                    vars[i] = new TKeyVal<bool>("enable_" + Names[i], false);
                vars[Names.Length] = new TKeyVal<bool>("negated", false);
                return vars;
            }
        }

        public override TKeyVal<int>[] IntVariables
        {
            get
            {
                TKeyVal<int>[] vars = new TKeyVal<int>[Names.Length * 2 + 2];
                for (int i = 0; i < Names.Length; i++)
                {
                    vars[2 * i] = new TKeyVal<int>(Names[i] + "From", i < 3 ? 1 : 0);
                    vars[2 * i + 1] = new TKeyVal<int>(Names[i] + "To", i < 3 ? 1 : 0);
                }
                vars[Names.Length * 2] = new TKeyVal<int>("dayType", 0);
                vars[Names.Length * 2 + 1] = new TKeyVal<int>("weekType", 0);
                return vars;
            }
        }

        public override void ReadConfiguration()
        {
            for (int i = 0; i < Names.Length; i++)
            {
                m_enabled[i] = Storage.ReadBoolean("enable_" + Names[i]);
                m_ranges[i] = Tuple.Create(Storage.ReadInteger(Names[i] + "From"), Storage.ReadInteger(Names[i] + "To"));
            }
            m_negated = Storage.ReadBoolean("negated");
            m_dayType = (DayTypes)Storage.ReadInteger("dayType");
            m_weekType = (WeekTypes)Storage.ReadInteger("weekType");
        }

        public override void WriteConfiguration()
        {
            for (int i = 0; i < Names.Length; i++)
            {
                Storage.Write("enable_" + Names[i], m_enabled[i]);
                Storage.Write(Names[i] + "From", m_ranges[i].Item1);
                Storage.Write(Names[i] + "To", m_ranges[i].Item2);
            }
            Storage.Write("negated", m_negated);
            Storage.Write("dayType", (int)m_dayType);
            Storage.Write("weekType", (int)m_weekType);
        }
    }
}
