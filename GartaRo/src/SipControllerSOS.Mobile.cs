namespace GartaRo
{
    /// <summary>
    /// The mobile app's location timers, for the SIP layer that both apps share: the service times them.
    /// </summary>
    public partial class SipControllerSOS
    {
        void LocationIntervalsChanged(long locationInterval, long emergencyInterval) => TRBOnetMobileService.Instance?.SetTimerLocation();
        void LocationStop() => TRBOnetMobileService.Instance?.StopTimerLocation();

        /// <summary>An incoming duplex or video call opens its window.</summary>
        public override SourseConnect IncomingCall(long sessionId, bool videoCall)
        {
            var sourse = base.IncomingCall(sessionId, videoCall);
            MainThread(() => MainController.Instance.ShowDuplexWindow(sourse));
            return sourse;
        }
    }
}
