// Stand-in for the Android platform (Mono.Android): android.widget views. They keep their text, image,
// checked state, progress and listeners. Setting a TextView's Text fires its text-changed listeners;
// PerformClick on a CompoundButton toggles it and fires its checked-change listeners; an EditText's
// editor action is fired by OnEditorAction (a host's "enter").
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        string _text = "";
        IOnEditorActionListener _editorListener;
        readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();

        public TextView(Context context) : base(context) { }

        public TextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public TextView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The text; a change fires BeforeTextChanged, TextChanged and AfterTextChanged (and the text watchers).</summary>
        public virtual string Text
        {
            get => _text;
            set
            {
                var old = _text ?? "";
                var text = value ?? "";
                if (old == text)
                {
                    _text = text;
                    return;
                }
                BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, text.Length));
                foreach (var w in _watchers.ToArray())
                    w.BeforeTextChanged(new Java.Lang.String(old), 0, old.Length, text.Length);
                _text = text;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
                foreach (var w in _watchers.ToArray())
                    w.OnTextChanged(new Java.Lang.String(text), 0, old.Length, text.Length);
                var editable = new SpannableStringBuilder(text);
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
                foreach (var w in _watchers.ToArray())
                    w.AfterTextChanged(editable);
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String(Text);
            set => Text = value?.ToString();
        }

        public IEditable EditableText => new SpannableStringBuilder(Text);

        public int Length() => (Text ?? "").Length;

        public string Hint { get; set; }

        public Java.Lang.ICharSequence HintFormatted
        {
            get => Hint == null ? null : new Java.Lang.String(Hint);
            set => Hint = value?.ToString();
        }

        public Color CurrentTextColor { get; private set; } = Color.Black;

        public float TextSize { get; set; } = 14;

        public Typeface Typeface { get; set; }

        public GravityFlags Gravity { get; set; }

        public InputTypes InputType { get; set; }

        public ImeAction ImeOptions { get; set; }

        public PaintFlags PaintFlags { get; set; }

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }

        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }

        public int MaxLines { get; set; } = int.MaxValue;

        public bool ShowSoftInputOnFocus { get; set; } = true;

        public int LineCount => 1 + (Text ?? "").Split('\n').Length - 1;

        public int SelectionStart { get; protected set; }

        public int SelectionEnd { get; protected set; }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetText(string text) => Text = text;

        public void SetText(int resid) => Text = Context?.Resources?.GetString(resid);

        public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();

        public void SetTextKeepState(string text) => Text = text;

        public void Append(string text) => Text = (Text ?? "") + text;

        public void SetHint(int resid) => Hint = Context?.Resources?.GetString(resid);

        public void SetTextColor(Color color) => CurrentTextColor = color;

        public void SetTextColor(Android.Content.Res.ColorStateList colors) => CurrentTextColor = new Color(colors?.DefaultColor ?? 0);

        public void SetHintTextColor(Color color) { }

        public void SetLinkTextColor(Color color) { }

        public void SetHighlightColor(Color color) { }

        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;

        public void SetTypeface(Typeface tf) => Typeface = tf;

        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetLines(int lines) => MaxLines = lines;

        public void SetMinLines(int minLines) { }

        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;

        public void SetSingleLine() => MaxLines = 1;

        public void SetMaxWidth(int maxPixels) { }

        public void SetMinWidth(int minPixels) { }

        public void SetMaxHeight(int maxPixels) { }

        public void SetCursorVisible(bool visible) { }

        public void SetRawInputType(InputTypes type) => InputType = type;

        public void SetImeActionLabel(string label, ImeAction actionId) { }

        public void SetTextAppearance(int resId) { }

        public void SetTextAppearance(Context context, int resId) { }

        public void SetShadowLayer(float radius, float dx, float dy, Color color) { }

        public void SetLineSpacing(float add, float mult) { }

        public void SetAutoSizeTextTypeWithDefaults(AutoSizeTextType autoSizeTextType) { }

        public void SetAutoSizeTextTypeUniformWithConfiguration(int autoSizeMinTextSize, int autoSizeMaxTextSize, int autoSizeStepGranularity, int unit) { }

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }

        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { }

        public void SetCompoundDrawablePadding(int pad) { }

        public void SetOnEditorActionListener(IOnEditorActionListener l) => _editorListener = l;

        public void AddTextChangedListener(ITextWatcher watcher)
        {
            if (watcher != null)
                _watchers.Add(watcher);
        }

        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);

        /// <summary>The keyboard's action key (Done, Send, Go ...): the editor-action listener and handlers.</summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            if (_editorListener != null && _editorListener.OnEditorAction(this, actionCode, null))
                return;
            EditorAction?.Invoke(this, new EditorActionEventArgs(true, actionCode, null));
        }

        public override string ToString() => GetType().Name + " \"" + Text + "\"";
    }

    public enum AutoSizeTextType
    {
        None = 0,
        Uniform = 1,
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }

        public EditText(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

        public EditText(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : this(context) { }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SetSelection(int index)
        {
            SelectionStart = index;
            SelectionEnd = index;
        }

        public void SetSelection(int start, int stop)
        {
            SelectionStart = start;
            SelectionEnd = stop;
        }

        public void SelectAll() => SetSelection(0, Length());
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }

        public Button(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

        public Button(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : this(context) { }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class CompoundButton : Button
    {
        public interface IOnCheckedChangeListener : IJavaObject
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        bool _checked;
        IOnCheckedChangeListener _listener;

        protected CompoundButton(Context context) : base(context) { }

        protected CompoundButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        /// <summary>The checked state; a change fires the checked-change listener and CheckedChange.</summary>
        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                _listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.ChildChecked(this);
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;

        public virtual void Toggle() => Checked = !Checked;

        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }

        public void SetButtonDrawable(int resId) { }

        /// <summary>A tap toggles the button, then the click listeners run.</summary>
        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            return true;
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(null) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        /// <summary>A radio button is not unchecked by a tap.</summary>
        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public int CheckedRadioButtonId { get; private set; } = -1;

        public void Check(int id)
        {
            if (FindViewById(id) is CompoundButton b)
                b.Checked = true;
        }

        public void ClearCheck()
        {
            for (int i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is CompoundButton b)
                    b.Checked = false;
            CheckedRadioButtonId = -1;
        }

        internal void ChildChecked(CompoundButton button)
        {
            if (!button.Checked)
                return;
            CheckedRadioButtonId = button.Id;
            for (int i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is CompoundButton b && b != button)
                    b.Checked = false;
        }
    }

    public class ImageView : View
    {
        public enum ScaleType
        {
            Matrix = 0,
            FitXy = 1,
            FitStart = 2,
            FitCenter = 3,
            FitEnd = 4,
            Center = 5,
            CenterCrop = 6,
            CenterInside = 7,
        }

        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public ImageView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable { get; private set; }

        public int ImageResource { get; private set; }

        public Android.Graphics.Color? ColorFilter { get; private set; }

        public Android.Graphics.Matrix ImageMatrix { get; set; } = new Android.Graphics.Matrix();

        public ScaleType GetScaleType() => _scaleType;

        ScaleType _scaleType = ScaleType.FitCenter;

        public void SetScaleType(ScaleType scaleType) => _scaleType = scaleType;

        public Android.Content.Res.ColorStateList ImageTintList { get; set; }

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            ImageResource = 0;
        }

        public virtual void SetImageResource(int resId)
        {
            ImageResource = resId;
            Drawable = new BitmapDrawable(Context?.Resources, Android.Graphics.BitmapFactory.DecodeResource(Context?.Resources, resId));
        }

        public void SetImageBitmap(Android.Graphics.Bitmap bm) => SetImageDrawable(new BitmapDrawable(Context?.Resources, bm));

        public void SetImageURI(Android.Net.Uri uri) => SetImageDrawable(new BitmapDrawable(Context?.Resources, null));

        public void SetColorFilter(Android.Graphics.Color color) => ColorFilter = color;

        public void SetColorFilter(Android.Graphics.Color color, PorterDuff.Mode mode) => ColorFilter = color;

        public void ClearColorFilter() => ColorFilter = null;

        public void SetAdjustViewBounds(bool adjustViewBounds) { }

        public void SetMaxWidth(int maxWidth) { }

        public void SetMaxHeight(int maxHeight) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
        public ImageButton(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : this(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public ProgressBar(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        public virtual int Progress { get; set; }

        public int Max { get; set; } = 100;

        public int SecondaryProgress { get; set; }

        public int Min { get; set; }

        public bool Indeterminate { get; set; }

        public Drawable ProgressDrawable { get; set; }

        public Android.Content.Res.ColorStateList ProgressTintList { get; set; }

        public Android.Content.Res.ColorStateList IndeterminateTintList { get; set; }

        public void SetProgress(int progress, bool animate) => Progress = progress;
    }

    public class SeekBar : ProgressBar
    {
        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }

        public class StartTrackingTouchEventArgs : EventArgs
        {
            public StartTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }

        public interface IOnSeekBarChangeListener : IJavaObject
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }

        IOnSeekBarChangeListener _listener;
        int _progress;

        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public override int Progress
        {
            get => _progress;
            set
            {
                if (_progress == value)
                    return;
                _progress = value;
                _listener?.OnProgressChanged(this, value, false);
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, false));
            }
        }

        public Drawable Thumb { get; set; }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;

        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => _listener = l;

        /// <summary>A user's drag to a value (for a host): start, change (from user), stop.</summary>
        public void HostDrag(int progress)
        {
            _listener?.OnStartTrackingTouch(this);
            StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
            _progress = progress;
            _listener?.OnProgressChanged(this, progress, true);
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, progress, true));
            _listener?.OnStopTrackingTouch(this);
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>A toast prints one line when shown.</summary>
    public class Toast : Java.Lang.Object
    {
        string _text;

        public Toast(Context context) { }

        public static Toast MakeText(Context context, string text, [GeneratedEnum] ToastLength duration) => new Toast(context) { _text = text, Duration = duration };

        public static Toast MakeText(Context context, int resId, [GeneratedEnum] ToastLength duration) => MakeText(context, context?.Resources?.GetString(resId), duration);

        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, [GeneratedEnum] ToastLength duration) => MakeText(context, text?.ToString(), duration);

        public ToastLength Duration { get; set; }

        public View View { get; set; }

        public void SetText(string text) => _text = text;

        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }

        public void Show() => AndroidHost.Device.Show("Toast: " + (_text ?? (View as TextView)?.Text ?? ""));

        public void Cancel() { }
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }
        public Space(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class VideoView : SurfaceView
    {
        public VideoView(Context context) : base(context) { }
        public VideoView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public bool IsPlaying { get; private set; }
        public void SetVideoPath(string path) { }
        public void SetVideoURI(Android.Net.Uri uri) { }
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
        public void StopPlayback() => IsPlaying = false;
    }
}
