// Stand-in for the Android platform: AndroidX RecyclerView. The view shows every item of its adapter, in order, so a
// screen print lists the rows: each row has a holder of its view type, bound (OnBindViewHolder) when the adapter is set
// and again when the adapter reports a change (an item change binds just those rows). The holders are kept: a row
// keeps its own, a holder that no row needs waits in the pool (OnViewRecycled) for a row of its type, and only a row
// that finds no free holder of its type gets a new one (OnCreateViewHolder). When the screen is
// next drawn (AndroidHost.Screen.Draw) a list whose adapter holds another number of items than it shows is laid
// out again, as Android's layout pass does for rows added without a notify. Scrolling only
// records the position. ItemTouchHelper attaches its callback; no swipe happens unless a host drives it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public View ItemView { get; }

            internal int Position = NoPosition;

            internal int Type;

            public int AdapterPosition => Position;

            public int BindingAdapterPosition => Position;

            public int AbsoluteAdapterPosition => Position;

            public int LayoutPosition => Position;

            public int ItemViewType => Type;

            public long ItemId => Position;

            public bool IsRecyclable { get; set; } = true;

            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Views = new List<RecyclerView>();

            protected Adapter() { }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => NoPosition;

            public bool HasStableIds { get; set; }

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }

            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }

            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }

            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }

            public virtual void OnViewRecycled(Java.Lang.Object holder) { }

            void Changed(int positionStart = NoPosition, int itemCount = 0)
            {
                foreach (var v in Views.ToArray())
                    v.Refill(positionStart, itemCount);
            }

            public void NotifyDataSetChanged() => Changed();
            public void NotifyItemChanged(int position) => Changed(position, 1);
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Changed(position, 1);
            public void NotifyItemInserted(int position) => Changed();
            public void NotifyItemRemoved(int position) => Changed();
            public void NotifyItemMoved(int fromPosition, int toPosition) => Changed();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Changed(positionStart, itemCount);
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed();
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView Owner;

            public int ChildCount => Owner?.ChildCount ?? 0;

            public int ItemCount => Owner?.GetAdapter()?.ItemCount ?? 0;

            public View GetChildAt(int index) => Owner?.GetChildAt(index);

            public View FindViewByPosition(int position) => Owner?.GetChildAt(position);

            public virtual void ScrollToPosition(int position)
            {
                if (Owner != null)
                    Owner.ScrolledTo = position;
            }

            public virtual bool CanScrollVertically() => false;

            public virtual bool CanScrollHorizontally() => false;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
        }

        public abstract class ItemAnimator : Java.Lang.Object
        {
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
        }

        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(RecyclerView recyclerView, int dx, int dy) { RecyclerView = recyclerView; Dx = dx; Dy = dy; }
            public RecyclerView RecyclerView { get; }
            public int Dx { get; }
            public int Dy { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(RecyclerView recyclerView, int newState) { RecyclerView = recyclerView; NewState = newState; }
            public RecyclerView RecyclerView { get; }
            public int NewState { get; }
        }

        Adapter _adapter;
        LayoutManager _layout;
        readonly List<OnScrollListener> _scroll = new List<OnScrollListener>();
        readonly List<ViewHolder> _holders = new List<ViewHolder>();
        readonly List<ViewHolder> _pool = new List<ViewHolder>();
        internal int ScrolledTo;

        public RecyclerView(Context context) : base(context) { }

        public RecyclerView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public RecyclerView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public bool HasFixedSize { get; private set; }

        public ItemAnimator GetItemAnimator() => null;

        public void SetItemAnimator(ItemAnimator animator) { }

        public bool NestedScrollingEnabled { get; set; } = true;

        public int ScrollState => ScrollStateIdle;

        public Adapter GetAdapter() => _adapter;

        public void SetAdapter(Adapter adapter)
        {
            if (_adapter != null)
            {
                _adapter.Views.Remove(this);
                _adapter.OnDetachedFromRecyclerView(this);
            }
            if (_adapter != adapter)
            {
                // Another adapter's holders are no use to this one.
                _holders.Clear();
                _pool.Clear();
            }
            _adapter = adapter;
            if (adapter != null)
            {
                adapter.Views.Add(this);
                adapter.OnAttachedToRecyclerView(this);
            }
            Refill();
        }

        public void SwapAdapter(Adapter adapter, bool removeAndRecycleExistingViews) => SetAdapter(adapter);

        public LayoutManager GetLayoutManager() => _layout;

        public void SetLayoutManager(LayoutManager layout)
        {
            _layout = layout;
            if (layout != null)
                layout.Owner = this;
        }

        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;

        public void SetItemViewCacheSize(int size) { }

        public void AddItemDecoration(ItemDecoration decor) { }

        public void AddOnScrollListener(OnScrollListener listener) => _scroll.Add(listener);

        public void RemoveOnScrollListener(OnScrollListener listener) => _scroll.Remove(listener);

        public void ClearOnScrollListeners() => _scroll.Clear();

        public void ScrollToPosition(int position) => _layout?.ScrollToPosition(position);

        public void SmoothScrollToPosition(int position) => ScrollToPosition(position);

        public void ScrollBy(int x, int y) => Scrolled(x, y);

        public void SmoothScrollBy(int dx, int dy) => Scrolled(dx, dy);

        void Scrolled(int dx, int dy)
        {
            foreach (var l in _scroll.ToArray())
                l.OnScrolled(this, dx, dy);
            ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, dx, dy));
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < _holders.Count ? _holders[position] : null;

        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);

        public ViewHolder GetChildViewHolder(View child) => _holders.Find(h => h.ItemView == child);

        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.Position ?? NoPosition;

        public View FindChildViewUnder(float x, float y) => null;

        /// <summary>The layout pass of a drawn frame: rows that the adapter holds and the list does not show yet.</summary>
        internal void Draw()
        {
            if (_adapter != null && _adapter.ItemCount != _holders.Count)
                Refill();
        }

        /// <summary>A holder per item, bound in order; the item views are this view's children. Changed items of
        /// unchanged types (positionStart, itemCount) only bind their rows' holders again.</summary>
        internal void Refill(int positionStart = NoPosition, int itemCount = 0)
        {
            if (_adapter != null && positionStart >= 0 && _adapter.ItemCount == _holders.Count)
            {
                int end = Math.Min(positionStart + itemCount, _holders.Count);
                int changed = positionStart;
                while (changed < end && _holders[changed].Type == _adapter.GetItemViewType(changed))
                    changed++;
                if (changed >= end)
                {
                    for (int i = positionStart; i < end; i++)
                        _adapter.OnBindViewHolder(_holders[i], i, new List<Java.Lang.Object>());
                    return;
                }
            }
            RemoveAllViews();
            _pool.AddRange(_holders);
            _holders.Clear();
            if (_adapter == null)
                return;
            int count = _adapter.ItemCount;
            for (int i = 0; i < count; i++)
            {
                int type = _adapter.GetItemViewType(i);
                // The row's own holder first, then a free one of its type, else a new one.
                var holder = _pool.Find(h => h.Type == type && h.Position == i) ?? _pool.Find(h => h.Type == type);
                if (holder != null)
                    _pool.Remove(holder);
                else
                {
                    holder = _adapter.OnCreateViewHolder(this, type);
                    holder.Type = type;
                }
                holder.Position = i;
                _adapter.OnBindViewHolder(holder, i, new List<Java.Lang.Object>());
                _holders.Add(holder);
                AddView(holder.ItemView);
            }
            foreach (var holder in _pool)
                if (holder.Position != NoPosition)
                {
                    holder.Position = NoPosition;
                    _adapter.OnViewRecycled(holder);
                }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) { }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; } = Vertical;

        public bool ReverseLayout { get; set; }

        public bool StackFromEnd { get; set; }

        public override bool CanScrollVertically() => Orientation == Vertical;

        public override bool CanScrollHorizontally() => Orientation == Horizontal;

        public int FindFirstVisibleItemPosition() => ItemCount > 0 ? 0 : RecyclerView.NoPosition;

        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();

        public int FindLastVisibleItemPosition() => ItemCount - 1;

        public int FindLastCompletelyVisibleItemPosition() => ItemCount - 1;

        public void ScrollToPositionWithOffset(int position, int offset) => ScrollToPosition(position);
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public DividerItemDecoration(Context context, int orientation) { }
        public void SetDrawable(Android.Graphics.Drawables.Drawable drawable) { }
    }

    /// <summary>Swipe/drag support: keeps its callback; there is no finger on the stand-in screen to drive it.</summary>
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int Left = 4;
        public const int Right = 8;
        public const int Start = 16;
        public const int End = 32;
        public const int ActionStateIdle = 0;
        public const int ActionStateSwipe = 1;
        public const int ActionStateDrag = 2;

        readonly Callback _callback;

        public ItemTouchHelper(Callback callback) { _callback = callback; }

        public void AttachToRecyclerView(RecyclerView recyclerView) { }

        public void StartSwipe(RecyclerView.ViewHolder viewHolder) { }

        public abstract class Callback : Java.Lang.Object
        {
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => swipeFlags << 8 | dragFlags | (swipeFlags | dragFlags) << 16;

            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            public virtual bool IsItemViewSwipeEnabled => true;

            public virtual bool IsLongPressDragEnabled => true;

            public virtual float GetSwipeThreshold(RecyclerView.ViewHolder viewHolder) => 0.5f;

            public virtual float GetSwipeEscapeVelocity(float defaultValue) => defaultValue;

            public virtual float GetSwipeVelocityThreshold(float defaultValue) => defaultValue;

            public virtual void OnChildDraw(Android.Graphics.Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive) { }

            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) { }

            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState) { }
        }

        public abstract class SimpleCallback : Callback
        {
            readonly int _drag, _swipe;

            protected SimpleCallback(int dragDirs, int swipeDirs)
            {
                _drag = dragDirs;
                _swipe = swipeDirs;
            }

            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => MakeMovementFlags(_drag, _swipe);
        }
    }
}
