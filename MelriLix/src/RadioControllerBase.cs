/*
 * Builds a list screen of radios, talk groups or dispatchers from shared AppData collections and
 * reloads whichever of the three the current tab selects. ViewWillAppear, InitEvent and
 * RadioWindowOpend assign this controller's methods to delegate hooks inherited from
 * RadioControllerAction, so outside events refresh the list; RadioWindowClosed and Disconnect
 * clear those hooks again. Each AddData method turns AppData entries into TypeItem rows and splits
 * them into rows to show and rows to remove, using the search text and the category toggles. It
 * then awaits RemoveRange and passes the remaining rows to AddRangeTable. The table edits, timers,
 * toggles and windows are empty virtual members here for subclasses to fill in. A list loads only
 * after its tab has been clicked while _adapterCreated is true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriLix.Portable;

public class RadioControllerBase : RadioControllerAction
    {
        /// <summary>
        /// Stored tab choice. The property getter can override it, so read СurrentTypeSwitch rather
        /// than this field.
        /// </summary>
        private TypeSwich _currentTypeSwitch = TypeSwich.Radio;
		protected bool _animation;
		/// <summary>
		/// Search text used by FindedList. When it is empty, every row passes the search.
		/// </summary>
		protected string _findText = "";
		
        #region Bind
        /// <summary>
        /// Each flag is set by its tab-click method. While a flag is false, the matching AddData
        /// method returns at once, so hooks cannot fill a table that was never opened.
        /// </summary>
        protected bool AddDataRadioInited = false;
        protected bool AddDataDispatchInited = false;
        protected bool AddDataGroupInited = false;
		
        #endregion



        /// <summary>
        /// In AppData.SimplifiedMode the getter always returns Group, but the setter still stores
        /// the value. The last chosen tab therefore comes back when simplified mode is turned off.
        /// </summary>
        public TypeSwich СurrentTypeSwitch {
            get {
				if (AppData.SimplifiedMode) {
					return TypeSwich.Group;
				}
				return _currentTypeSwitch;
            }
            set {
                _currentTypeSwitch = value;
            }
        }

        public virtual void ViewWillAppear()
        {
			// Hooks are wired first, then buttons are set from the effective tab. UpdateWindow
			// runs last, so the reload it triggers can already reach the wired handlers.
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					RadioWindowOpend();
					InitEvent();
					SetLanguage();
					SetButtonInterface(СurrentTypeSwitch);
					_animation = false;
					UpdateWindow();
				});
        }
        /// <summary>
        /// Resetting the flags makes the next tab click clear the table and do a full load instead
        /// of an incremental refresh.
        /// </summary>
        public virtual void Init()
        {
            AddDataRadioInited = false;
            AddDataDispatchInited = false;
            AddDataGroupInited = false;
        }
        /// <summary>
        /// Tab clicks load rows only while _adapterCreated is true, so this UpdateWindow is the
        /// first call that can fill the table after the view loads.
        /// </summary>
        public virtual void ViewDidLoad()
        {
            _adapterCreated = true;
            UpdateWindow();
        }
        public virtual void ViewWillDisappear()
        {
        }
		/// <summary>
		/// Set on the first InitEvent so hook wiring and the one-time alarm and call windows do not
		/// run again. Disconnect clears it.
		/// </summary>
		protected bool _eventInited ;
		/// <summary>
		/// Routes to the click handler of the effective tab, and any other value falls back to
		/// Radio. For example, with SimplifiedMode on the getter yields Group, so TalkGroupClick
		/// runs whatever tab was stored.
		/// </summary>
		public void UpdateWindow()
        {
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					switch (СurrentTypeSwitch)
					{
					case TypeSwich.Radio:
						 RadioClick();
						break;
					case TypeSwich.Group:
						 TalkGroupClick();
						break;
					case TypeSwich.Dispatcher:
						DispatchersClick();
						break;
					default:
						 RadioClick();
						break;
					
					}
				});
        }
		
        /// <summary>
        /// Only the session matters here. It refreshes that session's group row through
        /// UpdatValues.
        /// </summary>
        protected void InviteFailure(long sessionId, string reason, int code)
        {
            UpdatValues(sessionId);
        }
		
        /// <summary>
        /// The flag is reset before AddDataGroup(null), so that call returns at its guard. The
        /// group table stays empty until TalkGroupClick sets the flag and loads again.
        /// </summary>
        private void UpdateSortedGroup()
        {
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					 ClearTableData(TypeSwich.Group);
					 AddDataGroupInited = false;
					 AddDataGroup(null);
				});	
        }
		
		/// <summary>
		/// Only the action "cancel" sends false. A null, empty or any other action sends true.
		/// </summary>
		private void EventAlarm(string action, string reason)
        {
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					if (string.IsNullOrEmpty(action))
					{
						EventManager.AlarmChanged?.Invoke(true);
					}
					else if (action == "cancel")
					{
						EventManager.AlarmChanged?.Invoke(false);
					}
					else
					{
						 EventManager.AlarmChanged?.Invoke(true);
					}
				});
        }
        /// <summary>
        /// Runs once per connection. A second call returns at the _eventInited check until
        /// Disconnect clears the flag.
        /// </summary>
        public void InitEvent()
        {
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					if (_eventInited)
					{
						return;
					}
					_eventInited = true;
				  
					MicState();
					// UpdatValues checks AppData.RadioInited, so group refreshes for sessions
					// start only after this point.
					AppData.RadioInited = true;
					// These assignments point the inherited hooks at this controller. Disconnect
					// later nulls OnInviteIncomingEvent, UpdateTableAction and EventAlarmAction.
					OnInviteIncomingEvent = OpenPTT;
					UpdateSortedGroupAction = UpdateSortedGroup;
					UpdateTableAction = UpdateTable;
					ConfigChangedAction = UpdateBar;
					RegisterEventAction = RegisterEvents;
					EventAlarmAction = EventAlarm;
					PTTBoxWindowInit();
					GroupInit();
					
					 SetTimerLocation();
					
					// Each pending window is shown once and its AppData flag is cleared, so a
					// later InitEvent does not show it again.
					if (AppData.ShowAlarm)
					{
						 ShowAlarmWindow();
						AppData.ShowAlarm = false;
					}
					
					if (AppData.ShowCallAlert)
					{
						  ShowCallAlertWindow();
						 AppData.ShowCallAlert = false;
					}
					
					VerifyConnection();
					// The table refresh runs after all hooks are wired and the connection has been
					// checked.
					UpdateTable();
				});
            
        }
        /// <summary>
        /// Target of RegisterEventAction. It does nothing in this class.
        /// </summary>
        public virtual void RegisterEvents(RegisterServerType registerServer)
        {
            
        }
        protected virtual void UpdateBar(RegisterServerType registerServerType)
        {
            

        }
        protected virtual void UpdateTable()
        {
           

        }
        /// <summary>
        /// Once the flag is cleared, tab clicks still switch buttons and the tab value but load no
        /// rows.
        /// </summary>
        public virtual void OnDestroy()
        {
            _adapterCreated = false;
        }
        public virtual void InitLoad()
        {
            // Wires the reconnect hook to Reconnect. This assignment is separate from InitEvent,
            // so Disconnect does not clear it.
            ReconnectEvent = Reconnect;
        }

        /// <summary>
        /// Detaches the list and invite hooks so outside updates stop reaching the AddData methods.
        /// RadioWindowOpend also uses this method as the handler for opening the alarm window and
        /// the PTT window, so opening either one detaches the hooks until ViewWillAppear rewires
        /// them.
        /// </summary>
        public virtual void RadioWindowClosed()
        { 
			AddRadioActionList = null;
			AddGroupActionList = null;
			AddDispatcherActionList = null;
			InviteFailureAction = null;
			OnInviteClosedAction = null;
			OpenPttWindowEvent = null;
			WarningTrboAction = null;
			
        }

        #region Timer
		protected bool _adapterCreated = false;
		/// <summary>
		/// Refreshes only when the requested type is the visible tab. The refresh is incremental: a
		/// full load with dontReload true and no table clear.
		/// </summary>
		protected void AddRange(TypeSwich currentType) 
		{
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					if (СurrentTypeSwitch != currentType)
					{
						return;
					}
					switch (currentType)
					{
						case TypeSwich.Radio:
							AddDataRadio(null, true, false);
							break;
						case TypeSwich.Group:
							AddDataGroup(null, true);
							break;
						case TypeSwich.Dispatcher:
							AddDataDispatch(null, true);
							break;
					}
				});	
		}
		
		/// <summary>
		/// Returns a new add list every time. For a null or empty list it returns that list empty
		/// and leaves removed untouched. Non-matching rows are appended to removed rather than
		/// replacing it, so callers can gather rejects from several calls into one list.
		/// </summary>
		protected void FindedList(out List<TypeItem> add, ref List<TypeItem> removed, List<TypeItem> list)
		{
			add = new List<TypeItem>();
			if (list == null || list.Count == 0)
			{
				return;
			}
			if (string.IsNullOrEmpty(_findText))
			{
				add.AddRange(list);
				return;
			}
			foreach (var item in list)
			{
				// The match runs on TextInfo and DetailTextInfo joined together, so it can span
				// the boundary. For example, "Unit" plus "#12" gives "unit#12", which the search
				// "T#1" matches once lowercased.
				var text = item.TextInfo + item.DetailTextInfo;
				
				// Lowercases the stored search text in place, so _findText stays lowercase after
				// the first matched item.
				_findText = _findText.ToLower();
				if (text.Length > 0)
				{
					text = text.ToLower();
				}
				if (text.Contains(_findText))
				{
					add.Add(item);
				}
				else
				{
					removed.Add(item);
				}
			}
		}
        /// <summary>
        /// Clearing _eventInited lets the next InitEvent rewire everything. The tab is reset to
        /// Radio before the lists are cleared.
        /// </summary>
        public virtual void Disconnect()
        {
			_eventInited = false;
			 RadioWindowClosed();
			StopTimerLocation();
			OnInviteIncomingEvent = null;
			 UpdateTableAction = null;
			 EventAlarmAction = null;
			СurrentTypeSwitch = TypeSwich.Radio;
			
			ClearList();
        }

		/// <summary>
		/// Assigns the data and invite hooks that RadioWindowClosed nulls. A refresh for a closed
		/// invite goes through UpdatValues.
		/// </summary>
		protected void RadioWindowOpend()
        {
			AddRadioActionList = AddDataRadio;
			AddGroupActionList = AddDataGroup;
			AddDispatcherActionList = AddDataDispatch;
			InviteFailureAction = InviteFailure;
			WarningTrboAction = WarningTrbo;
			OnInviteClosedAction = UpdatValues;
			AlarmAlertWindowOpend = RadioWindowClosed;
			OpenPttWindowEvent = RadioWindowClosed;
        }

        /// <summary>
        /// Acts only after InitEvent has set AppData.RadioInited and only when the session has a
        /// group connection. It then reloads just that group's row by its UniqueKey.
        /// </summary>
        protected void UpdatValues(long sessionId)
        {
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					GrouControllerType controller;
           
					if ( AppData.RadioInited && AppData.GroupConnections.TryGetValue(sessionId, out controller))
					{
						AddDataGroup(new List<string> {controller.userKey.UniqueKey});
					}
				});
        }

        public virtual int GetCountRado()
        {
            return 0;
        }

		/// <summary>
		/// Puts each radio into exactly one bucket, checked in this order: unregistered, alarm,
		/// disconnected, indoor beacon, then location. The first parameter is the alarm bucket
		/// whatever list the caller passes.
		/// </summary>
		public void AddSortedRadio(
			ref List<TypeItem> alarm,
			ref List<TypeItem> withGps,
			ref List<TypeItem> noGps,
			ref List<TypeItem> disable,
			ref List<TypeItem> removed,
			ref List<TypeItem> beacons,
			List<string> ids = null)
		{
			// With no ids, every radio in AppData.RadioList is used, and an empty RadioList
			// returns with all buckets unchanged. With ids, ids missing from RadioList are
			// skipped.
			var list = new List<RadioType>();
			if (ids == null)
			{
				if (AppData.RadioList == null || AppData.RadioList.Count == 0)
				{
					return;
				}
				
				TryCatchMethod.ActionTryCatch(
					()=>
					{
						var arr = new List<string>();
						// The keys are copied first so the loop does not enumerate the live
						// collection. Each lookup is wrapped on its own, so one failing key skips
						// only that radio.
						arr.AddRange(AppData.RadioList.Keys);
						foreach (var valueKey in arr)
						{
							TryCatchMethod.ActionTryCatch(
								()=>
								{
									list.Add(AppData.RadioList[valueKey]);
								});
						}
					});
			}
			else
			{
				foreach (var idsItem in ids)
				{
					TryCatchMethod.ActionTryCatch(
						()=>
						{
							if (AppData.RadioList.ContainsKey(idsItem))
							{
								list.Add(AppData.RadioList[idsItem]);
							}
						});
				}
			}
		
			foreach (var item in list)
            {
				// Unregistered radios go to removed with type non, before the alarm check, so an
				// unregistered radio in alarm is still removed.
				if (item.State == RadioState.Unregister)
				{
					removed.Add(AddDataInTable(item));
					continue;
				}
                if (item.Alarm)
                {
                    alarm.Add(AddDataInTable(item, ElementTableType.alarm));
                }
                else if (item.State == RadioState.Disconnect)
                {
                    disable.Add(AddDataInTable(item, ElementTableType.offline));
                }
				else if (AppData.CurrentLocationType == LocationTypePriority.Indoor && !string.IsNullOrEmpty(item.BeaconId))
                {
                    beacons.Add(AddDataInTable(item, ElementTableType.beacon));
                }
                else 
                {
                    // With map info, a reliable location gives gps, otherwise a BeaconId gives
                    // beacon, otherwise no_gps. Without map info, a beacon counts only in Location
                    // mode. For example, a radio with BeaconId and no MapInfo in any other mode
                    // ends in noGps.
                    if (!string.IsNullOrEmpty(item.MapInfo))
                    {
                        if (LocationConvertor.GetReliableLocation(item.MapInfo))
                        {
                            withGps.Add(AddDataInTable(item, ElementTableType.gps));
                        }
						else if (!string.IsNullOrEmpty(item.BeaconId))
						{
							beacons.Add(AddDataInTable(item, ElementTableType.beacon));
						}
                        else
                        {
                            noGps.Add(AddDataInTable(item, ElementTableType.no_gps));
                        }
                    }
					else if (AppData.CurrentLocationType == LocationTypePriority.Location && !string.IsNullOrEmpty(item.BeaconId))
					{
						beacons.Add(AddDataInTable(item, ElementTableType.beacon));
					}
					else
					{
						noGps.Add(AddDataInTable(item, ElementTableType.no_gps));
					}
                }
            }
        }

        /// <summary>
        /// The item is built outside the wrapped block, so a row is returned even if that block
        /// fails, with an empty key, no beacon suffix and the type unchanged.
        /// </summary>
        protected TypeItem AddDataInTable(RadioType valueElement, ElementTableType typeElement = ElementTableType.non)
        {
            string uniqueKey = string.Empty;
            string beaconName = string.Empty;
            
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					// The row key combines the SipId text with TargetSystem through
					// CustomizeData.CreateGroupKey.
					uniqueKey = CustomizeData.CreateGroupKey(valueElement.SipId.ToString(), valueElement.TargetSystem);
					if (!string.IsNullOrEmpty(valueElement.BeaconId))
					{
						beaconName = "";
						if (AppData.BeaconRegisterList.ContainsKey(valueElement.BeaconId))
						{
							beaconName = AppData.BeaconRegisterList[valueElement.BeaconId].Name;
						}
						// Uses the registered beacon name when it is present and non-empty,
						// otherwise the localized default. For example, SipId 1201 with beacon
						// "Lobby" shows "#1201 / Beacon: Lobby".
						if (string.IsNullOrEmpty(beaconName))
						{
							beaconName = Localize.CurrentLanguage.BeaconDefautName;
						}
						beaconName = $" / Beacon: {beaconName}";
					}
					
					// Favorites map each category to its favorite_ variant. A type of non is not
					// in the switch and stays non.
					if (valueElement.Favorite)
					{
						switch (typeElement)
						{
							case ElementTableType.alarm:
								typeElement = ElementTableType.favorite_alarm;
								
								break;
							case ElementTableType.beacon:
								typeElement = ElementTableType.favorite_beacon;
								
								break;
							case ElementTableType.gps:
								typeElement = ElementTableType.favorite_gps;
								
								break;
							case ElementTableType.no_gps:
								typeElement = ElementTableType.favorite_no_gps;
								
								break;
							case ElementTableType.offline:
								typeElement = ElementTableType.favorite_offline;
								
								break;
							case ElementTableType.online:
								typeElement = ElementTableType.favorite_online;
								
								break;
						}
					}
				});
            
            
            // SortedIndex is zero-padded to five digits, so 42 becomes "00042" and string order
            // matches numeric order up to 99999.
            var item = new TypeItem()
            {

                IndexUpdate = valueElement.IndexUpdate,
                CurrentTypeCell = TypeSwich.Radio,
                ID = valueElement.SipId,
                IcoName = valueElement.IcoPath,
                SortedIndex = valueElement.SortedIndex.ToString("00000"),
                UserName = valueElement.UserName,
                TextInfo = valueElement.UserName,
                DetailTextInfo = $"#{valueElement.SipId}{beaconName}",
                UniqueKey = uniqueKey,
                CurrentType = typeElement,
            };
            return item;
        }
		
        protected virtual void AddDataGroup(List<string> ids)
        {
			AddDataGroup(ids, false);
        }
		
        /// <summary>
        /// Declared async void, so callers start it and do not wait for it to finish. It loads
        /// every group when ids is null, otherwise only the listed groups that exist.
        /// </summary>
        public virtual async void AddDataGroup(List<string> ids, bool dontReload)
        {
            if (!AddDataGroupInited)
            {
                return;
            }
            var groupValues = new List<TypeItem>();
            
            var tableRemovedItems = new List<TypeItem>();
            var list = new Dictionary<string, RadioType>();
			
			if (ids == null)
			{
				var arr = new List<string>();
				arr.AddRange(AppData.GroupList.Keys);
				foreach (var valueKey in arr)
				{
					TryCatchMethod.ActionTryCatch(
						()=>
						{
							list.Add(valueKey, AppData.GroupList[valueKey]);
						});
				}
			}
			else
			{
				TryCatchMethod.ActionTryCatch(
					()=>
					{
						foreach (var idItems in ids)
						{
							TryCatchMethod.ActionTryCatch(
							()=>
							{
								if (AppData.GroupList.ContainsKey(idItems))
								{
									list.Add(idItems, AppData.GroupList[idItems]);
								}
							});
						}
					});	
			}
			
            foreach (var valueGroup in list)
            {
				TryCatchMethod.ActionTryCatch(
				()=>
				{
					var nameGroup = valueGroup.Value.UserName;
					var detailGroup = "";
					detailGroup =valueGroup.Value.ServerName;
					
					GroupConnectionState groupState = AppData.StateGroup(valueGroup.Key);
					var groupState1 = AppData.GetHomeGroupState(valueGroup.Key);
					// Active groups are online when connected and offline otherwise. Any other
					// state gives non, and a true home-group state overrides all of these with
					// subscribe.
					var typeElement1 = valueGroup.Value.State == RadioState.Active
						? groupState == GroupConnectionState.Connected ? ElementTableType.online : ElementTableType.offline
						: ElementTableType.non;
					if (groupState1)
					{
						typeElement1 = ElementTableType.subscribe;
					}

					var item = new TypeItem
					{

						IndexUpdate = valueGroup.Value.IndexUpdate,
						CurrentTypeCell = TypeSwich.Group,
						CurrentType = typeElement1,
						ID = valueGroup.Value.SipId,
						SortedIndex = valueGroup.Value.SortedIndex.ToString("00000"),
						IcoName = valueGroup.Value.IcoPath,
						UserName = valueGroup.Value.UserName,
						TargetSystem = valueGroup.Value.TargetSystem,
						TextInfo = nameGroup,
						DetailTextInfo = detailGroup,
						UniqueKey = valueGroup.Key
					};
					// Unregistered groups go straight to the removal list and never reach the
					// search filter.
					if (valueGroup.Value.State == RadioState.Unregister)
					{
						tableRemovedItems.Add(item);
					}
					else
					{
						groupValues.Add(item);
					}
				});
				
            }
			
			var tableItemsAdd = new List<TypeItem>();
			
			// Groups that fail the search are appended to tableRemovedItems next to the
			// unregistered ones.
			FindedList(out tableItemsAdd, ref tableRemovedItems, groupValues);
			
			
            // A failed partial removal restarts with a full group reload and skips the add; a
            // failed full reload still goes on to add rows.
            if (!await RemoveRange(TypeSwich.Group, tableRemovedItems))
            {
                if (ids != null)
                {
                    AddDataGroup(null);
                    return;
                }
            }

            
            // Rows are added only after the removal has finished.
            AddRangeTable(TypeSwich.Group, tableItemsAdd, dontReload);
        }
		
		
        protected virtual void AddDataRadio(List<string> ids)
        {
			AddDataRadio(ids, false, false);
        }
        /// <summary>
        /// Returns early in SimplifiedMode as well as before the Radio tab has been opened, so
        /// radios never load while only groups are shown.
        /// </summary>
        public async void AddDataRadio(List<string> ids, bool dontReload, bool reloadOnlyAdded, bool filter = false)
        {
            if (!AddDataRadioInited)
            {
                return;
            }
			
			if (AppData.SimplifiedMode)
			{
				return;
			}

			// A large partial update becomes a full reload. For example, 600 ids with dontReload
			// false clears the table and reloads every radio, while 600 ids with dontReload true
			// stays a partial update.
			if (!dontReload && ids != null && ids.Count > 500)
			{
				 ids = null;
				ClearTableData(TypeSwich.Radio);
			}
			if (ids == null)
			{
                 CloseTimerAddDataRange();
			}

            var tableItemsAdd = new List<TypeItem>();
			var withGpsItems = new List<TypeItem>();
			var noGpsItems = new List<TypeItem>();
			var offlineItems = new List<TypeItem>();
            var removedItems = new List<TypeItem>();
			var beaconsItems = new List<TypeItem>();

			 AddSortedRadio(ref tableItemsAdd, ref withGpsItems, ref noGpsItems, ref offlineItems, ref removedItems, ref beaconsItems, ids);
            
            var alarmItems = new List<TypeItem>();
			var tableItemsAddGPS = new List<TypeItem>();
			var tableItemsAddNoGPS = new List<TypeItem>();
			var tableItemsAddOffline = new List<TypeItem>();
			var tableItemsAddBeacon = new List<TypeItem>();
			
			
			
			// Each bucket is searched separately, and all rejects go into the shared removedItems
			// list.
			FindedList(out alarmItems, ref removedItems, tableItemsAdd);
			FindedList(out tableItemsAddBeacon, ref removedItems, beaconsItems);
			FindedList(out tableItemsAddGPS, ref removedItems, withGpsItems);
			FindedList(out tableItemsAddNoGPS, ref removedItems, noGpsItems);
			FindedList(out tableItemsAddOffline, ref removedItems, offlineItems);
			// A category whose toggle is false moves its whole bucket to removal, even rows that
			// match the search. In this class every toggle returns false, so every row ends up
			// removed.
			if (!BEACONON)
			{
				removedItems.AddRange(tableItemsAddBeacon);
				tableItemsAddBeacon.Clear();
			}
			if (!ONGPSON)
			{
				removedItems.AddRange(tableItemsAddGPS);
				tableItemsAddGPS.Clear();
			}
			if (!ONGPSOFF)
			{
				removedItems.AddRange(tableItemsAddNoGPS);
				tableItemsAddNoGPS.Clear();
			}
			if (!OFF)
			{
				removedItems.AddRange(tableItemsAddOffline);
				tableItemsAddOffline.Clear();
			}
			if (!ALARM)
			{
				removedItems.AddRange(alarmItems);
				alarmItems.Clear();
			}
			
            // A failed removal during a partial update restarts as a full reload with dontReload
            // false and skips the add. A failed full reload still adds its rows.
            if (!await RemoveRange(TypeSwich.Radio, removedItems))
            {
				if (ids != null)
				{
					AddDataRadio(null);
					 return;
				}
                
            }
            
            AddRangeTable(TypeSwich.Radio, dontReload: dontReload, reloadOnlyAdded: reloadOnlyAdded, tableItemsAddAlarm: alarmItems, tableItemsAddBeacons: tableItemsAddBeacon, tableItemsAddGPS: tableItemsAddGPS, tableItemsAddNoGPS: tableItemsAddNoGPS, tableItemsAddOffline: tableItemsAddOffline);
        }
		
        protected virtual void AddDataDispatch(List<string> ids)
        {
			AddDataDispatch(ids, false);
        }
		
        /// <summary>
        /// Rows are always built from the whole DispatcherList. The ids argument only decides the
        /// full-reload fallbacks below.
        /// </summary>
        public async void AddDataDispatch(List<string> ids, bool dontReload)
        {
            if (!AddDataDispatchInited)
            {
                return;
            }
			var dispatcherValues = new List<TypeItem>();
			var dispatcherRemovedValues = new List<TypeItem>();
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					var arr = new List<string>();
					arr.AddRange(AppData.DispatcherList.Keys);
					foreach (var keyValue in arr)
					{
						TryCatchMethod.ActionTryCatch(
							()=>
							{
								var stringItem = "";
				            
								var item = AppData.DispatcherList[keyValue];
				            
								// The suffix shows the online count only when it is above one:
								// three gives " (3 Online)", one gives " (Online)" and zero adds
								// nothing. The word comes from
								// Localize.CurrentLanguage.Menu_Online.
								if (item.Dispatchers.Count > 0)
								{
									if (item.Dispatchers.Count > 1)
									{
										stringItem = $" ({item.Dispatchers.Count} {Localize.CurrentLanguage.Menu_Online})";
									}
									else
									{
										stringItem = $" ({Localize.CurrentLanguage.Menu_Online})";
									}

								}
								var typeElement = item.State == RadioState.Active
									? ElementTableType.online
									: ElementTableType.offline;
				            
								var tableItem = new TypeItem()
								{
									IndexUpdate = item.IndexUpdate,
									CurrentTypeCell = item.System ? TypeSwich.TrbonetSystem : TypeSwich.Dispatcher,
									ID = item.SipId,
									IcoName = item.IcoPath,
									TextInfo = item.UserName,
									UserName = item.UserName,
									DetailTextInfo = $"#{item.SipId}{stringItem}",
									CurrentType = typeElement,
									UniqueKey = keyValue
								};
								if (item.State == RadioState.Unregister)
								{
									dispatcherRemovedValues.Add(tableItem);
								}
								else
								{
									dispatcherValues.Add(tableItem);
								}
							});
					
						
					}
				});	
			
			var tableItemsAdd = new List<TypeItem>();
			FindedList(out tableItemsAdd, ref dispatcherRemovedValues, dispatcherValues);
			
            // A partial update that would remove more than 100 rows becomes a full reload instead.
            if (ids != null && dispatcherRemovedValues != null && dispatcherRemovedValues.Count > 100)
            {
                AddDataDispatch(null);
                return;
            }

            if (!await RemoveRange(TypeSwich.Dispatcher, dispatcherRemovedValues))
            {
                if (ids != null)
                {
                    AddDataDispatch(null);
                    return;
                }
            }
			
            AddRangeTable(TypeSwich.Dispatcher, tableItemsAdd, dontReload);
        }
        #endregion
		
        /// <summary>
        /// Group and dispatcher callers pass list, and the radio caller passes the five per-bucket
        /// lists. The base method adds nothing.
        /// </summary>
        public virtual void AddRangeTable(TypeSwich currentTypeSwitch, List<TypeItem> list = null, bool dontReload = false, bool reloadOnlyAdded = false, List<TypeItem> tableItemsAddAlarm = null, List<TypeItem> tableItemsAddBeacons = null, List<TypeItem> tableItemsAddGPS = null, List<TypeItem> tableItemsAddNoGPS = null, List<TypeItem> tableItemsAddOffline = null)
        {
            
        }

        protected virtual bool AllFilters => false;

        public virtual void CloseTimerAddDataRange()
        {
        }


        /// <summary>
        /// The tab value is stored before loading so that AddRange's tab check matches. The first
        /// visit, or a call with filter set, clears the table and loads fully. Later visits refresh
        /// with dontReload true.
        /// </summary>
        public virtual void RadioClick(bool filter = false)
        {
            SetButtonInterface(TypeSwich.Radio);
            CloseTimerFilter();
            CloseTimerAddDataRange();
            СurrentTypeSwitch = TypeSwich.Radio;
			HideSearch();
			if (_adapterCreated)
			{
				if (!AddDataRadioInited || filter)
				{
					AddDataRadioInited = true;
					 ClearTableData(TypeSwich.Radio);
					 AddDataRadio(null);
				}
				else
				{
					AddDataRadio(null, true, false);
				}
			}
        }

        /// <summary>
        /// Same pattern as RadioClick for groups: the first visit clears the table and loads fully,
        /// later visits refresh with dontReload true.
        /// </summary>
        public virtual void TalkGroupClick()
        {
            SetButtonInterface(TypeSwich.Group);
            CloseTimerFilter();
            СurrentTypeSwitch = TypeSwich.Group;
			HideSearch();
			if (_adapterCreated)
			{
				if (!AddDataGroupInited)
				{
					AddDataGroupInited = true;
					 ClearTableData(TypeSwich.Group);
					 AddDataGroup(null);
				}
				else
				{
					AddDataGroup(null, true);
				}
			}
        }

        /// <summary>
        /// Same pattern for dispatchers. The first visit loads fully, later visits refresh with
        /// dontReload true.
        /// </summary>
        public virtual void DispatchersClick()
        {
            SetButtonInterface(TypeSwich.Dispatcher);
            CloseTimerFilter();
            СurrentTypeSwitch = TypeSwich.Dispatcher;
			HideSearch();
			if (_adapterCreated)
			{
				if (!AddDataDispatchInited)
				{
					AddDataDispatchInited = true;
					 ClearTableData(TypeSwich.Dispatcher);
					 AddDataDispatch(null);
				}
				else
				{
                    AddDataDispatch(null, true);
				}
			}
        }
        
        public virtual void MicState()
        {
            
        }
        public virtual void SetLanguage()
        {

        }
        
        public virtual void WarningTrbo()
        {
            
        }

        public virtual void PTTBoxWindowInit()
        {
            
        }

        public virtual void GroupInit()
        {
        }
        public virtual void CloseTimerFilter()
        {
        }
        public virtual void ShowCallAlertWindow()
        {
        }
        public virtual void VerifyConnection()
        {
        }
        public virtual void ShowAlarmWindow()
        {
        }

        public virtual void Reconnect()
        {
        }

        public virtual void ResetPosition(TypeSwich currentType)
        {
        }

        /// <summary>
        /// The base version reports failure. Callers treat false as a failed removal, so every
        /// partial update here turns into a full reload.
        /// </summary>
        public virtual async Task<bool> RemoveRange(TypeSwich currentTypeSwitch, List<TypeItem> list)
        {
             return await Task.Run(() =>
            {
                return false;
            });
        }
		public virtual void ClearTableData(TypeSwich currentTypeSwitch)
        {
        }

        public virtual void SetButtonInterface(TypeSwich typeSwich)
        {
        }

        public virtual void ClearList()
        {
        }
		/// <summary>
		/// Category toggles read by AddDataRadio. False means that bucket is hidden by moving it to
		/// removal.
		/// </summary>
		public virtual bool ONGPSON
		{
			get{ return false; }
		}
		public virtual bool BEACONON
		{
			get{ return false; }
		}
		public virtual bool ONGPSOFF
		{
			get{ return false; }
		}
		public virtual bool OFF
		{
			get{ return false; }
		}
		public virtual bool ALARM
		{
			get{ return false; }
		}

        public virtual void HideSearch()
        {
        }

        public virtual void SetTimerLocation()
        {
			
        }
        public virtual void StopTimerLocation()
        {
			
        }

		#region PTT

		/// <summary>
		/// Returns ptt when the session has no entry in ParseInfo.ListInviteInfo, otherwise that
		/// invite's CurrentMode.
		/// </summary>
		public CallMode GetMode(long sessionId)
		{
			var mode = CallMode.ptt;
			TryCatchMethod.ActionTryCatch(
				()=>
				{
					if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
					{
						mode = ParseInfo.ListInviteInfo[sessionId].CurrentMode;
					}
				});
			return mode;
		}
        /// <summary>
        /// Target of OnInviteIncomingEvent, wired in InitEvent. It is empty in this class.
        /// </summary>
        public virtual void OpenPTT(long sessionId)
		{
            
		}
		#endregion
    }
