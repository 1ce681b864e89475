/*
 * Window identifiers for the selection menus, contact windows, PTT, alarms, safety features and
 * their settings screens.
 */
namespace GartaRo
{
	public enum TypeTeloWindow
	{
		Main, 
		SelectContact, 
		SelectSettings, 
		SelectSafety, 
		SelectMenu, 
		SelectLogs, 
		Radio, 
		Group, 
		Dispatcher, 
		Sip, 
		PTT, 
		AlarmWindows, 
		LW, 
		Shake, 
		Mandown, 
		LWAlarm, 
		NoMovements, 
		ShakeSettings, 
		MandownSettings, 
		Language
	}
}
