/*
 * Drives a screen for managing server profiles in three modes: the list of profiles, the servers
 * of one profile, and reordering those servers by priority. The current mode lives in the static
 * TypeConnectionWindow, and every rebuild reads it. OpenWindow sets the mode and the visible
 * buttons, then CreateTable or UpdateItems refill _items through ResetItems and bind them to the
 * adapter. Rows with negative Port values are action rows, dispatched by ItemClick, while rows
 * with Port of zero or more are real entries. Static event subscriptions are set in OnCreate
 * through setters that detach the previous handler, and OnDestroy clears them.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Graphics;
using System.Collections.Generic;
using AndroidX.Core.Graphics;
using Android.Runtime;
using System.Linq;
using GartaRo;
using System;
using System.IO;
using AndroidBase;
namespace GartaRo
{
    /// <summary>
    /// Each static handler field holds one subscription per event, and OnCreate replaces them, so
    /// the most recently created instance receives alert and adapter events.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/icoapp_sos", Theme = "@style/MyThemeStart", LaunchMode = LaunchMode.SingleInstance, AllowTaskReparenting = true)]
    public class IpServersActivity : BaseActivity
    {
        /// <summary>
        /// Holds the type name of the screen that opened this one, from the "PrewWindow" extra;
        /// BackClick returns to RegisterManual only when it equals that type's name, and otherwise
        /// to LoginActivity.
        /// </summary>
        private string _prewWindow = string.Empty;
        /// <summary>
        /// Profile whose servers are shown in EditServer and PriorityConnection modes; it is passed
        /// to the adapter and RedundancyConnection calls and is cleared on returning to
        /// Connections.
        /// </summary>
        public string ProfileName = string.Empty;
        /// <summary>
        /// The ItemSelected getter overwrites this in Connections and EditServer modes, so a stored
        /// value survives only in PriorityConnection.
        /// </summary>
        public static int _itemSelected = -1;
        /// <summary>
        /// Static, so it outlives the instance; OnDestroy resets it to Connections so the next
        /// launch starts on the profile list.
        /// </summary>
        public static ConnectionManagerWindow TypeConnectionWindow = ConnectionManagerWindow.Connections;
        private ConnectionManagerAdapter _adapter;
        /// <summary>
        /// These fields remember the handler last attached to each external event, so the matching
        /// setter can detach it before attaching a new one.
        /// </summary>
        protected static Action _addData;
        protected static Action _addDataGetServer;
        protected static Action _updateTable;
        protected static Action<string> _renameProfileAction;
        protected static Action _activityResultCancel;
        protected static Action<List<OpenFileResultType>> _activityResultOk;

        /// <summary>
        /// Detaches the old handler, attaches the new one and stores it; assigning null only
        /// detaches. Without the detach, every OnCreate would add another subscription and the
        /// handler would run once per created instance.
        /// </summary>
        protected static Action ActivityResultCancelAction
        {
            set
            {
                if (_activityResultCancel != null)
                {
                    EventManager.ActivityResultCancel -= _activityResultCancel;
                }

                if (value != null)
                {
                    EventManager.ActivityResultCancel += value;
                }

                _activityResultCancel = value;
            }
        }

        protected static Action<List<OpenFileResultType>> ActivityResultOk
        {
            set
            {
                if (_activityResultOk != null)
                {
                    EventManager.ActivityResultOk -= _activityResultOk;
                }

                if (value != null)
                {
                    EventManager.ActivityResultOk += value;
                }

                _activityResultOk = value;
            }
        }

        /// <summary>
        /// In Connections mode this returns the active profile index; in EditServer it returns -1,
        /// so no row is highlighted; in PriorityConnection it returns the last value set, e.g. 2
        /// after FocusableItem(2).
        /// </summary>
        public static int ItemSelected
        {
            get
            {
                switch (TypeConnectionWindow)
                {
                    case ConnectionManagerWindow.Connections:
                        _itemSelected = RedundancyConnection.ProfileIndex;
                        break;
                    case ConnectionManagerWindow.EditServer:
                        _itemSelected = -1;
                        break;
                }
                return _itemSelected;
            }
            set => _itemSelected = value;
        }

        /// <summary>
        /// Backing list shared with the adapter: real profiles or servers first, then the action
        /// rows appended by ResetItems.
        /// </summary>
        public List<IpsType> _items = new List<IpsType>();

        /// <summary>
        /// Results go to NavigationUi before base handling; the file picker in ItemClick's -5000
        /// case is opened through NavigationUi with this activity.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            NavigationUi.Instance.OnActivityResult(requestCode, resultCode, data);
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Colours are applied again on each resume, as well as in OnCreate.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            SetStatusBarColor();
        }
        /// <summary>
        /// Clears every static subscription so alerts and the adapter stop calling into this
        /// destroyed instance, and stops the service when AppTasksCount is zero.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            TryCatchMethod.ActionTryCatch(() =>
            {
                CloseAlerts();
                AddDataAddServer = null;
                AddDataGetServer = null;
                UpdateTable = null;
                RenameProfileAction = null;
                // EditProfileClick is attached directly in OnCreate, so it is detached directly
                // here rather than through a setter.
                ConnectionManagerAdapter.EditProfileClick -= EditProfile;
                ActivityResultOk = null;
                ActivityResultCancelAction = null;
                TypeConnectionWindow = ConnectionManagerWindow.Connections;
                if (AppTasksCount == 0)
                {
                    MainController.Instance.StopService();
                }
            });
        }
        /// <summary>
        /// Sets the header and which of the priority, up, down and edit buttons show for the mode,
        /// then rebuilds the list.
        /// </summary>
        protected void OpenWindow(ConnectionManagerWindow typeWindow)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (typeWindow)
                {
                    case ConnectionManagerWindow.Connections:
                        // Leaving a profile's view clears its name, so Connections mode lists all
                        // profiles.
                        ProfileName = string.Empty;
                        PriorityButton.Visibility = ViewStates.Gone;
                        UpButton.Visibility = ViewStates.Gone;
                        DownButton.Visibility = ViewStates.Gone;
                        EditButton.Visibility = ViewStates.Gone;
                        TextConnection.Text = Localize.CurrentLanguage.IPsLabelInfo;
                        RedundancyConnection.ValidateActiveServer();
                        break;
                    case ConnectionManagerWindow.EditServer:
                        PriorityButton.Visibility = ViewStates.Visible;
                        UpButton.Visibility = ViewStates.Gone;
                        DownButton.Visibility = ViewStates.Gone;
                        EditButton.Visibility = ViewStates.Visible;
                        TextConnection.Text = ProfileName;
                        break;
                    case ConnectionManagerWindow.PriorityConnection:
                        PriorityButton.Visibility = ViewStates.Gone;
                        UpButton.Visibility = ViewStates.Visible;
                        DownButton.Visibility = ViewStates.Visible;
                        EditButton.Visibility = ViewStates.Gone;
                        TextConnection.Text = Localize.CurrentLanguage.ChangeServerPriority;
                        break;
                }

                // The mode must be stored before CreateTable, because ResetItems and CreateTable
                // both branch on TypeConnectionWindow; in the other order the rows of the previous
                // mode would be built.
                TypeConnectionWindow = typeWindow;
                CreateTable();
            });
        }
        /// <summary>
        /// Refreshes rows in place on the existing adapter; it needs CreateTable to have made
        /// _adapter first.
        /// </summary>
        private void UpdateItems()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ResetItems();
                _adapter.UpdateList(_items);
                _adapter.NotifyDataSetChanged();
            });
        }
        /// <summary>
        /// Attached to AlertAddBase.Rename; it shows the profile's servers under the new name.
        /// </summary>
        protected void RenameProfile(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ProfileName = profileName;
                OpenWindow(ConnectionManagerWindow.EditServer);
            });
        }
        /// <summary>
        /// Detaches both file-picker handlers after a cancel so a later result does not reach them.
        /// </summary>
        private void ResultCancel()
        {
            ActivityResultOk = null;
            ActivityResultCancelAction = null;
        }
        /// <summary>
        /// Reads each picked file as text and passes it to ReadValuesQR. serversFound is
        /// overwritten on each pass, so only the last file decides the outcome: with two files
        /// where only the first is valid, the error dialog shows and the table is not rebuilt.
        /// </summary>
        public void ResultOk(List<OpenFileResultType> files)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool serversFound = false;
                foreach (OpenFileResultType file in files)
                {
                    using (StreamReader reader = File.OpenText(file.PathFile))
                    {
                        string answer = reader.ReadToEnd();
                        RegisterActivatedType registerType;
                        serversFound = MainController.Instance.ReadValuesQR(answer, out registerType);
                    }
                }

                // On success the list is rebuilt so newly read servers appear; otherwise an error
                // dialog is shown.
                if (serversFound)
                {
                    CreateTable();
                }

                if (!serversFound)
                {
                    string mesOk = Localize.CurrentLanguage.SettingsFileError;
                    string title = Localize.CurrentLanguage.PTT_Error;
                    string txtOk = Localize.CurrentLanguage.Ok.ToUpper();
                    MainController.Instance.ShowDialogOk(mesOk, null, title, txtOk);
                }
            });
        }
        /// <summary>
        /// Attaches the static handlers, makes sure servers are loaded, sets the layout, wires the
        /// buttons and list, and then opens the starting mode from the intent extras.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            AddDataAddServer = CreateTable;
            AddDataGetServer = CreateTable;
            UpdateTable = UpdateItems;
            RenameProfileAction = RenameProfile;
            // Clears any file-picker handlers left by an earlier instance; ItemClick sets them
            // again only when a file is picked.
            ActivityResultOk = null;
            ActivityResultCancelAction = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                Window.SetSoftInputMode(SoftInput.AdjustPan | SoftInput.StateAlwaysHidden);
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                LoadingActivity.GetHarwareInfo(ApplicationContext);
                LoadingActivity.CheckPlayServicesState(this);
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Servers are read from storage only when none are held in memory yet.
                if (!RedundancyConnection.HasServers)
                {
                    MessageParser.Instance.ReadAllServers();
                }
            });
            // The layout must be set before SetStatusBarColor and the button wiring, since those
            // look up views by id and would otherwise get null.
            SetContentView(Resource.Layout.IpServersLayout);
            SetStatusBarColor();
            base.OnCreate(savedInstanceState);

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Back steps up one level: from the list it leaves the activity; from a profile it
                // saves that profile's IPs and returns to the list; from priority it returns to
                // the profile without saving, so reordering is saved when leaving the profile
                // view.
                BackButton.Click += (object obj, EventArgs e) =>
                {
                    switch (TypeConnectionWindow)
                    {
                        case ConnectionManagerWindow.Connections:
                            BackClick();
                            break;
                        case ConnectionManagerWindow.EditServer:
                            MessageParser.Instance.SaveAllIps(ProfileName);
                            OpenWindow(ConnectionManagerWindow.Connections);
                            break;
                        case ConnectionManagerWindow.PriorityConnection:
                            OpenWindow(ConnectionManagerWindow.EditServer);
                            break;
                    }

                };
                // Up and down move the selected server one place in the profile's order.
                UpButton.Click += (object obj, EventArgs e) =>
                {
                    SetSorting(true);
                };
                DownButton.Click += (object obj, EventArgs e) =>
                {
                    SetSorting(false);
                };
                EditButton.Click += (object obj, EventArgs e) =>
                {
                    AlertRenameProfile.Instance.ShowAlert(ProfileName);
                };
                // The same button opens priority mode and, pressed again, returns to the profile
                // view.
                PriorityButton.Click += (object obj, EventArgs e) =>
                {
                    if (TypeConnectionWindow == ConnectionManagerWindow.PriorityConnection)
                    {
                        OpenWindow(ConnectionManagerWindow.EditServer);
                    }
                    else
                    {
                        OpenWindow(ConnectionManagerWindow.PriorityConnection);
                    }

                };
                ListElements.ItemClick += ItemClickEvent;
                ListElements.ItemLongClick += RemoveServerProfile;
                // The list keeps no focus or selection of its own; highlighting is done through
                // ItemSelected and the adapter.
                ListElements.FocusableInTouchMode = false;
                ListElements.Selected = false;
                ConnectionManagerAdapter.EditProfileClick += EditProfile;
                if (Intent.HasExtra("PrewWindow"))
                {
                    _prewWindow = Intent.Extras.GetString("PrewWindow");
                }
                // A "ProfileName" extra opens that profile's servers directly instead of the
                // profile list.
                if (Intent.Extras != null && Intent.HasExtra("ProfileName"))
                {
                    ProfileName = Intent.GetStringExtra("ProfileName");
                    OpenWindow(ConnectionManagerWindow.EditServer);
                }
                else
                {
                    OpenWindow(ConnectionManagerWindow.Connections);
                }
            });
        }
        /// <summary>
        /// The name of the selected server is read before the move because its index changes. After
        /// a successful move its new index is looked up by name, so the highlight follows it: a
        /// server at 2 moved up lands at 1, and FocusableItem(1) is called.
        /// </summary>
        public void SetSorting(bool up)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int index = ItemSelected;
                string connectionName = RedundancyConnection.GetName(index, ProfileName);
                if (RedundancyConnection.SetSorting(index, up, ProfileName))
                {
                    UpdateItems();
                    index = RedundancyConnection.GetIndexByName(connectionName, ProfileName);
                }

                FocusableItem(index);
            });
        }

        /// <summary>
        /// Runs through MainThread.Work. The selection changes only for -1 or a real entry with
        /// Port of zero or more, so action rows are never highlighted; any pos of zero or more also
        /// refreshes the rows.
        /// </summary>
        public void FocusableItem(int pos)
        {
            MainThread.Work(() =>
            {
                if (_items.Count > 0)
                {
                    if (pos == -1 || _items[pos].Port >= 0)
                    {
                        ItemSelected = pos;
                    }
                }
                if (pos >= 0)
                {
                    UpdateItems();
                }
            });
        }

        /// <summary>
        /// Each view property calls FindViewById on every access; on an exception the stack trace
        /// is logged at Dev level and null is returned.
        /// </summary>
        public LinearLayout EditButton
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.editButton);
                }
                catch (Exception e)
                {
                    string traceMessage = e.StackTrace;
                    EventManager.AddLog?.Invoke(traceMessage, LogsState.Dev);
                    return null;
                }
            }
        }

        public LinearLayout DownButton
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.downButton);
                }
                catch (Exception e)
                {
                    string traceMessage = e.StackTrace;
                    EventManager.AddLog?.Invoke(traceMessage, LogsState.Dev);
                    return null;
                }
            }
        }

        public LinearLayout UpButton
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.upButton);
                }
                catch (Exception e)
                {
                    string traceMessage = e.StackTrace;
                    EventManager.AddLog?.Invoke(traceMessage, LogsState.Dev);
                    return null;
                }
            }
        }

        public ImageView BackButton
        {
            get
            {
                try
                {
                    return FindViewById<ImageView>(Resource.Id.backImageView);
                }
                catch (Exception e)
                {
                    string traceMessage = e.StackTrace;
                    EventManager.AddLog?.Invoke(traceMessage, LogsState.Dev);
                    return null;
                }
            }
        }

        public LinearLayout PriorityButton
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.priorityButon);
                }
                catch (Exception e)
                {
                    string traceMessage = e.StackTrace;
                    EventManager.AddLog?.Invoke(traceMessage, LogsState.Dev);
                    return null;
                }
            }
        }

        public TextView TextConnection
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.searchIpTextView);
                }
                catch (Exception e)
                {
                    string traceMessage = e.StackTrace;
                    EventManager.AddLog?.Invoke(traceMessage, LogsState.Dev);
                    return null;
                }
            }
        }
        public LinearLayout NavigationBarPanel
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.panelLayout);
                }
                catch (Exception e)
                {
                    string traceMessage = e.StackTrace;
                    EventManager.AddLog?.Invoke(traceMessage, LogsState.Dev);
                    return null;
                }
            }
        }
        public ListView ListElements
        {
            get
            {
                try
                {
                    return FindViewById<ListView>(Resource.Id.listElements);
                }
                catch (Exception e)
                {
                    string traceMessage = e.StackTrace;
                    EventManager.AddLog?.Invoke(traceMessage, LogsState.Dev);
                    return null;
                }
            }
        }
        /// <summary>
        /// Android gives empty arrays when a request is interrupted, and those are ignored. If any
        /// camera permission is among the results, CamPermision is raised once, with whether the
        /// first result was granted.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
       [GeneratedEnum]Permission[] grantResults)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (permissions.Count() == 0 || grantResults.Count() == 0)
                {
                    return;
                }
                foreach (string perm in AndroidBase.Permissions.PermissionsCamera)
                {
                    if (permissions.Contains(perm))
                    {
                        EventManager.CamPermision?.Invoke(grantResults[0] == Permission.Granted);
                        break;
                    }

                }
            });
        }

        /// <summary>
        /// Closes open alerts, starts either RegisterManual or LoginActivity without animation, and
        /// finishes this activity.
        /// </summary>
        private void BackClick()
        {
            CloseAlerts();
            var intent = new Intent();
            if (!string.IsNullOrEmpty(_prewWindow) && _prewWindow == typeof(RegisterManual).Name)
            {
                intent.SetClass(ApplicationContext, typeof(RegisterManual));
            }
            else
            {
                intent.SetClass(ApplicationContext, typeof(LoginActivity));
            }
            intent.SetFlags(ActivityFlags.NoAnimation);
            StartActivity(intent);
            this.OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
            Finish();
        }
        /// <summary>
        /// The system back key always leaves the activity, unlike BackButton, which steps back one
        /// mode first.
        /// </summary>
        public override void OnBackPressed()
        {
            BackClick();
        }
        /// <summary>
        /// Starts ActivityQR, passing the profile name only when it is non-empty, then finishes
        /// this activity.
        /// </summary>
        private void OpenQR(string customProfileName = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CloseAlerts();
                var intent = new Intent(ApplicationContext, typeof(ActivityQR));
                if (!string.IsNullOrEmpty(customProfileName))
                {
                    intent.PutExtra("ProfileName", customProfileName);
                }
                intent.SetFlags(ActivityFlags.NoAnimation);
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
                this.Finish();
            });
        }

        /// <summary>
        /// Uses the same dark red for the header panel and status bar, grey for the list, and white
        /// for the header text.
        /// </summary>
        public void SetStatusBarColor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Color backgroundColor = ColorInfo.AppBasedarkRed;
                NavigationBarPanel.SetBackgroundColor(backgroundColor);
                Color panelColor = ColorInfo.NightGrey;
                TextConnection?.SetTextColor(Color.White);
                ListElements.SetBackgroundColor(panelColor);
                Window.SetStatusBarColor(backgroundColor);
            });
            SetNavigationBarColor();
        }
        public void SetNavigationBarColor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Window.SetNavigationBarColor exists only from API 21, so older devices keep
                // their default bar; the theme is then switched to AppTheme.
                if (((int)Build.VERSION.SdkInt) >= 21)
                {
                    Window.SetNavigationBarColor(ColorInfo.AppBasedarkRed);
                    SetTheme(Resource.Style.AppTheme);
                }
            });
        }

        /// <summary>
        /// Connections mode gets one row per profile name, and the other modes get the profile's
        /// servers. Action rows are added after them: in Connections an add-profile row, in
        /// EditServer an add-server row, and in both a QR row when there is a camera and Play
        /// Services are available. PriorityConnection adds no action rows, so only servers can be
        /// reordered.
        /// </summary>
        private void ResetItems()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _items.Clear();
                if (TypeConnectionWindow == ConnectionManagerWindow.Connections)
                {
                    List<IpsType> listProfiles = new List<IpsType>();
                    foreach (string profile in RedundancyConnection.GetAllServersProfile())
                        listProfiles.Add(new IpsType()
                        {
                            Name = profile
                        });

                    _items.AddRange(listProfiles);
                }
                else
                {
                    _items.AddRange(RedundancyConnection.GetAllServers(ProfileName));
                }

                // The negative Port values mark rows as actions: ItemClick switches on them, while
                // FocusableItem, RemoveServerProfile and ItemClickEvent treat a negative Port as
                // not a server.
                IpsType addConfiguration = new IpsType()
                {
                    Name = Localize.CurrentLanguage.AddRedundencyServer,
                    Port = -1000,
                };

                IpsType addProfile = new IpsType()
                {
                    Name = Localize.CurrentLanguage.AddProfile,
                    Port = -4000,
                };

                IpsType addServersByFile = new IpsType()
                {
                    Name = Localize.CurrentLanguage.AddProfile,
                    Port = -5000,
                };

                IpsType addSettingsByFile = new IpsType()
                {
                    Name = Localize.CurrentLanguage.Settings_SaveSettings,
                    Port = -6000,
                };

                IpsType getServers = new IpsType()
                {
                    Name = Localize.CurrentLanguage.GetServers,
                    Port = -2000,
                };

                IpsType addServersByQR = new IpsType()
                {
                    Name = Localize.CurrentLanguage.AddServerByQR,
                    Port = -3000,
                };

                switch (TypeConnectionWindow)
                {
                    case ConnectionManagerWindow.Connections:
                        _items.Add(addProfile);
                        if (AppData.HasCamera && LoadingActivity.PlayServiceStatus == PlayServiceType.Success)
                        {
                            _items.Add(addServersByQR);
                        }

                        break;
                    case ConnectionManagerWindow.EditServer:
                        _items.Add(addConfiguration);
                        if (AppData.HasCamera && LoadingActivity.PlayServiceStatus == PlayServiceType.Success)
                        {
                            _items.Add(addServersByQR);
                        }

                        break;
                    case ConnectionManagerWindow.PriorityConnection:
                        break;
                }
            });
        }

        /// <summary>
        /// Builds a new adapter over the refilled _items. It sets the first highlight per mode (the
        /// active profile in Connections, none in EditServer, the first row in PriorityConnection),
        /// then binds the adapter to the list.
        /// </summary>
        private void CreateTable()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ResetItems();
                _adapter = new ConnectionManagerAdapter(this, Resource.Layout.ConnectionManagerItem, _items, ProfileName);
                ListElements.ChoiceMode = ChoiceMode.None;
                ListElements.Selected = false;
                ListElements.Focusable = false;
                switch (TypeConnectionWindow)
                {
                    case ConnectionManagerWindow.Connections:
                        FocusableItem(RedundancyConnection.ProfileIndex);
                        break;
                    case ConnectionManagerWindow.EditServer:
                        FocusableItem(-1);
                        break;
                    case ConnectionManagerWindow.PriorityConnection:
                        FocusableItem(0);
                        break;
                }

                ListElements.Adapter = _adapter;
            });
        }

        /// <summary>
        /// A long press on a real entry asks to confirm deletion. In Connections it deletes the
        /// profile, in EditServer the server; PriorityConnection and action rows do nothing.
        /// </summary>
        private void RemoveServerProfile(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int pos = e.Position;
                string name = string.Empty;
                string mesage = Localize.CurrentLanguage.AlertTextMessage_AreYouSureYouWantToDeleteIps;
                string messageBtnOk = Localize.CurrentLanguage.AlertTextMessage_Delete;

                if (pos >= 0 && _items[pos].Port >= 0)
                {
                    switch (TypeConnectionWindow)
                    {
                        case ConnectionManagerWindow.Connections:
                            name = _items[pos].Name;
                            messageBtnOk += $" \"{name}\"";
                            MainController.Instance.ShowDialogOkNo(mesage, delegate { DeleteProfile(name); }, messageBtnOk);
                            break;
                        case ConnectionManagerWindow.EditServer:
                            // The server name is taken from RedundancyConnection by position,
                            // which relies on the rows listing servers in the same order before
                            // any action rows.
                            name = RedundancyConnection.GetName(pos, ProfileName);
                            messageBtnOk += $" \"{name}\"";
                            MainController.Instance.ShowDialogOkNo(mesage, delegate { DeleteIP(name, ProfileName); }, messageBtnOk);
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Removes the profile, then rebuilds the list in the current mode.
        /// </summary>
        public void DeleteProfile(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MessageParser.Instance.RemoveProvile(profileName);
                CreateTable();
            });
        }
        /// <summary>
        /// A profile is not left empty: if it has one server or fewer, the whole profile is removed
        /// and the list of profiles is shown. Otherwise only the named server is removed and the
        /// profile view is rebuilt.
        /// </summary>
        private void DeleteIP(string name, string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (RedundancyConnection.GetAllServersName(profileName).Count <= 1)
                {
                    MessageParser.Instance.RemoveProvile(profileName);
                    OpenWindow(ConnectionManagerWindow.Connections);
                }
                else
                {
                    MessageParser.Instance.RemoveServer(name, profileName);
                    OpenWindow(ConnectionManagerWindow.EditServer);
                }
            });
        }

        /// <summary>
        /// In Connections mode, action rows go to ItemClick. A real profile row is made active, and
        /// only if RedundancyConnection then reports that name as active is it highlighted and the
        /// activity left. In EditServer only action rows act; in priority mode a tap selects the
        /// row to move.
        /// </summary>
        private void ItemClickEvent(object sender, AdapterView.ItemClickEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int position = e.Position;

                switch (TypeConnectionWindow)
                {
                    case ConnectionManagerWindow.Connections:
                        ItemClick(position, RedundancyConnection.GetProfileName(""));
                        if (_items[position].Port >= 0)
                        {
                            RedundancyConnection.ActiveProfileName = _items[position].Name;
                            if (RedundancyConnection.ActiveProfileName == _items[position].Name)
                            {
                                FocusableItem(position);
                                BackClick();
                            }
                        }
                        break;
                    case ConnectionManagerWindow.EditServer:
                        ItemClick(position, ProfileName);
                        break;
                    case ConnectionManagerWindow.PriorityConnection:
                        FocusableItem(position);
                        break;
                }
            });
        }

        /// <summary>
        /// Attached to the adapter's EditProfileClick; it opens the chosen profile's servers.
        /// </summary>
        private void EditProfile(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ProfileName = profileName;
                OpenWindow(ConnectionManagerWindow.EditServer);
                ResetItems();
            });
        }

        /// <summary>
        /// Dispatches on the row's Port: each negative value opens its alert, file picker, settings
        /// save or QR flow. A real entry with Port of zero or more matches no case and does
        /// nothing.
        /// </summary>
        private void ItemClick(int position, string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int itemSelected = _items[position].Port;
                switch (itemSelected)
                {
                    case -1000:
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            AlertAddServer.Instance.ShowAlert(profileName, "", "", "", "", "", "", true);
                        });
                        break;

                    case -4000:
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            AlertAddProfile.Instance.ShowAlert(profileName, "", "", "", "", "");
                        });
                        break;
                    case -5000:
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            // The picker's result and cancel handlers are attached before the
                            // picker opens, so its result is delivered to ResultOk or
                            // ResultCancel.
                            ActivityResultOk = ResultOk;
                            ActivityResultCancelAction = ResultCancel;
                            NavigationUi.Instance.OpenFile(OpenFileType.OpenServers, false, this);
                        });
                        break;
                    case -6000:
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            EventManager.SaveSettings?.Invoke(true);
                        });
                        break;
                    case -2000:
                        AlertGetServers.Instance.ShowAlert(string.Empty);
                        break;
                    // Any previous camera handler is cleared first. Without permission, a one-shot
                    // handler is attached that clears itself and opens QR if access is granted;
                    // with permission, QR opens at once. OpenQR receives the ProfileName field,
                    // which is empty in Connections mode, so QR then opens without a profile
                    // extra.
                    case -3000:
                        EventManager.CamPermision = null;
                        if (!NavigationUi.Instance.GetCameraPermission())
                        {
                            EventManager.CamPermision += (bool state) =>
                            {
                                EventManager.CamPermision = null;
                                if (state)
                                {
                                    MainThread.Work(() =>
                                    {
                                        OpenQR(ProfileName);
                                    });
                                }
                            };
                            break;
                        }
                        MainThread.Work(() =>
                        {
                            OpenQR(ProfileName);
                        });
                        break;
                }
            });
        }
        /// <summary>
        /// Closes the add-server, add-profile and get-servers dialogs, each in its own
        /// ActionTryCatch call.
        /// </summary>
        private void CloseAlerts()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AlertAddServer.Instance.CloseDialogeIp();
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                AlertAddProfile.Instance.CloseDialogeIp();
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                AlertGetServers.Instance.CloseDialogeIp();
            });
        }

        /// <summary>
        /// After an add alert reports new data, the list is rebuilt through CreateTable.
        /// </summary>
        protected static Action AddDataAddServer
        {
            set
            {
                if (_addData != null)
                {
                    AlertAddBase.AddData -= _addData;
                }

                if (value != null)
                {
                    AlertAddBase.AddData += value;
                }

                _addData = value;
            }
        }

        protected static Action AddDataGetServer
        {
            set
            {
                if (_addDataGetServer != null)
                {
                    AlertGetServers.AddData -= _addDataGetServer;
                }

                if (value != null)
                {
                    AlertGetServers.AddData += value;
                }

                _addDataGetServer = value;
            }
        }

        /// <summary>
        /// The adapter raises UpdateTable to refresh rows in place through UpdateItems, without
        /// creating a new adapter.
        /// </summary>
        protected static Action UpdateTable
        {
            set
            {
                if (_updateTable != null)
                {
                    ConnectionManagerAdapter.UpdateTable -= _updateTable;
                }

                if (value != null)
                {
                    ConnectionManagerAdapter.UpdateTable += value;
                }

                _updateTable = value;
            }
        }

        protected static Action<string> RenameProfileAction
        {
            set
            {
                if (_renameProfileAction != null)
                {
                    AlertAddBase.Rename -= _renameProfileAction;
                }

                if (value != null)
                {
                    AlertAddBase.Rename += value;
                }

                _renameProfileAction = value;
            }
        }

    }

    /// <summary>
    /// Bridges a Java click listener to a C# Action; a click does nothing while Act is null.
    /// </summary>
    public class ClickEvent : Java.Lang.Object, View.IOnClickListener
    {
        public Action Act;

        public void OnClick(View v)
        {
            Act?.Invoke();
        }
    }

    /// <summary>
    /// Passes the new checked state to Act; does nothing while Act is null.
    /// </summary>
    public class CheckBoxClick : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
    {
        public Action<bool> Act;

        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            Act?.Invoke(isChecked);
        }
    }
}
