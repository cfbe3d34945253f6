/*
 * Carries one cell's CellStyle and clipping rectangle alongside the base cell event data, so
 * push-button handlers can invalidate exactly that cell area on its CellStyle.
 */
using System.Drawing;

using BosMon;
using BosMon.Prefs;
using BosMon.Utils;
using TelegramsEvents;
using TelegramsEvents.Prefs;


namespace WeatherInformation {

    internal sealed class ItemPaintInfo : CellEventArgs
    {
        private CellStyle warningList;
        private Rectangle bounds;

        /// <summary>
        /// The base constructor receives sortorder before tag, the reverse of this constructor's
        /// parameter order.
        /// </summary>
        public ItemPaintInfo(CellModel model, CellStyle list, int tag, int sortorder, Rectangle clipRectangle) : base(model, sortorder, tag)
        {
            warningList = list;
            bounds = clipRectangle;
        }

        public CellStyle WarningList() { return warningList; }
        public Rectangle Bounds() { return bounds; }
    }
}
