/// <summary>
/// Holds a width, a height and a sample size together.
/// </summary>
public class SizeLayout
{
#region =====  Public  =================================================
	public int Widght;
	public int Height;
	public int InSampleSize;
#endregion
}
