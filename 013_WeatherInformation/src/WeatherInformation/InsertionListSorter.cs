using BosMon.Data;
using BosMon.Prefs;
using TelegramsEvents;


namespace WeatherInformation {
    /// <summary>
    /// Insertion sort is stable, so rows that compare equal keep their relative order.
    /// </summary>
    internal sealed class InsertionListSorter : ListViewSorter
    {
        public override void __n2be4fe7af44eef81ddbe4720() {
            if (GetTable() == null)
                return;

            ItemList e = GetTable().dox;
            for (int i = 1; i < e.Count; i++) {
                int j = i;
                DefaultColumn tmp1 = e[i];
                // The comparison is strictly greater than zero, so equal rows are never swapped;
                // this is what keeps the sort stable.
                while (j > 0 && CompareRows(e[j - 1], tmp1) > 0) {
                    SetRow(j, e[j - 1]);
                    j--;
                }
                // The held row is written into the gap after the larger rows have been shifted
                // right by one.
                SetRow(j, tmp1);
            }
        }
    }
}
