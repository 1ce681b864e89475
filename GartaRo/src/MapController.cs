/*
 * Drives a Google Maps view of radios and beacons. It keeps one marker per entry of
 * AppData.RadioList and AppData.BeaconRegisterList in _markersList, and shows or hides those
 * markers by the map filter settings and the current search text. The view lifecycle methods
 * attach the toolbar, map and EventManager handlers, but no marker is drawn until MapReady sets
 * _mapReady, and ClearAll resets that flag. Radio and beacon update events flow through
 * UpdateRadio and UpdateBeacon into AddMarker. A one-shot navigation timer later moves the camera
 * back to the selected marker, and the camera position is saved to and restored from DataValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using AndroidBase;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using AndroidApplication = Android.App.Application;
using SAction = System.Action;

namespace GartaRo
{
    public class MapController
    {
        /// <summary>
        /// One-shot timer that moves the camera back to the selected marker. It is null whenever no
        /// countdown is pending, and StartTimerNavigation relies on that to decide whether to build
        /// a new timer.
        /// </summary>
        protected System.Threading.Timer _timerNavigation;

        /// <summary>
        /// Marker the camera follows. A marker tap, a forced search with exactly one hit,
        /// NavigateMarker or a refreshed open info window sets it, and closing the info window
        /// clears it.
        /// </summary>
        private Marker _userMarker;

        /// <summary>
        /// This field and the other delegate fields below are static, so the EventManager
        /// subscriptions made through their setters are shared by every MapController instance.
        /// Each setter detaches the previously stored delegate before it attaches the new one.
        /// </summary>
        protected static SAction _openPttWindowEvent;

        protected static Action<bool> _locationPermissionAction;

        /// <summary>
        /// Debounce timer for search text. Each QueryTextChange call stops the previous timer and
        /// replaces it with a new one.
        /// </summary>
        private System.Timers.Timer _timerQuery;
        /// <summary>
        /// Records whether the map event handlers are attached, so that RegisterWindowClick and
        /// UnregisterWindowClick each act only once per attach/detach cycle.
        /// </summary>
        private bool _infoWindowClickInited;

        protected static System.Action<MessageKeyType> _addRadioAction;

        protected static System.Action<string> _updateBeaconAction;

        /// <summary>
        /// Gate for marker drawing, camera-zoom capture and camera saving. Only MapReady sets it,
        /// and ClearAll clears it.
        /// </summary>
        private bool _mapReady;

        /// <summary>
        /// Change(-1, -1) disarms the timer before it is disposed. The field is nulled outside the
        /// guarded block, so the next StartTimerNavigation builds a fresh timer even if the guarded
        /// block throws.
        /// </summary>
        protected void StopTimerNavigation()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                _timerNavigation?.Change(-1, -1);
                _timerNavigation?.Dispose();
            });
            _timerNavigation = null;
        }

        /// <summary>
        /// Creates a timer only when none exists, so calling this while a countdown runs keeps the
        /// original deadline. Callers that want a full new delay call StopTimerNavigation first.
        /// The due time is AppData.TimeNavigateUser and the period is -1, so the timer fires once.
        /// </summary>
        protected void StartTimerNavigation()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (_timerNavigation == null) _timerNavigation = new System.Threading.Timer(obj =>
                {
                    // The callback runs on a thread-pool thread, so the camera move is posted to
                    // the application context. The timer then tears itself down, which lets the
                    // next start create a new one.
                    OnMainThread(() => NavigateUser(false));
                    StopTimerNavigation();
                }, null, AppData.TimeNavigateUser, -1);
            });
        }

        /// <summary>
        /// Posts the action asynchronously to the application's SynchronizationContext and returns
        /// at once. The action later runs inside ActionTryCatch, and a null action does nothing.
        /// </summary>
        public void OnMainThread(System.Action action)
        {
            AndroidApplication.SynchronizationContext.Post(_ =>
            {
                TryCatchMethod.ActionTryCatch(delegate
                {
                    action?.Invoke();
                });
            }, null);
        }

        /// <summary>
        /// A tap on the my-location button restarts the countdown from zero. The camera therefore
        /// moves back to the selected marker, or to the device position, a full
        /// AppData.TimeNavigateUser after the tap.
        /// </summary>
        private void MyLocationButtonEvent(object sender, GoogleMap.MyLocationButtonClickEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                StopTimerNavigation();
                StartTimerNavigation();
            });
        }

        /// <summary>
        /// Stores the device position as the target NavigateUser falls back to when no marker is
        /// selected. StartTimerNavigation does not reset a running countdown, so frequent location
        /// updates do not postpone navigation.
        /// </summary>
        private void MyLocationChanged(object sender, GoogleMap.MyLocationChangeEventArgs e)
        {
            var location = e.Location;
            _myLocation = new LatLng(location.Latitude, location.Longitude);

            StartTimerNavigation();
        }

        /// <summary>
        /// Every camera change, including the animations NavigateUser starts, restarts the
        /// countdown once the map is ready. It also records the current zoom, so the next automatic
        /// move keeps the zoom level the user chose.
        /// </summary>
        private void CameraChangeEvent(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(StartTimerNavigation);
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (!_mapReady) return;
                _zoomCamera = MapsActivity.NewInstance().Map.CameraPosition.Zoom;
                StopTimerNavigation();
                StartTimerNavigation();
            });
        }

        /// <summary>
        /// Animates the camera to the selected marker at _zoomCamera and reopens that marker's info
        /// window. With no selected marker it falls back to the last device location, and with
        /// neither it does nothing.
        /// </summary>
        public void NavigateUser(bool autoZoom)
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (_userMarker != null)
                {
                    MapsActivity.NewInstance().Map.AnimateCamera(
                        CameraUpdateFactory.NewLatLngZoom(_userMarker.Position, _zoomCamera));
                    _userMarker.ShowInfoWindow();
                }
                else
                {
                    if (_myLocation != null)
                        MapsActivity.NewInstance().Map.AnimateCamera(
                            CameraUpdateFactory.NewLatLngZoom(_myLocation, _zoomCamera));
                }
            });
        }

        /// <summary>
        /// A tapped marker becomes the camera target, and the countdown starts so the camera later
        /// moves back to it.
        /// </summary>
        public void MarkerClickEvent(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                var marker = e.Marker;
                marker.ShowInfoWindow();
                _userMarker = marker;
                StartTimerNavigation();
            });
        }

        /// <summary>
        /// Closing the info window drops the selection and cancels any pending move, so the camera
        /// stays where the user left it.
        /// </summary>
        public void InfoWindowCloseEvent(object sender, GoogleMap.InfoWindowCloseEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                StopTimerNavigation();
                _userMarker = null;
            });
        }

        /// <summary>
        /// Runs only when the current registration allows private full-duplex calls. It turns a
        /// tapped info window into a confirmation dialog for the radio the marker stands for.
        /// </summary>
        public void InfoWindowClickEvent(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            if (!AppData.CurrentRegisterService.PrivateFullDuplexCalls) return;
            var snippet = e.Marker.Snippet;

            string uniqueKey = "";

            // A snippet without '#' is ignored. Otherwise every '#' is stripped to form the radio
            // key, so a snippet "#57" gives the key "57".
            if (!snippet.Contains("#"))
            {
                return;
            }

            TryCatchMethod.ActionTryCatch(delegate { uniqueKey = snippet.Replace("#", ""); });
            if (AppData.RadioList.ContainsKey(uniqueKey))
            {
                var message = Localize.CurrentLanguage.Map_OpenPttMessage + " (" + e.Marker.Title + ")?";
                var messageKeyType = new MessageKeyType
                {
                    UniqueKey = uniqueKey,
                    UserName = AppData.RadioList[uniqueKey].UserName,
                    TypeUser = TypeSwich.Radio
                };

                // PTT support and call availability are checked when the user confirms, not when
                // the dialog opens. PTT is preferred, a call is the fallback, and the action does
                // nothing if neither is available.
                SAction action = () =>
                {
                    if (AppData.SupportPTT(messageKeyType))
                    {
                        MainController.Instance.OpenPTT(messageKeyType);
                    }
                    else if (AppData.HasCall(messageKeyType))
                    {
                        MainController.Instance.OpenCall(messageKeyType, false);
                    }
                };
                MainController.Instance.ShowDialogOkNo(message, action, "TRBOnet Mobile", "", "", null, "", null);
            }
        }

        /// <summary>
        /// Attaches MapReady and the EventManager handlers, then enables the my-location layer.
        /// Markers appear only once MapReady has run.
        /// </summary>
        public void ViewDidAppear()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                SubscribeEvent();
                MyLocationEnabled();
            });
        }

        protected static SAction OpenPttWindowEvent
        {
            set
            {
                // The stored delegate is the one detached. Assigning the same method again
                // therefore removes and re-adds a single subscription instead of doubling it,
                // because delegates with the same target and method compare equal.
                if (_openPttWindowEvent != null) EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
                if (value != null) EventManager.OpenPttWindowEvent += value;

                _openPttWindowEvent = value;
            }
        }

        /// <summary>
        /// SaveMapPosition runs before ClearAll because it does nothing once _mapReady has been
        /// cleared.
        /// </summary>
        public void DestroyView()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                SaveMapPosition();
                UnregisterWindowClick();
                ClearAll();
            });
        }

        protected static Action<bool> LocationPermissionAction
        {
            set
            {
                if (_locationPermissionAction != null)
                    EventManager.LocationPermissionAction -= _locationPermissionAction;
                if (value != null) EventManager.LocationPermissionAction += value;

                _locationPermissionAction = value;
            }
        }

        public void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                // Resets the zoom to 14 and clears every toolbar callback before attaching this
                // view's own handlers, so handlers left by another screen do not fire here. Icons
                // 3 to 5 stay unassigned.
                _zoomCamera = 14;
                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.QueryTextChange = null;
                NavigationUi.Instance.AppActivityMain.SearchItemClick = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;

                NavigationUi.Instance.AppActivityMain.SearchItemClick += SearchItemClick;
                NavigationUi.Instance.AppActivityMain.QueryTextChange += QueryTextChange;
                NavigationUi.Instance.AppActivityMain.BarIco1Click += ShowFilter;
                NavigationUi.Instance.AppActivityMain.BarIco2Click += NavigationUi.Instance.AppActivityMain.ShowSearchComponent;
                
                // Both calls return early unless MapReady has already run, so on a first
                // appearance the markers come from MapReady instead.
                UpdateAnnotations();
                MapShowAnnotations();
                LocationPermissionAction = LocationPermission;
                MyLocationEnabled();
                NavigationUi.Instance.GetLocationPermission(true);
            });
        }

        /// <summary>
        /// Turns a picked suggestion key into the display text used for an exact search. A key
        /// containing '.' that is found among beacons gives, for example, Name "Gate", Major 1 and
        /// Minor 2, which become "Gate(1.2)". Any other key is looked up as a radio and becomes
        /// "UserName(key)". A key that is not a radio makes the indexer throw, and the raw key is
        /// used instead.
        /// </summary>
        protected void SearchItemClick(string textItem)
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                var beacon = textItem.Contains(".");
                string searchText = "";
                if (beacon && AppData.BeaconRegisterList.ContainsKey(textItem))
                {
                    var brt = AppData.BeaconRegisterList[textItem];
                    searchText = brt.Name+"(" + brt.Major + "." + brt.Minor + ")";
                }
                else
                {
                   
                    try
                    {
                        searchText = AppData.RadioList[textItem].UserName + "(" + textItem + ")";
                    }
                    catch
                    {
                        searchText = textItem;
                    }
                }
                
                // _lockSearch makes the one-argument QueryTextChange return early while SetQuery
                // updates the search box. Only the forced search below then runs.
                _lockSearch = true;
                NavigationUi.Instance.AppActivityMain.SearchViewComponent.SetQuery(searchText, false);
                NavigationUi.Instance.AppActivityMain.HideSearchInput();
                QueryTextChange(searchText, true);
                _lockSearch = false;
            });
        }

        /// <summary>
        /// Stops the pending debounce timer, so its Elapsed handler does not run for superseded
        /// text.
        /// </summary>
        protected void CloseTimerFilter()
        {
            
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (_timerQuery != null)
                {
                    _timerQuery.Stop();
                    _timerQuery = null;
                }
            });
           
        }

        /// <summary>
        /// Entry point for typed text. It starts a non-forced search, or does nothing while
        /// _lockSearch is set.
        /// </summary>
        protected void QueryTextChange(string text)
        {
            if (_lockSearch) return;
            QueryTextChange(text, false);
        }

        /// <summary>
        /// Debounces searching: each call cancels the previous timer and starts a 500 ms timer with
        /// AutoReset off, so only the last text entered within that window is processed. The
        /// non-forced mode shows suggestions built from substring matches. The forced mode requires
        /// an exact match and moves the camera to a single hit. In both modes, marker visibility is
        /// updated for every radio and beacon that has a marker.
        /// </summary>
        public void QueryTextChange(string text, bool force)
        {
            Console.WriteLine("QueryTextChange =" + text);
            CloseTimerFilter();
            TryCatchMethod.ActionTryCatch(delegate
            {
                _timerQuery = new System.Timers.Timer(500) { AutoReset = false };
                _timerQuery.Elapsed += (sender, e) => MainThread.Work(() =>
                {
                    TryCatchMethod.ActionTryCatch(delegate
                    {
                        // Sorted by lowercase name plus SIP id, or name plus key for beacons, so
                        // suggestions appear alphabetically. The values are the keys of RadioList
                        // or BeaconRegisterList that SearchItemClick later receives.
                        var itemList = new SortedDictionary<string, string>();
                        itemList.Clear();

                        if (!string.IsNullOrEmpty(text))
                        {
                            text = text.ToLower();
                            text = text.Trim();
                        }

                        foreach (var obj in AppData.RadioList)
                        {
                            if (ValueInFilter(obj.Value) && InSearch(obj.Value, text, force))
                            {
                                var key = (obj.Value.UserName + obj.Value.SipId).ToLower();
                                // Add throws on a duplicate sort key, which ends the rest of this
                                // pass inside ActionTryCatch.
                                itemList.Add(key, obj.Key);

                                if (_markersList.ContainsKey(obj.Key))
                                {
                                    _markersList[obj.Key].CurrentMarker.Visible = true;
                                }
                            }
                            else if (_markersList.ContainsKey(obj.Key))
                            {
                                _markersList[obj.Key].CurrentMarker.Visible = false;
                            }
                        }

                        foreach (var obj in AppData.BeaconRegisterList)
                        {
                            if (DataValues.Instance.MapFilterBeacon  && BeaconInSearch(obj.Value, text, force))
                            {
                                var key = (obj.Value.Name + obj.Key).ToLower();
                                itemList.Add(key, obj.Key);

                                if (_markersList.ContainsKey(obj.Key))
                                {
                                    _markersList[obj.Key].CurrentMarker.Visible = true;
                                }
                            }
                            else if (_markersList.ContainsKey(obj.Key))
                            {
                                _markersList[obj.Key].CurrentMarker.Visible = false;
                            }
                        }

                        // Empty text still makes every in-filter marker visible above, because the
                        // search helpers return true for it. The suggestion list, however, is
                        // emptied.
                        if (string.IsNullOrEmpty(text)) itemList.Clear();

                        if (!force)
                        {
                            NavigationUi.Instance.AppActivityMain.SetSearchItems(itemList);
                        }
                        else
                        {
                            // The camera moves only when the exact search finds exactly one entry.
                            // Hiding and then showing the info window forces its content to
                            // redraw, and the marker becomes the camera target.
                            if (itemList.Count == 1)
                            {
                                foreach (var item in itemList)
                                {
                                    if (_markersList.ContainsKey(item.Value))
                                    {

                                        MapsActivity.Instance.Map.AnimateCamera(
                                            CameraUpdateFactory.NewLatLngZoom(
                                                _markersList[item.Value].CurrentMarker.Position, 14));
                                        _markersList[item.Value].CurrentMarker.HideInfoWindow();
                                        _markersList[item.Value].CurrentMarker.ShowInfoWindow();
                                        _userMarker = _markersList[item.Value].CurrentMarker;
                                    }
                                }
                            }

                            // Null clears the suggestion list after a forced search.
                            NavigationUi.Instance.AppActivityMain.SetSearchItems(null);
                        }
                    });
                });
                _timerQuery.Start();
            });
        }

        /// <summary>
        /// Returns true for empty text. Otherwise it compares against the lowercased
        /// "Name(Major.Minor)": Name "Gate", Major 1 and Minor 2 give "gate(1.2)". A non-forced
        /// search for "te(1" matches as a substring, while a forced search needs exactly
        /// "gate(1.2)".
        /// </summary>
        private bool BeaconInSearch(BeaconRegisterType beacon, string searchText, bool force = false)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                searchText = searchText.ToLower();
                searchText = searchText.Trim();
            }
            
            if (string.IsNullOrEmpty(searchText)) return true;
            var beaconText = (beacon.Name + "(" + beacon.Major + "." + beacon.Minor + ")").ToLower();
            if (force) return beaconText == searchText;
            return beaconText.Contains(searchText);
        }

        /// <summary>
        /// Same rule for radios, using the lowercased "UserName(SipId)". UserName "Unit" and SipId
        /// 42 give "unit(42)", so "it(4" matches non-forced and only "unit(42)" matches forced.
        /// </summary>
        private bool InSearch(RadioType radio, string searchText, bool force = false)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                searchText = searchText.ToLower();
                searchText = searchText.Trim();
            }
            
            if (string.IsNullOrEmpty(searchText)) return true;
            var userText = (radio.UserName + "(" + radio.SipId).ToLower()+")";
            if (force) return userText == searchText;
            return userText.Contains(searchText);
        }

        /// <summary>
        /// Remembers the selected marker's title before the filter dialog opens. MapShowAnnotations
        /// then moves the camera back to that marker if the filter change re-creates it.
        /// </summary>
        private void ShowFilter()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (_userMarker != null) 
                    _titleNavigate = _userMarker.Title;
                FilterMapActivity.Instance.OpenDialog(0);
            });
        }

        private void HideFilter()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                FilterMapActivity.Instance.CloseDialog();
            });
        }

        /// <summary>
        /// The camera is saved before ClearAll drops _mapReady. The remaining steps stop the search
        /// timer, close the filter dialog and detach the event handlers.
        /// </summary>
        public void ViewDidDisappear()
        {
            LocationPermissionAction = null;
            SaveMapPosition();
            ClearAll();
            CloseTimerFilter();
            HideFilter();
            UnscribeEvent();
        }

        private void LocationPermission(bool state)
        {
            MyLocationEnabled();
        }

        /// <summary>
        /// Turns on the my-location layer only when the map exists. LocationPermission calls it
        /// again whenever the permission state is reported.
        /// </summary>
        private void MyLocationEnabled()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (MapsActivity.NewInstance().Map != null)
                {
                    MapsActivity.NewInstance().Map.MyLocationEnabled = true;
                }
            });
        }

        /// <summary>
        /// Detaches the six map handlers only if RegisterWindowClick attached them, and clears the
        /// flag first.
        /// </summary>
        public void UnregisterWindowClick()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (!_infoWindowClickInited) return;
                _infoWindowClickInited = false;

                MapsActivity.NewInstance().Map.InfoWindowClick -= InfoWindowClickEvent;
                MapsActivity.NewInstance().Map.MarkerClick -= MarkerClickEvent;
                MapsActivity.NewInstance().Map.InfoWindowClose -= InfoWindowCloseEvent;
                MapsActivity.NewInstance().Map.CameraChange -= CameraChangeEvent;
                MapsActivity.NewInstance().Map.MyLocationButtonClick -= MyLocationButtonEvent;
                MapsActivity.NewInstance().Map.MyLocationChange -= MyLocationChanged;
            });
        }

        /// <summary>
        /// Each handler is removed before it is added, so no handler is attached twice even if the
        /// flag and the map's subscriptions get out of step.
        /// </summary>
        private void RegisterWindowClick()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (_infoWindowClickInited) return;

                MapsActivity.NewInstance().Map.CameraChange -= CameraChangeEvent;
                MapsActivity.NewInstance().Map.CameraChange += CameraChangeEvent;

                MapsActivity.NewInstance().Map.MyLocationButtonClick -= MyLocationButtonEvent;
                MapsActivity.NewInstance().Map.MyLocationButtonClick += MyLocationButtonEvent;

                MapsActivity.NewInstance().Map.MyLocationChange -= MyLocationChanged;
                MapsActivity.NewInstance().Map.MyLocationChange += MyLocationChanged;

                MapsActivity.NewInstance().Map.InfoWindowClose -= InfoWindowCloseEvent;
                MapsActivity.NewInstance().Map.InfoWindowClose += InfoWindowCloseEvent;

                MapsActivity.NewInstance().Map.MarkerClick -= MarkerClickEvent;
                MapsActivity.NewInstance().Map.MarkerClick += MarkerClickEvent;

                MapsActivity.NewInstance().Map.InfoWindowClick -= InfoWindowClickEvent;
                MapsActivity.NewInstance().Map.InfoWindowClick += InfoWindowClickEvent;

                _infoWindowClickInited = true;
            });
        }

        /// <summary>
        /// Joins the enum name and the key with '#', so Radio and "12" give "Radio#12".
        /// </summary>
        private string GetMapKey(TypeSwich curentType, string uniqueKey)
        {
            return curentType + "#" + uniqueKey;
        }

        /// <summary>
        /// Adds markers only for entries that have none yet; existing markers are refreshed by
        /// UpdateAnnotations. Radios without MapInfo or outside the filter are skipped, as are
        /// beacons without a location or any beacon while the beacon filter is off. A new marker
        /// whose title equals _titleNavigate becomes the camera target.
        /// </summary>
        public void MapShowAnnotations()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (!_mapReady) return;
                if (MapsActivity.NewInstance().Map != null)
                {
                    RegisterWindowClick();
                   
                    foreach (var radio in AppData.RadioList)
                    {
                        if (_markersList.ContainsKey(radio.Key))
                        {
                           
                        }else
                        {
                            if (string.IsNullOrEmpty(radio.Value.MapInfo) ||
                                !ValueInFilter(radio.Value)) continue;
                            AddMarker(radio.Key, radio.Value.MapInfo, radio.Value.UserName, radio.Value.SipId.ToString(),
                                TypeSwich.Radio);
                            NavigateMarker(radio.Key, _titleNavigate);
                        }
                    }

                    foreach (var radio in AppData.BeaconRegisterList)
                    {
                        if (_markersList.ContainsKey(radio.Key))
                        {
                           
                        }else
                        {
                            if (string.IsNullOrEmpty(radio.Value.Location)||
                                !DataValues.Instance.MapFilterBeacon) continue;
                            AddMarker(radio.Key, radio.Value.Location, radio.Value.Name, radio.Key,
                                TypeSwich.Beacon);
                            NavigateMarker(radio.Key, _titleNavigate);
                        }
                    }
                    
                    MyLocationEnabled();
                    // The saved title is used for one pass only.
                    _titleNavigate = string.Empty;
                }
            });
        }

        /// <summary>
        /// Revisits only markers that already exist. A radio that still passes the filter is
        /// updated in place, and a beacon is rebuilt while the beacon filter is on. Anything else,
        /// including a key that is now in neither list, is removed from the map and from
        /// _markersList.
        /// </summary>
        public void UpdateAnnotations()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (!_mapReady) return;
                if (MapsActivity.NewInstance().Map != null)
                {
                    foreach (var marker in _markersList.ToList())
                    {
                        if (AppData.RadioList.ContainsKey(marker.Key))
                        {
                            var radio = AppData.RadioList[marker.Key];
                            if (ValueInFilter(radio))
                            {
                                AddMarker(marker.Key, radio.MapInfo, radio.UserName, radio.SipId.ToString(), TypeSwich.Radio);
                                // The loop runs over a copy, so every marker is visited and the
                                // removals (and a beacon's re-add) below do not break it.
                                continue;
                            }
                                
                        }

                        if (AppData.BeaconRegisterList.ContainsKey(marker.Key))
                        {
                            var beacon = AppData.BeaconRegisterList[marker.Key];

                            if (DataValues.Instance.MapFilterBeacon)
                            {
                                AddMarker(marker.Key,
                                    beacon.Location,
                                    beacon.Name,
                                    beacon.Name,
                                    TypeSwich.Beacon);
                                continue;
                            }
                        }

                        marker.Value.CurrentMarker.Remove();
                        _markersList.Remove(marker.Key);
                    }
                }
            });
        }

        /// <summary>
        /// Filter rules are checked in order and the first match decides. Unregistered radios and
        /// radios without MapInfo never show. Next, an alarm uses MapFilterAlarm and an Off state
        /// uses MapFilterOFF. Any other case depends on the location priority, and a radio matching
        /// none of these rules is hidden.
        /// </summary>
        private bool ValueInFilter(RadioType radio)
        {
            if (radio.State == RadioState.OFF_NOTREGISTERED 
                || string.IsNullOrEmpty(radio.MapInfo)) return false;

            if (radio.Alarm)
            {
                return DataValues.Instance.MapFilterAlarm;
            }

            if (radio.State == RadioState.Off)
            {
                return DataValues.Instance.MapFilterOFF;
            }

            // Under radio priority, a beacon fix decides the result before GPS reliability is
            // considered. A radio with a BeaconId and a reliable fix is therefore hidden when
            // MapFilterRadioBeacon is off, even if MapFilterONGPSON is on.
            if (AppData.CurrentLocationType == LocationTypePriority.RADIO_PRIORITY)
            {
                if (!string.IsNullOrEmpty(radio.BeaconId))
                {
                    return DataValues.Instance.MapFilterRadioBeacon;
                }

                var isReliable = LocationConvertor.GetReliableLocation(radio.MapInfo);
                if (isReliable && DataValues.Instance.MapFilterONGPSON) return true;
                if (!isReliable && DataValues.Instance.MapFilterONGPSOFF) return true;
            }

            // Under phone priority, a reliable fix with MapFilterONGPSON shows the radio before
            // the beacon rule is checked. The same radio is therefore shown here even when
            // MapFilterRadioBeacon is off.
            if (AppData.CurrentLocationType == LocationTypePriority.PHONE_PRIORITY)
            {
                var isReliable = LocationConvertor.GetReliableLocation(radio.MapInfo);

                if (isReliable && DataValues.Instance.MapFilterONGPSON) return true;

                if (!string.IsNullOrEmpty(radio.BeaconId))
                {
                    return DataValues.Instance.MapFilterRadioBeacon;
                }

                if (!isReliable && DataValues.Instance.MapFilterONGPSOFF) return true;
            }

            return false;
        }

        /// <summary>
        /// Creates or refreshes the marker for one key, then sets its visibility from the current
        /// search query. The mapInfo string is parsed by LocationConvertor.GetGPS into a position.
        /// </summary>
        private void AddMarker(string key, string mapInfo, string userName, string sipId, TypeSwich currentType)
        {
            
            TryCatchMethod.ActionTryCatch(delegate
            {
                var pAvatar = MapFragment.GetIcoInfo(sipId, currentType);

                var location = LocationConvertor.GetGPS(mapInfo);
                var latLng = new LatLng(location.Latitude, location.Longitude);
                // An existing radio marker is updated in place, and only the title, icon and
                // position that changed are written.
                if (_markersList.ContainsKey(key) && currentType==TypeSwich.Radio)
                {
                    if (_markersList[key].UserName != userName)
                    {
                        _markersList[key].CurrentMarker.Title = userName;
                        _markersList[key].UserName = userName;
                    }

                    if (_markersList[key].IcoInfo.ColorIco != pAvatar.ColorIco ||
                        _markersList[key].IcoInfo.PathIco != pAvatar.PathIco)
                    {
                        _markersList[key].CurrentMarker.SetIcon(DataImages.GetMarkerIcon(pAvatar.PathIco,
                            ResType.RESOURCE, pAvatar.ColorIco, NavigationUi.Instance.HeightIcoMap, currentType));
                        _markersList[key].CurrentMarker.ZIndex = (int) pAvatar.State;
                        _markersList[key].IcoInfo = pAvatar;
                    }

                    if (_markersList[key].MapInfo != mapInfo)
                    {
                        _markersList[key].CurrentMarker.Position = latLng;
                        _markersList[key].MapInfo = mapInfo;
                    }
                }
                else
                {
                    // Beacons, and radios seen for the first time, get a new marker, and any old
                    // marker under the same key is removed from the map first.
                    if (_markersList.ContainsKey(key))
                    {
                        _markersList[key].CurrentMarker.Remove();
                        _markersList.Remove(key);
                    }

                    var markerOption = MapFragment.GetMarker(userName, sipId, pAvatar, latLng, currentType);
                    Marker marker = MapsActivity.NewInstance().Map.AddMarker(markerOption);
                    // The icon state is cast to int as the z-index, so markers are stacked by
                    // state.
                    marker.ZIndex = (int) pAvatar.State;
                    _markersList.Add(key, new MarkerInfo
                    {
                        CurrentMarker = marker,
                        UserName = "",
                        IcoInfo = pAvatar
                    });
                    // Anchors are fractions of the icon image: (0.5, 0) is the middle of the top
                    // edge, for both the marker and its info window.
                    _markersList[key].CurrentMarker.SetInfoWindowAnchor(0.5f, 0);
                    _markersList[key].CurrentMarker.SetAnchor(0.5f, 0);
                }

                
                
                
                // Visibility follows the text in the search box, so an update does not reveal a
                // marker the current search has hidden.
                if (AppData.RadioList.ContainsKey(key))
                {
                    _markersList[key].CurrentMarker.Visible = InSearch(AppData.RadioList[key],NavigationUi.Instance.AppActivityMain.SearchViewComponent.Query);
                }

                if (AppData.BeaconRegisterList.ContainsKey(key))
                {
                    _markersList[key].CurrentMarker.Visible = BeaconInSearch(AppData.BeaconRegisterList[key],NavigationUi.Instance.AppActivityMain.SearchViewComponent.Query);
                }

                
                // An open info window is reopened so its content redraws, and its marker becomes
                // the camera target.
                if (_markersList[key].CurrentMarker.IsInfoWindowShown)
                {
                    _markersList[key].CurrentMarker.ShowInfoWindow();
                    _userMarker = _markersList[key].CurrentMarker;
                }
            });
            
        }

        /// <summary>
        /// Handler for EventManager.UpdateBeacon. It adds or rebuilds the marker while the beacon
        /// filter is on and the beacon has a location, and otherwise removes any marker the id has.
        /// </summary>
        private void UpdateBeacon(string id)
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (!_mapReady) return;
                if (AppData.BeaconRegisterList.ContainsKey(id))
                {
                    var beacon = AppData.BeaconRegisterList[id];

                    if (DataValues.Instance.MapFilterBeacon && !string.IsNullOrEmpty(beacon.Location))
                    {
                        // AddMarker may replace a beacon's marker object, so the previous
                        // selection is kept and matched by title afterwards.
                        var old = _userMarker;
                        AddMarker(id, beacon.Location, beacon.Name, id, TypeSwich.Beacon);
                        NavigateMarker(id, old);
                    }
                    else
                    {
                        if (_markersList.ContainsKey(id))
                        {
                            _markersList[id].CurrentMarker.Remove();
                            _markersList.Remove(id);
                        }
                    }
                }
                else
                {
                    if (_markersList.ContainsKey(id))
                    {
                        _markersList[id].CurrentMarker.Remove();
                        _markersList.Remove(id);
                    }
                }
            });
        }

        /// <summary>
        /// Reselects the rebuilt marker when its title equals the title of the marker selected
        /// before the update. The countdown then brings the camera back to it.
        /// </summary>
        private void NavigateMarker(string id, Marker mk)
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (mk != null && _markersList.ContainsKey(id))
                {
                    var markerInfo = _markersList[id];
                    if (mk.Title == markerInfo.CurrentMarker.Title)
                    {
                        _userMarker = markerInfo.CurrentMarker;
                        StartTimerNavigation();
                    }
                }
            });
        }

        /// <summary>
        /// Matches by a stored title instead of a marker object. On a match the camera moves at
        /// once and the countdown is started as well.
        /// </summary>
        private void NavigateMarker(string id, string navigateId)
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (!string.IsNullOrEmpty(navigateId) && _markersList.ContainsKey(id))
                {
                    var markerInfo = _markersList[id];
                    if (navigateId == markerInfo.CurrentMarker.Title)
                    {
                        _userMarker = markerInfo.CurrentMarker;
                        NavigateUser(true);
                        StartTimerNavigation();
                    }
                }
            });
        }

        /// <summary>
        /// Handler for EventManager.AddRadioAction, and it ignores keys whose TypeUser is not
        /// Radio. A radio that still exists, has MapInfo and passes the filter gets its marker
        /// added or updated, and the earlier selection is kept. In every other case any marker
        /// under the key is removed.
        /// </summary>
        private void UpdateRadio(MessageKeyType userKey)
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (!_mapReady) return;
                if (userKey.TypeUser == TypeSwich.Radio)
                {
                    if (AppData.RadioList.ContainsKey(userKey.UniqueKey))
                    {
                        var radio = AppData.RadioList[userKey.UniqueKey];

                        if (!string.IsNullOrEmpty(radio.MapInfo)
                            && ValueInFilter(radio))
                        {
                            var old = _userMarker;
                            AddMarker(userKey.UniqueKey, radio.MapInfo, radio.UserName, radio.SipId.ToString(), TypeSwich.Radio);
                            NavigateMarker(userKey.UniqueKey, old);
                            return;
                        }
                    }

                    if (_markersList.ContainsKey(userKey.UniqueKey))
                    {
                        _markersList[userKey.UniqueKey].CurrentMarker.Remove();
                        _markersList.Remove(userKey.UniqueKey);
                    }
                }
            });
        }

        protected static System.Action<MessageKeyType> AddRadioAction
        {
            set
            {
                if (_addRadioAction != null) EventManager.AddRadioAction -= _addRadioAction;
                if (value != null) EventManager.AddRadioAction += value;

                _addRadioAction = value;
            }
        }

        protected static System.Action<string> UpdateBeaconAction
        {
            set
            {
                if (_updateBeaconAction != null) EventManager.UpdateBeacon -= _updateBeaconAction;
                if (value != null) EventManager.UpdateBeacon += value;

                _updateBeaconAction = value;
            }
        }

        /// <summary>
        /// MapReadyAction is reset to null before MapReady is added, which replaces any handler
        /// another caller attached.
        /// </summary>
        private void SubscribeEvent()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                MapsActivity.NewInstance().MapReadyAction = null;
                MapsActivity.NewInstance().MapReadyAction += MapReady;
                AddRadioAction = UpdateRadio;
                UpdateBeaconAction = UpdateBeacon;
                // When a PTT window opens, this controller detaches its own handlers.
                OpenPttWindowEvent = UnscribeEvent;
            });
        }

        /// <summary>
        /// The flag must be set first, because MapShowAnnotations does nothing until it is. The
        /// saved camera is restored after the markers are drawn.
        /// </summary>
        private void MapReady()
        {
            _mapReady = true;
            MapShowAnnotations();
            ReadMapPosition();
        }

        /// <summary>
        /// After this, drawing, camera-zoom capture and camera saving are skipped until MapReady
        /// runs again.
        /// </summary>
        public void ClearAll()
        {
            ClearMarkers();
            _mapReady = false;
        }

        private const string CamZoomKey = "CamZoomKey";
        /// <summary>
        /// Cached copies of the persisted camera values, filled from DataValues on first read and
        /// written through on every set.
        /// </summary>
        private float? _camZoom;

        private const string CamLatKey = "CamLatKey";
        private float? _camLat;

        private const string CamBearingKey = "CamBearingKey";
        private float? _camBearing;

        private const string CamLonKey = "CamLonKey";
        private float? _camLon;

        private const string SaveMapKey = "SaveMapKey";
        private int? _saveMap;
        /// <summary>
        /// Keyed by the radio or beacon key. Each entry holds the map marker and the values
        /// AddMarker compares on updates.
        /// </summary>
        private Dictionary<string, MarkerInfo> _markersList = new Dictionary<string, MarkerInfo>();
        private float _zoomCamera = 14f;
        private LatLng _myLocation=null;
        /// <summary>
        /// Set by SearchItemClick while it changes the search box itself.
        /// </summary>
        private bool _lockSearch = false;
        /// <summary>
        /// Marker title to move back to after the filter dialog, consumed by the next
        /// MapShowAnnotations pass.
        /// </summary>
        private string _titleNavigate = string.Empty;

        /// <summary>
        /// Restores the saved camera only after SaveMapPosition has stored a position at least
        /// once. The MoveCamera call below jumps the camera to the saved target, zoom and bearing
        /// without animation.
        /// </summary>
        public void ReadMapPosition()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (!SaveMap) return;

                MapsActivity.NewInstance().Map.CameraPosition.Zoom = CamZoom;
                MapsActivity.NewInstance().Map.CameraPosition.Target.Latitude = CamLat;
                MapsActivity.NewInstance().Map.CameraPosition.Target.Longitude = CamLon;
                MapsActivity.NewInstance().Map.CameraPosition.Bearing = CamBearing;

                var newCamPos = new CameraPosition.Builder()
                    .Target(new LatLng(CamLat, CamLon))
                    .Zoom(CamZoom)
                    .Bearing(CamBearing)
                    .Build();
                MapsActivity.NewInstance().Map.MoveCamera(CameraUpdateFactory.NewCameraPosition(newCamPos));
            });
        }

        /// <summary>
        /// Saving sets the SaveMap flag first, which enables ReadMapPosition. It is skipped while
        /// the map is not ready.
        /// </summary>
        public void SaveMapPosition()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                if (!_mapReady) return;

                var position = MapsActivity.NewInstance().Map.CameraPosition;
                var target = position.Target;

                SaveMap = true;
                CamZoom = position.Zoom;
                // Latitude and longitude are narrowed from double to float, so the restored target
                // is less precise than the saved one.
                CamLat = (float) target.Latitude;
                CamLon = (float) target.Longitude;
                CamBearing = position.Bearing;
            });
        }

        /// <summary>
        /// Read once from DataValues and cached. The setter updates the cache and persists the
        /// value.
        /// </summary>
        private float CamZoom
        {
            get
            {
                if (!_camZoom.HasValue)
                {
                    _camZoom = DataValues.Instance.FloatForKey(CamZoomKey);
                }

                return _camZoom.Value;
            }
            set
            {
                _camZoom = value;
                DataValues.Instance.SetFloat(value, CamZoomKey);
            }
        }

        private float CamLat
        {
            get
            {
                if (!_camLat.HasValue)
                {
                    _camLat = DataValues.Instance.FloatForKey(CamLatKey);
                }

                return _camLat.Value;
            }
            set
            {
                _camLat = value;
                DataValues.Instance.SetFloat(value, CamLatKey);
            }
        }

        private float CamBearing
        {
            get
            {
                if (!_camBearing.HasValue)
                {
                    _camBearing = DataValues.Instance.FloatForKey(CamBearingKey);
                }

                return _camBearing.Value;
            }
            set
            {
                _camBearing = value;
                DataValues.Instance.SetFloat(value, CamBearingKey);
            }
        }

        private float CamLon
        {
            get
            {
                if (!_camLon.HasValue)
                {
                    _camLon = DataValues.Instance.FloatForKey(CamLonKey);
                }

                return _camLon.Value;
            }
            set
            {
                _camLon = value;
                DataValues.Instance.SetFloat(value, CamLonKey);
            }
        }


        /// <summary>
        /// Persisted as an int: 1 means a position was saved, and any other stored value counts as
        /// false.
        /// </summary>
        private bool SaveMap
        {
            get
            {
                if (!_saveMap.HasValue)
                {
                    _saveMap = DataValues.Instance.IntForKey(SaveMapKey);
                }

                return _saveMap.Value == 1;
            }
            set
            {
                _saveMap = value ? 1 : 0;
                DataValues.Instance.SetInt(_saveMap.Value, SaveMapKey);
            }
        }

        /// <summary>
        /// Removes every marker from the map before emptying the dictionary, so no marker stays on
        /// the map without an entry.
        /// </summary>
        public void ClearMarkers()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                foreach (var marker in _markersList)
                {
                    marker.Value.CurrentMarker.Remove();
                }

                _markersList.Clear();
            });
        }

        /// <summary>
        /// Detaches MapReady, the three static EventManager actions and the search callback. The
        /// map handlers are not detached here; UnregisterWindowClick handles those.
        /// </summary>
        private void UnscribeEvent()
        {
            TryCatchMethod.ActionTryCatch(delegate
            {
                MapsActivity.NewInstance().MapReadyAction -= MapReady;
                AddRadioAction = null;
                UpdateBeaconAction = null;
                OpenPttWindowEvent = null;
                NavigationUi.Instance.AppActivityMain.QueryTextChange = null;
            });
        }
    }
}
