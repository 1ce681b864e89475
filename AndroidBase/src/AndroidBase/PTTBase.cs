/*
 * Collects the broadcast actions sent by hardware push-to-talk, emergency and channel buttons from
 * many device makers, builds an IntentFilter from them, and translates each received action into a
 * call on a PttButtonReceiver. GetFilters fills the Filters and Category lists through AddAction,
 * which drops duplicates and ignored actions, and AddCategory; GetIntentFilter then turns the
 * lists into a new IntentFilter. OnReceive takes each received action and returns true when it
 * handled it, so subclasses such as PTTBittium try their own actions only when it returns false.
 * Bluetooth vendor-specific headset events are decoded separately by
 * ActionVendorSpecificHeadsetEvent.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using System;
using System.Collections.Generic;

namespace AndroidBase
{
    /// <summary>
    /// PTT EeceiverBase
    /// </summary>
    [Obsolete]
    [Preserve(AllMembers = true)]
    public class PTTBase
    {
        /// <summary>
        /// Receiver
        /// </summary>
        protected PttButtonReceiver _receiver;

        /// <summary>
        /// 过滤列表
        /// </summary>
        public List<string> FiltersIgnore = new List<string>();

        /// <summary>
        /// 过滤列表
        /// </summary>
        public List<string> Filters = new List<string>();

        /// <summary>
        /// 过滤列表
        /// </summary>
        public List<string> Category = new List<string>();

        /// <summary>
        /// Stores the receiver; the lists start empty, so a new instance registers nothing until
        /// GetFilters or the Add methods run.
        /// </summary>
        public PTTBase(PttButtonReceiver receiver)
        {
            _receiver = receiver;
            Filters?.Clear();
            Category?.Clear();
        }

        /// <summary>
        /// 添加类型过滤
        /// </summary>
        /// <param name="action"></param>
        public void AddCategory(string action)
        {
            try
            {
                // Duplicates are skipped so repeated GetFilters calls do not grow the list;
                // FiltersIgnore does not apply to categories.
                if (!Category.Contains(action))
                {
                    Category.Add(action);
                }
            }
            catch { }
        }

        /// <summary>
        /// 添加过滤
        /// </summary>
        /// <param name="action"></param>
        public void AddActionIgnore(string action)
        {
            try
            {
                // Adding to the ignore list does not by itself remove an action already in
                // Filters; a later AddAction call for the same action does that.
                if (!FiltersIgnore.Contains(action))
                {
                    FiltersIgnore.Add(action);
                }
            }
            catch { }
        }

        /// <summary>
        /// 添加过滤
        /// </summary>
        /// <param name="action"></param>
        public void AddAction(string action)
        {
            try
            {
                // Example: with "com.zello.ptt.up" in FiltersIgnore, AddAction for it adds nothing
                // if it is absent, and removes it if an earlier GetFilters had added it; without
                // the ignore entry a second call changes nothing.
                if (!Filters.Contains(action))
                {
                    if (!FiltersIgnore.Contains(action))
                    {
                        Filters.Add(action);
                    }
                }
                else
                {
                    if (FiltersIgnore.Contains(action))
                    {
                        Filters.Remove(action);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// IntentFilter
        /// </summary>
        public IntentFilter GetIntentFilter
        {
            // Builds a new IntentFilter on each read from the current lists, so changes made after
            // a read only show up in the next read.
            get
            {
                IntentFilter filter = new IntentFilter();
                try
                {
                    //Filters
                    foreach (var item in Filters)
                    {
                        filter.AddAction(item);
                    }

                    //Category
                    foreach (var item in Category)
                    {
                        filter.AddCategory(item);
                    }
                }
                catch { }
                return filter;
            }
        }

        /// <summary>
        /// Get permissions
        /// </summary>
        public virtual string GetPermissions
        {
            get
            {
                // An empty string means no permission is required; the property is virtual so
                // subclasses can supply one.
                return string.Empty;
            }
        }

        public virtual void AddPTTHeadset()
        {
            // On devices flagged by AppData.Samsung, neither the headset action nor its category
            // is registered.
            if (AppData.Samsung)
            {
                return;
            }
            AddAction("android.bluetooth.headset.action.VENDOR_SPECIFIC_HEADSET_EVENT");

            // The int is appended through ToString, giving a category string ending in
            // "companyid.85".
            var category = "android.bluetooth.headset.intent.category.companyid." + 85.ToString();
            AddCategory(category);
            EventManager.AddLog.Invoke($"AddPTTHeadset", LogsState.Info);
        }

        /// <summary>
        /// Get filters
        /// </summary>
        /// <returns></returns>
        public virtual IntentFilter GetFilters()
        {
            // Each AddAction call is checked against duplicates and FiltersIgnore, so calling
            // GetFilters twice yields the same lists; an ignore added between calls removes that
            // action on the next call.
            try
            {
                //Tisoo
                AddAction("com.android.ptt.down");
                AddAction("com.android.ptt.up");

                AddAction("android.intent.action.ACTION_PTT_BUTTON_DOWN");
                AddAction("android.intent.action.ACTION_PTT_BUTTON_UP");

                AddAction("android.intent.action.PTT.down");
                AddAction("android.intent.action.PTT.up");

                AddAction("android.intent.action.SOS.up");
                AddAction("android.intent.action.SOS.down");

                AddAction("android.intent.action.sos.up");
                AddAction("android.intent.action.sos.down");

                //AINA
                AddAction("com.ainawireless.intent.action.BTN1_DOWN");
                AddAction("com.ainawireless.intent.action.BTN1_UP");
                AddAction("com.ainawireless.intent.action.BTN2_DOWN");
                AddAction("com.ainawireless.intent.action.BTN2_UP");
                AddAction("com.ainawireless.intent.action.BTN3_DOWN");
                AddAction("com.ainawireless.intent.action.BTN3_UP");
                AddAction("com.ainawireless.intent.action.BTN4_DOWN");
                AddAction("com.ainawireless.intent.action.BTN4_UP");

                AddAction("com.ainawireless.intent.action.PTT1_DOWN");
                AddAction("com.ainawireless.intent.action.PTT1_UP");
                AddAction("com.ainawireless.intent.action.PTT2_DOWN");
                AddAction("com.ainawireless.intent.action.PTT2_UP");

                AddAction("com.ainawireless.intent.action.EMERG_UP");
                AddAction("com.ainawireless.intent.action.EMERG_DOWN");

                //Zello
                AddAction("com.zello.ptt.down");
                AddAction("com.zello.ptt.up");

                AddAction("com.zello.intent.buttonSOS.up");
                AddAction("com.zello.intent.buttonSOS.down");

                AddAction("com.zello.intent.channelDown");
                AddAction("com.zello.intent.channelUp");

                AddAction("com.zello.intent.buttonExtra1.down");
                AddAction("com.zello.intent.buttonExtra1.up");

                //Airbus
                AddAction("com.airbus.pmr.action.PTT_START");
                AddAction("com.airbus.pmr.action.PTT_STOP");
                AddAction("com.airbus.pmr.action.GROUP_SELECT_NEXT");
                AddAction("com.airbus.pmr.action.GROUP_SELECT_PREVIOUS");
                AddAction("com.airbus.pmr.action.EMERGENCY_START");

                //Cybertel
                AddAction("com.cybertel.android.keyevent.KEY_PTT_PRESS");
                AddAction("com.cybertel.android.keyevent.KEY_PTT_RELEASE");
                AddAction("com.cybertel.android.keyevent.KEY_EMER_PRESS");
                AddAction("com.cybertel.android.keyevent.KEY_EMER_RELEASE");

                //Chivin
                AddAction("com.chivin.action.MEDIA_PTT_DOWN");
                AddAction("com.chivin.action.MEDIA_PTT_UP");

                //TDC
                AddAction("android.intent.action.tdc.shortcuts");

                //TEAMS
                AddAction("com.microsoft.teams.action.PTT_DOWN");
                AddAction("com.microsoft.teams.action.PTT_UP");

                ///Zebra
                AddAction("android.intent.action.ptt2.down");
                AddAction("android.intent.action.ptt2.up");

                AddAction("nokia.ntc.intent.action.ptt.down");
                AddAction("nokia.ntc.intent.action.ptt.up");
                // The Bluetooth headset action and category are added last, unless the device is
                // flagged Samsung.
                AddPTTHeadset();
            }
            catch { }
            // If an Add call throws, the filter is still built from whatever was added up to that
            // point.
            return GetIntentFilter;
        }

        /// <summary>
        /// Unregister
        /// </summary>
        public virtual void Unregister()
        {

        }

        /// <summary>
        /// Decodes a Bluetooth vendor-specific headset event whose extras array holds the event
        /// name first and its value second. The name is classified by case-insensitive substring,
        /// PTT or TALK first, then SOS, then CHAN, so a name containing both SOS and PTT counts as
        /// PTT. Value 1 means pressed and 0 released; any other value calls nothing but is still
        /// logged. The method is static and takes the receiver as a parameter, so it needs no
        /// PTTBase instance.
        /// </summary>
        public static void ActionVendorSpecificHeadsetEvent(PttButtonReceiver receiver, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() => {
                EventManager.AddLog.Invoke("OnReceive ActionVendorSpecificHeadsetEvent", LogsState.Info);
                Java.Lang.Object[] eventExtra = (Java.Lang.Object[])intent.Extras.Get("android.bluetooth.headset.extra.VENDOR_SPECIFIC_HEADSET_EVENT_ARGS");

                if (eventExtra.Length >= 1)
                {
                    EventManager.AddLog.Invoke("OnReceive ExtraVendorSpecificHeadsetEventArgs eventExtra args", LogsState.Info);

                    //Get command
                    string eventName = string.Empty;
                    try
                    {
                        // The name is cast first and converted with Convert.ToString only if the
                        // cast throws.
                        eventName = (string)eventExtra[0];
                    }
                    catch { eventName = Convert.ToString(eventExtra[0]); }

                    if (!string.IsNullOrEmpty(eventName))
                    {
                        EventManager.AddLog.Invoke("OnReceive ExtraVendorSpecificHeadsetEventArgs eventName=" + eventName, LogsState.Info);
                    }

                    //处理事件
                    bool isPTT = eventName.Contains("PTT", StringComparison.InvariantCultureIgnoreCase) 
                    || eventName.Contains("TALK", StringComparison.InvariantCultureIgnoreCase);
                    bool isSOS = eventName.Contains("SOS", StringComparison.InvariantCultureIgnoreCase);
                    bool isCHAN = eventName.Contains("CHAN", StringComparison.InvariantCultureIgnoreCase);

                    // Names matching none of the keywords stop here after the name has been
                    // logged.
                    if (isPTT || isSOS || isCHAN)
                    {
                        // A null value ends processing with no callback and no command log.
                        if (eventExtra[1] == null)
                        {
                            return;
                        }

                        int eventValue = -1;
                        try
                        {
                            // Same cast-then-convert fallback as for the name; eventValue starts
                            // at -1, which matches no branch below.
                            eventValue = (int)eventExtra[1];
                        }
                        catch { eventValue = Convert.ToInt32(eventExtra[1]); }

                        // Example: eventName "PTT" with value 1 sets isPTT, hands a PttDown call
                        // to MainThread.Work, then logs the command "PTT 1".
                        if (isPTT)
                        {
                            MainThread.Work(() => {
                                if (eventValue == 0)
                                {
                                    receiver?.PttUp();
                                }
                                else if (eventValue == 1)
                                {
                                    receiver?.PttDown();
                                }


                            });

                            string atCustomCmd = eventName + " " + eventValue.ToString();
                            EventManager.AddLog.Invoke("OnReceive ExtraVendorSpecificHeadsetEventArgs atCustomCmd=" + atCustomCmd, LogsState.Info);
                        }
                        else if (isSOS)
                        {
                            MainThread.Work(() => {
                                if (eventValue == 0)
                                {
                                    receiver?.SosUp();
                                }
                                else if (eventValue == 1)
                                {
                                    receiver?.SosDown();
                                }

                            });
                            string atCustomCmd = eventName + " " + eventValue.ToString();
                            EventManager.AddLog.Invoke("OnReceive ExtraVendorSpecificHeadsetEventArgs atCustomCmd=" + atCustomCmd, LogsState.Info);
                        }
                        else if (isCHAN)
                        {
                            MainThread.Work(() => {
                                // For channel events 0 maps to ChannelDown and 1 to ChannelUp,
                                // both given the fixed string "AT+XEVENT=CHAN" rather than an
                                // action name.
                                if (eventValue == 0)
                                {
                                    receiver?.ChannelDown("AT+XEVENT=CHAN");
                                }
                                else if (eventValue == 1)
                                {
                                    receiver?.ChannelUp("AT+XEVENT=CHAN");
                                }

                            });

                            string atCustomCmd = eventName + " " + eventValue.ToString();
                            EventManager.AddLog.Invoke("OnReceive ExtraVendorSpecificHeadsetEventArgs atCustomCmd=" + atCustomCmd, LogsState.Info);
                        }

                    }

                }
            });
        }

        /// <summary>
        /// Returns true when the action was turned into a receiver call or the hardware PTT state
        /// short-circuits it, and false for unknown actions, for the vendor headset event and when
        /// a call throws; subclasses rely on false to try their own actions.
        /// </summary>
        public virtual bool OnReceive(Context context, string action, Intent intent)
        {
            try
            {
                EventManager.AddLog.Invoke("OnReceive ACTION=" + action, LogsState.Info);
                // While AppData.HardweareButtonPTTState is set, every action is reported as
                // handled without calling the receiver, so PTTBittium skips its own actions too.
                if (AppData.HardweareButtonPTTState)
                {
                    return true;
                }
                // Actions registered by GetFilters that have no case here, such as the AINA BTN1
                // to BTN4 actions, the TDC shortcut and KEY_EMER_RELEASE, fall through and return
                // false.
                switch (action)
                {
                    case "android.bluetooth.headset.action.VENDOR_SPECIFIC_HEADSET_EVENT":
                        // Breaks instead of returning, so the method returns false after
                        // dispatching the headset event.
                        ActionVendorSpecificHeadsetEvent(_receiver, intent);
                        break;
                    case "com.airbus.pmr.action.PTT_START":
                        //Airbus
                        _receiver.PttDown();
                        return true;
                    case "com.airbus.pmr.action.PTT_STOP":
                        //Airbus
                        _receiver.PttUp();
                        return true;
                    case "com.airbus.pmr.action.GROUP_SELECT_NEXT":
                        //Airbus
                        _receiver.ChannelUp(action);
                        return true;
                    case "com.airbus.pmr.action.GROUP_SELECT_PREVIOUS":
                        //Airbus
                        _receiver.ChannelDown(action);
                        return true;
                    case "com.cybertel.android.keyevent.KEY_PTT_RELEASE":
                        //Cybertel
                        _receiver.PttUp();
                        return true;
                    case "com.cybertel.android.keyevent.KEY_PTT_PRESS":
                        //Cybertel
                        _receiver.PttDown();
                        return true;
                    case "com.cybertel.android.keyevent.KEY_EMER_PRESS":
                        //Cybertel
                        _receiver.SosUp();
                        return true;
                    case "com.chivin.action.MEDIA_PTT_UP":
                        //Chivin
                        _receiver.PttUp();
                        return true;
                    case "com.chivin.action.MEDIA_PTT_DOWN":
                        //Chivin
                        _receiver.PttDown();
                        return true;
                    // Airbus emergency start and the uppercase SOS.down action call SosClicked,
                    // while the lowercase sos.down and the other emergency-down actions call
                    // SosDown.
                    case "com.airbus.pmr.action.EMERGENCY_START":
                        //Airbus
                        _receiver.SosClicked();
                        return true;
                    case "com.microsoft.teams.action.PTT_DOWN":
                        //手机反面PTT键 down
                        _receiver.PttDown();
                        return true;
                    case "com.microsoft.teams.action.PTT_UP":
                        //手机反面PTT键 up
                        _receiver.PttUp();
                        return true;
                    case "android.intent.action.ptt2.down":
                        //Zebra
                        _receiver.PttDown();
                        return true;
                    case "android.intent.action.ptt2.up":
                        //Zebra
                        _receiver.PttUp();
                        return true;
                    case "nokia.ntc.intent.action.ptt.down":
                        //Nokia
                        _receiver.PttDown();
                        return true;
                    case "nokia.ntc.intent.action.ptt.up":
                        //Nokia
                        _receiver.PttUp();
                        return true;
                    case "com.android.ptt.down":
                        //Tisoo device
                        _receiver.PttDown();
                        return true;
                    case "com.android.ptt.up":
                        //Tisoo device
                        _receiver.PttUp();
                        return true;
                    case "android.intent.action.ACTION_PTT_BUTTON_DOWN":
                        //Tisoo device
                        _receiver.PttDown();
                        return true;
                    case "android.intent.action.ACTION_PTT_BUTTON_UP":
                        //Tisoo device
                        _receiver.PttUp();
                        return true;
                    case "android.intent.action.PTT.down":
                        //Tisoo device
                        _receiver.PttDown();
                        return true;
                    case "android.intent.action.PTT.up":
                        //Tisoo device
                        _receiver.PttUp();
                        return true;
                    case "android.intent.action.SOS.up":
                        //Tisoo device
                        _receiver.SosUp();
                        return true;
                    case "android.intent.action.SOS.down":
                        //Tisoo device
                        _receiver.SosClicked();
                        return true;
                    case "android.intent.action.sos.up":
                        //Tisoo device
                        _receiver.SosUp();
                        return true;
                    case "android.intent.action.sos.down":
                        //Tisoo device
                        _receiver.SosDown();
                        return true;
                    case "com.ainawireless.intent.action.PTT1_DOWN":
                        //AINA
                        _receiver.PttDown();
                        return true;
                    case "com.ainawireless.intent.action.PTT1_UP":
                        //AINA
                        _receiver.PttUp();
                        return true;
                    // Both AINA PTT keys map to the same PttDown and PttUp calls, so the receiver
                    // cannot tell them apart.
                    case "com.ainawireless.intent.action.PTT2_DOWN":
                        //AINA
                        _receiver.PttDown();
                        return true;
                    case "com.ainawireless.intent.action.PTT2_UP":
                        //AINA
                        _receiver.PttUp();
                        return true;
                    case "com.ainawireless.intent.action.EMERG_UP":
                        //AINA
                        _receiver.SosUp();
                        return true;
                    case "com.ainawireless.intent.action.EMERG_DOWN":
                        //AINA
                        _receiver.SosDown();
                        return true;
                    case "com.zello.ptt.down":
                        //Zello
                        _receiver.PttDown();
                        return true;
                    case "com.zello.ptt.up":
                        //Zello
                        _receiver.PttUp();
                        return true;
                    case "com.zello.intent.buttonSOS.up":
                        //Zello
                        _receiver.SosUp();
                        return true;
                    case "com.zello.intent.buttonSOS.down":
                        //Zello
                        _receiver.SosDown();
                        return true;
                    case "com.zello.intent.channelDown":
                        //Zello
                        _receiver.ChannelDown(action);
                        return true;
                    case "com.zello.intent.channelUp":
                        //Zello
                        _receiver.ChannelUp(action);
                        return true;
                    // Zello's extra button is handled as a second push-to-talk key.
                    case "com.zello.intent.buttonExtra1.down":
                        //Zello
                        _receiver.PttDown();
                        return true;
                    case "com.zello.intent.buttonExtra1.up":
                        //Zello
                        _receiver.PttUp();
                        return true;
                }



            }
            catch { }

            // Reached for unmatched actions, the vendor headset event and any exception, which is
            // swallowed without a log.
            return false;
        }
    }
}
