/*
 * Plain record tying a tree node to a type code and untyped data.
 */
using System.Windows.Forms;

namespace ESTool
{
	public class NODE_PROP
	{
		public int iNodeType;
		public object pNodeData;
		public TreeNode node;
	}
}
