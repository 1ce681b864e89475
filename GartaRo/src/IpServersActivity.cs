/*
 * Runs an Android screen for managing server profiles, the servers inside a profile, and the order
 * of those servers. The static TypeConnectionWindow holds one of three modes (Select, List,
 * Buttom), and that mode decides which rows ResetItems builds, which buttons OpenWindow shows, and
 * how taps, long presses and D-pad keys are handled. Rows with a negative Port are action entries
 * that ItemClick dispatches on their numeric code. Static setter-only properties attach this
 * instance's handlers to static events on EventManager, AlertAddBase, AlertGetServers and
 * ConnectionManagerAdapter. OnCreate attaches these handlers and OnDestroy detaches them, and the
 * selected index and the mode are also static.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using AndroidBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GartaRo
{
    [Activity(ScreenOrientation = ScreenOrientation.User, LaunchMode = LaunchMode.SingleTask, Theme = "@style/MyThemeStart", Icon = "@drawable/ico_android", AllowTaskReparenting = true)]
    public class IpServersActivity : BaseActivity
    {
        /// <summary>
        /// Backing fields that remember which handler is attached, so the setters below can detach
        /// it before attaching a replacement.
        /// </summary>
        protected static Action _activityResultCancel;
        protected static Action<List<OpenFileResultType>> _activityResultOk;
        /// <summary>
        /// Setter-only property. It detaches the previously stored handler from
        /// EventManager.ActivityResultCancel and then attaches the new one, so at most one handler
        /// from this class is attached at a time. Assigning null only detaches.
        /// </summary>
        protected static Action ActivityResultCancelAction
        {
            set
            {
                if (_activityResultCancel != null) EventManager.ActivityResultCancel -= _activityResultCancel;
                // The field assignment is a separate statement after the if, so it runs even when
                // value is null. A later set therefore never tries to remove a handler that was
                // already detached.
                if (value != null) EventManager.ActivityResultCancel += value; _activityResultCancel = value;
            }
        }
        /// <summary>
        /// Follows the same replace-the-subscription pattern as ActivityResultCancelAction, applied
        /// to EventManager.ActivityResultOk. ResultOk and ResultCancel are armed here before a
        /// settings file is picked.
        /// </summary>
        protected static Action<List<OpenFileResultType>> ActivityResultOk
        {
            set
            {
                if (_activityResultOk != null) EventManager.ActivityResultOk -= _activityResultOk;
                if (value != null) EventManager.ActivityResultOk += value; _activityResultOk = value;
            }
        }

        /// <summary>
        /// Rows shown in the list, with real profiles or servers first and action rows after them,
        /// so a list position indexes straight into this list. The same list is handed to the
        /// adapter in CreateTable and UpdateItems.
        /// </summary>
        public List<IpsType> _items = new List<IpsType>();
        /// <summary>
        /// Profile whose servers are shown in List and Buttom modes. OpenWindow(Select) clears it
        /// to empty.
        /// </summary>
        public string ProfileName;

        /// <summary>
        /// Time of the first DpadDownLeft KeyDown of the current press. Null means no press is
        /// being timed, or a long press was already handled.
        /// </summary>
        DateTime? StartClick;
        const int LongClickMilSec = 500;
        /// <summary>
        /// Backing value for ButtomDevice. It is set true once a D-pad navigation key is used.
        /// </summary>
        public static bool _buttomDevice;
        /// <summary>
        /// Detects a long press of DpadDownLeft. The first KeyDown records the time and falls
        /// through to the base handler. Each further KeyDown delivered while the key is held
        /// compares the elapsed time against LongClickMilSec. For example, a press at 0 ms followed
        /// by a repeat at 600 ms exceeds 500, so StartClick is cleared and deletion of the selected
        /// row is requested.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            switch (keyCode)
            {
                case Keycode.DpadDownLeft:
                    {
                        // With no row selected, the key is consumed and nothing happens.
                        if (ItemSelected < 0) return true;

                        if (StartClick is null)
                        {
                            StartClick = AppData.DataTimeNow;
                        }
                        else
                        {
                            if ((AppData.DataTimeNow - (DateTime)StartClick).TotalMilliseconds > LongClickMilSec)
                            {
                                // Clearing StartClick here tells OnKeyUp that the long press was
                                // already handled, so the key release does not also trigger an
                                // edit.
                                StartClick = null;
                                RemoveServerProfile(ItemSelected);
                                return true;
                            }
                        }
                    }
                    break;
            }

            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Handles key releases. A short DpadDownLeft press edits the selected row, the D-pad
        /// arrows move the selection, and Center acts like a tap.
        /// </summary>
        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            switch (keyCode)
            {
                case Keycode.DpadDownLeft:
                    {
                        // A null StartClick means the long press already fired in OnKeyDown, or no
                        // KeyDown was seen. In both cases the release is swallowed.
                        if (ItemSelected < 0 || StartClick is null) return true;
                        StartClick = null;
                        // Only real rows (Port >= 0) are editable. Action rows ignore this key.
                        if (_items[ItemSelected].Port >= 0)
                        {
                            switch (TypeConnectionWindow)
                            {
                                case ConnectionManagerWindow.Select:
                                    EditProfile(_items[ItemSelected].Name);
                                    break;

                                case ConnectionManagerWindow.List:
                                    AlertAddServer.Instance.ShowAlert(ProfileName, _items[ItemSelected].Name, _items[ItemSelected].IP,
                                        _items[ItemSelected].Port.ToString(), _items[ItemSelected].Name, _items[ItemSelected].SipId,
                                        _items[ItemSelected].Password, _items[ItemSelected].UseDefaultCredentials, false);
                                    break;
                            }
                        }
                        return true;
                    }

                // Setting ButtomDevice first makes the ItemSelected getter return the stored index
                // instead of recomputing it. The index stops at the last row: with 5 rows and
                // index 4 it stays 4, and from -1 it moves to 0.
                case Keycode.DpadDown:
                    ButtomDevice = true;
                    if (ItemSelected < _items.Count - 1) ItemSelected++;
                    UpdateItems();
                    return true;

                // Stops at 0. An index of -1 stays -1, because -1 > 0 is false.
                case Keycode.DpadUp:
                    ButtomDevice = true;
                    if (ItemSelected > 0) ItemSelected--;
                    UpdateItems();
                    return true;

                case Keycode.DpadCenter:
                    ButtomDevice = true;
                    if (ItemSelected >= 0)
                    {
                        switch (TypeConnectionWindow)
                        {
                            case ConnectionManagerWindow.List:
                                if (_items[ItemSelected].Port >= 0)
                                {
                                    // Toggles the Used flag of the server at this position. The
                                    // list position is passed directly, relying on the profile's
                                    // servers occupying the first rows of _items in the order
                                    // GetAllServers returned them.
                                    bool isUsed = !_items[ItemSelected].Used;
                                    RedundancyConnection.SetUsed(ItemSelected, isUsed, ProfileName);
                                    UpdateItems();
                                }
                                else
                                {
                                    // Action rows in List mode run the same dispatch as a tap.
                                    ItemClick(ItemSelected, ProfileName);
                                }
                                break;

                            default:
                                // Select and Buttom modes run the tap handler and then put the
                                // selection back on the first row.
                                ItemClickEvent(ItemSelected);
                                ItemSelected = 0;
                                break;
                        }
                    }
                    // After Center, and for Left and Right, the event still reaches the base
                    // handler.
                    break;

                case Keycode.DpadLeft:
                    break;

                case Keycode.DpadRight:
                    break;
            }

            return base.OnKeyUp(keyCode, e);
        }

        /// <summary>
        /// Static, so the selection is shared across instances and survives the activity being
        /// recreated. -1 means no row is selected.
        /// </summary>
        public static int _itemSelected = -1;
        /// <summary>
        /// Until a D-pad key has been used (and the small-display flag is not set), the getter
        /// overwrites the stored value on every read. In Select it uses the active profile's index,
        /// in List it uses -1, and in Buttom it keeps what was set. For example, on a touch-only
        /// device in List mode, setting 3 and then reading returns -1.
        /// </summary>
        public static int ItemSelected
        {
            get
            {
                if (!ButtomDevice)
                {
                    switch (TypeConnectionWindow)
                    {
                        case ConnectionManagerWindow.Select:
                            _itemSelected = RedundancyConnection.ProfileIndex;
                            break;

                        case ConnectionManagerWindow.List:
                            _itemSelected = -1;
                            break;

                        case ConnectionManagerWindow.Buttom:
                            break;
                    }
                }
                return _itemSelected;
            }
            set
            {
                _itemSelected = value;
            }
        }

        /// <summary>
        /// Every result, including the file picker opened through NavigationUi.OpenFile with this
        /// activity, is handed to NavigationUi before the base handling.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            NavigationUi.Instance.OnActivityResult(requestCode, resultCode, data);
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Colors are reapplied on every return to the foreground, so they follow the current
        /// NightMode value.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            SetStatusBarColor();
        }

        /// <summary>
        /// The static events hold delegates that point at this instance, so they are all detached
        /// here. Otherwise the alerts and adapter would keep calling into a destroyed activity. The
        /// mode is reset so the next instance starts in Select.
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
                ActivityResultOk = null;
                ActivityResultCancelAction = null;
                ConnectionManagerAdapter.EditProfileClick -= EditProfile;
                TypeConnectionWindow = ConnectionManagerWindow.Select;
            });
        }

        /// <summary>
        /// Sets button visibility and the title for the requested mode, then stores the mode and
        /// rebuilds the table. Select also clears ProfileName and asks RedundancyConnection to
        /// validate the active server.
        /// </summary>
        protected void OpenWindow(ConnectionManagerWindow typeWindow)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (typeWindow)
                {
                    case ConnectionManagerWindow.Select:
                        ProfileName = string.Empty;
                        PriorityButton.Visibility = ViewStates.Gone;
                        UpButton.Visibility = ViewStates.Gone;
                        DownButton.Visibility = ViewStates.Gone;
                        EditButton.Visibility = ViewStates.Gone;
                        TextConnection.Text = Localize.CurrentLanguage.IPsLabelInfo;
                        RedundancyConnection.ValidateActiveServer();
                        break;

                    case ConnectionManagerWindow.List:
                        PriorityButton.Visibility = ViewStates.Visible;
                        EditButton.Visibility = ViewStates.Visible;
                        // On the small display, the priority and edit buttons stay hidden, so
                        // Buttom mode cannot be reached by touch there.
                        if (AppData.DisplayEnable_160_120)
                        {
                            PriorityButton.Visibility = ViewStates.Gone;
                            EditButton.Visibility = ViewStates.Gone;
                        }
                        UpButton.Visibility = ViewStates.Gone;
                        DownButton.Visibility = ViewStates.Gone;
                        TextConnection.Text = ProfileName;
                        break;

                    case ConnectionManagerWindow.Buttom:
                        PriorityButton.Visibility = ViewStates.Gone;
                        UpButton.Visibility = ViewStates.Visible;
                        DownButton.Visibility = ViewStates.Visible;
                        EditButton.Visibility = ViewStates.Gone;
                        TextConnection.Text = Localize.CurrentLanguage.ChangeServerPriority;
                        break;
                }

                // The mode must be stored before CreateTable, because ResetItems and the focus
                // choice in CreateTable both branch on it.
                TypeConnectionWindow = typeWindow;
                CreateTable();
            });
        }

        /// <summary>
        /// Refreshes the rows in place and pushes them into the existing adapter without recreating
        /// it. It relies on CreateTable having created _adapter first.
        /// </summary>
        void UpdateItems()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ResetItems();
                _adapter.UpdateList(_items);
                _adapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// Attached to AlertAddBase.Rename through RenameProfileAction. It switches to the list of
        /// the renamed profile.
        /// </summary>
        protected void RenameProfile(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ProfileName = profileName;
                OpenWindow(ConnectionManagerWindow.List);
            });
        }

        /// <summary>
        /// Detaches both file-result handlers, so a later result is ignored unless they are armed
        /// again.
        /// </summary>
        void ResultCancel()
        {
            ActivityResultOk = null;
            ActivityResultCancelAction = null;
        }

        /// <summary>
        /// Arms the file-result handlers and asks MainController to load the configuration.
        /// ItemClick takes this path instead of the file picker on the small display.
        /// </summary>
        public void LoadConfigDownloads()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ActivityResultOk = ResultOk;
                ActivityResultCancelAction = ResultCancel;
                MainController.Instance.LoadConfigDownloads();
            });
        }

        /// <summary>
        /// Reads each picked file fully as text and hands it to ReadValuesQR. isOk is overwritten
        /// on each iteration, so it reflects the last file only. An empty list leaves isOk false
        /// and shows the error dialog. The handlers are disarmed in every case.
        /// </summary>
        public void ResultOk(List<OpenFileResultType> files)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isOk = false;

                foreach (var item in files)
                {
                    string file;
                    // The using block closes the reader before parsing, so the file is not held
                    // open during ReadValuesQR.
                    using (StreamReader sr = File.OpenText(item.PathFile)) { file = sr.ReadToEnd(); }
                    isOk = MainController.Instance.ReadValuesQR(file, out var chType);
                }
                if (isOk) CreateTable();

                if (!isOk)
                {
                    string message = Localize.CurrentLanguage.SettingsFileError;
                    string title = Localize.CurrentLanguage.PTT_Error;
                    string OkTxt = Localize.CurrentLanguage.Ok.ToUpper();
                    MainController.Instance.ShowDialogOk(message, title: title, OKText: OkTxt);
                }

                ResultCancel();
            });
        }

        /// <summary>
        /// The static handlers are attached before base.OnCreate. Nulling the file-result handlers
        /// drops any left behind by an earlier instance. The start mode comes from the
        /// "ProfileName" extra.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {            
            AddDataAddServer = CreateTable;
            AddDataGetServer = CreateTable;
            UpdateTable = UpdateItems;
            RenameProfileAction = RenameProfile;
            ActivityResultOk = null;
            ActivityResultCancelAction = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                LoadingActivity.GetHarwareInfo(ApplicationContext);
                LoadingActivity.CheckPlayServicesState(this);
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Stored servers are read only when RedundancyConnection holds none, so data
                // already in memory is not reloaded.
                if (!RedundancyConnection.HasServers)
                {
                    MessageParser.Instance.ReadAllServers();
                }
            });

            // The layout must be set before the view properties below are used, because each of
            // them calls FindViewById.
            SetContentView(Resource.Layout.ipslist);
            SetStatusBarColor();
            base.OnCreate(savedInstanceState);

            TryCatchMethod.ActionTryCatch(() =>
            {
                BackButton.Focusable = false;
                BackButton.Click += (object obj, System.EventArgs e) =>
                {
                    BackClick();
                };

                UpButton.Click += (object obj, System.EventArgs e) =>
                {
                    SetSorting(true);
                };
                DownButton.Click += (object obj, System.EventArgs e) =>
                {
                    SetSorting(false);
                };

                EditButton.Click += (object obj, System.EventArgs e) =>
                {
                    AlertRenameProfile.Instance.ShowAlert(ProfileName);
                };

                // Toggles between the server list and priority (Buttom) mode.
                PriorityButton.Click += (object obj, System.EventArgs e) =>
                {
                    if (TypeConnectionWindow == ConnectionManagerWindow.Buttom)
                    {
                        OpenWindow(ConnectionManagerWindow.List);
                    }
                    else
                    {
                        OpenWindow(ConnectionManagerWindow.Buttom);
                    }
                };

                // Taps and long presses go to the same position-based handlers that the D-pad keys
                // use.
                ListElements.ItemClick += ItemClickEvent;
                ListElements.ItemLongClick += RemoveServerProfile;

                ListElements.FocusableInTouchMode = true;
                ListElements.Selected = true;

                TryCatchMethod.ActionTryCatch(() =>
                {
                    // FocusedByDefault exists only from API 26, so older systems skip it.
                    if ((int)global::Android.OS.Build.VERSION.SdkInt >= 26)
                        ListElements.FocusedByDefault = true;
                });

                // Static event on the adapter. OnDestroy detaches it.
                ConnectionManagerAdapter.EditProfileClick += EditProfile;

                // Given a profile name, the activity opens that profile's server list directly.
                // Otherwise it starts with profile selection.
                if (Intent.Extras != null && Intent.HasExtra("ProfileName"))
                {
                    ProfileName = Intent.GetStringExtra("ProfileName");
                    OpenWindow(ConnectionManagerWindow.List);
                }
                else
                {
                    OpenWindow(ConnectionManagerWindow.Select); //for select profile
                }
            });
        }

        /// <summary>
        /// Moves the selected server one step up or down. Its name is captured before the move so
        /// the new index can be looked up afterwards, which keeps the selection on the moved
        /// server. For example, moving the server at 2 up gives index 1 and focuses 1. If
        /// SetSorting returns false, the focus stays at the old position.
        /// </summary>
        public void SetSorting(bool up)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int pos = ItemSelected;
                string name = RedundancyConnection.GetName(pos, ProfileName);
                if (RedundancyConnection.SetSorting(pos, up, ProfileName))
                {
                    UpdateItems();
                    pos = RedundancyConnection.GetIndexByName(name, ProfileName);
                }
                FocusableItem(pos);
            });
        }

        /// <summary>
        /// Forced true on the small display, so the ItemSelected getter never overrides the stored
        /// index there.
        /// </summary>
        public static bool ButtomDevice
        {
            get
            {
                if (AppData.DisplayEnable_160_120) return true;
                else return _buttomDevice;
            }
            set
            {
                _buttomDevice = value;
            }
        }

        /// <summary>
        /// Runs on the main thread. On D-pad devices a negative position becomes 0. The selection
        /// moves only to -1 or to a real row (Port &gt;= 0), so action rows never become selected,
        /// yet the list is still refreshed for any position of 0 or more.
        /// </summary>
        public void FocusableItem(int pos)
        {
            MainThread.Work(() =>
            {
                if (ButtomDevice && pos < 0) pos = 0;
                if (_items.Count > 0)
                {
                    if (pos == -1 || _items[pos].Port >= 0)
                    {
                        ItemSelected = pos;
                    }
                }
                if (pos >= 0) UpdateItems();
            });
        }

        /// <summary>
        /// Steps back one level, from Buttom to List, from List to Select, and from Select to the
        /// login screen. Leaving List first saves the profile's IPs.
        /// </summary>
        void BackClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (TypeConnectionWindow)
                {
                    case ConnectionManagerWindow.Select:
                        OpenLogin();
                        break;

                    case ConnectionManagerWindow.List:
                        MessageParser.Instance.SaveAllIps(ProfileName);
                        OpenWindow(ConnectionManagerWindow.Select);
                        break;

                    case ConnectionManagerWindow.Buttom:
                        OpenWindow(ConnectionManagerWindow.List);
                        break;
                }
            });
        }

        /// <summary>
        /// Hardware back follows the same stepwise path instead of finishing the activity directly.
        /// </summary>
        public override void OnBackPressed()
        {
            BackClick();
        }

        /// <summary>
        /// Closes the open alerts, starts the login activity as a new document with a slide
        /// animation, and finishes this one.
        /// </summary>
        void OpenLogin()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CloseAlerts();
                Intent intent = new Intent(ApplicationContext, typeof(LoginActivity));
                intent.SetFlags(ActivityFlags.NewDocument);
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.slide_in, Resource.Animation.slide_out);
                Finish();
            });
        }

        /// <summary>
        /// A profile name is attached only when non-empty. From Select, where ProfileName is empty,
        /// the QR screen gets no profile.
        /// </summary>
        void OpenQR(string customProfileName = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CloseAlerts();
                Intent intent = new Intent(ApplicationContext, typeof(ActivityQR));
                if (!string.IsNullOrEmpty(customProfileName))
                {
                    intent.PutExtra("ProfileName", customProfileName);
                }
                intent.SetFlags(ActivityFlags.NewDocument);
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.slide_in, Resource.Animation.slide_out);
                Finish();
            });
        }

        /// <summary>
        /// Picks colors from NightMode. The navigation panel and the status bar share one color,
        /// and the list and title colors follow the same mode. The system navigation bar is set
        /// last.
        /// </summary>
        public void SetStatusBarColor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var nightMode = MainController.Instance.NightMode;
                int color = nightMode ? Resource.Color.login_bottom_night : Resource.Color.colorPrimaryDark;
                int colorAsInt = AndroidX.Core.Content.ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, color);
                var colorCallBar = new global::Android.Graphics.Color(colorAsInt);
                NavigationBarPanel.SetBackgroundColor(colorCallBar);

                var bgColor = nightMode ? ColorInfo.NightGrey : ColorInfo.WhiteGrey;
                TextConnection?.SetTextColor(nightMode ? ColorInfo.TitleText : global::Android.Graphics.Color.White);
                ListElements.SetBackgroundColor(bgColor);
                Window.SetStatusBarColor(colorCallBar);
            });
            SetNavigationBarColor();
        }

        /// <summary>
        /// Window.SetNavigationBarColor is available only from API 21, so the color and the dialog
        /// theme are applied only there.
        /// </summary>
        public void SetNavigationBarColor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    var bgColor = MainController.Instance.NightMode ? ColorInfo.NightDarkGrey : ColorInfo.AppMainBlue;
                    Window.SetNavigationBarColor(bgColor);
                    SetTheme(MainController.Instance.NightMode ? Resource.Style.dialog_style_night : Resource.Style.dialog_style);
                }
            });
        }

        /// <summary>
        /// Rebuilds _items for the current mode. In Select, each profile name becomes a row with
        /// only Name set. Otherwise the profile's servers are used. Action rows are appended
        /// afterwards, each marked by a distinct negative Port code that ItemClick switches on.
        /// </summary>
        void ResetItems()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _items.Clear();
                if (TypeConnectionWindow == ConnectionManagerWindow.Select)
                {
                    var profilesServers = RedundancyConnection.GetAllServersProfile();
                    var items = new List<IpsType>();
                    foreach (var item in profilesServers)
                    {
                        items.Add(new IpsType() { Name = item });
                    }

                    _items.AddRange(items);
                }
                else
                {
                    _items.AddRange(RedundancyConnection.GetAllServers(ProfileName));
                }

                // AddProfile and AddProfileByFile share a label and differ only in their Port
                // code.
                var Add = new IpsType() { Name = Localize.CurrentLanguage.AddRedundencyServer, Port = -1000 };
                var AddProfile = new IpsType() { Name = Localize.CurrentLanguage.AddProfile, Port = -4000 };
                var AddProfileByFile = new IpsType() { Name = Localize.CurrentLanguage.AddProfile, Port = -5000 };
                var SaveSettings = new IpsType() { Name = Localize.CurrentLanguage.Settings_SaveSettings, Port = -6000 };
                var GetServers = new IpsType() { Name = Localize.CurrentLanguage.GetServers, Port = -2000 };
                var AddServerByQR = new IpsType() { Name = Localize.CurrentLanguage.AddServerByQR, Port = -3000 };


                switch (TypeConnectionWindow)
                {
                    case ConnectionManagerWindow.Select:
                        _items.Add(AddProfile);
                        // The QR row appears only when a camera exists and the Play Services check
                        // succeeded.
                        if (AppData.HasCamera && LoadingActivity.PlayServiceStatus == PlayServiceType.Success)
                            _items.Add(AddServerByQR);
                        _items.Add(AddProfileByFile);
                        break;

                    case ConnectionManagerWindow.List:
                        _items.Add(Add);
                        if (AppData.HasCamera && LoadingActivity.PlayServiceStatus == PlayServiceType.Success)
                            _items.Add(AddServerByQR);
                        break;

                    // Priority mode lists only real servers, so every row can be moved.
                    case ConnectionManagerWindow.Buttom:
                        break;
                }
            });
        }

        private ConnectionManagerAdapter _adapter;
        /// <summary>
        /// Builds a fresh adapter over the rebuilt rows and turns off the ListView's own choice and
        /// focus handling. It sets the initial focus per mode (the active profile in Select, none
        /// in List, the first row in Buttom) and attaches the adapter last.
        /// </summary>
        void CreateTable()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ResetItems();

                _adapter = new ConnectionManagerAdapter(this, Resource.Layout.forward_user_item, _items, ProfileName);

                ListElements.ChoiceMode = ChoiceMode.None;
                ListElements.Selected = false;
                ListElements.Focusable = false;

                switch (TypeConnectionWindow)
                {
                    case ConnectionManagerWindow.Select:
                        FocusableItem(RedundancyConnection.ProfileIndex);
                        break;
                    case ConnectionManagerWindow.List:
                        FocusableItem(-1);
                        break;
                    case ConnectionManagerWindow.Buttom:
                        FocusableItem(0);
                        break;
                }

                ListElements.Adapter = _adapter;
            });
        }

        /// <summary>
        /// Asks for confirmation before deleting a real row, and appends the row's name in quotes
        /// to the title. Select deletes a whole profile. List deletes one server, whose name is
        /// looked up in RedundancyConnection by position. Buttom and action rows do nothing.
        /// </summary>
        void RemoveServerProfile(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var profileName = string.Empty;
                string message = Localize.CurrentLanguage.AlertTextMessage_AreYouSureYouWantToDeleteIps;
                string title = Localize.CurrentLanguage.AlertTextMessage_Delete;
                if (position >= 0 && _items[position].Port >= 0)
                {
                    switch (TypeConnectionWindow)
                    {
                        case ConnectionManagerWindow.Select:
                            profileName = _items[position].Name;
                            title += $" \"{profileName}\"";
                            MainController.Instance.ShowDialogOkNo(message, () => { DeleteProfile(profileName); }, title);
                            break;

                        case ConnectionManagerWindow.List:
                            profileName = RedundancyConnection.GetName(position, ProfileName);
                            title += $" \"{profileName}\"";
                            MainController.Instance.ShowDialogOkNo(message, () => { DeleteIP(profileName, ProfileName); }, title);
                            break;

                        case ConnectionManagerWindow.Buttom:
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Long-click entry point that forwards the row position.
        /// </summary>
        void RemoveServerProfile(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int position = e.Position;
                RemoveServerProfile(position);
            });
        }

        /// <summary>
        /// Removes the profile and rebuilds the table for the current mode.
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
        /// When the profile holds one server or fewer, the whole profile is removed and the view
        /// returns to Select. Otherwise only the named server is removed and the list reopens. For
        /// example, with a count of 1 the profile itself is deleted.
        /// </summary>
        void DeleteIP(string name, string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (RedundancyConnection.GetAllServersName(profileName).Count <= 1)
                {
                    MessageParser.Instance.RemoveProvile(profileName);
                    OpenWindow(ConnectionManagerWindow.Select);
                }
                else
                {
                    MessageParser.Instance.RemoveServer(name, profileName);
                    OpenWindow(ConnectionManagerWindow.List);
                }
            });
        }

        /// <summary>
        /// In Select, ItemClick runs the action for action rows. A real row becomes the active
        /// profile, and only if reading it back gives the same name is it focused before the login
        /// screen opens. List runs the row's action, and Buttom only moves the selection.
        /// </summary>
        void ItemClickEvent(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (TypeConnectionWindow)
                {
                    case ConnectionManagerWindow.Select:
                        ItemClick(position, RedundancyConnection.GetProfileName());
                        if (_items[position].Port >= 0)
                        {
                            RedundancyConnection.ActiveProfileName = _items[position].Name;
                            if (RedundancyConnection.ActiveProfileName == _items[position].Name)
                            {
                                FocusableItem(position);
                                OpenLogin();
                            }
                        }
                        break;

                    case ConnectionManagerWindow.List:
                        ItemClick(position, ProfileName);
                        break;

                    case ConnectionManagerWindow.Buttom:
                        FocusableItem(position);
                        break;
                }
            });
        }

        /// <summary>
        /// Tap entry point that forwards the row position.
        /// </summary>
        void ItemClickEvent(object sender, AdapterView.ItemClickEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int position = e.Position;
                ItemClickEvent(position);
            });
        }

        /// <summary>
        /// Reached from the adapter's EditProfileClick and from a short DpadDownLeft press in
        /// Select. It opens that profile's server list.
        /// </summary>
        void EditProfile(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ProfileName = profileName;
                OpenWindow(ConnectionManagerWindow.List);
                ResetItems();
            });
        }

        /// <summary>
        /// Runs the action for an action row, chosen by its negative Port code. Real rows (Port
        /// &gt;= 0) match no case and do nothing.
        /// </summary>
        void ItemClick(int position, string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (_items[position].Port)
                {
                    case -6000:
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                EventManager.SaveSettings?.Invoke(true);
                            });
                        }
                        break;
                    case -5000:
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                // The file-result handlers are armed before the file is requested,
                                // so the result reaches ResultOk or ResultCancel.
                                ActivityResultOk = ResultOk;
                                ActivityResultCancelAction = ResultCancel;
                                if (AppData.DisplayEnable_160_120)
                                {
                                    LoadConfigDownloads();
                                }
                                else
                                {
                                    // The picked file comes back through OnActivityResult.
                                    NavigationUi.Instance.OpenFile(OpenFileType.JsonAll, false, this);
                                }
                            });
                        }
                        break;
                    case -4000:
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                AlertAddProfile.Instance.ShowAlert(profileName, "", "", "", "", "", false);
                            });
                        }
                        break;
                    case -1000:
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                AlertAddServer.Instance.ShowAlert(profileName, "", "", "", "", "", "", true, false);
                            });
                        }
                        break;
                    case -2000:
                        {
                            AlertGetServers.Instance.ShowAlert("");
                        }
                        break;
                    case -3000:
                        {
                            // Clears any earlier callback so only one is pending. Without
                            // permission, a one-shot handler is attached that clears itself and
                            // opens the QR screen on the main thread if access was granted.
                            // OnRequestPermissionsResult raises it.
                            EventManager.CamPermision = null;
                            if (!NavigationUi.Instance.GetCameraPermission())
                            {
                                EventManager.CamPermision += (state) =>
                                {
                                    EventManager.CamPermision = null;
                                    if (state)
                                    {
                                        MainThread.Work(() => OpenQR(ProfileName));
                                    }
                                };
                            }
                            else MainThread.Work(() => OpenQR(ProfileName));
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Closes the three alert dialogs this screen can open, each in its own ActionTryCatch
        /// call.
        /// </summary>
        void CloseAlerts()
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

        #region Prop

        /// <summary>
        /// Each view property calls FindViewById on every access with no caching. On an exception
        /// it logs the stack trace and returns null.
        /// </summary>
        public LinearLayout EditButton
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.btnEditProfile);
                }
                catch (Exception ex)
                {
                    string message = ex.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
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
                    return FindViewById<LinearLayout>(Resource.Id.btnDown);
                }
                catch (Exception ex)
                {
                    string message = ex.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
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
                    return FindViewById<LinearLayout>(Resource.Id.btnUp);
                }
                catch (Exception ex)
                {
                    string message = ex.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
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
                    return FindViewById<ImageView>(Resource.Id.canselButtonLogin);
                }
                catch (Exception ex)
                {
                    string message = ex.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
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
                    return FindViewById<LinearLayout>(Resource.Id.btnSort);
                }
                catch (Exception ex)
                {
                    string message = ex.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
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
                    return FindViewById<TextView>(Resource.Id.tvConnection);
                }
                catch (Exception ex)
                {
                    string message = ex.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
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
                    return FindViewById<LinearLayout>(Resource.Id.NavigationBarPanel);
                }
                catch (Exception ex)
                {
                    string message = ex.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
                    return null;
                }
            }
        }
        /// <summary>
        /// The list showing _items, looked up the same way as the buttons above.
        /// </summary>
        public ListView ListElements
        {
            get
            {
                try
                {
                    return FindViewById<ListView>(Resource.Id.listViewTrue);
                }
                catch (Exception ex)
                {
                    string message = ex.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
                    return null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns early when either array is empty. If any camera permission is among those
        /// requested, it reports only grantResults[0] and stops. For example, requesting camera
        /// with result Granted invokes CamPermision(true), which opens the QR screen.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (permissions.Count() == 0 || grantResults.Count() == 0) return;

                for (int i = 0; i < AndroidBase.Permissions.PermissionsCamera.Length; i++)
                {
                    if (permissions.Contains(AndroidBase.Permissions.PermissionsCamera[i]))
                    {
                        EventManager.CamPermision?.Invoke(grantResults[0] == Permission.Granted);
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Uses the same replace-the-subscription pattern for AlertAddBase.AddData. OnCreate
        /// assigns CreateTable here, so data added in the alert rebuilds the list.
        /// </summary>
        protected static Action AddDataAddServer
        {
            set
            {
                if (_addData != null) AlertAddBase.AddData -= _addData;
                if (value != null) AlertAddBase.AddData += value; _addData = value;
            }
        }
        /// <summary>
        /// Uses the same pattern for AlertGetServers.AddData, which also rebuilds the list.
        /// </summary>
        protected static Action AddDataGetServer
        {
            set
            {
                if (_addDataGetServer != null) AlertGetServers.AddData -= _addDataGetServer;
                if (value != null) AlertGetServers.AddData += value; _addDataGetServer = value;
            }
        }

        /// <summary>
        /// Uses the same pattern for ConnectionManagerAdapter.UpdateTable, through which the
        /// adapter triggers UpdateItems.
        /// </summary>
        protected static Action UpdateTable
        {
            set
            {
                if (_updateTable != null) ConnectionManagerAdapter.UpdateTable -= _updateTable;
                if (value != null) ConnectionManagerAdapter.UpdateTable += value; _updateTable = value;
            }
        }

        /// <summary>
        /// Uses the same pattern for AlertAddBase.Rename, which receives the new profile name.
        /// </summary>
        protected static Action<string> RenameProfileAction
        {
            set
            {
                if (_renameProfileAction != null) AlertAddBase.Rename -= _renameProfileAction;
                if (value != null) AlertAddBase.Rename += value; _renameProfileAction = value;
            }
        }

        #region Protected

        /// <summary>
        /// Handlers currently attached by the setters above. They are static, so they point at
        /// whichever instance attached them last.
        /// </summary>
        protected static Action _addData;
        protected static Action _addDataGetServer;
        protected static Action _updateTable;
        protected static Action<string> _renameProfileAction;


        #endregion
        /// <summary>
        /// Current mode, static and shared with the ItemSelected getter and every method that
        /// branches on mode. OnDestroy resets it to Select.
        /// </summary>
        public static ConnectionManagerWindow TypeConnectionWindow = ConnectionManagerWindow.Select;
    }
}
