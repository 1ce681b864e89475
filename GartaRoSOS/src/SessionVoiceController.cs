/*
 * Adapts SessionVoiceControllerAndroid to the SIP engine reached through TRBOSOSService. It tracks
 * which sessions have outgoing audio muted and reads Bluetooth, device and audio-manager state
 * from other app singletons. Mute, volume, hold and unhold requests end up as PortSIPSDK calls.
 */
using Android.Media;
using System;
using System.Collections.Generic;
using AndroidBase;
using MelriLix;

namespace GartaRo
{
    public class SessionVoiceController : SessionVoiceControllerAndroid
    {
        /// <summary>
        /// Session ids whose outgoing side MuteSession has muted; the list starts empty.
        /// </summary>
        List<long> MuteSessionList = new List<long>();

        public SessionVoiceController() : base()
        {
        }

        protected override int MuteSession(long sessionId, bool muteOutgoing)
        {
            var mutessession = MuteSessionList.Contains(sessionId);

            // Acts only when the request differs from the recorded state. For example, with
            // session 7 absent and muteOutgoing true, 7 is added and the SDK is called; a second
            // identical request matches the list and returns 0 without any SDK call.
            if (!muteOutgoing && mutessession || muteOutgoing && !mutessession)
            {
                if (muteOutgoing)
                {
                    MuteSessionList.Add(sessionId);
                }
                else
                {
                    MuteSessionList.Remove(sessionId);
                }
                // Only the third argument follows the request; the other flags are always false.
                return TRBOSOSService.Instance.Sip.PortSIPSDK.muteSession(sessionId, false, muteOutgoing, false, false);
            }

            return 0;
        }

        protected override long SetChannelOutputVolumeScaling(long session, int volumeVal)
        {
            return TRBOSOSService.Instance.Sip.PortSIPSDK.setChannelOutputVolumeScaling(session, volumeVal);
        }

        /// <summary>
        /// Each state property reads its value live from another singleton on every access.
        /// </summary>
        public override bool BleConnected { get { return ReceiverController.Instance.BluetoothState; } }
        protected override bool DeviceState { get { return ReceiverController.Instance.DeviceState; } }
        protected override bool BluetoothHeadset { get { return MainController.Instance.Settings.ValueSetting(SwitchElemetnName.BlueToothEnableDomofon); } }
        protected override AudioManager SystemAudioService { get { return AudioSessionReceiver.SystemAudioService; } }

        protected override bool Hold(long session)
        {
            TryCatchMethod.ActionTryCatch(() => {
                // The SDK hold is issued only when the base class accepts the hold, and the call
                // runs inside ActionTryCatch.
                if (base.Hold(session))
                    TRBOSOSService.Instance.Sip.PortSIPSDK.hold(session);
            });
            return true;
        }

        protected override bool Unhold(long session)
        {
            TryCatchMethod.ActionTryCatch(() => {
                // Mirrors Hold, with the base check guarding unHold.
                if (base.Unhold(session))
                    TRBOSOSService.Instance.Sip.PortSIPSDK.unHold(session);
            });
            return true;
        }
    }
}
