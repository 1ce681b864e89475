/*
 * Declares enums for app lifecycle stages, service connection states and Play service check
 * results.
 */
namespace GartaRo
{
    public enum AppStateType
    {
        OnCreate, OnResume, OnPause, Destroy, OnStop
    }

    public enum ServiceStateType
    {
        Connection, ServiceRunning, Disconnect
    }

    public enum PlayServiceType
    {
        Success = 1, Update = 2, None = 3, Warning = 4
    }
}
