namespace ESTool
{
	/// <summary>
	/// Actions a document sends through its <c>pNotify</c>; same numbers as <c>ESUtility.MsgType</c>.
	/// </summary>
	public class NotifyContext
	{
		public const int ShowMessage = 3;
		public const int GetCommunicationForm = 4;
	}
}
