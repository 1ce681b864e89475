/*
 * Log viewer fragment that keeps LogsType entries in _rangeList, mirrored in a TableLogs_Adapter,
 * and follows the newest entry. The list holds at most 1000 entries, with the oldest dropped
 * first. A static instance is created lazily through NewInstance and replaced by each fragment
 * that runs OnCreate. Auto-scroll stops as soon as the user scrolls and resumes five seconds after
 * scrolling goes idle, through a one-shot timer that posts back to the main thread. Most methods
 * swallow exceptions silently.
 */
using System;
using System.Collections.Generic;
using AndroidBase;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Timers;
namespace GartaRo
{
	public class TableLogs : TableBase
	{
		const int MaxCount = 1000;
		const string ARG_PAGE = "ARG_TableLogsFragment";
		/// <summary>
		/// True while the user is browsing; it blocks PositionToEnd and ResetPosition.
		/// </summary>
		public bool LockAutoScroll = false;
		const int PageNumber = 1;
		private static TableLogs Instance;
		/// <summary>
		/// Creates the instance only when none exists, storing page number 1 under ARG_PAGE in its
		/// arguments.
		/// </summary>
		public static TableLogs NewInstance { get
			{
				if (Instance == null)
				{
					Instance = new TableLogs();
					var args = new Bundle();
					args.PutInt(ARG_PAGE, PageNumber);
					Instance.Arguments = args;
				}
				return Instance;
			}
			set { Instance = value; }
		}
		/// <summary>
		/// Night mode is ignored here; the background is always the light grey.
		/// </summary>
		protected override Android.Graphics.Color GetColorBg
		{
			get
			{
					return ColorInfo.WhiteGrey;
			}
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Use this to return your custom view for this Fragment
			View view = inflater.Inflate(Resource.Layout.recyclerLog_emptylist, container, false);
			SetBgColor(view);
			InitEvent(view);

			return view;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Instance = this;
		}
		public override int TableItemsCount { get { return _rangeList.Count; } }
		public override void InitAdapter()
		{
			try
			{
				if (_listView != null)
				{
					_listView.Adapter = _adapter;
					// AlwaysScroll makes the ListView follow newly added rows to the bottom.
					_listView.TranscriptMode = TranscriptMode.AlwaysScroll;
				}
			}
			catch { }
		}
		public override void ResetPosition()
		{ 
			if (!LockAutoScroll)
			{
				InitAdapter();
				PositionToEnd();
			}
		}
		protected override void InitEvent(View view)
		{
			try
			{
				base.InitEvent(view);
				_listView.ScrollStateChanged += (sender, e) =>
				{
					CurrentScrollState = e.ScrollState;
					// Any non-idle state, whether touch or fling, disables following immediately.
					// Idle starts the countdown to turn it back on.
					if (CurrentScrollState == ScrollState.Idle)
					{
						StartTimerIdle();
					}
					else
					{
						StopTimerIdle();
						_listView.TranscriptMode = TranscriptMode.Disabled;
						LockAutoScroll = true;
					}
				};
			}
			catch { }
		}
		public void StartTimerIdle()
		{
			try
			{
				if (_timerIdle == null)
				{
					// The timer is created once and reused. AutoReset false makes it fire once per
					// Start, and Stop followed by Start restarts the full 5000 ms wait.
					_timerIdle = new System.Timers.Timer(5000);
					_timerIdle.Elapsed += (sender, e) =>
					MainThread.Work(() =>
					{
						try
						{
							_listView.TranscriptMode = TranscriptMode.AlwaysScroll;
							LockAutoScroll = false;
						}
						catch (Exception exc)
						{
							string t = exc.StackTrace;
							EventManager.AddLog?.Invoke(t, LogsState.Error);
						}
					});
					_timerIdle.AutoReset = false;
				}
				_timerIdle.Stop();
				_timerIdle.Start();
				
			}
			catch { }
		}
		public void StopTimerIdle()
		{
			try
			{
				if (_timerIdle != null)
				{
					_timerIdle.Stop();
				}
			}
			catch { }
		}
		private Timer _timerIdle;
		public void PositionToEnd()
		{
			try
			{
				if (LockAutoScroll) return;
				int lastPosition = _rangeList.Count - 1;
				// At least two entries are needed; a list with a single entry is not scrolled.
				if (_listView != null && lastPosition > 0)
				{
					int lastVisible = _listView.LastVisiblePosition;
					if (_listView.TranscriptMode != TranscriptMode.AlwaysScroll)
					{
						_listView.TranscriptMode = TranscriptMode.AlwaysScroll;
					}
					_listView.SetSelection(_rangeList.Count-1);
				}
			}
			catch { }
		}
		public override void ClearRange(TypeSwich typeSwich = TypeSwich.Up)
		{
			try
			{
				_rangeList.Clear();
				_adapter.Clear();
				_adapter.NotifyDataSetChanged();
				base.ClearRange(typeSwich);
			}
			catch { }
		}
		public void AddItem(LogsType item)
		{
			try
			{
				// The oldest entry is dropped from both lists together, so their indexes stay
				// aligned. At 1000 entries, one is removed before the new one is appended.
				while (_rangeList.Count >= MaxCount)
				{
					_rangeList.RemoveAt(0);
					_adapter.Remove(_adapter.GetItem(0));
				}
				_rangeList.Add(item);
				_adapter.Add(item);
				_adapter.NotifyDataSetChanged();
				PositionToEnd();
			}
			catch { }
		}
		public void UpdateAll()
		{
			
			TryCatchMethod.ActionTryCatch(() =>
			{
				_adapter.NotifyDataSetChanged();
			});
		}
		public void AddRange(List<LogsType> rangeList)
		{
			try
			{
				// Replaces the current content instead of appending to it, and resets the base
				// paging state; it does not scroll to the end.
				ClearRange();
				_rangeList.AddRange(rangeList);
				foreach (var it in rangeList)
				{
					_adapter.Add(it);
				}
				_adapter.NotifyDataSetChanged();
			}
			catch { }
		}
		protected TableLogs_Adapter adapter;
		/// <summary>
		/// The adapter is built lazily on the current activity with change notification off, so
		/// every mutation calls NotifyDataSetChanged explicitly. It returns null if construction
		/// throws.
		/// </summary>
		protected virtual TableLogs_Adapter _adapter {
			get {
				try
				{
					if (adapter == null)
					{
                        adapter = new TableLogs_Adapter(NavigationUi.Instance.CurrentActivity,
                                    Resource.Layout.logs_recyler_item, new List<LogsType>());
						adapter.SetNotifyOnChange(false);
					}
					return adapter;
				}
				catch { return null; }
			}
		}
		protected List<LogsType> _rangeList = new List<LogsType>();
	}
}
