/*
 * Two menu kinds: Settings and Safety.
 */
namespace GartaRo
{
	public enum TypeTeloMenu
	{
		Settings, 
		Safety
	}
}
