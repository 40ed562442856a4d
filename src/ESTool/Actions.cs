namespace ESTool
{
	/// <summary>
	/// Actions of <c>DoAction</c> used by the recording list: read variables, record an analog or
	/// a two-state signal. Distinct from <c>ESUtility.COMMUNIC_MSG</c>.
	/// </summary>
	public enum Actions
	{
		GETVAR = 10,
		RGSAN = 11,
		RGSDW = 12
	}
}
