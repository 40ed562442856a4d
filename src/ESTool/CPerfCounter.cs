/// <summary>
/// Timing mark used by the key poll (through a pointer): the time of the last <c>Module1.fbi</c>.
/// </summary>
public struct CPerfCounter
{
	public long lastMark;
}
