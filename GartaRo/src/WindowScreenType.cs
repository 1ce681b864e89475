namespace GartaRo
{
    /// <summary>
    /// Names of the screens that AppActivity compares with CurrentWindow; each name is the class
    /// name of its screen.
    /// </summary>
    public enum WindowScreenType
    {
        LoginActivity,
        PTTActivity,
        AlarmCallAlertActivity
    }
}
