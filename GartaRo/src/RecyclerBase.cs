/*
 * Fragment base that wraps a RecyclerView held in _listView and reports its visible positions and
 * scrolling helpers to callers. Position queries cast the layout manager to LinearLayoutManager.
 * They fall back to -1, or to true for LastVisibleShow, when the view, layout manager or adapter
 * cannot be used. Scroll requests run inside TryCatchMethod.ActionTryCatch, so their exceptions
 * stay inside these methods.
 */
using AndroidBase;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;

namespace GartaRo
{
	public class RecyclerBase : Fragment
	{
		protected RecyclerView _listView;
		protected virtual void SetColors()
		{
		}
		protected bool NightMode
		{
			get
			{
				return MainController.Instance.NightMode;
			}
		}
		public int LastVisible
		{
			get
			{
				try
				{
					var layoutManager = (LinearLayoutManager)_listView.GetLayoutManager();
					return layoutManager == null ? -1 : layoutManager.FindLastVisibleItemPosition();
				}
				catch { return -1; }
			}
		}
		public bool LastVisibleShow
		{
			get
			{
				bool b = false;
				// Any failure here, such as a missing view or adapter, counts as the last item
				// being shown.
				try
				{
					var count = _listView.GetAdapter().ItemCount - 1;
					b = LastVisible >= count;
				}
				catch { b = true; }
				return b;
			}
		}
		/// <summary>
		/// Scrolls to the last adapter position, on the main thread, and does nothing when there is
		/// no view or the adapter is empty.
		/// </summary>
		public void PositionToStart(bool animate = true)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				MainController.Instance.OnMainThread(() =>
				{
					if(_listView == null || _listView.GetAdapter().ItemCount ==0) return;
					TryCatchMethod.ActionTryCatch(() =>
					{
						int lastPosition = _listView.GetAdapter().ItemCount - 1;
						// This is the distance in items from the last visible row to the end. With
						// 100 items and row 90 visible, 99-90=9, so the scroll is animated. A
						// distance of 20 or more jumps instantly.
						int _lastVisible = lastPosition - LastVisible;
						if (animate && _lastVisible < 20)
							_listView.SmoothScrollToPosition(lastPosition);
						else
							_listView.ScrollToPosition(lastPosition);
					});
				});
			});
		}
		public int FirstVisible
		{
			get
			{
				try
				{
					var layoutManager = (LinearLayoutManager)_listView.GetLayoutManager();
					return layoutManager == null ? -1 : layoutManager.FindFirstVisibleItemPosition();
				}
				catch { return -1; }
			}
		}
		public void ScrollBy(int size)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_listView.SmoothScrollBy(0, size);
			});
		}
		public void PositionTo(int position)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Negative positions are clamped to the first item.
				if (position < 0) position = 0;
				_listView?.ScrollToPosition(position);
			});
		}
	}
}
