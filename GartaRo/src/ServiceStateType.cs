/*
 * Three service states: Connection, ServiceRunning and Disconnect.
 */
namespace GartaRo
{
	public enum ServiceStateType
	{
		Connection, 
		ServiceRunning, 
		Disconnect
	}
}
