namespace GartaRo
{
    /// <summary>
    /// The mobile app's location timers, for the SIP layer that both apps share: the service times them.
    /// </summary>
    public partial class SipControllerSOS
    {
        void LocationIntervalsChanged(long locationInterval, long emergencyInterval) => TRBOnetMobileService.Instance?.SetTimerLocation();
        void LocationStop() => TRBOnetMobileService.Instance?.StopTimerLocation();
    }
}
