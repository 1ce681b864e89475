/*
 * Play services states numbered from 1, so Update is 2, None is 3 and Disable is 4.
 */
namespace GartaRo
{
	public enum PlayServiceType
	{
		Success = 1, 
		Update, 
		None,
		Disable = 4
	}
}
