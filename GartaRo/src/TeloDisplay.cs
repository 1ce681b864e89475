/*
 * Mirrors the app's connection, group, PTT and alarm state onto a small secondary display obtained
 * from the "sublcd" system service. The display shows either two rows (top and bottom text) or a
 * centered two-line message. One static Instance is kept: creating a TeloDisplay wires its
 * handlers to controller and EventManager events, and assigning a new Instance unhooks the
 * previous one. The cached strings record what is on screen so that unchanged text is not redrawn,
 * and the reconnect flag holds back the home-group view while the connection is lost.
 */
using System;

namespace GartaRo
{
    public class TeloDisplay
    {
        static TeloDisplay _instance;
        /// <summary>
        /// When a different display replaces the current one, the old one's UnRegisterEvent also
        /// nulls the shared static EventManager handlers. By then the new instance's constructor
        /// has already pointed those handlers at its own methods, so they are reassigned to the new
        /// instance right after. Setting null only unhooks the old instance.
        /// </summary>
        public static TeloDisplay Instance { get { return _instance; } set
            {
                if (_instance != null && _instance != value)
                {
                    _instance.UnRegisterEvent();
                    if (value != null)
                    {
                        PTTBOXOpenedAction = value.PTTBOXOpened;
                        ReconnectEvent = value.Reconnect;
                        ConnectionRestoredAction = value.ConnectionRestored;
                    }
                }
                _instance = value;
            }
        }
        Android.OS.SublcdManager _mSublcdManager;
        public bool State { get; set; }
        protected static Action<bool> _pTTBOXOpenedAction;
        /// <summary>
        /// Each static action setter keeps at most one subscribed delegate per EventManager event.
        /// It removes the stored delegate, adds the new one if it is not null, and then stores it.
        /// </summary>
        protected static Action<bool> PTTBOXOpenedAction { set { if (_pTTBOXOpenedAction != null) EventManager.PTTBOXOpened -= _pTTBOXOpenedAction; if (value != null) EventManager.PTTBOXOpened += value; _pTTBOXOpenedAction = value; } }
        protected static Action _connectionRestored;
        protected static Action _reconnectEvent;
        /// <summary>
        /// True between Reconnect and the next ConnectionRestored. While it is set, closing the PTT
        /// box does not bring back the home-group view.
        /// </summary>
        bool _reconnectState;
        private void RegisterEvent()
        {
            // Unhooking first stops repeated registration from subscribing the instance handlers
            // twice.
            UnRegisterEvent();
            PTTBOXOpenedAction = PTTBOXOpened;
            PTTControllerBase.TalkStateEvent += DrawPTT;
            GroupController.HomeNotificationEvent += DrawHomeGroup;
            PTTControllerBase.PTTInfoEvent += DrawPTTUser;
            GroupController.GroupInfoEvent += DrawGroupUser;
            AlarmCallAlertBase.AlarmInfoEvent += DrawAlarm;
            ReconnectEvent = Reconnect;
            ConnectionRestoredAction = ConnectionRestored;
        }

        protected static Action ConnectionRestoredAction { set { if (_connectionRestored != null) EventManager.ConnectionRestored -= _connectionRestored; if (value != null) EventManager.ConnectionRestored += value; _connectionRestored = value; } }
        protected static Action ReconnectEvent { set { if (_reconnectEvent != null) EventManager.ReconnectEvent -= _reconnectEvent; if (value != null) EventManager.ReconnectEvent += value; _reconnectEvent = value; } }

        public void UnRegisterEvent()
        {
            _reconnectState = false;
            PTTBOXOpenedAction = null;
            PTTControllerBase.TalkStateEvent -= DrawPTT;
            GroupController.HomeNotificationEvent -= DrawHomeGroup;
            PTTControllerBase.PTTInfoEvent -= DrawPTTUser;
            GroupController.GroupInfoEvent -= DrawGroupUser;
            AlarmCallAlertBase.AlarmInfoEvent -= DrawAlarm;
            ReconnectEvent = null;
            ConnectionRestoredAction = null;
        }

        /// <summary>
        /// Cached screen text. A non-empty _centerText means the centered layout is showing rather
        /// than the two rows.
        /// </summary>
        string _topText = string.Empty;
        string _botText = string.Empty;
        string _centerText = string.Empty;
        string _centerTextBot = string.Empty;

        public TeloDisplay()
        {
            try
            {
                var mContext = TRBOnetMobileService.Instance;
                var manager = TRBOnetMobileService.Instance.GetSystemService("sublcd");
                // Without the service the constructor returns early: no events are hooked and
                // Instance keeps its previous value.
                if (manager == null)
                    return;
                _mSublcdManager = (Android.OS.SublcdManager)manager;
                _mSublcdManager.ClearContentArea(mContext, true);
                _mSublcdManager.Flush(mContext);
                RegisterEvent();
                Register(true);
                Instance = this;
            }
            catch (Exception ex)
            {
                // Any failure sets Instance to null, which unhooks any previous instance's
                // handlers through the setter.
                Instance = null;
            }
        }

        private void PTTBOXOpened(bool state)
        {
            // Closing the PTT box (state false) returns the display to the home-group view, except
            // while reconnecting.
            if (!state && !_reconnectState)
                HomeNotification();
        }

        void HomeNotification()
        {
            MainController.Instance.Group.HomeNotification(AppData.HomeGroup);
        }

        void ConnectionRestored()
        {ConnectionRestored(false); }

        void ConnectionRestored(bool force)
        {
            // Draws the welcome text only after a Reconnect or when forced, then clears the
            // reconnect flag. An unforced call with no pending reconnect does nothing.
            if (_reconnectState | force)
            { DrawCenter("TRBOnet Mobile", Localize.CurrentLanguage.Notification_Welcome); _reconnectState = false; }
        }

        void Reconnect()
        {
            _reconnectState = true;
            DrawCenter("TRBOnet Mobile", Localize.CurrentLanguage.Notification_WaitingConnection);
        }
        /// <summary>
        /// Marks the display active and registers it with the manager. With first set, it resets
        /// the cache and shows the waiting or the welcome message depending on the current
        /// connection state. Otherwise it redraws what the cache holds, forcing the top and bottom
        /// rows so that identical text is not skipped.
        /// </summary>
        public void Register(bool first = false)
        {
            try
            {
                State = true;
                _mSublcdManager?.RegisterEvent(TRBOnetMobileService.Instance);
                if (first)
                {
                    _reconnectState = false;
                    _botText = string.Empty;
                    _topText = string.Empty;
                    _centerText = string.Empty;
                    _centerTextBot = string.Empty;
                    if (NotificationController.Instance.ConnectionState == ProblemType.Reconnect)
                        Reconnect();
                    else ConnectionRestored(true);
                }
                else
                {
                    if (!string.IsNullOrEmpty(_centerText))
                        DrawCenter(_centerText, _centerTextBot);
                    else
                    {
                        DrawBot(_botText, true);
                        DrawTop(_topText, true);
                    }
                }
             }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Only clears State and unregisters from the manager. The cached text and event handlers
        /// stay in place, so a later Register() can restore the screen.
        /// </summary>
        public void UnRegister(Android.Content.Context context)
        {
            try
            {
                State = false;
                _mSublcdManager?.UnregisterEvent(context);
            }
            catch (Exception ex)
            {
                
            }
        }

        private void DrawPTTUser(string name, string id)
        {
            // PTT user details and talk state are shown only while a PTT session is open. For
            // example, name "Unit" and id "1001" appear as "Unit (1001)".
            if (AppData.PTTData.PttOpened)
            {
                var str = $"{name} ({id})";
                DrawTop(str);
            }
        }

        private void DrawPTT(string text)
        {
            if (AppData.PTTData.PttOpened)
                DrawBot(text);
        }

        private void DrawGroupUser(string top, string bot)
        {
            // Group info is drawn only when no PTT session is active, which a session id of -1
            // marks.
            if (AppData.PTTData.PTTSessionId == -1)
            {
                DrawTop(top);
                DrawBot(bot);
            }
        }

        private void DrawAlarm(string info, string name)
        {
            DrawTop(info);
            DrawBot(name);
        }

        private void DrawTop(string text, bool force = false)
        {
            try
            {
                if (!force && _topText.Equals(text))
                    return;
                _topText = text;
                var mContext = TRBOnetMobileService.Instance;
                // Leaving the centered layout requires clearing the whole content area, because
                // its two lines use the same coordinates as both rows. Otherwise only the band at
                // this row's coordinates is cleared. Emptying the center cache below puts the
                // display into two-row mode for later redraws.
                if (!string.IsNullOrEmpty(_centerText))
                    _mSublcdManager.ClearContentArea(mContext, true);
                else
                    _mSublcdManager.ClearArea(mContext, 0, 20, 128, 20, true);
                _centerText = string.Empty;
                _centerTextBot = string.Empty;
                _mSublcdManager.DrawText(mContext, 0, 20, 128, 20, 10, text, (int)Android.Graphics.Color.White, 1, 0);
            }
            catch (Exception ex)
            {

            }
        }


        private void DrawBot(string text, bool force = false)
        {
            try
            {
                if (!force && _botText.Equals(text))
                    return;
                _botText = text;
                var mContext = TRBOnetMobileService.Instance;
                if (!string.IsNullOrEmpty(_centerText))
                    _mSublcdManager.ClearContentArea(mContext, true);
                else
                    _mSublcdManager.ClearArea(mContext, 0, 40, 128, 30, true);
                _centerText = string.Empty;
                _centerTextBot = string.Empty;
                _mSublcdManager.DrawText(mContext, 0, 40, 128, 20, 14, text, (int)Android.Graphics.Color.White, 1, 1);
            }
            catch (Exception ex)
            {

            }
        }

        private void DrawCenter(string text, string info)
        {
            try
            {
                var mContext = TRBOnetMobileService.Instance;
                // Empty text only blanks the content area and records the centered text as empty,
                // leaving the row caches untouched.
                if (string.IsNullOrEmpty(text))
                {
                    _mSublcdManager.ClearContentArea(mContext, true);
                    _centerText = text;
                    return;
                }
                _centerText = text;
                _centerTextBot = info;
                // The row caches are emptied so that the next DrawTop or DrawBot draws even if its
                // text equals what was shown before.
                _botText = string.Empty;
                _topText = string.Empty;
                _mSublcdManager.ClearContentArea(mContext, true);
                _mSublcdManager.DrawText(mContext, 0, 20, 128, 20, 14, text, (int)Android.Graphics.Color.White, 1, 0);
                _mSublcdManager.DrawText(mContext, 0, 40, 128, 20, 14, info, (int)Android.Graphics.Color.White, 1, 0);
            }
            catch (Exception ex)
            {

            }
        }


        private void DrawHomeGroup(string text)
        {
            // An empty group name falls back to the forced welcome message. Otherwise a localized
            // home-group header goes on the top row and the name goes below it.
            if (string.IsNullOrEmpty(text))
                ConnectionRestored(true);
            else
            {
                var top = Localize.CurrentLanguage.Notification_HomeGroup;
                DrawTop(top);
                DrawBot(text);
            }
        }
    }
}
