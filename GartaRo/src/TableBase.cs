/*
 * Fragment base for ListView tables, filled in by subclasses that override InitAdapter, OpenItem,
 * LongClickItem, TableItemsCount and EqualVal. OnCreateView inflates the table layout, and
 * InitEvent then wires the click, long-click and scroll handlers. The scroll handler raises
 * TableEnded when the user nears the bottom, so the owner can load more rows, and it raises
 * CountMore by CountRow as rows arrive. Night-mode background updates go through
 * UpdateNightModeAction, which keeps at most one handler subscribed to
 * EventManager.UpdateNightMode; OnDestroyView clears it.
 */
using System;
using AndroidBase;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using AndroidX.Fragment.App;

namespace GartaRo
{
	public class TableBase : AndroidX.Fragment.App.Fragment
	{
		protected SortedList<string, string> SortedItems = new SortedList<string, string>();
		protected ListView _listView;
		/// <summary>
		/// While true, the scroll handler skips the load trigger; ClearRange sets it back to false.
		/// </summary>
		protected bool _lock = false;
		protected const int CountRow = 50;
		/// <summary>
		/// This is the row threshold for TableEnded. It starts at four pages (200), and ClearRange
		/// resets it to one page (50).
		/// </summary>
		public int CountMore = CountRow * 4;
		protected ScrollState CurrentScrollState;
		public Action TableEnded;
		public virtual void ClearRange(TypeSwich typeSwich = TypeSwich.Up)
		{
			CountMore = CountRow;
			SortedItems.Clear();
			_lock = false;
		}
		public virtual bool EqualVal(string id, object posHist)
		{
			return false;
		}
		public void Update(string id, ArrayAdapter _adapter)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				MainThread.Work(() =>
				{
					if (_listView != null && _listView.Count > 0)
					{
						int firstVisible = _listView.FirstVisiblePosition;//first item is visible
						int lastVisible = _listView.LastVisiblePosition;
						for (int i = firstVisible; i <= lastVisible; i++)//for all visible items
						{
							var itemDS = _adapter.GetItem(i);
							// A null or empty id refreshes every visible row. Otherwise only rows
							// that EqualVal matches are removed and reinserted at the same index,
							// so the adapter redraws them.
							if (string.IsNullOrEmpty(id) || EqualVal(id, itemDS))
							{
								_adapter.Remove(itemDS);
								_adapter.Insert(itemDS, i);
							}
						}
					}
					_adapter.NotifyDataSetChanged();
				});
			});
		}
		protected virtual Color GetColorBg
		{
			get
			{
				return MainController.Instance.NightMode ? ColorInfo.NightGrey : ColorInfo.WhiteGrey;
			}
		}
		/// <summary>
		/// The previous handler is removed before the new one is added, so this fragment has at
		/// most one subscription. Assigning null only unsubscribes.
		/// </summary>
		protected Action UpdateNightModeAction {
			set {
				if (_updateNightMode != null) EventManager.UpdateNightMode -= _updateNightMode;
				if (value != null) EventManager.UpdateNightMode += value;
				_updateNightMode = value;
			}
		}
		protected void UpdateNightMode(View view)
		{
			if (view != null)
			{
				view.SetBackgroundColor(GetColorBg);
			}
		}
		public int FirstPosition
		{
			get
			{
				if (_listView == null || _listView.Count == 0) return -1;
				return _listView.FirstVisiblePosition;
			}
		}
		public int LastPosition{
			get
			{
				if (_listView == null || _listView.Count == 0) return -1;
				return _listView.LastVisiblePosition;
			}
		}
		/// <summary>
		/// Applies the color now and again on later night-mode changes. Calling this for another
		/// view replaces the earlier view's handler.
		/// </summary>
		protected void SetBgColor(View view)
		{
			UpdateNightModeAction = () =>
			{
				UpdateNightMode(view);
			};
			view.SetBackgroundColor(GetColorBg);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Use this to return your custom view for this Fragment
			View view = inflater.Inflate(Resource.Layout.tableView, container, false);
			InitEvent(view);
			return view;
		}
		protected System.Action _updateNightMode;
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}
		public override void OnDestroyView()
		{
			// Unsubscribes first, so night-mode events no longer reach a view that is being
			// destroyed.
			UpdateNightModeAction = null;
			base.OnDestroyView();
		}
		protected virtual void OpenItem(int position)
		{
		}
		protected virtual void LongClickItem(int position)
		{
		}
		public virtual int TableItemsCount
		{ get { return 0; } }
		/// <summary>
		/// In MyDevices mode this tries PTT first, then a call; in any other mode it only opens
		/// messages. If the target supports none of these, it plays an error sound, vibrates for
		/// 100 ms and shows an unavailable dialog.
		/// </summary>
		protected void OpenItemClick(MessageKeyType item)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				bool ok = true;
				if (MainController.Instance.Settings.GetSetContactsMode == ContactsModeType.MyDevices)
				{
					if (AppData.HasPtt(item))
					{
						MainController.Instance.OpenPTT(item);
						return;
					}
					if (AppData.HasCall(item))
					{
						MainController.Instance.OpenCall(item,false);
						return;
					}
					ok = false;
				}
				else
				{
					if (AppData.HasMessage(item))
					{
						MainController.Instance.OpenMessage(item);
						return;
					}
					ok = false;
				}
				if (!ok)
				{//target not right TargetType
					MainController.Instance.SoundControl.PlayErrorPTT();
					MainController.Instance.SoundControl.Vibrate(100, SwitchElemetnName.ERROR_REJECT);
					MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.Task_SorryThisActionIsUnavailable);
				}
			});
		}
		protected virtual void InitEvent(View view)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_listView = view.FindViewById<ListView>(Resource.Id.listView1);
				InitAdapter();
				_listView.ItemLongClick += (sender, e) =>
				{
					LongClickItem(e.Position);
				};
				_listView.ItemClick += (sender, e) =>
				{
					OpenItem(e.Position);
				};
				_listView.Scroll += (sender, e) =>
				{
					if (_lock) return;
					try
					{
						var view2 = sender as ListView;
						// The trigger fires once the last visible row is within 10 of the end;
						// with 200 items, that means row 190 or later.
						int needRange = TableItemsCount - 10;
						bool btmReached = view2.LastVisiblePosition >= needRange;
						if (btmReached)
						{
							int ItemCountDB = TableItemsCount;
							// With CountMore at 200, 199 loaded items already fire TableEnded.
							// CountMore only moves to items+50 once 200 are loaded, for example to
							// 250, so the next trigger needs 249.
							bool ok = ItemCountDB >= CountMore - 1;
							if (ItemCountDB >= CountMore)
							{
								CountMore = ItemCountDB + CountRow;
							}
							if (ok)
							{
								TableEnded?.Invoke();
							}
						}
					}
					catch (Exception c)
					{
						string m = c.StackTrace;
						EventManager.AddLog?.Invoke(m, LogsState.Error);
					}
				};
			});
		}
		public virtual void ResetPosition()
		{
		}
		public virtual void InitAdapter()
		{
		}
	}
}
