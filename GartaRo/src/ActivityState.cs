/*
 * Three activity states, in order: On, Collapsed and Off.
 */
namespace GartaRo
{
	public enum ActivityState
	{
		On, 
		Collapsed, 
		Off
	}
}
