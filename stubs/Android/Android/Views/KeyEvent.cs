// Stand-in for the Android platform (Mono.Android): android.view.KeyEvent with the real key codes.
using System;
using Android.OS;

namespace Android.Views
{
    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
        Multiple = 2,
    }

    public enum Keycode
    {
        Unknown = 0,
        SoftLeft = 1,
        SoftRight = 2,
        Home = 3,
        Back = 4,
        Call = 5,
        Endcall = 6,
        Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        Star = 17,
        Pound = 18,
        DpadUp = 19,
        DpadDown = 20,
        DpadLeft = 21,
        DpadRight = 22,
        DpadCenter = 23,
        VolumeUp = 24,
        VolumeDown = 25,
        Power = 26,
        Camera = 27,
        Clear = 28,
        A = 29, B = 30, C = 31, D = 32, E = 33, F = 34, G = 35, H = 36, I = 37, J = 38, K = 39, L = 40, M = 41,
        N = 42, O = 43, P = 44, Q = 45, R = 46, S = 47, T = 48, U = 49, V = 50, W = 51, X = 52, Y = 53, Z = 54,
        Comma = 55,
        Period = 56,
        Tab = 61,
        Space = 62,
        Enter = 66,
        Del = 67,
        Headsethook = 79,
        Focus = 80,
        Menu = 82,
        Notification = 83,
        Search = 84,
        MediaPlayPause = 85,
        MediaStop = 86,
        MediaNext = 87,
        MediaPrevious = 88,
        MediaRewind = 89,
        MediaFastForward = 90,
        Mute = 91,
        PageUp = 92,
        PageDown = 93,
        Escape = 111,
        ForwardDel = 112,
        MediaPlay = 126,
        MediaPause = 127,
        MediaClose = 128,
        MediaEject = 129,
        MediaRecord = 130,
        F1 = 131, F2 = 132, F3 = 133, F4 = 134, F5 = 135, F6 = 136, F7 = 137, F8 = 138, F9 = 139, F10 = 140, F11 = 141, F12 = 142,
        VolumeMute = 164,
        Info = 165,
        ChannelUp = 166,
        ChannelDown = 167,
        ProgRed = 183,
        ProgGreen = 184,
        ProgYellow = 185,
        ProgBlue = 186,
        AppSwitch = 187,
        Button1 = 188, Button2 = 189, Button3 = 190, Button4 = 191, Button5 = 192, Button6 = 193, Button7 = 194, Button8 = 195,
        Button9 = 196, Button10 = 197, Button11 = 198, Button12 = 199, Button13 = 200, Button14 = 201, Button15 = 202, Button16 = 203,
        Assist = 219,
        MediaAudioTrack = 222,
        Sleep = 223,
        Wakeup = 224,
        VoiceAssist = 231,
        SoftSleep = 276,
        Cut = 277,
        Copy = 278,
        Paste = 279,
    }

    public abstract class InputEvent : Java.Lang.Object, IParcelable
    {
    }

    public class KeyEvent : InputEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
            DownTime = EventTime = SystemClock.UptimeMillis();
        }

        public KeyEvent(long downTime, long eventTime, KeyEventActions action, Keycode code, int repeat)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            KeyCode = code;
            RepeatCount = repeat;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }

        public int RepeatCount { get; }

        public long DownTime { get; }

        public long EventTime { get; }

        public override string ToString() => "KeyEvent { action=ACTION_" + Action.ToString().ToUpperInvariant() + ", keyCode=KEYCODE_" + KeyCode + ", repeatCount=" + RepeatCount + " }";
    }
}

