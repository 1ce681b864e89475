/*
 * Shows recent calls in a list and hosts a Google map, plus a small row data type for contacts.
 * TableRecentCalls keeps a list adapter whose items are integer indices into
 * RecentCallsControllerBase.History. Every tap, long press and removal first turns a row position
 * into a history index, then reads the entry from History. Date header entries sit in the same
 * list and are skipped, or removed along with their last entry. MapFragment places a
 * SupportMapFragment in a child container, gets the GoogleMap through OnMapReady, tracks the last
 * reported location and moves the camera there when the location button is pressed.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.App;
using AndroidBase;
using GoogleMaps = Android.Gms.Maps;

namespace GartaRo
{	
	/// <summary>
	/// The static Instance holds the shared table. NewInstance creates it lazily, and OnCreate
	/// replaces it with whichever instance Android actually creates, so static callers reach the
	/// live fragment.
	/// </summary>
	public class TableRecentCalls : TableBase
	{
		#region - Private members - 
		
		/// <summary>
		/// Argument key under which PageNumber is stored in the fragment's argument bundle.
		/// </summary>
		private const string ARG_PAGE = "ARG_TableRecentFragment";
		private static TableRecentCalls Instance;
		
		protected RecentCallsAdapter adapter;
		
		private const int PageNumber = 1;
		
		/// <summary>
		/// The open delete confirmation, kept so it can be cancelled before another is shown and
		/// when the fragment is destroyed.
		/// </summary>
		Dialog _dialog;
		
		#endregion

		#region - OverridePublic -
		
		void CloseAlerts()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				if(_dialog != null)
					_dialog.Cancel();
			});
			
		}
		
		/// <summary>
		/// base.OnDestroy runs first; then any open confirmation is cancelled and the reference
		/// released.
		/// </summary>
		public override void OnDestroy ()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				base.OnDestroy ();
				CloseAlerts();
				_dialog = null;
			});
		}
		
		/// <summary>
		/// Only the RecordsCalls view offers deletion, and a long press on a date header does
		/// nothing. The confirmation captures the table position, not the history index, so
		/// RemoveItemAction resolves it again when OK is pressed.
		/// </summary>
		protected override void LongClickItem(int position)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				switch(MainController.Instance.RecentCalls.CurrentType)
				{
					case TypeWindow.RecordsCalls:
						CloseAlerts();
						int posHist1 = _adapter.GetItem(position);
						if(RecentCallsControllerBase.History[posHist1].DateItem)
							return;
						
						_dialog = MainController.Instance.ShowDialogOkNo(
							Localize.CurrentLanguage.DeleteRecentItem, 
							() => RemoveItemAction(position));
						break;
				}
			});
		}
		
		/// <summary>
		/// Example rows: header, entry, header, entry. Removing row 1 finds a header at row 0 and a
		/// header at row 2, so rows 0 and 1 both go. With rows header, entry, entry, the header
		/// stays because an entry still follows. When the table ends up empty, the back button
		/// handler runs.
		/// </summary>
		public void RemoveItemAction(int tablePosition)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				int posHist1 = _adapter.GetItem(tablePosition);
				
				// Header cleanup has its own wrapper, separate from the entry removal below.
				TryCatchMethod.ActionTryCatch(
					() =>
				{							
					// The row just above the removed entry may be its date header; removing it
					// first keeps the later index valid for the entry itself. The header stays
					// while another entry of the same date still follows.
					int headerPos = tablePosition - 1;
					int nextPos = tablePosition + 1;
						
					if(headerPos >= 0)
					{
						int posHist2 = _adapter.GetItem(headerPos);
						if(RecentCallsControllerBase.History[posHist2].DateItem &&
						   (nextPos >= _adapter.Count || RecentCallsControllerBase.History[_adapter.GetItem(nextPos)].DateItem))
						{
							RemoveItem(posHist2);
						}
					}
				});
				
				// posHist1 was read before any removal, so it still names the chosen entry. The
				// adapter row is removed before the controller entry.
				RemoveItem(posHist1);
				
				MainController.Instance.RecentCalls.RemoveItem(posHist1);
				
				if(_adapter.Count == 0)
				{
					EventManager.ButtonBackClick?.Invoke();
				}
			});
		}
		
		/// <summary>
		/// Takes a history index, not a row position. The adapter does not notify on change, so the
		/// refresh is requested here.
		/// </summary>
		public void RemoveItem(int historyPos)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				_adapter.Remove(historyPos);
				_adapter.NotifyDataSetChanged();
			});
		}
		
		protected override void OpenItem(int position)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				int historyPos = 0;
				switch(MainController.Instance.RecentCalls.CurrentType)
				{
					case TypeWindow.RecentRoot:
						
						historyPos = _adapter.GetItem(position);
						
						// Tapping the selected entry again clears the selection to -1 and redraws.
						if(MainController.Instance.RecentCalls.SelectedItem == historyPos)
						{
							MainController.Instance.RecentCalls.SelectedItem = -1;
							Update(string.Empty);
						}
						else
						{
							RecentCallsType obj = RecentCallsControllerBase.History[historyPos];
							// With nothing selected, a date header cannot be selected. Once
							// something is selected, any row, header included, becomes the new
							// selection.
							if(obj.DateItem && MainController.Instance.RecentCalls.SelectedItem == -1)
							   break;
							
							MainController.Instance.RecentCalls.SelectedItem = historyPos;
							Update(string.Empty);
						}
						break;
						
					case TypeWindow.RecordsCalls:
						
						historyPos = _adapter.GetItem(position);
						// Only entries that have recordings open their records list.
						if(RecentCallsControllerBase.History[historyPos].Records.Count > 0)
						{
							MainController.Instance.RecentCalls.AddRecordsData(historyPos);
							Update(string.Empty);
						}
						
						break;
				}
			});
		}
		
		#endregion
		
		#region - OverridePrivate -
		
		/// <summary>
		/// On first access this creates the instance with page number 1 in its arguments;
		/// afterwards it returns the stored one. The setter lets callers replace or clear it.
		/// </summary>
		public static TableRecentCalls NewInstance 
		{
			get
			{
				if(Instance == null)
				{
					Instance = new TableRecentCalls();
					Bundle args = new Bundle();
					args.PutInt(ARG_PAGE, PageNumber);
					Instance.Arguments = args;
				}
				
				return Instance;
			}
			set => Instance = value;
		}
		
		public override View OnCreateView(LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
			// The view is inflated without attaching it to the container; the returned view is
			// attached by the fragment framework.
			View _view = inflater.Inflate(Resource.Layout.SimpleTableMainView, container, false);
			
			InitEvent(_view);
			SetBgColor(_view);
			
			return _view;
		}
		
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			
			Instance = this;
		}
		
		/// <summary>
		/// Binds the shared adapter to the list view when one exists. Transcript mode is off, so
		/// the list does not jump to new rows by itself, and nested scrolling is off; ResetPosition
		/// repeats these steps.
		/// </summary>
		public override void InitAdapter()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				if(_listView != null)
				{
					_listView.Adapter = _adapter;
					_listView.TranscriptMode = TranscriptMode.Disabled;
					_listView.NestedScrollingEnabled = false;
				}
			});
		}
		
		public override void ResetPosition()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				if(_listView != null)
				{
					_listView.Adapter = _adapter;
					_listView.TranscriptMode = TranscriptMode.Disabled;
					_listView.NestedScrollingEnabled = false;
				}
			});
		}
		
		/// <summary>
		/// Empties the adapter and refreshes before handing typeSwich to the base ClearRange.
		/// </summary>
		public override void ClearRange(TypeSwich typeSwich = TypeSwich.All)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{	
				_adapter.Clear();
				_adapter.NotifyDataSetChanged();
				
				base.ClearRange(typeSwich);
			});
		}
		
		public void UpdateAll()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				_adapter.NotifyDataSetChanged ();
			});
		}
		
		/// <summary>
		/// Inserts the history index as the first row and refreshes.
		/// </summary>
		public void AddItem(int item, int position = 0)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				_adapter.Insert(item, 0);
				_adapter.NotifyDataSetChanged ();
			});
		}
		#endregion
		
		/// <summary>
		/// posHist is expected to be a boxed int history index. res stays false unless the cast,
		/// lookup and comparison all complete.
		/// </summary>
		public override bool EqualVal(string id, object posHist)
		{
			var res = false;
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				int position = (int)posHist;
				res = id.Equals(RecentCallsControllerBase.History[position].Id);
			});
			
			return res;
		}
		
		public void Update(string id)
		{
			Update(id, _adapter);
		}
		
		/// <summary>
		/// Replaces the whole content: ClearRange empties the list, each index is appended, and a
		/// single refresh follows the batch.
		/// </summary>
		public void AddRange(List<int> rangeList)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				ClearRange();

				foreach(int item in rangeList)
				{
					_adapter.Add(item);
				}
				
				_adapter.NotifyDataSetChanged();
			});
		}
		
		#region - Propeties -
		
		/// <summary>
		/// Created on first use for the current activity, with an empty list and change
		/// notification off, so every mutation here is followed by an explicit
		/// NotifyDataSetChanged. Returns null if creation throws.
		/// </summary>
		protected virtual RecentCallsAdapter _adapter 
		{
			get
			{
				try 
				{
					if(adapter == null) 
					{
						adapter = new RecentCallsAdapter(NavigationUi.Instance.CurrentActivity, new List<int>());
						adapter.SetNotifyOnChange(false);
					}

					return adapter;
				} 
				catch(Exception) {
					return null;
				}
			}
		}
		
		#endregion
	}

	/// <summary>
	/// Hosts the map as a child fragment and is its ready callback. Map is null until OnMapReady
	/// runs, and again after ClearMap.
	/// </summary>
	public class MapFragment : BaseFragment, GoogleMaps.IOnMapReadyCallback
	{
		
		#region - Private members -
		
		/// <summary>
		/// The child map fragment, created in InitMapFragment and released in OnDestroyView.
		/// </summary>
		public GoogleMaps.SupportMapFragment _fragmentMap;

		/// <summary>
		/// Runs once the map is styled and its handlers are attached, before the map type and the
		/// my-location layer are applied.
		/// </summary>
		public System.Action MapReadyAction;
		
		#endregion
		
		#region - Public members -
		
		public GoogleMaps.GoogleMap Map { get; private set; }
		public GoogleMaps.Model.LatLng MyLocation { get; private set; }
		
		#endregion
		
		#region - Overide Metod -
		
		/// <summary>
		/// Called by the child map after GetMapAsync. The raw style resource is dark or light
		/// depending on NightMode.
		/// </summary>
		public void OnMapReady(GoogleMaps.GoogleMap googleMap)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				Map = googleMap;
				
				Map.SetMapStyle(GoogleMaps.Model.MapStyleOptions.LoadRawResourceStyle(Context, MainController.Instance.NightMode ? Resource.Raw.map_dark : Resource.Raw.map_light));
				Map.MyLocationButtonClick += (s, e) => 
				{
					LocationClickEvent();
				};
				
				Map.MyLocationChange += LocationChange;
				
				MapReadyAction?.Invoke();
				
				googleMap.MapType = CurrentMapType;
				googleMap.MyLocationEnabled = true;
			});
		}
		
		/// <summary>
		/// Keeps only the latest fix; an update without a location leaves the previous value.
		/// </summary>
		public void LocationChange(object sender, GoogleMaps.GoogleMap.MyLocationChangeEventArgs e)
		{
			if(e.Location != null)
			{
				MyLocation = new GoogleMaps.Model.LatLng(e.Location.Latitude, e.Location.Longitude);
			}
		}
		
		/// <summary>
		/// With location hardware off, asks for the location module to be enabled instead of
		/// moving. Otherwise it animates to the last fix at zoom 14, and does nothing if no fix has
		/// arrived yet.
		/// </summary>
		public void LocationClickEvent()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				if(MainController.Instance.Settings.LocationHardwareState == false)
				{
					NavigationUi.Instance.EnablelocationModule();
				}
				else
				{
					if(MyLocation != null)
					{
						GoogleMaps.Model.CameraPosition cameraPosition = new GoogleMaps.Model.CameraPosition.Builder()
							.Target(MyLocation)    
							.Zoom(14)
							.Build();
						
						Map.AnimateCamera(GoogleMaps.CameraUpdateFactory.NewCameraPosition(cameraPosition));
					}
				}
			});
		}
		
		#endregion
		
		#region - Static methods -
		
		/// <summary>
		/// Builds options with position, title, snippet and icon. On an exception the stack trace
		/// is logged and the options built so far are returned, so a failure in the snippet leaves
		/// the icon unset.
		/// </summary>
		public static GoogleMaps.Model.MarkerOptions GetMarker(string userName, string uniqueKey, IcoInfoType icoInfo, GoogleMaps.Model.LatLng coords, TypeSwich currentType)
		{
			GoogleMaps.Model.MarkerOptions markerOptions = new GoogleMaps.Model.MarkerOptions();
			
			try
			{
				markerOptions.SetPosition(coords);
				markerOptions.SetTitle(userName);
				
				string snippet = "";
				// For a beacon, the snippet lists the names of its radios, each quoted and
				// followed by ", "; an empty radio id shows the SIP value and unknown ids are
				// skipped. Example: radios named A and B give "A", "B", plus a trailing comma and
				// space, which Substring cuts before the prefix is added. An unregistered beacon
				// gets an empty snippet.
				if(icoInfo.CurrentTypeIco == TypeSwich.Beacon)
				{
					if(AppData.BeaconRegisterList.ContainsKey(uniqueKey))
					{
						foreach(var radio in AppData.BeaconRegisterList[uniqueKey].Radios)
						{
							if(AppData.RadioList.ContainsKey($"{radio}"))
							{
								snippet += $"\"{AppData.RadioList[$"{radio}"].UserName}\", ";
							}
							else if(string.IsNullOrEmpty(radio))
							{
								snippet += "\"" + RedundancyConnection.SipValue + "\", ";
							}
						}
						
						if(!string.IsNullOrEmpty(snippet))
						{
							snippet = Localize.CurrentLanguage.Map_Anotation_Radios + " " + snippet.Substring(0, snippet.Length - 2);
						}
						else {
							// With no radio names, the key is parsed as a Version, so a key like
							// "3.7" shows Major: 3 Minor: 7. A key that cannot be parsed throws
							// and ends in the catch below.
							Version test = new Version(uniqueKey);
							snippet = $"Major: {test.Major} Minor: {test.Minor}";
						}
					}
				}
				else
				{
					// Items that are not beacons show their key prefixed by '#'.
					snippet = $"#{uniqueKey}";
				}
				
				
				markerOptions.SetSnippet(snippet);
				
				markerOptions.SetIcon(AndroidBase.DataImages.GetMarkerIcon(icoInfo.PathIco, ResType.Ico, icoInfo.ColorIco, NavigationUi.Instance.HeightIcoMap, currentType));
			}
			catch(Exception ex)
			{
				string exError = ex.StackTrace;
				EventManager.AddLog?.Invoke(exError, LogsState.Error);
			}
			
			return markerOptions;
		}
		
		/// <summary>
		/// The string returned by GetIcoVerify becomes PathIco. GetIcoStateAndroid supplies
		/// ColorIco and fills State through its ref argument.
		/// </summary>
		public static IcoInfoType GetIcoInfo(string uniqueKey, TypeSwich currentType)
		{
			string path = "";
			string color = AndroidBase.DataImages.GetIcoVerify(uniqueKey, currentType, ref path, false);
			
			StateIco iconState = StateIco.Empty;
			string colorState = DataImages.GetIcoStateAndroid(uniqueKey, currentType, ref iconState);
			
			IcoInfoType icoInfo = new IcoInfoType() {
				ColorIco = colorState,
				PathIco = color,
				State = iconState,
				CurrentTypeIco = currentType
			};
			
			return icoInfo;
		}
		
		#endregion
		
		protected override void ShowFragment()
		{
			base.ShowFragment();
		}
		
		/// <summary>
		/// After the base hide, the child map is paused and removed from the child fragment
		/// manager; the reference is kept for reuse.
		/// </summary>
		protected override void HideFragment()
		{
			base.HideFragment();
			
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				if(_fragmentMap != null)
					_fragmentMap.OnPause();
				
				RemoveFragment();
			});
		}
		
		/// <summary>
		/// Translates the map type setting into GoogleMap constants; Standard and any unlisted
		/// value give the normal map.
		/// </summary>
		protected int CurrentMapType 
		{
			get
			{
				int mapt = 1;
				
				switch(MainController.Instance.Settings.GetSetMapType)
				{
					case MapTypes.Hybrid:
						mapt = GoogleMaps.GoogleMap.MapTypeHybrid;
						break;
					case MapTypes.Satellite:
						mapt = GoogleMaps.GoogleMap.MapTypeSatellite;
						break;
					case MapTypes.Terrain:
						mapt = GoogleMaps.GoogleMap.MapTypeTerrain;
						break;
					case MapTypes.Standard:
						mapt = GoogleMaps.GoogleMap.MapTypeNormal;
						break;
					default:
						mapt = GoogleMaps.GoogleMap.MapTypeNormal;
						break;
				}
				
				return mapt;
			}
		}
		
		/// <summary>
		/// The map is shown only outside simplified mode, with some Play Services status, and when
		/// the registered service allows maps. The child is built once with compass, gestures,
		/// toolbar and zoom controls on, then placed into container id. GetMapAsync(this) leads to
		/// OnMapReady. When maps are not allowed, an existing child is torn down through
		/// OnDestroyView.
		/// </summary>
		protected void InitMapFragment(int id)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				if((!AppData.SimplifiedMode &&
				   LoadingActivity.PlayServiceStatus != PlayServiceType.None) && 
				   AppData.CurrentRegisterService.Map)
				{
					
					if(_fragmentMap == null)
					{
						GoogleMaps.GoogleMapOptions opt = new GoogleMaps.GoogleMapOptions()
							.InvokeMapType(CurrentMapType)
							.InvokeCompassEnabled(true)
							.InvokeRotateGesturesEnabled(true)
							.InvokeScrollGesturesEnabled(true)
							.InvokeMapToolbarEnabled(true)
							.InvokeZoomControlsEnabled(true)
							.InvokeZoomGesturesEnabled(true);
						
						_fragmentMap = GoogleMaps.SupportMapFragment.NewInstance(opt);
					}
					
					InsertFragment(id);
					_fragmentMap.GetMapAsync(this);
				}
				else
				{
					if(_fragmentMap != null)
					{
						OnDestroyView();
					}
				}
			});
		}
		
		/// <summary>
		/// Replaces the content of container id with the map and adds the change to the back stack.
		/// The commit allows state loss, so it does not throw after the state has been saved.
		/// </summary>
		protected void InsertFragment(int id)
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				AndroidX.Fragment.App.FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
				transaction.Replace(id, _fragmentMap);
				
				transaction.AddToBackStack(null);
				transaction.CommitAllowingStateLoss();
			});
		}
		
		/// <summary>
		/// Clears drawn items and drops the Map reference, forwards low memory to the base and the
		/// child, then forces a garbage collection.
		/// </summary>
		public override void OnLowMemory()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				ClearMap();
				base.OnLowMemory();
				
				System.Console.WriteLine("OnLowMemory map!!!!!!");
				
				_fragmentMap?.OnLowMemory();
				
				GC.Collect();
			});
		}
		
		/// <summary>
		/// If Clear throws, the error is logged and Map stays set.
		/// </summary>
		protected void ClearMap()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				if(Map != null)
				{
					try
					{
						Map.Clear();
						Map = null;
					}
					catch(Exception c)
					{
						string ex = c.StackTrace;
						EventManager.AddLog?.Invoke(ex, LogsState.Error);
					}
				}
			});
		}
		
		protected void RemoveFragment()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				if(_fragmentMap != null)
				{
					AndroidX.Fragment.App.FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
					transaction.Remove(_fragmentMap);
					transaction.CommitAllowingStateLoss();
				}
			});
		}
		
		/// <summary>
		/// Removes and destroys the child map view and drops the reference, so the next
		/// InitMapFragment builds a new one.
		/// </summary>
		public override void OnDestroyView()
		{
			TryCatchMethod.ActionTryCatch(
			() =>
			{
				base.OnDestroyView();
				RemoveFragment();
				_fragmentMap.OnDestroyView();
				_fragmentMap = null;
			});
		}
		
		public override void OnViewStateRestored(Android.OS.Bundle savedInstanceState)
		{
			System.Console.WriteLine("OnViewStateRestored map!!!!!!");
			base.OnViewStateRestored(savedInstanceState);
		}
	}

	/// <summary>
	/// Row data for a contact: a title, a subtitle and a message key item.
	/// </summary>
	public class ContactsAdapterType
	{
		public ContactsAdapterType()
		{
		}
		
		public string TextTitle;
		public string TextSubTitle;
		public MessageKeyType InfoItem;
	}
}
