using System;
using System.Collections.ObjectModel;
using BosMon.Data.Telegrams;
using BosMon.Prefs;

namespace TimeFilter.Filter
{
    /// <summary>
    /// Time filter items kept in the storage sections "TimeFilter_0".."TimeFilter_n-1"; every change
    /// rewrites the sections in list order. The first matching item decides, a negated one as "no".
    /// </summary>
    public class TimeFilterList : Collection<ITimeFilterItem>, ITimeFilterList, ICloneable
    {
        private const string SECTION = "TimeFilter_";
        private IBosMonConfigurationStorage m_storage;
        private readonly TIME_FILTER_MODE m_mode;

        public TimeFilterList(IBosMonConfigurationStorage storage, TIME_FILTER_MODE mode)
        {
            m_mode = mode;
            if (storage == null)
                return;
            for (int i = 0; storage.SectionExists(SECTION + i); i++)
                base.InsertItem(i, new TimeFilterItem(storage.GetSection(SECTION + i)));
            m_storage = storage;
        }

        public TIME_FILTER_MODE Mode => m_mode;

        /// <summary>The storage of the list: set, the items are written there.</summary>
        public IBosMonConfigurationStorage ConfigBackend { get { return m_storage; } set { m_storage = value; WriteAll(); } }

        protected override void InsertItem(int index, ITimeFilterItem item) { base.InsertItem(index, item); WriteAll(); }
        protected override void SetItem(int index, ITimeFilterItem item) { base.SetItem(index, item); WriteAll(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); WriteAll(); }
        protected override void ClearItems() { base.ClearItems(); WriteAll(); }

        private void WriteAll()
        {
            if (m_storage == null)
                return;
            m_storage.SuspendSave();
            try
            {
                foreach (ITimeFilterItem item in this)
                    item.ConfigBackend = null;
                m_storage.ClearSections();
                for (int i = 0; i < Count; i++)
                    this[i].ConfigBackend = m_storage.AddSection(SECTION + i);
            }
            finally
            {
                m_storage.ResumeSave();
            }
        }

        public ITimeFilterItem MatchingFilterItem(DateTime date)
        {
            foreach (ITimeFilterItem item in this)
                if (item.IsMatching(date))
                    return item;
            return null;
        }

        public ITimeFilterItem MatchingFilterItem(ITelegram telegram) { return MatchingFilterItem(new DateTime(telegram.Timestamp)); }

        public bool IsMatching(DateTime date)
        {
            ITimeFilterItem item = MatchingFilterItem(date);
            return item != null && !item.Negated;
        }

        public bool IsMatching(ITelegram telegram) { return IsMatching(new DateTime(telegram.Timestamp)); }

        /// <summary>
        /// True when an item that is not negated starts its period in this minute.
        /// </summary>
        public bool IsExactMatching(DateTime date)
        {
            foreach (ITimeFilterItem item in this)
                if (!item.Negated && item.IsExactMatching(date))
                    return true;
            return false;
        }

        /// <summary>
        /// A copy without storage, holding copies of the items.
        /// </summary>
        public object Clone()
        {
            TimeFilterList list = new TimeFilterList(null, m_mode);
            foreach (ITimeFilterItem item in this)
                list.Add((ITimeFilterItem)item.Clone());
            return list;
        }
    }
}
