// Stand-in for the Android platform: AndroidX AppCompat (AppCompatActivity, AppCompatDialog, AlertDialog and
// its Builder, AppCompatDelegate night mode). They behave as the platform classes they extend: the
// AlertDialog is android.app's (a line when shown, buttons that run their listeners and dismiss it).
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

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }

        public AppCompatDialog(Context context, int theme) : base(context) { }

        public bool SupportRequestWindowFeature(int featureId) => true;
    }

    public class AlertDialog : AppCompatDialog
    {
        internal readonly AlertController Alert;

        protected internal AlertDialog(Context context) : base(context) { Alert = new AlertController(this); }

        protected internal AlertDialog(Context context, int themeResId) : this(context) { }

        public void SetMessage(string message) => Alert.SetMessage(message);

        public void SetView(View view) => Alert.SetView(view);

        public void SetIcon(int resId) { }

        public override string[] HostItems => Alert.Items;

        public override void HostClickItem(int index) => Alert.ClickItem(index);

        internal override string HostButtons => Alert.ButtonsLine;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(whichButton, text, AlertParams.Of(handler));

        /// <summary>The button (-1 positive, -2 negative, -3 neutral): its PerformClick runs the listener and dismisses the dialog.</summary>
        public Android.Widget.Button GetButton(int whichButton) => Alert.GetButton(whichButton);

        public new class Builder : Java.Lang.Object
        {
            readonly AlertParams _p = new AlertParams();

            public Builder(Context context) { _p.Context = context; }

            public Builder(Context context, int themeResId) : this(context) { }

            public Context Context => _p.Context;

            public Builder SetTitle(string title) { _p.Title = title; return this; }
            public Builder SetTitle(int titleId) { _p.Title = _p.Context?.Resources?.GetString(titleId); return this; }
            public Builder SetMessage(string message) { _p.Message = message; return this; }
            public Builder SetMessage(int messageId) { _p.Message = _p.Context?.Resources?.GetString(messageId); return this; }
            public Builder SetView(View view) { _p.View = view; return this; }
            public Builder SetView(int layoutResId) { _p.View = LayoutInflater.From(_p.Context).Inflate(layoutResId, null, false); return this; }
            public Builder SetIcon(int iconId) => this;
            public Builder SetIcon(Android.Graphics.Drawables.Drawable icon) => this;
            public Builder SetCancelable(bool cancelable) { _p.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _p.Buttons[-1] = (text, AlertParams.Of(handler)); return this; }
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) { _p.Buttons[-1] = (text, AlertParams.Of(listener)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _p.Buttons[-2] = (text, AlertParams.Of(handler)); return this; }
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) { _p.Buttons[-2] = (text, AlertParams.Of(listener)); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _p.Buttons[-3] = (text, AlertParams.Of(handler)); return this; }
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) { _p.Buttons[-3] = (text, AlertParams.Of(listener)); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _p.Items = items; _p.ItemListener = AlertParams.Of(handler); return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { _p.Items = items; _p.CheckedItem = checkedItem; _p.SingleChoice = true; _p.ItemListener = AlertParams.Of(handler); return this; }
            public Builder SetOnKeyListener(IDialogInterfaceOnKeyListener l) { _p.KeyListener = l; return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener l) { _p.DismissListener = l; return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener l) { _p.CancelListener = l; return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(_p.Context);
                _p.Apply(d, d.Alert);
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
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
