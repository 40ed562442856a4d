/*
 * Plain data holders with public fields. KONF is the only type with a constructor, which sizes its
 * arrays and zeroes its boxed scalars.
 */
using System;
using System.Windows.Forms;

namespace ESTool
{
	public class KONF
	{
		public System.ValueType simp,swart4,swart20,ZeroBit1,Cycle1,ZeroBit2,Cycle2;
		public int[] sprog1,sprog2,sprog3,sprog4,swyj_komp,
			sczas,slogwar,swejbin1,swejbin2,SourceSignals,smod_pr;
		public int cimp,cwart4,cwart20,CountZeroBit1,CountCycle1,CountZeroBit2,CountCycle2;
		public int[] cprog1,cprog2,cprog3,cprog4,CountOutputCompare,
			cczas,clogwar,CountInputBinary1,CountInputBinary2,crodz_syg,cmod_pr;
		public int cident1,cident2;

		/// <summary>
		/// All arrays get the same length i, so one index can address them in parallel. An i of
		/// zero gives empty arrays, and a negative i throws OverflowException.
		/// </summary>
		public KONF(int i)
		{
			sprog1 = new int[i];
			sprog2 = new int[i];
			sprog3 = new int[i];
			sprog4 = new int[i];
			swyj_komp = new int[i];
			sczas = new int[i];
			slogwar = new int[i];
			swejbin1 = new int[i];
			swejbin2 = new int[i];
			SourceSignals = new int[i];
			smod_pr = new int[i];

			cprog1 = new int[i];
			cprog2 = new int[i];
			cprog3 = new int[i];
			cprog4 = new int[i];
			CountOutputCompare = new int[i];
			cczas = new int[i];
			clogwar = new int[i];
			CountInputBinary1 = new int[i];
			CountInputBinary2 = new int[i];
			crodz_syg = new int[i];
			cmod_pr = new int[i];
			
			// After construction each ValueType field holds a boxed int zero rather than null.
			simp = 0;
			swart4 = 0;
			swart20 = 0;
			ZeroBit1 = 0;
			Cycle1 = 0;
			ZeroBit2 = 0;
			Cycle2 = 0;
		}
	}

	public class ImageSW
	{
		public int x;
		public int y;
		public bool right;
		public int pos;
	}

	public class ComboBoxTag
	{
		public object Value;
		public object Tag;
		public ImageSW[] Switches;		
	}

	public class TextBoxTag
	{
		public int[] Values;
		public int index;
	}
}
