namespace GartaRo
{
    /// <summary>
    /// Which warning sound PlayAlarmFailDetect plays: the lost connection or the pre-alarm of the
    /// lone-worker timer.
    /// </summary>
    public enum AlarmSound
    {
        NoConnection,
        PreLW
    }
}
