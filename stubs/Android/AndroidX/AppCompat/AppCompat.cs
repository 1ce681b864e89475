// Stand-in for the Android platform: AndroidX AppCompat (AppCompatActivity, AlertDialog and its Builder,
// AppCompatDelegate night mode). They behave as the platform classes they extend: the AlertDialog and
// its Builder are android.app's (a line when shown, buttons that run their listeners and dismiss it).
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ActionBar SupportActionBar => null;

        public AppCompatDelegate Delegate => AppCompatDelegate.Instance;

        public virtual bool OnSupportNavigateUp() => false;

        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { }
    }

    public abstract class ActionBar : Java.Lang.Object
    {
        public abstract void Hide();
        public abstract void Show();
    }

    public class AppCompatDelegate : Java.Lang.Object
    {
        public const int ModeNightFollowSystem = -1;
        public const int ModeNightAuto = 0;
        public const int ModeNightNo = 1;
        public const int ModeNightYes = 2;
        public const int ModeNightUnspecified = -100;

        internal static readonly AppCompatDelegate Instance = new AppCompatDelegate();

        public static int DefaultNightMode { get; set; } = ModeNightFollowSystem;

        public int LocalNightMode { get; set; } = ModeNightUnspecified;

        public bool ApplyDayNight() => true;
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        protected internal AlertDialog(Context context) : base(context) { }

        protected internal AlertDialog(Context context, int themeResId) : base(context) { }

        public new class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }

            public Builder(Context context, int themeResId) : base(context) { }

            internal override AlertDialog Make(Context context) => new AlertDialog(context);
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public string Title { get; set; }
    }

    public class AppCompatTextView : Android.Widget.TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatButton : Android.Widget.Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatEditText : Android.Widget.EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatImageView : Android.Widget.ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatImageButton : Android.Widget.ImageButton
    {
        public AppCompatImageButton(Context context) : base(context) { }
        public AppCompatImageButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class SwitchCompat : Android.Widget.CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatCheckBox : Android.Widget.CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context) { }
        public AppCompatCheckBox(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }
}
