/*
 * Log menu choices, from message lists to saving logs and device info.
 */
namespace GartaRo
{
	public enum TypeTeloSelectLogs
	{
		InfoMessages, 
		ErrorMessages, 
		OutgoingMessages, 
		IncomingMessages, 
		SaveLogs, 
		DeviceInfo
	}
}
