/*
 * Pairs a control to print with the number of sub-pages it spans, starting at firstSubPageNo.
 */
using System.Windows.Forms;

public class PRINT_PAGE
{
	public Control ctrl;
	public int firstSubPageNo;
	public int subpagesCount;
	public PRINT_PAGE()
	{
		ctrl = null;
		firstSubPageNo = 0;
		subpagesCount = 0;
	}
}
