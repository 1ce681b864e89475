// Stand-in for the Android platform: Material TabLayout. SetupWithViewPager makes one tab per page (its title);
// a tab is a view in the layout, so a host can tap it: the tab is selected and the pager shows its page.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Tabs
{
    public class TabLayout : global::Android.Widget.HorizontalScrollView
    {
        public const int ModeScrollable = 0;
        public const int ModeFixed = 1;
        public const int GravityFill = 0;
        public const int GravityCenter = 1;

        public interface IOnTabSelectedListener : IJavaObject
        {
            void OnTabReselected(Tab tab);
            void OnTabSelected(Tab tab);
            void OnTabUnselected(Tab tab);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class Tab : Java.Lang.Object
        {
            internal TabLayout Parent;
            internal readonly LinearLayout TabView;
            readonly TextView _label;

            internal Tab(TabLayout parent)
            {
                Parent = parent;
                TabView = new LinearLayout(parent.Context) { Clickable = true };
                _label = new TextView(parent.Context);
                TabView.AddView(_label);
                TabView.Click += (s, e) => Select();
            }

            public int Position => Parent._tabs.IndexOf(this);

            public string Text
            {
                get => _label.Text;
                set => _label.Text = value;
            }

            public View CustomView { get; private set; }

            public Java.Lang.Object Tag { get; set; }

            public bool IsSelected => Parent.SelectedTabPosition == Position;

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            public Tab SetIcon(int resId) => this;

            public Tab SetCustomView(View view)
            {
                if (CustomView != null)
                    TabView.RemoveView(CustomView);
                CustomView = view;
                _label.Visibility = view == null ? ViewStates.Visible : ViewStates.Gone;
                if (view != null)
                    TabView.AddView(view);
                return this;
            }

            public Tab SetCustomView(int layoutResId) => SetCustomView(LayoutInflater.From(Parent.Context).Inflate(layoutResId, null, false));

            public void Select() => Parent.SelectTab(this);
        }

        readonly List<Tab> _tabs = new List<Tab>();
        readonly List<IOnTabSelectedListener> _listeners = new List<IOnTabSelectedListener>();
        readonly LinearLayout _strip;
        AndroidX.ViewPager.Widget.ViewPager _pager;

        public TabLayout(Context context) : base(context)
        {
            _strip = new LinearLayout(context);
            AddView(_strip);
        }

        public TabLayout(Context context, global::Android.Util.IAttributeSet attrs) : this(context) { }

        public int SelectedTabPosition { get; private set; } = -1;

        public int TabCount => _tabs.Count;

        public int TabMode { get; set; }

        public int TabGravity { get; set; }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public event EventHandler<TabSelectedEventArgs> TabUnselected;

        public event EventHandler<TabSelectedEventArgs> TabReselected;

        public Tab NewTab() => new Tab(this);

        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;

        public void AddTab(Tab tab)
        {
            _tabs.Add(tab);
            _strip.AddView(tab.TabView);
            if (SelectedTabPosition < 0)
                SelectTab(tab);
        }

        public void RemoveAllTabs()
        {
            _tabs.Clear();
            _strip.RemoveAllViews();
            SelectedTabPosition = -1;
        }

        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => _listeners.Add(listener);

        public void RemoveOnTabSelectedListener(IOnTabSelectedListener listener) => _listeners.Remove(listener);

        public void SetSelectedTabIndicatorColor(global::Android.Graphics.Color color) { }

        public void SetTabTextColors(global::Android.Graphics.Color normalColor, global::Android.Graphics.Color selectedColor) { }

        public void SelectTab(Tab tab)
        {
            int position = tab?.Position ?? -1;
            var old = GetTabAt(SelectedTabPosition);
            if (old == tab)
            {
                foreach (var l in _listeners.ToArray())
                    l.OnTabReselected(tab);
                TabReselected?.Invoke(this, new TabSelectedEventArgs(tab));
                return;
            }
            SelectedTabPosition = position;
            foreach (var t in _tabs)
                t.TabView.Selected = t == tab;
            if (old != null)
            {
                foreach (var l in _listeners.ToArray())
                    l.OnTabUnselected(old);
                TabUnselected?.Invoke(this, new TabSelectedEventArgs(old));
            }
            if (tab == null)
                return;
            foreach (var l in _listeners.ToArray())
                l.OnTabSelected(tab);
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            if (_pager != null && _pager.CurrentItem != position)
                _pager.SetCurrentItem(position, true);
        }

        /// <summary>One tab per page of the pager's adapter, titled by GetPageTitle; the tabs follow the pager's page.</summary>
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager)
        {
            _pager = viewPager;
            Fill();
            if (viewPager != null)
            {
                viewPager.PageSelected += (s, e) =>
                {
                    if (SelectedTabPosition != e.Position)
                        SelectTab(GetTabAt(e.Position));
                };
                viewPager.AdapterChanged += Fill;
            }
        }

        void Fill()
        {
            RemoveAllTabs();
            var adapter = _pager?.Adapter;
            if (adapter == null)
                return;
            for (int i = 0; i < adapter.Count; i++)
                AddTab(NewTab().SetText(adapter.GetPageTitle(i)));
            SelectTab(GetTabAt(_pager.CurrentItem));
        }
    }
}
