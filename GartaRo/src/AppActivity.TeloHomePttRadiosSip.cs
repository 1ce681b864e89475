/*
 * Drives the small keypad "Telo" screens of the activity: the home group view, the PTT call view,
 * a filterable radio list, a contact-category picker, a SIP dialer and the settings entry. Each
 * screen has an opener that sets GetTeloWindow and redraws the top, center, center2 and bottom
 * rows, an icon routine that chooses soft-key images and enabled states, and red, green and arrow
 * handlers. The screens share state: GetTeloWindow, CurrentItem, the radio filter _radioInput with
 * its wrapping Index, the dialer text _textInputSourse with its caret SelectorIndex, and
 * _teloSelectContact. The Kirisun and Novatel key handlers turn hardware key codes into the same
 * clicks. The accelerometer section turns sensor rotation into a video orientation for the SIP SDK
 * during a video monitor session.
 */
using Android;
using System;
using System.Collections.Generic;
using System.Numerics;
using Android.Views;
using Android.Hardware;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.App;
using Xamarin.Essentials;
using static Android.Provider.Settings;
using Java.Util.Concurrent;
using Android.Net;
using Android.Text;
using Android.Widget;
using Android.Locations;

namespace GartaRo
{
    public partial class AppActivity : NFCReader, Java.Lang.Thread.IUncaughtExceptionHandler, IDialogInterfaceOnKeyListener
    {
        #region Main
        /// <summary>
        /// Makes Main the active window and shows the waiting-for-connection text with the lower
        /// rows cleared; UpdateHomeGroup runs last so home group info can then replace that text.
        /// </summary>
        void OpenTeloMain()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.Main;
                DrawTelloTop();
                DrawTelloCenter(Localize.CurrentLanguage.Notification_WaitingConnection);
                DrawTelloCenter2(string.Empty);
                DrawTelloBot(string.Empty);
                SetRightLeftIco();
                UpdateHomeGroup();
            });
        }

        /// <summary>
        /// Builds each icon path by appending a file name to "Telo/". The menu slot is enabled when
        /// GetSettingsCount is above zero, which it always is because that count adds at least two
        /// entries. The next/previous arrows stay hidden on this window, and the N120 gets its own
        /// menu image.
        /// </summary>
        void Main_SetRightLeftIco()
        {            
            string right = "Telo/";
            string left = "Telo/";
            string left2 = "Telo/";

            bool stateRight = true, 
                stateLeft = true, 
                stateLeft2 = GetSettingsCount > 0, 
                stateNext = false;

            stateLeft = true;
            stateRight = true;
            right += "telo_dialer.png";
            left += "telo_contact.png";
            left2 += AppData.NovatelN120 ? "telo_menu.png" : "telo_menu_1.png";
            DrawNextPrew(stateNext);
            SetStateLeft(stateLeft, left);
            SetStateLeft2(stateLeft2, left2);
            SetStateRight(stateRight, right);
        }

        /// <summary>
        /// On the home window the red key opens the SIP dialer.
        /// </summary>
        void Main_Red()
        {
            OpenTeloSip();
        }
        /// <summary>
        /// The green key opens the Radio/Group/Dispatcher category picker.
        /// </summary>
        void Main_Green()
        {
            OpenTeloSelectContact();
        }
        /// <summary>
        /// With exactly one menu entry the menu step is skipped and settings open directly; any
        /// other count opens the menu.
        /// </summary>
        void Main_LeftSecond()
        {
            if (GetCountMenu == 1)
            {
                OpenTeloSelectSettings();
            }
            else
            {
                OpenTeloMenu();
            }
        }

        /// <summary>
        /// Does nothing while _reconnectState is set, so the home view is not animated or redrawn
        /// during a reconnect.
        /// </summary>
        void UpdateHomeGroup()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_reconnectState) return;
                StartAnimation();
                HomeNotification();
            });
        }
        /// <summary>
        /// Left arrow raises ChannelEvent with false and right arrow with true; the subscriber
        /// decides what a channel step means.
        /// </summary>
        void MAIN_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.ChannelEvent?.Invoke(false);
            });
        }
        void MAIN_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.ChannelEvent?.Invoke(true);
            });
        }
        /// <summary>
        /// Restarts the animation when the home group key is among the given keys. It uses an exact
        /// Equals match and returns at the first hit, so the animation starts at most once per
        /// call. An empty home group ignores the list.
        /// </summary>
        public void AddGroupAction(List<string> list)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(AppData.HomeGroup))
                {
                    return;
                }
                else
                {
                    foreach (var unique in list)
                    {
                        if (unique.Equals(AppData.HomeGroup))
                        {
                            StartAnimation();
                            return;
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Without a home group the rows are cleared through DrawHomeGroup; otherwise
        /// HomeNotificationEvent gets the group key so its handler can fetch and draw the group.
        /// Icons are refreshed in both cases.
        /// </summary>
        void HomeNotification()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(AppData.HomeGroup))
                {
                    DrawHomeGroup(AppData.HomeGroup, string.Empty);
                }
                else
                {
                    EventManager.HomeNotificationEvent?.Invoke(AppData.HomeGroup);
                }
                SetRightLeftIco();
            });
        }
        /// <summary>
        /// Speaker, target and speech text are written only while the Main window is shown, so
        /// updates that arrive on other windows are dropped; icons are refreshed whatever the
        /// window.
        /// </summary>
        void DrawGroupUser(string userName, string target, string speak)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (GetTeloWindow == TypeTeloWindow.Main)
                {
                    DrawTelloCenter(userName); //Android_Name
                    DrawTelloCenter2(target); //Target_Name 
                    DrawTelloBot(speak); //"иди сюда"
                }

                SetRightLeftIco();
            });
        }
        /// <summary>
        /// An empty name clears all three rows without animating. A named group shows name and
        /// target, starts the animation and refreshes the icons. Nothing is drawn outside the Main
        /// window.
        /// </summary>
        void DrawHomeGroup(string name, string target)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (GetTeloWindow == TypeTeloWindow.Main)
                {
                    if (string.IsNullOrEmpty(name))
                    {
                        DrawTelloCenter(string.Empty); //Android_Name
                        DrawTelloCenter2(string.Empty); //Target_Name
                        DrawTelloBot(string.Empty); //"иди сюда"
                    }
                    else
                    {
                        DrawTelloCenter(name); //Android_Name
                        DrawTelloCenter2(target); //Target_Name
                        DrawTelloBot(string.Empty); //"иди сюда"
                        StartAnimation();
                        SetRightLeftIco();
                    }
                }
            });
        }
        #endregion

        #region PTT        
        string PTT_TopText => "TRBOnet Mobile";
        /// <summary>
        /// True unless the selected PTT source is a Radio, Group or Dispatcher whose key is missing
        /// from the matching AppData list or whose State is not Online. Sip and any other source
        /// type always count as available.
        /// </summary>
        bool StatePtt
        {
            get
            {
                bool state = true;
                switch (AppData.PttExtentionSourse.CurrentType)
                {
                    case TypeSwich.Radio:
                        if (!AppData.RadioList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) || !(AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].State == RadioState.Online))
                        {
                            state = false;
                        }
                        break;
                    case TypeSwich.Group:
                        if (!AppData.GroupList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) || !(AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].State == RadioState.Online))
                        {
                            state = false;
                        }
                        break;
                    case TypeSwich.Dispatcher:
                        if (!AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) || !(AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].State == RadioState.Online))
                        {
                            state = false;
                        }
                        break;
                }
                return state;
            }
        }
        /// <summary>
        /// Right is always the close icon. The talk key is enabled only when StatePtt holds and no
        /// session is open (PTTSessionId == -1), and it shows a phone in Call mode or a microphone
        /// otherwise. The mode arrows need InitializeCall, both private full- and half-duplex
        /// support, and no open session.
        /// </summary>
        void PTT_SetRightLeftIco()
        {           
            string right = "Telo/";
            string left = "Telo/";

            bool stateRight = true, stateLeft2 = false, stateLeft = true, stateNext = false;

            right += "telo_closed.png";
            bool leftIcon = StatePtt && AppData.PTTData.PTTSessionId == -1;
            bool nextIcon = AppData.CurrentRegisterService.InitializeCall && AppData.CurrentRegisterService.PrivateFullDuplexCalls && AppData.CurrentRegisterService.PrivateHalfDuplexCalls && AppData.PTTData.PTTSessionId == -1;
            left += AppData.PTTData.CurrentMode == CallMode.Call ? "telo_phone.png" : "telo_microphone.png";

            #region PrivateCall
            // Sip forces the phone icon and hides the arrows, and Group hides them too; only Radio
            // and Dispatcher targets can switch mode. Example: an online radio, no session and all
            // three service flags true shows the arrows, while any flag false hides them.
            switch (AppData.PttExtentionSourse.CurrentType)
            {
                case TypeSwich.Sip:
                    left = "Telo/telo_phone.png";
                    stateNext = false;
                    break;
                case TypeSwich.Radio:
                    stateNext = nextIcon;
                    break;
                case TypeSwich.Group:
                    stateNext = false;
                    break;
                case TypeSwich.Dispatcher:
                    stateNext = nextIcon;
                    break;
            }
            #endregion

            string left2 = "Telo/";
            SetStateLeft2(stateLeft2, left2);
            // The arrows also need StatePtt, so an offline radio or dispatcher never offers a mode
            // switch.
            DrawNextPrew(stateNext && StatePtt);
            SetStateLeft(leftIcon, left);
            SetStateRight(stateRight, right);
        }

        /// <summary>
        /// Red and green on the PTT window only raise close and accept events; the subscribers
        /// perform the hang-up or answer.
        /// </summary>
        void PTT_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.ButtonCloseClick?.Invoke();
            });
        }
        void PTT_Green()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.ButtonAcceptClick?.Invoke();
            });
        }

        /// <summary>
        /// Radio and Dispatcher ids get an "id: " prefix, so "1234" becomes "id: 1234"; group and
        /// SIP targets are shown as given. The animation is stopped and icons refreshed even when
        /// PTT is not the active window.
        /// </summary>
        void DrawPTTUser(string name, string id)
        {
            if (GetTeloWindow == TypeTeloWindow.PTT)
            {
                DrawTelloCenter(name); //Android_Name
                if (AppData.PttExtentionSourse.CurrentType != TypeSwich.Group && AppData.PttExtentionSourse.CurrentType != TypeSwich.Sip) id = "id: " + id;
                DrawTelloCenter2(id); //Target_Name
            }
            StopAnimation();
            SetRightLeftIco();
        }
        /// <summary>
        /// Writes the call status to the bottom row only on the PTT window; the animation stop and
        /// icon refresh run in every window.
        /// </summary>
        void DrawPTT(string text)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (GetTeloWindow == TypeTeloWindow.PTT)
                {
                    DrawTelloBot(text); //Call_Name Call_State
                }
                StopAnimation();
                SetRightLeftIco();
            });
        }

        /// <summary>
        /// Works only when no session is open. It toggles between Call and unknown within what the
        /// service allows. From Call it goes to unknown when half-duplex is supported, else it
        /// stays Call. From any other mode it goes to Call when full-duplex is supported, else
        /// unknown. Example: Call with half-duplex supported gives unknown.
        /// </summary>
        void SetPttMode()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId == -1)
                {
                    var mode = CallMode.unknown;
                    switch (AppData.PTTData.CurrentMode)
                    {
                        case CallMode.Call:
                            if (AppData.CurrentRegisterService.PrivateHalfDuplexCalls) mode = CallMode.unknown;
                            else mode = CallMode.Call;
                            break;
                        default:
                            if (AppData.CurrentRegisterService.PrivateFullDuplexCalls) mode = CallMode.Call;
                            else mode = CallMode.unknown;
                            break;
                    }
                    // The chosen mode goes to the PTT controller before the icons are redrawn, so
                    // the phone/microphone image reflects the new CurrentMode if the controller
                    // has already applied it.
                    MainController.Instance.PTT.SetModeClick(mode);
                    SetRightLeftIco();
                }
            });            
        }
        /// <summary>
        /// Both arrows run the same two-way toggle, so direction does not matter.
        /// </summary>
        void PTT_LeftArr()
        {
            SetPttMode();
        }
        void PTT_RightArr()
        {
            SetPttMode();
        }
        #endregion

        #region Radios
        /// <summary>
        /// Wraps instead of clamping. Past the end it goes to 0, and any negative value goes to the
        /// last item: with 3 radios, 3 gives 0 and -1 or -5 give 2. An empty list forces 0, which
        /// SetRadiContact never reads because it checks Count first.
        /// </summary>
        int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (Radios.Count == 0)
                {
                    _index = 0;
                    return;
                }

                _index = value;
                if (_index < 0)
                {
                    _index = Radios.Count - 1;
                }
                else if (_index >= Radios.Count)
                {
                    _index = 0;
                }
            }
        }

        /// <summary>
        /// The search view is shown only while digits have been typed into the radio filter.
        /// </summary>
        void TeloRadioFind()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TeloSearch.Visibility = _radioInput.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
            });
        }
        /// <summary>
        /// The header shows the typed filter digits, or the localized radios title when none are
        /// typed.
        /// </summary>
        string Radios_TopText => string.IsNullOrEmpty(_radioInput) ? Localize.CurrentLanguage.Radio_Radios : _radioInput;

        /// <summary>
        /// Rebuilds Radios from AppData.RadioList, keyed by SipId converted to int. A filter keeps
        /// only entries whose SipId contains it as a substring, so "12" matches both "512" and
        /// "1200". Convert.ToInt32 throws for a SipId that is not a plain integer. The selection is
        /// reset to the first entry and redrawn.
        /// </summary>
        void CreateRadioList(string idFind)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Radios.Clear();
                if (string.IsNullOrEmpty(idFind))
                {
                    foreach (var item in AppData.RadioList)
                    {
                        int id = Convert.ToInt32(item.Value.SipId);
                        Radios.Add(id, item.Value);
                    }
                }
                else
                {
                    foreach (var item in AppData.RadioList)
                    {
                        if (item.Value.SipId.Contains(idFind))
                        {
                            int id = Convert.ToInt32(item.Value.SipId);
                            Radios.Add(id, item.Value);
                        }
                    }
                }
                Index = 0;
                SetRadiContact();
            });
        }
        /// <summary>
        /// Clears CurrentItem first, so an empty list leaves nothing for the green key to open.
        /// </summary>
        void SetRadiContact()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CurrentItem = null;
                if (Radios.Count > 0)
                {
                    var radio = Radios.Values[Index];
                    DrawTelloCenter(radio.UserName);
                    bool online = AppData.StateInfoByID(TypeSwich.Radio, radio.SipId);
                    // Builds the second row as id plus a quoted online/offline word, for example
                    // id: 1234 "Online" when StateInfoByID reports the radio online.
                    string id = "id: " + radio.SipId + " ";
                    id += "\"";
                    id += online ? Localize.CurrentLanguage.Menu_Online : Localize.CurrentLanguage.Menu_Offline;
                    id += "\"";
                    DrawTelloCenter2(id);
                    // Shows the one-based position, so Index 0 of 5 radios reads "1/5".
                    string number = (Index + 1).ToString() + "/" + Radios.Count.ToString();
                    DrawTelloBot(number);
                    // The selected radio becomes CurrentItem, which Radios_Green and HasCallPTT
                    // read.
                    CurrentItem = new MessageKeyType() { TypeUser = TypeSwich.Radio, UniqueKey = radio.SipId, UserName = radio.UserName };
                }
                else
                {
                    DrawTelloCenter(Localize.CurrentLanguage.NoMatches);
                    DrawTelloCenter2(string.Empty);
                    DrawTelloBot("0/0");
                }
                SetRightLeftIco();
            });
        }

        /// <summary>
        /// Clears the rows and builds the list with whatever filter is still in _radioInput, so
        /// reopening the window keeps an earlier search.
        /// </summary>
        void OpenTeloRadios()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.Radio;
                StopAnimation();
                DrawTelloTop();
                DrawTelloCenter(string.Empty); //Android_Name
                DrawTelloCenter2(string.Empty); //Target_Name
                DrawTelloBot(string.Empty); //"иди сюда"
                SetRightLeftIco();
                CreateRadioList(_radioInput);
            });
        }

        /// <summary>
        /// True only when a radio is selected and AppData reports a PTT session or a call for it.
        /// If the wrapped check does not finish, state keeps its false default.
        /// </summary>
        bool HasCallPTT
        {            
            get
            {
                bool state = false;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    state = CurrentItem != null &&
                        (AppData.HasPtt(CurrentItem) ||
                        AppData.HasCall(CurrentItem));
                });
                return state;
            }
        }

        /// <summary>
        /// The OK key is enabled only with a non-empty list and an active PTT or call for the
        /// selected radio. The arrows need a non-empty list. Right shows erase while filter text
        /// exists and close otherwise, which matches what Radios_Red does.
        /// </summary>
        void Radios_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool btnCount = Radios.Count > 0;

                string right = "Telo/";
                string left = "Telo/";

                bool stateRight = true, stateLeft = btnCount && HasCallPTT, stateNext = btnCount;

                right += _radioInput.Length > 0 ? "erase.png" : "telo_closed.png";
                left += "telo_ok.png";
                string left2 = "Telo/";
                SetStateLeft2(false, left2);
                DrawNextPrew(stateNext);
                SetStateLeft(stateLeft, left);
                SetStateRight(stateRight, right);
            });
        }
        /// <summary>
        /// Opens the PTT view for the selected radio, and does nothing when the list is empty.
        /// </summary>
        void Radios_Green()
        {
            if (CurrentItem != null)
            {
                TeloOpenPtt(CurrentItem);
            }
        }
        /// <summary>
        /// With no filter text the red key returns to the category picker. Otherwise it drops the
        /// last digit ("123" becomes "12"), redraws the header and rebuilds the list.
        /// </summary>
        void Radios_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(_radioInput))
                {
                    OpenTeloSelectContact();
                }
                else
                {
                    _radioInput = _radioInput.Substring(0, _radioInput.Length - 1);
                    DrawTelloTop();
                    CreateRadioList(_radioInput);
                }
            });
        }
        /// <summary>
        /// Digits are ignored once the list is empty. Example: if "9" matches no radio, further
        /// digits do nothing until red erases the "9".
        /// </summary>
        void ClickButtonRadios(string number)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Radios.Count == 0) return;

                _radioInput += number;
                DrawTelloTop();
                CreateRadioList(_radioInput);
            });
        }
        /// <summary>
        /// Arrow steps rely on the wrapping Index setter, so left from the first radio lands on the
        /// last.
        /// </summary>
        void Radios_LeftArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Index--;
                SetRadiContact();
            });
        }

        void Radios_RightArr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Index++;
                SetRadiContact();
            });
        }
        #endregion

        #region SelectContact
        /// <summary>
        /// The picker cycles through three fixed categories held in _teloSelectContact.
        /// </summary>
        string SelectContact_TopText => Localize.CurrentLanguage.SelectContact;
        /// <summary>
        /// Sets the SelectContact window and draws the current category; icons are not refreshed
        /// here.
        /// </summary>
        void OpenTeloSelectContact()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.SelectContact;
                StopAnimation();
                DrawTelloTop();
                DrawSelectContact();
            });
        }

        /// <summary>
        /// The OK, close and arrow keys are always enabled here because the three categories are
        /// always available.
        /// </summary>
        void SelectContact_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string right = "Telo/";
                string left = "Telo/";

                bool stateRight = true, stateLeft = true, stateNext = true;

                right += "telo_closed.png";
                left += "telo_ok.png";
                string left2 = "Telo/";
                SetStateLeft2(false, left2);
                DrawNextPrew(stateNext);
                SetStateLeft(stateLeft, left);
                SetStateRight(stateRight, right);
            });
        }
        /// <summary>
        /// count_item is fixed at 3 to match the three cases; the bottom row shows the position,
        /// such as "2/3" for talk groups. Any other enum value leaves name and position empty.
        /// </summary>
        void DrawSelectContact()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string name = string.Empty;
                string id = string.Empty;

                int count_item = 3;

                switch (_teloSelectContact)
                {
                    case TypeTeloSelectContact.Radio:
                        name = Localize.CurrentLanguage.Radio_Radios;
                        id = "1/" + count_item.ToString();
                        break;
                    case TypeTeloSelectContact.Group:
                        name = Localize.CurrentLanguage.Radio_TalkGroups;
                        id = "2/" + count_item.ToString();
                        break;
                    case TypeTeloSelectContact.Dispatcher:
                        name = Localize.CurrentLanguage.Radio_Dispatchers;
                        id = "3/" + count_item.ToString();
                        break;
                }

                DrawTelloCenter(name); //Android_Name
                DrawTelloCenter2(string.Empty); //Target_Name
                DrawTelloBot(id); //1/3
            });
        }
        /// <summary>
        /// Resets the picker to Radio before going home, so it opens on the first category next
        /// time.
        /// </summary>
        void SelectContact_Red()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _teloSelectContact = TypeTeloSelectContact.Radio;
                OpenTeloMain();
            });
        }
        /// <summary>
        /// Opens the list window matching the chosen category.
        /// </summary>
        void SelectContact_Green()
        {
            switch (_teloSelectContact)
            {
                case TypeTeloSelectContact.Radio:
                    OpenTeloRadios();
                    break;
                case TypeTeloSelectContact.Group:
                    OpenTeloTalkGroup();
                    break;
                case TypeTeloSelectContact.Dispatcher:
                    OpenTeloDispatcher();
                    break;
            }
        }
        /// <summary>
        /// Cycles forward Radio, Group, Dispatcher and back to Radio; LeftArr walks the same ring
        /// backward.
        /// </summary>
        void SelectContact_RightArr()
        {
            switch (_teloSelectContact)
            {
                case TypeTeloSelectContact.Radio:
                    _teloSelectContact = TypeTeloSelectContact.Group;
                    break;
                case TypeTeloSelectContact.Group:
                    _teloSelectContact = TypeTeloSelectContact.Dispatcher;
                    break;
                case TypeTeloSelectContact.Dispatcher:
                    _teloSelectContact = TypeTeloSelectContact.Radio;
                    break;
            }
            DrawSelectContact();
        }
        void SelectContact_LeftArr()
        {
            switch (_teloSelectContact)
            {
                case TypeTeloSelectContact.Radio:
                    _teloSelectContact = TypeTeloSelectContact.Dispatcher;
                    break;
                case TypeTeloSelectContact.Group:
                    _teloSelectContact = TypeTeloSelectContact.Radio;
                    break;
                case TypeTeloSelectContact.Dispatcher:
                    _teloSelectContact = TypeTeloSelectContact.Group;
                    break;
            }
            DrawSelectContact();
        }
        #endregion

        #region Sip
        string Sip_TopText => Localize.CurrentLanguage.SIP_Dialer;
        /// <summary>
        /// Sets the Sip window and clears the rows. SelectorIndex = 0 goes through its setter,
        /// which clamps the value and moves the input caret to the start.
        /// </summary>
        void OpenTeloSip()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.Sip;
                StopAnimation();
                DrawTelloCenter(string.Empty); //Android_Name            
                DrawTelloCenter2(string.Empty); //Target_Name
                DrawTelloTop();
                DrawTelloBot(string.Empty); //"иди сюда"
                SetRightLeftIco();
                SelectorIndex = 0;
            });
        }

        /// <summary>
        /// With digits typed, right becomes erase and the call key is enabled. With none, right
        /// becomes close, the call key is disabled and the second row shows an enter-number hint.
        /// </summary>
        void Sip_SetRightLeftIco()
        {           
            string right = "Telo/";
            string left = "Telo/";
            string left2 = "Telo/";

            bool stateRight = true, stateLeft = true, stateNext = false;

            left += "telo_phone.png";
            left2 += "telo_dialer.png";

            if (_textInputSourse.Length > 0)
            {
                right += "erase.png";
                stateLeft = true;
                DrawTelloCenter2(string.Empty);
            }
            else
            {
                right += "telo_closed.png";
                stateLeft = false;
                DrawTelloCenter2(Localize.CurrentLanguage.EnterNumber);
            }
            // On 160x120 displays the slots are swapped: the dialer image sits in the main left
            // slot and the phone in the second slot. This matches Sip_Green opening the keyboard
            // and Sip_Left2 placing the call there.
            bool stateLeft2 = AppData.DisplayEnable_160_120;
            if (AppData.DisplayEnable_160_120)
            {
                SetStateLeft2(stateLeft, left);
                SetStateLeft(stateLeft2, left2);
            }
            else
            {
                SetStateLeft2(stateLeft2, left2);
                SetStateLeft(stateLeft, left);
            }
            DrawNextPrew(stateNext);
            SetStateRight(stateRight, right);
        }

        /// <summary>
        /// Clamped to the range 0 to the input length, then applied as the caret of TeloInputText.
        /// With "123", setting 5 gives 3 and setting -1 gives 0.
        /// </summary>
        int SelectorIndex
        {
            get
            {
                return _selectorIndex;
            }
            set
            {
                _selectorIndex = value;
                if (_selectorIndex < 0)
                {
                    _selectorIndex = 0;
                }
                if (_selectorIndex > _textInputSourse.Length)
                {
                    _selectorIndex = _textInputSourse.Length;
                }

                TryCatchMethod.ActionTryCatch(() =>
                {
                    TeloInputText.SetCursorVisible(true);
                    TeloInputText.SetSelection(_selectorIndex);
                    TeloInputText.RequestFocus();
                });
            }
        }

        /// <summary>
        /// With empty input, backspace returns to the home window. Otherwise it removes the
        /// character left of the caret from a copy of the input, draws that copy in the center row
        /// and moves the caret back one. Example: "1234" with caret 4 gives "123" and caret 3.
        /// </summary>
        void ClickBackspace()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string str = _textInputSourse;
                if (string.IsNullOrEmpty(str))
                {
                    OpenTeloMain();
                }
                else
                {
                    str = str.Remove(SelectorIndex - 1, 1);
                    DrawTelloCenter(str); //Target_Name
                    SetRightLeftIco();
                    SelectorIndex -= 1;
                }
            });
        }

        /// <summary>
        /// Input that is empty or only spaces is ignored, for example "  ". The trimmed number is
        /// used as both name and key of a Sip target. AutoCall is set before OpenCall, and the
        /// center row is cleared afterward.
        /// </summary>
        void SipCall()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string str = _textInputSourse;
                if (str.Length <= 0) return;
                str = str.Trim();
                if (str.Length <= 0) return;
                var unique = new MessageKeyType() { TypeUser = TypeSwich.Sip, UserName = str, UniqueKey = str };
                AppData.PTTData.AutoCall = true;
                MainController.Instance.OpenCall(unique, false);
                DrawTelloCenter(string.Empty); //Target_Name
            });
        }
        void Sip_Red()
        {
            ClickBackspace();
        }

        /// <summary>
        /// On 160x120 displays the green key only focuses the input to bring up the keyboard;
        /// elsewhere it places the call.
        /// </summary>
        void Sip_Green()
        {
            if (AppData.DisplayEnable_160_120)
            {
                OpenKeyboard();
            }
            else
            {
                SipCall();
            }
        }

        void OpenKeyboard()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TeloInputText.RequestFocus();
            });
        }

        void Sip_Left2()
        {
            SipCall();
        }

        /// <summary>
        /// Caret moves go through the clamping setter, so they stop at either end of the text
        /// instead of wrapping.
        /// </summary>
        void Sip_LeftArr()
        {
            SelectorIndex--;
        }

        void Sip_RightArr()
        {
            SelectorIndex++;
        }
        #endregion        

        #region Kirisun
        /// <summary>
        /// Runs only with Kirisun enabled, and sets supportDevice so the caller knows the key came
        /// from that device. Down/up map to right/left arrows, Back to the right button, Center and
        /// Menu to the left button, and digits, # and * to ClickButton. Only Back and DpadCenter
        /// return true; every other key, including F1, returns false. Any exception is swallowed
        /// and the result is false.
        /// </summary>
        bool KirisunOnKeyUp(Keycode keyCode, ref bool supportDevice)
        {
            try
            {
                if (!AppData.KirisunEnable) return false;
                supportDevice = true;
                EventManager.AddLog?.Invoke("Kirisun OnKeyUp=" + keyCode.ToString() + " code=" + keyCode.ToString("d"), LogsState.System);
                switch (keyCode)
                {
                    case Keycode.DpadDown:
                        RightArrClick();
                        return false;
                    case Keycode.DpadUp:
                        LeftArrClick();
                        return false;
                    case Keycode.Back:
                        RightButtonClick();
                        return true;
                    case Keycode.DpadCenter:
                        LeftButtonClick();
                        return true;
                    case Keycode.Menu:
                        LeftButtonClick();
                        return false;
                    case Keycode.Num1:
                        ClickButton("1");
                        return false;
                    case Keycode.Num2:
                        ClickButton("2");
                        return false;
                    case Keycode.Num3:
                        ClickButton("3");
                        return false;
                    case Keycode.Num4:
                        ClickButton("4");
                        return false;
                    case Keycode.Num5:
                        ClickButton("5");
                        return false;
                    case Keycode.Num6:
                        ClickButton("6");
                        return false;
                    case Keycode.Num7:
                        ClickButton("7");
                        return false;
                    case Keycode.Num8:
                        ClickButton("8");
                        return false;
                    case Keycode.Num9:
                        ClickButton("9");
                        return false;
                    case Keycode.Num0:
                        ClickButton("0");
                        return false;
                    case Keycode.Pound:
                        ClickButton("#");
                        return false;
                    case Keycode.Star:
                        ClickButton("*");
                        return false;
                    case Keycode.F1:
                        return false;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// A long press on the center key triggers the second-left action. The method always
        /// returns false.
        /// </summary>
        bool KirisunOnKeyLongPress(Keycode keyCode, ref bool supportDevice)
        {
            try
            {
                if (!AppData.KirisunEnable) return false;
                supportDevice = true;

                switch (keyCode)
                {
                    case Keycode.DpadCenter:
                        LeftButtonSecondClick();
                        break;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Tracks a held key across repeated calls. The first call records the start time. A later
        /// call more than 500 ms after it clears the start and fires the second-left action, and
        /// calls within 500 ms do nothing. Example: calls at 0, 300 and 600 ms fire once, at 600.
        /// </summary>
        void DpadDownLong()
        {
            if (!StartClick.HasValue)
            {
                StartClick = AppData.DataTimeNow;
            }
            else
            {
                var time = AppData.DataTimeNow - StartClick.Value;
                if (time.TotalMilliseconds > 500)
                {
                    StartClick = null;
                    LeftButtonSecondClick();
                }
            }
        }

        /// <summary>
        /// Returns true for the dpad, Back, Center, digit, # and * keys so their key-down is
        /// reported as handled, and false for any other key, including Menu. Unlike the key-up
        /// handler it has no try/catch.
        /// </summary>
        bool KirisunOnKeyDown(Keycode keyCode, ref bool supportDevice)
        {
            if (!AppData.KirisunEnable) return false;
            supportDevice = true;
            EventManager.AddLog?.Invoke("Kirisun OnKeyDown=" + keyCode.ToString() + " code=" + keyCode.ToString("d"), LogsState.System);
            switch (keyCode)
            {
                case Keycode.DpadDown:
                    break;
                case Keycode.DpadUp:
                    break;
                case Keycode.Back:
                    break;
                case Keycode.DpadCenter:
                    break;
                case Keycode.Num1:
                    break;
                case Keycode.Num2:
                    break;
                case Keycode.Num3:
                    break;
                case Keycode.Num4:
                    break;
                case Keycode.Num5:
                    break;
                case Keycode.Num6:
                    break;
                case Keycode.Num7:
                    break;
                case Keycode.Num8:
                    break;
                case Keycode.Num9:
                    break;
                case Keycode.Num0:
                    break;
                case Keycode.Pound:
                    break;
                case Keycode.Star:
                    break;
                default:
                    return false;
            }
            return true;
        }

        #endregion

        #region Novatel
        /// <summary>
        /// Needs both simplified mode and Novatel enabled. Every mapped key returns true, unlike
        /// the Kirisun mapping. DpadDownLeft triggers the second-left action, and Menu is not
        /// mapped.
        /// </summary>
        bool NovatelOnKeyUp(Keycode keyCode, ref bool supportDevice)
        {
            try
            {
                if (!AppData.SimplifiedMode) return false;
                if (!AppData.NovatelEnable) return false;
                supportDevice = true;
                EventManager.AddLog?.Invoke("Novatel OnKeyUp=" + keyCode.ToString() + " code=" + keyCode.ToString("d"), LogsState.System);
                switch (keyCode)
                {
                    case Keycode.DpadDown:
                        RightArrClick();
                        return true;
                    case Keycode.DpadUp:
                        LeftArrClick();
                        return true;
                    case Keycode.Back:
                        RightButtonClick();
                        return true;
                    case Keycode.DpadCenter:
                        LeftButtonClick();
                        return true;
                    case Keycode.DpadDownLeft:
                        LeftButtonSecondClick();
                        return true;
                    case Keycode.Num1:
                        ClickButton("1");
                        return true;
                    case Keycode.Num2:
                        ClickButton("2");
                        return true;
                    case Keycode.Num3:
                        ClickButton("3");
                        return true;
                    case Keycode.Num4:
                        ClickButton("4");
                        return true;
                    case Keycode.Num5:
                        ClickButton("5");
                        return true;
                    case Keycode.Num6:
                        ClickButton("6");
                        return true;
                    case Keycode.Num7:
                        ClickButton("7");
                        return true;
                    case Keycode.Num8:
                        ClickButton("8");
                        return true;
                    case Keycode.Num9:
                        ClickButton("9");
                        return true;
                    case Keycode.Num0:
                        ClickButton("0");
                        return true;
                    case Keycode.Pound:
                        ClickButton("#");
                        return true;
                    case Keycode.Star:
                        ClickButton("*");
                        return true;
                }
            }
            catch { }
            return false;
        }

        bool NovatelOnKeyDown(Keycode keyCode, ref bool supportDevice)
        {
            // Returns false unless the display is 160x120 and the device is not flagged Estalky,
            // Ruggear or Abell; it also returns false whenever AllDevice160_120 is set. Simplified
            // mode is required after that. NovatelEnable is not checked on this path.
            if (!(AppData.DisplayEnable_160_120 && !AppData.EstalkyEnable && !AppData.Ruggear && !AppData.Abell) || AppData.AllDevice160_120) return false;
            if (!AppData.SimplifiedMode) return false;
            supportDevice = true;
            EventManager.AddLog?.Invoke("Novatel OnKeyDown=" + keyCode.ToString() + " code=" + keyCode.ToString("d"), LogsState.System);
            switch (keyCode)
            {
                case Keycode.DpadDown:
                    break;
                case Keycode.DpadUp:
                    break;
                case Keycode.Back:
                    break;
                case Keycode.DpadCenter:
                    break;
                case Keycode.Num1:
                    break;
                case Keycode.Num2:
                    break;
                case Keycode.Num3:
                    break;
                case Keycode.Num4:
                    break;
                case Keycode.Num5:
                    break;
                case Keycode.Num6:
                    break;
                case Keycode.Num7:
                    break;
                case Keycode.Num8:
                    break;
                case Keycode.Num9:
                    break;
                case Keycode.Num0:
                    break;
                case Keycode.Pound:
                    break;
                case Keycode.Star:
                    break;
                default:
                    return false;
            }
            return true;
        }
        #endregion        

        #region Proximity Sensor
        /// <summary>
        /// Both properties look the service up again from the current context on each access and
        /// yield null when it or the sensor is unavailable.
        /// </summary>
        protected Sensor AccelerometerSensor => SensorsManager?.GetDefaultSensor(SensorType.Accelerometer);
        protected SensorManager SensorsManager => NavigationUi.Instance.CurrentContext.GetSystemService(Context.SensorService) as SensorManager;

        /// <summary>
        /// Needs a current context and a MonitorSessionId of zero or more. The listener feeds each
        /// reported rotation into DisplayRotation, and it is registered at UI rate only when an
        /// accelerometer exists.
        /// </summary>
        public void InitMonitor()
        {
            if (NavigationUi.Instance.CurrentContext == null || AppData.MonitorSessionId < 0) return;
            TryCatchMethod.ActionTryCatch(() =>
            {
                _accelerometerEventListener = new SensorEventListener
                {
                    Context = NavigationUi.Instance.CurrentContext,
                    OnDisplayRotation = rotation =>
                    {
                        DisplayRotation = rotation;
                    },
                };

                if (AccelerometerSensor != null)
                    SensorsManager?.RegisterListener(_accelerometerEventListener, AccelerometerSensor, SensorDelay.Ui);
            });
        }

        /// <summary>
        /// Unregistering and the lock-screen event run in separate wrapped blocks, so the event
        /// call is not part of the unregister step.
        /// </summary>
        public void UnregisterMonitor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AccelerometerSensor != null)
                    SensorsManager?.UnregisterListener(_accelerometerEventListener);
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.ShowAppOnLockScreenyChanged?.Invoke();
            });
        }

        /// <summary>
        /// In landscape the sensor value is first turned by 90, with 270 wrapping to 0. Then 90 and
        /// 270 are swapped. Example: landscape 0 gives 90 and then 270, while portrait 90 gives
        /// 270. SetOrientation runs only when the result differs from the stored value.
        /// </summary>
        public int DisplayRotation
        {
            get
            {
                return _displayRotation;
            }
            set
            {
                if (Orientation == ScreenOrientation.Landscape || Orientation == ScreenOrientation.ReverseLandscape)
                {
                    if (value == 270) value = 0;
                    else value += 90;
                }
                if (value == 90) value = 270;
                else if (value == 270) value = 90;

                if (_displayRotation != value)
                {
                    _displayRotation = value;
                    SetOrientation();
                }
            }
        }

        /// <summary>
        /// Applies only while a video monitor session with id above zero is active. For a camera
        /// that is not front-facing, 90 and 270 are swapped back, so portrait sensor 90 is sent as
        /// 90 for a back camera and as 270 for a front camera.
        /// </summary>
        void SetOrientation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.MonitorSessionId > 0 && AppData.MonitorType == CallMode.Video)
                {
                    int rotation = DisplayRotation;
                    if (!Mirror)
                    {
                        if (rotation == 90) rotation = 270;
                        else if (rotation == 270) rotation = 90;
                    }
                    TRBOnetMobileService.Instance.Sip.PortSIPSDK.setVideoOrientation(rotation);
                }
            });
        }

        /// <summary>
        /// True when the controller reports its current device camera as front-facing.
        /// </summary>
        protected bool Mirror
        {
            get
            {
                return MainController.Instance.IsFrontCamera(MainController.Instance.DeviceId);
            }
        }
        #endregion

        #region Настройки
        string Settings_TopText => Localize.CurrentLanguage.Menu_Settings;
        /// <summary>
        /// Sets the SelectSettings window and draws the settings selector; icons are not refreshed
        /// here.
        /// </summary>
        void OpenTeloSelectSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetTeloWindow = TypeTeloWindow.SelectSettings;
                StopAnimation();
                DrawTelloTop();
                DrawSelectSettings();
            });
        }

        /// <summary>
        /// The OK, close and arrow keys are always enabled on the settings selector.
        /// </summary>
        void SelectSettings_SetRightLeftIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string right = "Telo/";
                string left = "Telo/";

                bool stateRight = true, stateLeft = true, stateNext = true;

                right += "telo_closed.png";
                left += "telo_ok.png";
                DrawNextPrew(stateNext);
                string left2 = "Telo/";
                SetStateLeft2(false, left2);

                SetStateLeft(stateLeft, left);
                SetStateRight(stateRight, right);
            });
        }

        /// <summary>
        /// Counts settings entries from device flags. Home Group and Bluetooth are always counted,
        /// and N120, RG190, AP100 or AllDevice160_120 add phone, network and date/time entries.
        /// RG190, AP100 and AllDevice160_120 add one more. Example: N120 gives 5, RG190 gives 6 and
        /// any other device gives 2.
        /// </summary>
        int GetSettingsCount
        {
            get
            {
                int SettingsCount = 0;
                if (AppData.NovatelN120 || AppData.RuggearRG190 || AppData.AbellAp100 || AppData.AllDevice160_120)
                {
                    SettingsCount++; //Телефон
                    SettingsCount++; //Netwok Settings
                }

                if (AppData.NovatelN120 || AppData.RuggearRG190 || AppData.AbellAp100 || AppData.AllDevice160_120)
                {
                    SettingsCount++;//Дата + Время                
                    if (AppData.RuggearRG190 || AppData.AbellAp100 || AppData.AllDevice160_120)
                    {
                        SettingsCount++;//Режим проводника                    
                    }
                }
                SettingsCount++;//Home Group                                   
                SettingsCount++;//BlueTooth

                return SettingsCount;
            }
        }
        #endregion        
    }
}
