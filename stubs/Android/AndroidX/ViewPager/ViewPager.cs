// Stand-in for the Android platform: AndroidX ViewPager and PagerAdapter. The pager makes the current page and
// its neighbours (InstantiateItem); only the current page's view is visible. SetCurrentItem raises PageSelected.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        internal event Action Changed;

        protected PagerAdapter() { }

        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.RuntimeException("Required method instantiateItem was not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public class ViewPager : ViewGroup
    {
        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        PagerAdapter _adapter;
        int _current;
        readonly Dictionary<int, Java.Lang.Object> _pages = new Dictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();

        public ViewPager(Context context) : base(context) { }

        public ViewPager(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        internal event Action AdapterChanged;

        public int OffscreenPageLimit { get; set; } = 1;

        public int CurrentItem
        {
            get => _current;
            set => SetCurrentItem(value, true);
        }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                    _adapter.Changed -= Populate;
                _adapter = value;
                _pages.Clear();
                _current = 0;
                if (_adapter != null)
                    _adapter.Changed += Populate;
                Populate();
                AdapterChanged?.Invoke();
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);

        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || item < 0 || item >= _adapter.Count)
                return;
            bool changed = item != _current;
            _current = item;
            Populate();
            if (!changed)
                return;
            foreach (var l in _listeners.ToArray())
                l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        void Populate()
        {
            if (_adapter == null)
                return;
            int count = _adapter.Count;
            for (int i = Math.Max(0, _current - OffscreenPageLimit); i <= Math.Min(count - 1, _current + OffscreenPageLimit); i++)
                if (!_pages.ContainsKey(i))
                    _pages[i] = _adapter.InstantiateItem(this, i);
            for (int c = 0; c < ChildCount; c++)
            {
                var child = GetChildAt(c);
                bool current = _pages.TryGetValue(_current, out var page) && _adapter.IsViewFromObject(child, page);
                child.Visibility = current ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
