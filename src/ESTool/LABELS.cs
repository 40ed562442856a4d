/*
 * Plain holder for one radio button, three labels and their integer indexes, all of which start at
 * -1.
 */
namespace ESTool
{
	public class LABELS
	{
		 public LABELS(System.Windows.Forms.RadioButton radio1, System.Windows.Forms.Label label1, System.Windows.Forms.Label label2, System.Windows.Forms.Label label3)   
		 {
			 r1 = radio1;
			 l1 = label1;
			 l2 = label2;
			 l3 = label3;
			 // -1 marks "not set" for the error index and every sub-item index.
			 iError = -1;
			 s3 = s2 = s1 = c3 = c2 = c1 = -1;
		 }

		 public object r1;   //radiobutton
		 public object l1;     //label1
		 public object l2;
		 public object l3;
		 public int s1,s2,s3;    //sub-item
		 public int iError,c1,c2,c3;   //sub-item for error
		 public int icError;      //Channel nember for error
	}
}
