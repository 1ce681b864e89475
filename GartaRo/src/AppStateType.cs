/*
 * App lifecycle stages, with NotInit as the last member.
 */
namespace GartaRo
{
	public enum AppStateType
	{
		OnCreate, 
		OnResume, 
		OnPause, 
		Destroy, 
		OnStop,
		NotInit
	}
}
