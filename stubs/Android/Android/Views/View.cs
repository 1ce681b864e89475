// Stand-in for the Android platform (Mono.Android): android.view.View and ViewGroup. Views keep their id,
// visibility, enabled state, tag, background and listeners; PerformClick fires the click listeners.
// Nothing is drawn: a host prints the visible views instead.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        IOnClickListener _clickListener;

        public View(Context context) { Context = context; }

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public ViewStates Visibility { get; set; } = ViewStates.Visible;

        public bool Enabled { get; set; } = true;

        public bool Clickable { get; set; }

        public bool Selected { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public Drawable Background { get; set; }

        public ViewGroup Parent { get; internal set; }

        /// <summary>The layout name and id name this view came from (for a host's printout).</summary>
        public string IdName { get; set; }

        public event EventHandler Click;

        public void SetOnClickListener(IOnClickListener l)
        {
            _clickListener = l;
            Clickable = true;
        }

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = new ColorDrawable();

        /// <summary>Fires the click listeners; true when one was there.</summary>
        public virtual bool PerformClick()
        {
            bool handled = false;
            if (_clickListener != null)
            {
                _clickListener.OnClick(this);
                handled = true;
            }
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                handled = true;
            }
            return handled;
        }

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;

        public View FindViewById(int id) => FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child)
        {
            child.Parent?.RemoveView(child);
            _children.Add(child);
            child.Parent = this;
        }

        public virtual void RemoveView(View view)
        {
            if (_children.Remove(view))
                view.Parent = null;
        }

        internal override View FindViewTraversal(int id)
        {
            if (id == Id)
                return this;
            foreach (var c in _children)
            {
                var v = c.FindViewTraversal(id);
                if (v != null)
                    return v;
            }
            return null;
        }
    }
}
