namespace ESTool
{
	/// <summary>
	/// Carries an object back from <c>ReceiveAction</c>.
	/// </summary>
	public class _ObjectWrapper
	{
		public object o;
	}
}
