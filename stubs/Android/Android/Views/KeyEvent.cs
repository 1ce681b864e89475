// Stand-in for the Android platform (Mono.Android): android.view.KeyEvent with the real key codes.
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
        Home = 3,
        Back = 4,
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
        Del = 67,
        Menu = 82,
        Search = 84,
        F1 = 131, F2 = 132, F11 = 141, F12 = 142,
        DpadDownLeft = 269,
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
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }

        public override string ToString() => "KeyEvent { action=ACTION_" + Action.ToString().ToUpperInvariant() + ", keyCode=KEYCODE_" + KeyCode + " }";
    }
}
