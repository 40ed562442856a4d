/*
 * Declares a void delegate type that takes a single int.
 */
using System.Windows.Forms;
public delegate void ColorSchemeDlgApply(int A_0);
