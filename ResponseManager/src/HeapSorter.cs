/*
 * Heap-sorts the list dkw returned by xo() using 1-based heap positions: it sifts down from the
 * middle to build the heap, then calls xm on the first and last active items, shrinks the heap and
 * sifts again.
 */
using System.Windows.Forms;
using BosMon;
using BosMon.AccessControl;
using BosMon.AccessControl.Services;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Main;
using BosMon.UserManagement;
using BosMon.XmlConfig;
using ResponseManager;

internal sealed class HeapSorter : av
	{
	public override void Sort()
		{
		if (this.xo() == null)
			{
			return;
			}
		int count = this.xo().dkw.Count;
		// Positions above count/2 have no children; for count 7 the build starts at 3.
		int index = count / 2;
		while (index > 0)
			{
			this.SiftDown(index, count);
			index--;
			}
		do
			{
			this.xm(0, count - 1);
			count--;
			this.SiftDown(1, count);
			}
		while (count > 1);
		}

	private void SiftDown(int index, int count)
		{
		bool flag = true;
		while (index <= count / 2 && flag)
			{
			// Children of position i are 2i and 2i+1, read as dkw[2i-1] and dkw[2i]; position 3
			// maps to dkw[5] and dkw[6].
			int child = index + index;
			if (child < count && this.xl(this.xo().dkw[child - 1], this.xo().dkw[child]) < 0)
				{
				child++;
				}
			if (this.xl(this.xo().dkw[index - 1], this.xo().dkw[child - 1]) >= 0)
				{
				flag = false;
				}
			else
				{
				this.xm(index - 1, child - 1);
				index = child;
				}
			}
		}
	}
