// Stand-in for the Android platform (Mono.Android): android.app.Dialog, AlertDialog and the DialogInterface
// listeners. Show prints one line (title, message, buttons) and puts the dialog in AndroidHost.Dialogs.Open;
// Dismiss/Cancel take it out and run the dismiss/cancel listeners. An AlertDialog's buttons are Buttons
// (GetButton) whose PerformClick runs the builder's listener and dismisses the dialog; its list items are
// clicked through HostClickItem.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1,
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnKeyListener : IJavaObject
    {
        bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e);
    }

    public interface IDialogInterfaceOnDismissListener : IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnCancelListener : IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnShowListener : IJavaObject
    {
        void OnShow(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnMultiChoiceClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which, bool isChecked);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class DialogKeyEventArgs : EventArgs
    {
        public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
        public bool Handled { get; set; }
        public Keycode KeyCode { get; }
        public KeyEvent Event { get; }
    }

    public static class DialogInterface
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
    }
}

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly Context _context;
        Window _window;
        IDialogInterfaceOnKeyListener _keyListener;
        IDialogInterfaceOnDismissListener _dismissListener;
        IDialogInterfaceOnCancelListener _cancelListener;
        IDialogInterfaceOnShowListener _showListener;
        bool _cancelable = true;

        public Dialog(Context context) { _context = context; }

        public Dialog(Context context, int themeResId) : this(context) { }

        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context => _context;

        public Window Window => _window ??= new Window(_context);

        public bool IsShowing { get; private set; }

        public virtual bool Cancelable => _cancelable;

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        public event EventHandler ShowEvent;

        public event EventHandler<DialogKeyEventArgs> KeyPress;

        // ---- host-side (not Android API): what a host prints and presses

        public string HostTitle { get; protected set; }

        public string HostMessage { get; protected set; }

        public View HostView { get; protected set; }

        public virtual string[] HostItems => null;

        public virtual void HostClickItem(int index) { }

        internal void SetHostMessage(string message) => HostMessage = message;

        internal void SetHostView(View view) => HostView = view;

        /// <summary>The buttons' texts for the printed line (AlertDialog).</summary>
        internal virtual string HostButtons => "";

        // ----

        public virtual void SetTitle(string title) => HostTitle = title;

        public virtual void SetTitle(int titleId) => HostTitle = _context?.Resources?.GetString(titleId);

        public void SetContentView(int layoutResID) => HostView = LayoutInflater.From(_context).Inflate(layoutResID, null, false);

        public void SetContentView(View view) => HostView = view;

        public void SetContentView(View view, ViewGroup.LayoutParams @params) => HostView = view;

        public T FindViewById<T>(int id) where T : View => HostView?.FindViewById<T>(id);

        public View FindViewById(int id) => HostView?.FindViewById(id);

        public void SetCancelable(bool flag) => _cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel) { }

        public void SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener) => _keyListener = onKeyListener;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => _dismissListener = listener;

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => _cancelListener = listener;

        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => _showListener = listener;

        public LayoutInflater LayoutInflater => LayoutInflater.From(_context);

        public virtual void Create() { }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }

        protected virtual void OnStart() { }

        protected virtual void OnStop() { }

        bool _created;
        bool _live;

        public virtual void Show()
        {
            if (!_created)
            {
                _created = true;
                OnCreate(null);
            }
            if (IsShowing)
                return;
            IsShowing = true;
            _live = true;
            AndroidHost.Dialogs.Opened(this);
            OnStart();
            AndroidHost.Device.Show("Dialog: " + string.Join(" | ", new[] { HostTitle, HostMessage, HostButtons }.Where(s => !string.IsNullOrEmpty(s))));
            _showListener?.OnShow(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Hide()
        {
            IsShowing = false;
            AndroidHost.Dialogs.Closed(this);
        }

        public virtual void Dismiss()
        {
            if (!_live)
                return;
            _live = false;
            IsShowing = false;
            AndroidHost.Dialogs.Closed(this);
            OnStop();
            _dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            _cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        /// <summary>The back key: the key listener first, else a cancelable dialog is cancelled.</summary>
        public virtual void OnBackPressed()
        {
            var e = new KeyEvent(KeyEventActions.Up, Keycode.Back);
            if (_keyListener != null && _keyListener.OnKey(this, Keycode.Back, e))
                return;
            if (KeyPress != null)
            {
                var args = new DialogKeyEventArgs(true, Keycode.Back, e);
                KeyPress(this, args);
                if (args.Handled)
                    return;
            }
            if (_cancelable)
                Cancel();
        }

        /// <summary>A key while the dialog is shown: its key listener.</summary>
        public virtual bool DispatchKeyEvent(KeyEvent e) => _keyListener != null && _keyListener.OnKey(this, e.KeyCode, e);
    }

    /// <summary>What an alert dialog builder collects (shared by android.app and androidx AlertDialog).</summary>
    internal sealed class AlertParams
    {
        public Context Context;
        public string Title, Message;
        public View View;
        public bool Cancelable = true;
        public readonly Dictionary<int, (string text, Action<IDialogInterface, int> listener)> Buttons = new Dictionary<int, (string, Action<IDialogInterface, int>)>();
        public string[] Items;
        public int CheckedItem = -1;
        public bool SingleChoice;
        public Action<IDialogInterface, int> ItemListener;
        public IDialogInterfaceOnKeyListener KeyListener;
        public IDialogInterfaceOnDismissListener DismissListener;
        public IDialogInterfaceOnCancelListener CancelListener;

        public static Action<IDialogInterface, int> Of(EventHandler<DialogClickEventArgs> handler) =>
            handler == null ? null : (Action<IDialogInterface, int>)((d, w) => handler(d, new DialogClickEventArgs(w)));

        public static Action<IDialogInterface, int> Of(IDialogInterfaceOnClickListener listener) =>
            listener == null ? null : (Action<IDialogInterface, int>)listener.OnClick;

        public void Apply(Dialog d, AlertController c)
        {
            c.Params = this;
            d.SetTitle(Title);
            c.SetMessage(Message);
            if (View != null)
                c.SetView(View);
            d.SetCancelable(Cancelable);
            if (KeyListener != null) d.SetOnKeyListener(KeyListener);
            if (DismissListener != null) d.SetOnDismissListener(DismissListener);
            if (CancelListener != null) d.SetOnCancelListener(CancelListener);
            foreach (var kv in Buttons)
                c.SetButton(kv.Key, kv.Value.text, kv.Value.listener);
        }
    }

    /// <summary>An alert dialog's message, view, buttons and list (shared by android.app and androidx AlertDialog).</summary>
    internal sealed class AlertController
    {
        readonly Dialog _d;
        readonly Dictionary<int, Android.Widget.Button> _buttons = new Dictionary<int, Android.Widget.Button>();
        public AlertParams Params;

        public AlertController(Dialog d) { _d = d; }

        public void SetMessage(string message) => _d.SetHostMessage(message);

        public void SetView(View view) => _d.SetHostView(view);

        public string[] Items => Params?.Items;

        public string ButtonsLine => string.Join(" ", _buttons.OrderByDescending(b => b.Key).Select(b => "[" + b.Value.Text + "]"));

        public void ClickItem(int index)
        {
            var p = Params;
            if (p?.Items == null || index < 0 || index >= p.Items.Length)
                return;
            if (p.SingleChoice)
                p.CheckedItem = index;
            p.ItemListener?.Invoke(_d, index);
            if (!p.SingleChoice)
                _d.Dismiss();
        }

        public void SetButton(int whichButton, string text, Action<IDialogInterface, int> listener)
        {
            var b = new Android.Widget.Button(_d.Context) { Text = text ?? "" };
            b.Click += (s, e) =>
            {
                listener?.Invoke(_d, whichButton);
                _d.Dismiss();
            };
            _buttons[whichButton] = b;
        }

        public Android.Widget.Button GetButton(int whichButton) => _buttons.TryGetValue(whichButton, out var b) ? b : null;
    }

    public class AlertDialog : Dialog
    {
        internal readonly AlertController Alert;

        protected internal AlertDialog(Context context) : base(context) { Alert = new AlertController(this); }

        protected internal AlertDialog(Context context, int themeResId) : this(context) { }

        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Alert = new AlertController(this); }

        public void SetMessage(string message) => Alert.SetMessage(message);

        public void SetView(View view) => Alert.SetView(view);

        public void SetIcon(int resId) { }

        public Android.Widget.ListView ListView => null;

        public override string[] HostItems => Alert.Items;

        public override void HostClickItem(int index) => Alert.ClickItem(index);

        internal override string HostButtons => Alert.ButtonsLine;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Alert.SetButton(whichButton, text, AlertParams.Of(handler));

        public void SetButton(int whichButton, string text, IDialogInterfaceOnClickListener listener) => Alert.SetButton(whichButton, text, AlertParams.Of(listener));

        /// <summary>The button (-1 positive, -2 negative, -3 neutral), or null when not set.</summary>
        public Android.Widget.Button GetButton(int whichButton) => Alert.GetButton(whichButton);

        public class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }

            public Builder(Context context, int themeResId) : base(context) { }

            internal override AlertDialog Make(Context context) => new AlertDialog(context);
        }
    }

    /// <summary>
    /// What android.app's and AppCompat's AlertDialog.Builder do: keep the parameters, then make the
    /// dialog and give them to it.
    /// </summary>
    public abstract class AlertBuilder<TBuilder, TDialog> : Java.Lang.Object where TBuilder : AlertBuilder<TBuilder, TDialog> where TDialog : AlertDialog
    {
        readonly AlertParams _p = new AlertParams();

        internal AlertBuilder(Context context) { _p.Context = context; }

        internal abstract TDialog Make(Context context);

        TBuilder Set(Action<AlertParams> set) { set(_p); return (TBuilder)this; }

        public Context Context => _p.Context;

        public TBuilder SetTitle(string title) => Set(p => p.Title = title);
        public TBuilder SetTitle(int titleId) => Set(p => p.Title = p.Context?.Resources?.GetString(titleId));
        public TBuilder SetMessage(string message) => Set(p => p.Message = message);
        public TBuilder SetMessage(int messageId) => Set(p => p.Message = p.Context?.Resources?.GetString(messageId));
        public TBuilder SetView(View view) => Set(p => p.View = view);
        public TBuilder SetView(int layoutResId) => Set(p => p.View = LayoutInflater.From(p.Context).Inflate(layoutResId, null, false));
        public TBuilder SetIcon(int iconId) => (TBuilder)this;
        public TBuilder SetIcon(Android.Graphics.Drawables.Drawable icon) => (TBuilder)this;
        public TBuilder SetCancelable(bool cancelable) => Set(p => p.Cancelable = cancelable);
        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(p => p.Buttons[-1] = (text, AlertParams.Of(handler)));
        public TBuilder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Set(p => p.Buttons[-1] = (text, AlertParams.Of(listener)));
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(p => p.Buttons[-2] = (text, AlertParams.Of(handler)));
        public TBuilder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => Set(p => p.Buttons[-2] = (text, AlertParams.Of(listener)));
        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(p => p.Buttons[-3] = (text, AlertParams.Of(handler)));
        public TBuilder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => Set(p => p.Buttons[-3] = (text, AlertParams.Of(listener)));
        public TBuilder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Set(p => { p.Items = items; p.ItemListener = AlertParams.Of(handler); });
        public TBuilder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) => Set(p => { p.Items = items; p.CheckedItem = checkedItem; p.SingleChoice = true; p.ItemListener = AlertParams.Of(handler); });
        public TBuilder SetOnKeyListener(IDialogInterfaceOnKeyListener l) => Set(p => p.KeyListener = l);
        public TBuilder SetOnDismissListener(IDialogInterfaceOnDismissListener l) => Set(p => p.DismissListener = l);
        public TBuilder SetOnCancelListener(IDialogInterfaceOnCancelListener l) => Set(p => p.CancelListener = l);

        public TDialog Create()
        {
            var d = Make(_p.Context);
            _p.Apply(d, d.Alert);
            return d;
        }

        public TDialog Show()
        {
            var d = Create();
            d.Show();
            return d;
        }
    }

    /// <summary>A progress dialog: a dialog with a message.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
    }
}

namespace AndroidHost
{
    /// <summary>The dialogs on screen (shown and not dismissed), oldest first.</summary>
    public static class Dialogs
    {
        static readonly List<Android.App.Dialog> _open = new List<Android.App.Dialog>();

        public static IReadOnlyList<Android.App.Dialog> Open
        {
            get { lock (_open) return _open.ToList(); }
        }

        internal static void Opened(Android.App.Dialog d)
        {
            lock (_open)
                if (!_open.Contains(d))
                    _open.Add(d);
        }

        internal static void Closed(Android.App.Dialog d)
        {
            lock (_open)
                _open.Remove(d);
        }
    }
}
