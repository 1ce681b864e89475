/*
 * Contact target kinds: radio, group or dispatcher.
 */
namespace GartaRo
{
	public enum TypeTeloSelectContact
	{
		Radio, 
		Group, 
		Dispatcher
	}
}
