/*
 * Restricts ListViewShadowCopy to items that are observable of their own type, and hands the
 * ListView to the base.
 */
using System;
using System.Windows.Forms;

namespace BosMon.Gui
{
    public class  ListViewShadowCopyWithObservable<T> : ListViewShadowCopy<T> where T : IObservable<T>
    {
        public ListViewShadowCopyWithObservable(ListView listView) : base(listView)
        {

        }
    }
}
