// Stand-in for the Android platform (Mono.Android): adapters and adapter views (ListView, Spinner, GridView).
// An adapter view makes a row view for every item of its adapter (GetView) when the adapter is set and when
// the adapter reports a change, so a screen print shows the rows; tapping a row that has no click listener
// of its own raises the list's ItemClick (a Spinner's: selects it and raises ItemSelected).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    /// <summary>A view group whose rows report item clicks (the host taps a row).</summary>
    internal interface IItemClickHost
    {
        bool ItemClicked(View row);
        bool ItemLongClicked(View row);
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        protected BaseAdapter() { }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public virtual bool IsEnabled(int position) => true;

        public virtual bool HasStableIds => false;

        public virtual bool IsEmpty => Count == 0;

        public virtual int ViewTypeCount => 1;

        public virtual int GetItemViewType(int position) => 0;

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();

        public virtual void NotifyDataSetInvalidated() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => ToJava(this[position]);

        internal static Java.Lang.Object ToJava(object o) => o as Java.Lang.Object ?? (o == null ? null : new Java.Lang.Object(o));
    }

    /// <summary>Items with a row layout: the default row is the layout's TextView (or the one with the given id) showing the item's text.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context _context;
        readonly int _resource;
        readonly int _textViewResourceId;
        int _dropDownResource;
        internal readonly List<object> Items;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>()) { }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IEnumerable objects)
        {
            _context = context;
            _resource = resource;
            _textViewResourceId = textViewResourceId;
            Items = objects == null ? new List<object>() : objects.Cast<object>().ToList();
        }

        public Context Context => _context;

        public bool NotifyOnChange { get; set; } = true;

        public void SetNotifyOnChange(bool notifyOnChange) => NotifyOnChange = notifyOnChange;

        public override int Count => Items.Count;

        public override Java.Lang.Object GetItem(int position) => BaseAdapter<object>.ToJava(position >= 0 && position < Items.Count ? Items[position] : null);

        public override long GetItemId(int position) => position;

        public void SetDropDownViewResource(int resource) => _dropDownResource = resource;

        public override View GetView(int position, View convertView, ViewGroup parent) => Row(_resource, position, convertView, parent);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Row(_dropDownResource != 0 ? _dropDownResource : _resource, position, convertView, parent);

        View Row(int resource, int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                try { view = LayoutInflater.From(_context).Inflate(resource, parent, false); }
                catch (Android.Content.Res.Resources.NotFoundException) { view = new TextView(_context) { Id = Android.Resource.Id.Text1 }; }
            }
            var text = _textViewResourceId != 0 ? view.FindViewById<TextView>(_textViewResourceId) : view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (text != null)
                text.Text = position >= 0 && position < Items.Count ? Items[position]?.ToString() : "";
            return view;
        }

        internal void Changes()
        {
            if (NotifyOnChange)
                NotifyDataSetChanged();
        }

        public void Add(Java.Lang.Object @object)
        {
            Items.Add(Unwrap(@object));
            Changes();
        }

        public void Insert(Java.Lang.Object @object, int index)
        {
            Items.Insert(index, Unwrap(@object));
            Changes();
        }

        public void Remove(Java.Lang.Object @object)
        {
            Items.Remove(Unwrap(@object));
            Changes();
        }

        static object Unwrap(Java.Lang.Object o) => o?.BoxedValue ?? o;

        public virtual void Clear()
        {
            Items.Clear();
            Changes();
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) => new ArrayAdapter(context, textViewResId);
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId, 0, new List<T>()) { }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, 0, objects) { }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, 0, objects) { }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, objects) { }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, objects) { }

        public new T GetItem(int position) => position >= 0 && position < Items.Count ? (T)Items[position] : default;

        public int GetPosition(T item) => Items.IndexOf(item);

        public void Add(T item)
        {
            Items.Add(item);
            Changes();
        }

        public void AddAll(ICollection<T> collection)
        {
            foreach (var i in collection)
                Items.Add(i);
            Changes();
        }

        public void Insert(T item, int index)
        {
            Items.Insert(index, item);
            Changes();
        }

        public void Remove(T item)
        {
            Items.Remove(item);
            Changes();
        }

        public void Sort(IComparer<T> comparer)
        {
            var sorted = Items.Cast<T>().OrderBy(x => x, comparer).Cast<object>().ToList();
            Items.Clear();
            Items.AddRange(sorted);
            Changes();
        }
    }

    public abstract class AdapterView : ViewGroup, IItemClickHost
    {
        public const int InvalidPosition = -1;

        public interface IOnItemClickListener : IJavaObject
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemLongClickListener : IJavaObject
        {
            bool OnItemLongClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemSelectedListener : IJavaObject
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }

        IAdapter _adapter;
        IOnItemClickListener _itemClick;
        IOnItemLongClickListener _itemLongClick;
        IOnItemSelectedListener _itemSelected;
        int _selected = InvalidPosition;

        protected AdapterView(Context context) : base(context) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public IOnItemClickListener OnItemClickListener
        {
            get => _itemClick;
            set => _itemClick = value;
        }

        public IOnItemLongClickListener OnItemLongClickListener
        {
            get => _itemLongClick;
            set => _itemLongClick = value;
        }

        public IOnItemSelectedListener OnItemSelectedListener
        {
            get => _itemSelected;
            set => _itemSelected = value;
        }

        public virtual IAdapter RawAdapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter oldBase)
                    oldBase.Changed -= Refill;
                _adapter = value;
                if (_adapter is BaseAdapter newBase)
                    newBase.Changed += Refill;
                Refill();
            }
        }

        public int Count => _adapter?.Count ?? 0;

        public int SelectedItemPosition => _selected;

        public long SelectedItemId => _selected >= 0 && _adapter != null ? _adapter.GetItemId(_selected) : long.MinValue;

        public Java.Lang.Object SelectedItem => _selected >= 0 && _adapter != null && _selected < _adapter.Count ? _adapter.GetItem(_selected) : null;

        public View SelectedView => GetChildAt(_selected);

        public int FirstVisiblePosition => 0;

        public int LastVisiblePosition => ChildCount - 1;

        public Java.Lang.Object GetItemAtPosition(int position) => _adapter?.GetItem(position);

        public long GetItemIdAtPosition(int position) => _adapter?.GetItemId(position) ?? long.MinValue;

        public int GetPositionForView(View view)
        {
            for (var v = view; v != null; v = v.Parent)
                if (v.Parent == this)
                    return IndexOfChild(v);
            return InvalidPosition;
        }

        public virtual void SetSelection(int position)
        {
            if (position == _selected)
                return;
            _selected = position;
            if (position >= 0 && position < Count)
            {
                _itemSelected?.OnItemSelected(this, GetChildAt(position), position, GetItemIdAtPosition(position));
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, GetItemIdAtPosition(position)));
            }
        }

        /// <summary>Makes a row view for each item of the adapter (on the calling thread).</summary>
        internal virtual void Refill()
        {
            var old = new List<View>();
            for (int i = 0; i < ChildCount; i++)
                old.Add(GetChildAt(i));
            RemoveAllViews();
            if (_adapter == null)
                return;
            for (int i = 0; i < _adapter.Count; i++)
                AddView(_adapter.GetView(i, null, this));
        }

        public bool PerformItemClick(View view, int position, long id)
        {
            bool handled = false;
            if (_itemClick != null)
            {
                _itemClick.OnItemClick(this, view, position, id);
                handled = true;
            }
            if (ItemClick != null)
            {
                ItemClick(this, new ItemClickEventArgs(this, view, position, id));
                handled = true;
            }
            return handled;
        }

        bool IItemClickHost.ItemClicked(View row)
        {
            int position = IndexOfChild(row);
            if (position < 0)
                return false;
            if (_adapter is IListAdapter la && !la.IsEnabled(position))
                return false;
            return PerformItemClick(row, position, GetItemIdAtPosition(position));
        }

        bool IItemClickHost.ItemLongClicked(View row)
        {
            int position = IndexOfChild(row);
            if (position < 0)
                return false;
            bool handled = false;
            if (_itemLongClick != null)
                handled = _itemLongClick.OnItemLongClick(this, row, position, GetItemIdAtPosition(position));
            if (ItemLongClick != null)
            {
                var args = new ItemLongClickEventArgs(true, this, row, position, GetItemIdAtPosition(position));
                ItemLongClick(this, args);
                handled |= args.Handled;
            }
            return handled;
        }
    }

    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2,
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
    }

    public abstract class AbsListView : AdapterView
    {
        public interface IOnScrollListener : IJavaObject
        {
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
            void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState);
        }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
            {
                View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount;
            }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }

        IOnScrollListener _scroll;

        protected AbsListView(Context context) : base(context) { }

        public event EventHandler<ScrollEventArgs> Scroll;

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public ChoiceMode ChoiceMode { get; set; }

        public bool FastScrollEnabled { get; set; }

        public bool SmoothScrollbarEnabled { get; set; }

        public Android.Graphics.Drawables.Drawable Selector { get; set; }

        public bool StackFromBottom { get; set; }

        public TranscriptMode TranscriptMode { get; set; }

        public int CheckedItemPosition { get; private set; } = InvalidPosition;

        public void SetItemChecked(int position, bool value)
        {
            if (value)
                CheckedItemPosition = position;
            else if (CheckedItemPosition == position)
                CheckedItemPosition = InvalidPosition;
        }

        public void SetSelector(int resID) { }

        public void SetOnScrollListener(IOnScrollListener l) => _scroll = l;

        public void SmoothScrollToPosition(int position) { }

        public void SmoothScrollToPositionFromTop(int position, int offset) { }

        internal override void Refill()
        {
            base.Refill();
            int total = Count;
            _scroll?.OnScroll(this, 0, total, total);
            Scroll?.Invoke(this, new ScrollEventArgs(this, 0, total, total));
        }
    }

    public enum TranscriptMode
    {
        Disabled = 0,
        Normal = 1,
        AlwaysScroll = 2,
    }

    public class ListView : AbsListView
    {
        IListAdapter _adapter;

        public ListView(Context context) : base(context) { }
        public ListView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public ListView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                RawAdapter = value;
            }
        }

        public Android.Graphics.Drawables.Drawable Divider { get; set; }

        public int DividerHeight { get; set; }

        public bool ItemsCanFocus { get; set; }

        public override void SetSelection(int position) => base.SetSelection(position);

        public void AddHeaderView(View v) { }

        public void AddFooterView(View v) { }
    }

    public class GridView : AbsListView
    {
        IListAdapter _adapter;

        public GridView(Context context) : base(context) { }
        public GridView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                RawAdapter = value;
            }
        }

        public int NumColumns { get; set; }
    }

    public abstract class AbsSpinner : AdapterView
    {
        ISpinnerAdapter _adapter;

        protected AbsSpinner(Context context) : base(context) { }

        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                RawAdapter = value;
            }
        }
    }

    /// <summary>A spinner shows its rows (the drop-down items) so a host can tap one: the tap selects it.</summary>
    public class Spinner : AbsSpinner, IItemClickHost
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public Spinner(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        public int DropDownWidth { get; set; }

        public string Prompt { get; set; }

        public void SetSelection(int position, bool animate) => SetSelection(position);

        public void SetPopupBackgroundResource(int resId) { }

        public void SetPopupBackgroundDrawable(Android.Graphics.Drawables.Drawable background) { }

        internal override void Refill()
        {
            RemoveAllViews();
            var adapter = RawAdapter as ISpinnerAdapter;
            if (adapter == null)
                return;
            for (int i = 0; i < adapter.Count; i++)
                AddView(adapter.GetDropDownView(i, null, this));
            if (SelectedItemPosition == InvalidPosition && adapter.Count > 0)
                SetSelection(0);
        }

        bool IItemClickHost.ItemClicked(View row)
        {
            int position = IndexOfChild(row);
            if (position < 0)
                return false;
            SetSelection(position);
            return true;
        }

        bool IItemClickHost.ItemLongClicked(View row) => false;
    }
}
