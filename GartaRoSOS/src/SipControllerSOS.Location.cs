namespace GartaRo
{
    /// <summary>
    /// The SOS app's location timers, for the SIP layer that both apps share.
    /// </summary>
    public partial class SipControllerSOS
    {
        void LocationIntervalsChanged(long locationInterval, long emergencyInterval) => AlarmTimer.Changed(locationInterval, emergencyInterval);
        void LocationStop() => LocationService.Instance.Stop();
    }
}
