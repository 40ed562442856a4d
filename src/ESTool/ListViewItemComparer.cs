using System;
using System.Collections;
using System.Windows.Forms;

namespace ESTool
{
	/// <summary>
	/// Orders the rows of the recording list by the text of one column: order 1 ascending,
	/// -1 descending, 0 the order in which the rows were added.
	/// </summary>
	public class ListViewItemComparer : IComparer
	{
		private int col;
		private int order;

		public ListViewItemComparer(int column, int order)
		{
			this.col = column;
			this.order = order;
		}

		public int Compare(object x, object y)
		{
			ListViewItem a = x as ListViewItem;
			ListViewItem b = y as ListViewItem;
			if (order == 0)
				return (a.Tag as _SRC_PROP).iOriginalIndex - (b.Tag as _SRC_PROP).iOriginalIndex;
			return order * String.Compare(a.SubItems[col].Text, b.SubItems[col].Text);
		}
	}
}
