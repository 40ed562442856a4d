/// <summary>
/// One line's RGB color as three ints, on flag, style and byte width.
/// </summary>
internal struct LineCfg
{
	public int color_R;
	public int color_G;
	public int color_B;
	public bool enabled;
	public LineStyle lineStyle;
	public byte width;
}
