/*
 * Holds one row of cell strings together with an index named TypeColumn and foreground and
 * background colour strings, all set once through the constructor and exposed as public fields.
 */
namespace TelegramsWindow.Misc
{
    using BosMon.Data.Telegrams;
    using BosMon.Data.Descriptions;
    using BosMon.Data.Location;
    using BosMon.Data.Keyword;

    public class HtmlRow
    {
        public int TypeColumn;
        public string[] Items;
        public string ForeColor;
        public string BackColor;

        public HtmlRow(string[] items, int typeColumn, string foreColor, string backColor)
        {
            TypeColumn = typeColumn;
            Items = items;
            this.ForeColor = foreColor;
            this.BackColor = backColor;
        }
    }
}
