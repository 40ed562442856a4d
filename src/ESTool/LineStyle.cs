/// <summary>
/// How a recorded signal's line is drawn.
/// </summary>
public enum LineStyle
{
	Solid,
	Ellipse,
	Points,
	RealEllipse,
	RealPoints,
	Custom
}
