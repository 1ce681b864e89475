// Stand-in for the Android platform (Mono.Android): android.text (TextUtils, text-change events, editable and
// spannable text, input types) and android.text.method / android.text.style. Spans are kept, not drawn.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Text
{
    public static class TextUtils
    {
        public static bool Equals(string a, string b) => a == b;

        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);

        /// <summary>The text, cut with "…" to fit the width as the paint measures it.</summary>
        public static string Ellipsize(string text, TextPaint p, float avail, TruncateAt where)
        {
            text ??= "";
            if (p.MeasureText(text) <= avail)
                return text;
            int n = text.Length;
            while (n > 0 && p.MeasureText(text.Substring(0, n) + "…") > avail)
                n--;
            return n == 0 ? "" : text.Substring(0, n) + "…";
        }

        public sealed class TruncateAt : Java.Lang.Enum
        {
            TruncateAt(string name, int ordinal) : base(name, ordinal) { }
            public static readonly TruncateAt Start = new TruncateAt("START", 0);
            public static readonly TruncateAt Middle = new TruncateAt("MIDDLE", 1);
            public static readonly TruncateAt End = new TruncateAt("END", 2);
            public static readonly TruncateAt Marquee = new TruncateAt("MARQUEE", 3);
        }
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        NumberVariationPassword = 16,
        TextVariationUri = 16,
        TextVariationEmailAddress = 32,
        TextVariationPersonName = 96,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        TextFlagCapSentences = 16384,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
    }

    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
    }

    public interface IEditable : Java.Lang.ICharSequence
    {
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string _text;
        internal readonly List<(Java.Lang.Object span, int start, int end)> Spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string source) { _text = source ?? ""; }

        public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString()) { }

        public int Length() => _text.Length;

        public char CharAt(int index) => _text[index];

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add((what, start, end));

        public override string ToString() => _text;
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        readonly System.Text.StringBuilder _sb;

        public SpannableStringBuilder() { _sb = new System.Text.StringBuilder(); }

        public SpannableStringBuilder(string text) { _sb = new System.Text.StringBuilder(text ?? ""); }

        public int Length() => _sb.Length;

        public char CharAt(int index) => _sb[index];

        public SpannableStringBuilder Append(string text)
        {
            _sb.Append(text);
            return this;
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }

        public override string ToString() => _sb.ToString();
    }

    public static class Html
    {
        /// <summary>The text with its tags taken out.</summary>
        public static Java.Lang.ICharSequence FromHtml(string source) => new Java.Lang.String(System.Text.RegularExpressions.Regex.Replace((source ?? "").Replace("<br>", "\n").Replace("<br/>", "\n"), "<[^>]+>", ""));

        public static Java.Lang.ICharSequence FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }
}

namespace Android.Text.Style
{
    public class CharacterStyle : Java.Lang.Object
    {
    }

    public class UnderlineSpan : CharacterStyle
    {
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Android.Graphics.Color color) { ForegroundColor = color.ToArgb(); }
        public ForegroundColorSpan(int color) { ForegroundColor = color; }
        public int ForegroundColor { get; }
    }

    public class BackgroundColorSpan : CharacterStyle
    {
        public BackgroundColorSpan(Android.Graphics.Color color) { BackgroundColor = color.ToArgb(); }
        public BackgroundColorSpan(int color) { BackgroundColor = color; }
        public int BackgroundColor { get; }
    }

    public class StyleSpan : CharacterStyle
    {
        public StyleSpan(Android.Graphics.TypefaceStyle style) { Style = style; }
        public Android.Graphics.TypefaceStyle Style { get; }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod : IJavaObject
    {
    }

    public interface IMovementMethod : IJavaObject
    {
    }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }

    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod();
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ImeAction
    {
        ImeNull = 0,
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7,
        ImeMaskAction = 255,
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    [Flags]
    public enum ShowSoftInputFlags
    {
        None = 0,
        Implicit = 1,
        Forced = 2,
    }

    /// <summary>The soft keyboard: there is none on the stand-in device; calls report success.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;

        public bool ShowSoftInput(Android.Views.View view, ShowFlags flags) => true;

        public bool ShowSoftInput(Android.Views.View view, ShowSoftInputFlags flags) => true;

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }

        public bool IsActive => false;

        public bool IsAcceptingText => false;
    }
}

namespace Android.Text
{
    public class TextPaint : Android.Graphics.Paint
    {
        public TextPaint() { }
        public TextPaint(Android.Graphics.PaintFlags flags) : base(flags) { }
    }
}
