/*
 * Drives the display reached through the "sublcd" system service, turning EventManager
 * notifications into a top and bottom text line or a centered two-line status screen. The
 * constructor gets the service, clears it, subscribes its draw methods through the static
 * event-property setters, draws the start screen and then publishes itself as Instance; an
 * exception leaves Instance null. PTT, group, alarm and home-group events go to DrawTop and
 * DrawBot, while reconnect and restore events go to DrawCenter. The last drawn strings are cached
 * in fields, so repeated text is skipped and Register can repaint after UnRegister. Subscriptions
 * live in static fields, so one set of handlers exists per process.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.OS;

namespace AndroidBase
{
    public class TeloDisplay
    {
        /// <summary>
        /// Set by the constructor when it succeeds; assigning null through Instance also removes
        /// every event subscription.
        /// </summary>
        private static TeloDisplay _instance;

        /// <summary>
        /// Stays null when the service lookup returns null. Register and UnRegister then skip it
        /// through ?., and the draw methods fail inside their own try blocks and draw nothing.
        /// </summary>
        private SublcdManager _mSublcdManager;

        private bool fn = false;

        /// <summary>
        /// _topText and _botText cache what the top and bottom lines last showed. DrawTop and
        /// DrawBot compare against them to skip redraws, and Register(false) repaints from them.
        /// </summary>
        private string _topText = string.Empty;

        private string _botText = string.Empty;

        /// <summary>
        /// A non-empty _centerText means the centered two-line screen is showing. DrawTop and
        /// DrawBot then clear the whole content area instead of only their own band, and they empty
        /// it to leave that mode. _centerTextBot holds the second line for repainting.
        /// </summary>
        private string _centerText = string.Empty;

        private string _centerTextBot = string.Empty;

        /// <summary>
        /// True from Reconnect until the next ConnectionRestored, Register(true) or
        /// UnRegisterEvent. While it is set, home-group updates are ignored so the waiting screen
        /// stays up, and only then does the restore event redraw the welcome screen.
        /// </summary>
        private bool _reconnectState;

        /// <summary>
        /// Each static field holds the delegate currently subscribed to the matching EventManager
        /// event, so its setter can remove that delegate before adding a new one.
        /// </summary>
        protected static Action<string, string> _groupInfoEvent;

        protected static Action<string, string> _pTTInfoEvent;

        protected static Action<string, string> _homeNotificationEvent;

        protected static Action<string> _talkStateAction;

        protected static Action _connectionRestored;

        protected static Action _updateHomeGroup;

        protected static Action _reconnectEvent;

        protected static Action _alarmClosed;

        protected static Action<string, string, string> _alarmInfoEvent;

        protected static Action<bool> _pTTBOXOpenedAction;

        /// <summary>
        /// Setting null on an existing instance unsubscribes all handlers first. Setting a non-null
        /// value subscribes nothing; the constructor subscribes before it assigns.
        /// </summary>
        public static TeloDisplay Instance
        {
            get
            {
                return _instance;
            }
            set
            {
                if (value == null && _instance != null)
                {
                    _instance.UnRegisterEvent();
                }
                _instance = value;
            }
        }

        public bool State
        {
            set
            {
                fn = value;
            }
        }

        /// <summary>
        /// UnRegisterEvent runs first and also resets _reconnectState. Each assignment below then
        /// subscribes one method of this instance, replacing any handler an earlier instance left
        /// there.
        /// </summary>
        private void RegisterEvent()
        {
            //first remove before event binding
            UnRegisterEvent();

            TalkStateAction = DrawPTT;
            HomeNotificationEvent = DrawHomeGroup;
            PTTInfoEvent = DrawPTTUser;
            GroupInfoEvent = DrawGroupUser;
            AlarmInfoEvent = DrawAlarm;
            // Closing an alarm and an explicit home-group update both repaint the home-group
            // screen through the same method.
            AlarmClosedAction = UpdateHomeGroup;
            PTTBOXOpenedAction = PTTBOXOpened;
            UpdateHomeGroupAction = UpdateHomeGroup;
            ReconnectEvent = Reconnect;
            ConnectionRestoredAction = ConnectionRestored;
        }

        /// <summary>
        /// Serves alarm close, PTT box close and the UpdateHomeGroup event.
        /// </summary>
        private void UpdateHomeGroup()
        {
            if (_reconnectState)
            {
                return;
            }

            HomeNotification();
        }

        /// <summary>
        /// Clears all ten static subscriptions, including ones made by a different instance, and
        /// resets _reconnectState. The cached text and the display are left untouched.
        /// </summary>
        public void UnRegisterEvent()
        {
            _reconnectState = false;
            PTTBOXOpenedAction = null;
            TalkStateAction = null;
            HomeNotificationEvent = null;
            PTTInfoEvent = null;
            GroupInfoEvent = null;
            AlarmInfoEvent = null;
            ReconnectEvent = null;
            ConnectionRestoredAction = null;
            AlarmClosedAction = null;
            UpdateHomeGroupAction = null;
        }

        /// <summary>
        /// Order matters here: the display is cleared and flushed before handlers are subscribed,
        /// and Register(true) draws the start screen before Instance is published. If the service
        /// is null, the object returns unpublished with no handlers. If an exception occurs,
        /// Instance is set to null, which unsubscribes whatever is registered, including handlers
        /// added moments earlier.
        /// </summary>
        public TeloDisplay()
        {
            try
            {
                Java.Lang.Object res = BaseContextApp.AppContext.GetSystemService("sublcd");
                if (res == null)
                {
                    return;
                }

                _mSublcdManager = (SublcdManager)res;
                _mSublcdManager.ClearContentArea(BaseContextApp.AppContext, true);
                _mSublcdManager.Flush(BaseContextApp.AppContext);
                RegisterEvent();
                Register(true);
                Instance = this;
            }
            catch (Exception)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Only a close (false) repaints the home group; an open (true) draws nothing here.
        /// </summary>
        private void PTTBOXOpened(bool state)
        {
            if (!state)
            {
                UpdateHomeGroup();
            }
        }

        /// <summary>
        /// With no home group it calls DrawHomeGroup with an empty name, which shows the welcome
        /// screen. Otherwise it raises EventManager.HomeNotificationEvent with the group name and
        /// leaves drawing to its subscribers.
        /// </summary>
        private void HomeNotification()
        {
            if (string.IsNullOrEmpty(AppData.HomeGroup))
            {
                DrawHomeGroup(AppData.HomeGroup, string.Empty);
            }
            else
            {
                EventManager.HomeNotificationEvent?.Invoke(AppData.HomeGroup);
            }
        }

        /// <summary>
        /// Handler for the restore event; because force is false, it redraws only if a Reconnect
        /// came first.
        /// </summary>
        private void ConnectionRestored()
        {
            ConnectionRestored(false);
        }

        /// <summary>
        /// Draws the application name above the localized welcome text and leaves reconnect mode.
        /// An AppType outside the three listed gives an empty name, and DrawCenter then only clears
        /// the content area without drawing the welcome line.
        /// </summary>
        private void ConnectionRestored(bool force)
        {
            if (_reconnectState || force)
            {
                string appName = "";
                switch (AppData.CurrentApp)
                {
                    case AppType.MobileClient:
                        appName = "TRBOnet Mobile";
                        break;
                    case AppType.WatchClient:
                        appName = "TRBOnet Watch Mobile";
                        break;
                    case AppType.SOS:
                        appName = "TRBO.SOS";
                        break;
                }
                DrawCenter(appName, Localize.CurrentLanguage.Notification_Welcome);
                _reconnectState = false;
            }
        }

        /// <summary>
        /// Enters reconnect mode before drawing, so home-group updates that arrive afterwards are
        /// suppressed until a restore.
        /// </summary>
        private void Reconnect()
        {
            _reconnectState = true;
            string appName = "";
            switch (AppData.CurrentApp)
            {
                case AppType.MobileClient:
                    appName = "TRBOnet Mobile";
                    break;
                case AppType.WatchClient:
                    appName = "TRBOnet Watch Mobile";
                    break;
                case AppType.SOS:
                    appName = "TRBO.SOS";
                    break;
            }
            DrawCenter(appName, Localize.CurrentLanguage.Notification_WaitingConnection);
        }

        /// <summary>
        /// With first set, it resets the caches and reconnect mode and picks the start screen from
        /// AppData.ConnectionState: Error shows the waiting screen, and any other value shows the
        /// welcome screen. Otherwise it repaints from the cache, with centered text taking
        /// priority. force is needed there because the cached value equals the argument and would
        /// be skipped.
        /// </summary>
        public void Register(bool first = false)
        {
            try
            {
                State = true;
                _mSublcdManager?.RegisterEvent(BaseContextApp.AppContext);

                if (first)
                {
                    _reconnectState = false;
                    _botText = string.Empty;
                    _topText = string.Empty;
                    _centerText = string.Empty;
                    _centerTextBot = string.Empty;

                    if (AppData.ConnectionState == ProblemType.Error)
                    {
                        Reconnect();
                    }
                    else
                    {
                        ConnectionRestored(true);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(_centerText))
                    {
                        DrawCenter(_centerText, _centerTextBot);
                    }
                    else
                    {
                        DrawBot(_botText, true);
                        DrawTop(_topText, true);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets State to false and unregisters the manager for the given context. The EventManager
        /// subscriptions are not touched, so handlers keep firing.
        /// </summary>
        public void UnRegister(Context context)
        {
            try
            {
                State = false;
                _mSublcdManager?.UnregisterEvent(context);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Example: name "Unit7" and id "42" give "Unit7 (42)" on the top line. Nothing is drawn
        /// unless AppData.PTTData.PttOpened is true.
        /// </summary>
        private void DrawPTTUser(string name, string id)
        {
            if (AppData.PTTData.PttOpened)
            {
                string data = $"{name} ({id})";
                DrawTop(data);
            }
        }

        /// <summary>
        /// Talk-state text goes to the bottom line under the same PTT-open condition as
        /// DrawPTTUser.
        /// </summary>
        private void DrawPTT(string text)
        {
            if (AppData.PTTData.PttOpened)
            {
                DrawBot(text);
            }
        }

        /// <summary>
        /// Drawn only while AppData.PTTData.PTTSessionId is -1; any other value drops the update.
        /// </summary>
        private void DrawGroupUser(string top, string bot)
        {
            if (AppData.PTTData.PTTSessionId == -1)
            {
                DrawTop(top);
                DrawBot(bot);
            }
        }

        /// <summary>
        /// Alarms are drawn without any condition. Name "Unit7" and id "42" give "Unit7(42)",
        /// without the space that DrawPTTUser uses.
        /// </summary>
        private void DrawAlarm(string info, string name, string id)
        {
            DrawTop(info);
            DrawBot($"{name}({id})");
        }

        /// <summary>
        /// Skips the draw when text equals the cached top line, unless force is set. Coming from
        /// centered mode it clears the whole content area, otherwise only the top band, then ends
        /// centered mode and draws.
        /// </summary>
        private void DrawTop(string text, bool force = false)
        {
            try
            {
                if (!force && _topText.Equals(text))
                {
                    return;
                }
                _topText = text;

                if (!string.IsNullOrEmpty(_centerText))
                {
                    _mSublcdManager.ClearContentArea(BaseContextApp.AppContext, true);
                }
                else
                {
                    _mSublcdManager.ClearArea(BaseContextApp.AppContext, 0, 20, 128, 20, true);
                }
                _centerText = string.Empty;
                _centerTextBot = string.Empty;
                _mSublcdManager.DrawText(BaseContextApp.AppContext, 0, 20, 128, 20, 10, text, (int)Color.White, 1, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same flow as DrawTop for the bottom band. The cleared band is taller than the rectangle
        /// the text is drawn in.
        /// </summary>
        private void DrawBot(string text, bool force = false)
        {
            try
            {
                if (!force && _botText.Equals(text))
                {
                    return;
                }
                _botText = text;

                if (!string.IsNullOrEmpty(_centerText))
                {
                    _mSublcdManager.ClearContentArea(BaseContextApp.AppContext, true);
                }
                else
                {
                    _mSublcdManager.ClearArea(BaseContextApp.AppContext, 0, 40, 128, 30, true);
                }
                _centerText = string.Empty;
                _centerTextBot = string.Empty;
                _mSublcdManager.DrawText(BaseContextApp.AppContext, 0, 40, 128, 20, 14, text, (int)Color.White, 1, 1);
            }
            catch
            {
            }
        }

        /// <summary>
        /// An empty text only clears the content area and ends centered mode, leaving the top and
        /// bottom caches as they were. Otherwise it records both lines and empties the top and
        /// bottom caches, so the next DrawTop or DrawBot always redraws. It then clears everything
        /// and draws text and info as two lines.
        /// </summary>
        private void DrawCenter(string text, string info)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    _mSublcdManager.ClearContentArea(BaseContextApp.AppContext, true);
                    _centerText = text;
                    return;
                }

                _centerText = text;
                _centerTextBot = info;
                _botText = string.Empty;
                _topText = string.Empty;

                _mSublcdManager.ClearContentArea(BaseContextApp.AppContext, true);
                _mSublcdManager.DrawText(BaseContextApp.AppContext, 0, 20, 128, 20, 14, text, (int)Color.White, 1, 0);
                _mSublcdManager.DrawText(BaseContextApp.AppContext, 0, 40, 128, 20, 14, info, (int)Color.White, 1, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// An empty name means no home group, so the welcome screen is forced. Otherwise the
        /// localized home-group label goes on top and the name below. Name "Dispatch" with target
        /// "5" shows "Dispatch(5)"; an empty target shows just "Dispatch".
        /// </summary>
        private void DrawHomeGroup(string name, string target)
        {
            if (string.IsNullOrEmpty(name))//if empty go to start screen
            {
                ConnectionRestored(true);
                return;
            }

            string top = Localize.CurrentLanguage.Notification_HomeGroup;
            DrawTop(top);

            string bot = name;
            if (!string.IsNullOrEmpty(target))
            {
                bot = $"{bot}({target})";
            }
            DrawBot(bot);
        }


        /// <summary>
        /// Write-only: removes the stored delegate from EventManager.GroupInfoEvent, adds the new
        /// one if it is not null, and stores it. Assigning twice never doubles a subscription, and
        /// assigning null just unsubscribes. The nine setters below follow the same pattern.
        /// </summary>
        protected static Action<string, string> GroupInfoEvent
        {
            set
            {
                if (_groupInfoEvent != null)
                {
                    EventManager.GroupInfoEvent -= _groupInfoEvent;
                }
                if (value != null)
                {
                    EventManager.GroupInfoEvent += value;
                }
                _groupInfoEvent = value;
            }
        }

        /// <summary>
        /// Carries the PTT caller name and id to DrawPTTUser.
        /// </summary>
        protected static Action<string, string> PTTInfoEvent
        {
            set
            {
                if (_pTTInfoEvent != null)
                {
                    EventManager.PTTInfoEvent -= _pTTInfoEvent;
                }
                if (value != null)
                {
                    EventManager.PTTInfoEvent += value;
                }
                _pTTInfoEvent = value;
            }
        }

        /// <summary>
        /// The EventManager member used is HomeNotificationInfoEvent, not the HomeNotificationEvent
        /// that HomeNotification raises.
        /// </summary>
        protected static Action<string, string> HomeNotificationEvent
        {
            set
            {
                if (_homeNotificationEvent != null)
                {
                    EventManager.HomeNotificationInfoEvent -= _homeNotificationEvent;
                }
                if (value != null)
                {
                    EventManager.HomeNotificationInfoEvent += value;
                }
                _homeNotificationEvent = value;
            }
        }

        /// <summary>
        /// Feeds DrawPTT with the talk-state text.
        /// </summary>
        protected static Action<string> TalkStateAction
        {
            set
            {
                if (_talkStateAction != null)
                {
                    EventManager.TalkStateEvent -= _talkStateAction;
                }
                if (value != null)
                {
                    EventManager.TalkStateEvent += value;
                }
                _talkStateAction = value;
            }
        }

        /// <summary>
        /// Feeds the one-argument ConnectionRestored, so a restore redraws only after a reconnect.
        /// </summary>
        protected static Action ConnectionRestoredAction
        {
            set
            {
                if (_connectionRestored != null)
                {
                    EventManager.ConnectionRestored -= _connectionRestored;
                }
                if (value != null)
                {
                    EventManager.ConnectionRestored += value;
                }
                _connectionRestored = value;
            }
        }

        /// <summary>
        /// Feeds UpdateHomeGroup, which does nothing while reconnecting.
        /// </summary>
        protected static Action UpdateHomeGroupAction
        {
            set
            {
                if (_updateHomeGroup != null)
                {
                    EventManager.UpdateHomeGroup -= _updateHomeGroup;
                }
                if (value != null)
                {
                    EventManager.UpdateHomeGroup += value;
                }
                _updateHomeGroup = value;
            }
        }

        /// <summary>
        /// Feeds Reconnect, which shows the waiting screen.
        /// </summary>
        protected static Action ReconnectEvent
        {
            set
            {
                if (_reconnectEvent != null)
                {
                    EventManager.ReconnectEvent -= _reconnectEvent;
                }
                if (value != null)
                {
                    EventManager.ReconnectEvent += value;
                }
                _reconnectEvent = value;
            }
        }

        /// <summary>
        /// Also bound to UpdateHomeGroup, so the alarm text gives way to the home group when the
        /// alarm closes.
        /// </summary>
        protected static Action AlarmClosedAction
        {
            set
            {
                if (_alarmClosed != null)
                {
                    EventManager.AlarmClosed -= _alarmClosed;
                }
                if (value != null)
                {
                    EventManager.AlarmClosed += value;
                }
                _alarmClosed = value;
            }
        }

        /// <summary>
        /// Three strings, passed as info, name and id to DrawAlarm.
        /// </summary>
        protected static Action<string, string, string> AlarmInfoEvent
        {
            set
            {
                if (_alarmInfoEvent != null)
                {
                    EventManager.AlarmInfoEvent -= _alarmInfoEvent;
                }
                if (value != null)
                {
                    EventManager.AlarmInfoEvent += value;
                }
                _alarmInfoEvent = value;
            }
        }

        /// <summary>
        /// Feeds PTTBOXOpened with the open flag.
        /// </summary>
        protected static Action<bool> PTTBOXOpenedAction
        {
            set
            {
                if (_pTTBOXOpenedAction != null)
                {
                    EventManager.PTTBOXOpened -= _pTTBOXOpenedAction;
                }
                if (value != null)
                {
                    EventManager.PTTBOXOpened += value;
                }
                _pTTBOXOpenedAction = value;
            }
        }
    }
}
