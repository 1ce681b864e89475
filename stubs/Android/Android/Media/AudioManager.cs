// Stand-in for the Android platform (Mono.Android): android.media.AudioManager and its enums (real values).
// Audio is a device: the manager keeps the settings it is given and reports no attached devices.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Media
{
    public enum Stream
    {
        VoiceCall = 0,
        System = 1,
        Ring = 2,
        Music = 3,
        Alarm = 4,
        Notification = 5,
    }

    [Flags]
    public enum VolumeNotificationFlags
    {
        ShowUi = 1,
        AllowRingerModes = 2,
        PlaySound = 4,
        RemoveSoundAndVibrate = 8,
        Vibrate = 16,
    }

    public enum Mode
    {
        Normal = 0,
        InCommunication = 3,
    }

    public enum AudioFocus
    {
        None = 0,
        Gain = 1,
        GainTransient = 2,
        GainTransientMayDuck = 3,
        GainTransientExclusive = 4,
        Loss = -1,
        LossTransient = -2,
        LossTransientCanDuck = -3,
    }

    public enum AudioFocusRequest
    {
        Granted = 1,
    }

    [Flags]
    public enum GetDevicesTargets
    {
        Inputs = 1,
        Outputs = 2,
    }

    public enum AudioDeviceType
    {
        WiredHeadset = 3,
        WiredHeadphones = 4,
        BluetoothSco = 7,
        BluetoothA2dp = 8,
        UsbDevice = 11,
        UsbHeadset = 22,
    }

    public enum AudioUsageKind
    {
        Unknown = 0,
        Media = 1,
        VoiceCommunication = 2,
        Alarm = 4,
        Notification = 5,
        NotificationRingtone = 6,
        NotificationCommunicationInstant = 8,
    }

    public enum AudioContentType
    {
        Speech = 1,
        Music = 2,
        Movie = 3,
        Sonification = 4,
    }

    public sealed class AudioDeviceInfo : Java.Lang.Object
    {
        public AudioDeviceInfo(AudioDeviceType type, string productName, string address) { Type = type; ProductName = productName; Address = address; }
        public AudioDeviceType Type { get; }
        public string ProductName { get; }
        public string Address { get; }
    }

    public sealed class AudioAttributes : Java.Lang.Object
    {
        public AudioContentType ContentType { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly AudioAttributes _a = new AudioAttributes();
            public Builder SetUsage(AudioUsageKind usage) => this;
            public Builder SetContentType(AudioContentType contentType) { _a.ContentType = contentType; return this; }
            public Builder SetLegacyStreamType(Stream streamType) => this;
            public AudioAttributes Build() => _a;
        }
    }

    public sealed class AudioFocusRequestClass : Java.Lang.Object
    {
        public AudioAttributes AudioAttributes { get; private set; }
        internal AudioManager.IOnAudioFocusChangeListener Listener { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly AudioFocusRequestClass _r = new AudioFocusRequestClass();
            public Builder(AudioFocus focusGain) { }
            public Builder SetAudioAttributes(AudioAttributes attributes) { _r.AudioAttributes = attributes; return this; }
            public Builder SetAcceptsDelayedFocusGain(bool acceptsDelayedFocusGain) => this;
            public Builder SetOnAudioFocusChangeListener(AudioManager.IOnAudioFocusChangeListener listener) { _r.Listener = listener; return this; }
            public AudioFocusRequestClass Build() => _r;
        }
    }

    public class AudioManager : Java.Lang.Object
    {

        public interface IOnAudioFocusChangeListener : IJavaObject
        {
            void OnAudioFocusChange([GeneratedEnum] AudioFocus focusChange);
        }

        public const string ActionHeadsetPlug = "android.intent.action.HEADSET_PLUG";
        public const string ActionScoAudioStateUpdated = "android.media.ACTION_SCO_AUDIO_STATE_UPDATED";
        public const string ExtraScoAudioState = "android.media.extra.SCO_AUDIO_STATE";

        readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();
        readonly Dictionary<Stream, int> _volumes = new Dictionary<Stream, int>();

        /// <summary>Volume steps of each stream as on a common phone; the device starts at half of each.</summary>
        public int GetStreamMaxVolume([GeneratedEnum] Stream streamType) => streamType == Stream.VoiceCall ? 5 : streamType == Stream.Music ? 15 : 7;

        public int GetStreamMinVolume([GeneratedEnum] Stream streamType) => streamType == Stream.VoiceCall ? 1 : 0;

        public int GetStreamVolume([GeneratedEnum] Stream streamType)
        {
            lock (_volumes)
                return _volumes.TryGetValue(streamType, out var v) ? v : GetStreamMaxVolume(streamType) / 2;
        }

        public void SetStreamVolume([GeneratedEnum] Stream streamType, int index, [GeneratedEnum] VolumeNotificationFlags flags)
        {
            lock (_volumes)
                _volumes[streamType] = Math.Max(GetStreamMinVolume(streamType), Math.Min(GetStreamMaxVolume(streamType), index));
        }

        public bool IsStreamMute([GeneratedEnum] Stream streamType) => GetStreamVolume(streamType) == 0;

        public Mode Mode { get; set; } = Mode.Normal;
        public bool SpeakerphoneOn { get; set; }
        public bool BluetoothScoOn { get; set; }
        public bool BluetoothA2dpOn { get; set; }
        public bool MicrophoneMute { get; set; }
        public bool WiredHeadsetOn { get; set; }

        /// <summary>No audio devices are attached to the stand-in device.</summary>
        public AudioDeviceInfo[] GetDevices(GetDevicesTargets flags) => new AudioDeviceInfo[0];

        public void SetParameters(string keyValuePairs)
        {
            foreach (var pair in (keyValuePairs ?? "").Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    _parameters[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
        }

        public void StartBluetoothSco() { }

        public void StopBluetoothSco() { }

        public AudioFocusRequest RequestAudioFocus(AudioFocusRequestClass focusRequest) => AudioFocusRequest.Granted;

        public AudioFocusRequest RequestAudioFocus(IOnAudioFocusChangeListener l, Stream streamType, AudioFocus durationHint) => AudioFocusRequest.Granted;

        public AudioFocusRequest AbandonAudioFocusRequest(AudioFocusRequestClass focusRequest) => AudioFocusRequest.Granted;

        public AudioFocusRequest AbandonAudioFocus(IOnAudioFocusChangeListener l) => AudioFocusRequest.Granted;
    }
}
