/*
 * Log message severities, numbered 0 to 2 from Information to Error.
 */
namespace GartaRo
{
	public enum LogTypeMessage
	{
		Information = 0, 
		Warning = 1, 
		Error = 2
	}
}
