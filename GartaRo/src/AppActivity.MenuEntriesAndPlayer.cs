/*
 * Keeps the activity's side menu, bottom bar, audio player panel and search header in step with
 * the current registration service and night mode. UpdateButtons reads the feature flags of
 * AppData.CurrentRegisterService and passes each one to a per-feature Update* or Show* method.
 * When a feature is switched off while its window is the current one, those methods fall back to
 * OpenRadio, and most of them end in UpdateTitles, which relocalizes the labels and refreshes the
 * Bluetooth, server and user rows. ShowSearchComponent saves the visibility of every ListButtons
 * entry into ListStates before hiding them, and HideSearchComponent restores them, so the two
 * calls must be paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidBase;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.Lang;
using AndroidX.Core.Content;
using MelriLix;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Graphics;
using Android.Gms.Common;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using Com.Portsip;
using Android.Net;
using Android.Bluetooth;
using String = Java.Lang.String;
using Xamarin.Essentials;
using static Android.App.ActivityManager;
using static Android.Widget.TextView;
using System.Threading;
using Android.Graphics.Drawables;
using static Android.Provider.Settings;
using Java.Util;
using Android.Text;
using ZXing.Common;
using Android.Locations;
using static Android.Views.View;
using Thread = Java.Lang.Thread;
using Color = Android.Graphics.Color;
using LocalizeBase;
using AndroidA = Android.Views.Animations;
using Android.Animation;
using System.Runtime.CompilerServices;
using GartaRo;
using static Android.Media.AudioManager;
using Android.Bluetooth.LE;
using static Android.Widget.PopupMenu;
using Android.Content.Res;
using Android.Util;
using static Android.Views.ViewGroup;
using AndroidX.CoordinatorLayout.Widget;
using Result = Android.App.Result;
using System.Numerics;

namespace GartaRo
{
    public partial class AppActivity : NFCReader, Thread.IUncaughtExceptionHandler, IDialogInterfaceOnKeyListener
    {
        /// <summary>
        /// Calls UpdateBar on whatever thread it is called from, whereas UpdateIndexJobs posts its
        /// UpdateBar call through MainController.Instance.OnMainThread.
        /// </summary>
        void UpdateIndexMessages()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                UpdateBar(BotBarItems.Messages);
            });
        }
        void UpdateIndexJobs()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.OnMainThread(() =>
                {
                    UpdateBar(BotBarItems.Jobs);
                });
            });
        }

        /// <summary>
        /// The NFC row appears only when the caller asks for it and the device reports HasNFC. Any
        /// other case stops detection, closes the NFC dialog and removes the row. UpdateTitles runs
        /// outside the wrapped block, so it still runs if the visibility changes throw.
        /// </summary>
        void UpdateNFC(bool show)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (show && HasNFC)
                {
                    _nfcButton.Visibility = ViewStates.Visible;
                    // Invisible rather than Gone keeps the warning's space in the layout, so the
                    // row doesn't shift when NFC is toggled on or off.
                    _nfcWarning.Visibility = IsEnabledNFC ? ViewStates.Invisible : ViewStates.Visible;

                    StartDetectNFC();
                }
                else
                {
                    // Detection stops and any open NFC dialog closes before the row is removed, so
                    // nothing keeps listening for tags behind a hidden entry.
                    StopDetectNFC();
                    CloseDialogNFC();

                    _nfcButton.Visibility = ViewStates.Gone;
                }
            });

            UpdateTitles();
        }
        /// <summary>
        /// Acts only for BeaconHardware.Touch, whose state it passes to UpdateBeacon. Every other
        /// hardware value, including the Lsl value that UpdateBeacon and SetButtonsMenu pass back
        /// in, does nothing here, which keeps the two methods from calling each other in a loop.
        /// </summary>
        void UpdateBeaconAlarm(BeaconHardware hardware, bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (hardware == BeaconHardware.Touch)
                {
                    UpdateBeacon(state);
                    if (!state) return;
                }
            });
        }
        /// <summary>
        /// The accessory button stays Gone when BLE isn't supported, and the method stops there.
        /// Otherwise the base update runs first, before this method reads CurrentState to pick the
        /// icon, battery text and label.
        /// </summary>
        protected override void UpdateBluetoothState()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_valrtButton == null) return;
                if (!SupportBLE)
                {
                    _valrtButton.Visibility = ViewStates.Gone;
                    return;
                }
                else _valrtButton.Visibility = ViewStates.Visible;

                base.UpdateBluetoothState();
                if (_imageBle != null)
                {
                    // Each colour has a night and a day drawable. A state other than Connected,
                    // Disconnected or Connecting leaves the icon as it was.
                    switch (CurrentState)
                    {
                        case Android.Bluetooth.State.Connected:
                            _imageBle.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.main_valrt_green_night : Resource.Drawable.main_valrt_green_day);
                            break;
                        case Android.Bluetooth.State.Disconnected:
                            _imageBle.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.main_valrt_grey_night : Resource.Drawable.main_valrt_grey_day);
                            break;
                        case Android.Bluetooth.State.Connecting:
                            _imageBle.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.main_valrt_yellow_night : Resource.Drawable.main_valrt_yellow_day);
                            break;
                    }
                }

                if (_batteryText != null)
                {
                    string text = string.Empty;

                    // The battery value is looked up by the stored accessory address in
                    // LeDeviceListAdapter.MLeDevices. The ContainsKey check keeps an address that
                    // is not in that collection from throwing, and in that case the text stays
                    // empty.
                    if (!string.IsNullOrEmpty(DataValues.Instance.BluetoothAddress))
                    {
                        if (LeDeviceListAdapter.MLeDevices.ContainsKey(DataValues.Instance.BluetoothAddress))
                        {
                            text = LeDeviceListAdapter.MLeDevices[DataValues.Instance.BluetoothAddress].Battery;
                        }
                    }

                    // A percentage is shown only while the accessory is connected. For example, a
                    // Battery of "80" with CurrentState Connected gives "80%". The same value
                    // while Connecting clears the text.
                    if (!string.IsNullOrEmpty(text) && CurrentState == Android.Bluetooth.State.Connected)
                    {
                        _batteryText.Text = text + "%";
                    }
                    else
                    {
                        _batteryText.Text = string.Empty;
                    }
                }

                if (_textBle != null)
                {
                    // Refreshing the label also refreshes the warning icon, because both depend on
                    // the same stored Bluetooth address and state.
                    _textBle.Text = TextAccessory;
                    SetBleWarning();
                }
            });
        }
        /// <summary>
        /// Returns the localized generic accessory label unless Bluetooth is enabled in DataValues
        /// and an address is stored. In that case it returns the stored device name. If reading the
        /// values throws, the generic label is kept.
        /// </summary>
        string TextAccessory
        {
            get
            {
                string textAccessory = Localize.CurrentLanguage.BluetoothAccessory;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (DataValues.Instance.BluetoothState && !string.IsNullOrEmpty(DataValues.Instance.BluetoothAddress))
                    {
                        textAccessory = DataValues.Instance.BluetoothName;
                    }
                });
                return textAccessory;
            }
        }
        /// <summary>
        /// Showing beacons sets the warning icon from BeaconState: visible when BeaconState is
        /// false, invisible when it is true. Hiding beacons while BeaconsActivity is the current
        /// window first navigates to the radio screen, so the user isn't left on a screen whose
        /// menu entry is gone. The NFC row then follows the same show flag.
        /// </summary>
        void UpdateBeacon(bool show)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (show)
                {
                    UpdateBeaconAlarm(BeaconHardware.Lsl, !BeaconState);
                    _beaconWarning.Visibility = BeaconState ? ViewStates.Invisible : ViewStates.Visible;
                    _beaconButton.Visibility = ViewStates.Visible;
                }
                else
                {
                    if (CurrentWindow == nameof(BeaconsActivity))
                    {
                        OpenRadio();
                    }

                    _beaconButton.Visibility = ViewStates.Gone;
                }

                UpdateNFC(show);
            });

            // Titles and the NotifyForm bar item refresh after the wrapped block, whatever branch
            // ran.
            UpdateTitles();
            UpdateBar(BotBarItems.NotifyForm);
        }
        /// <summary>
        /// The warning is visible only when the user has Bluetooth enabled, an accessory address is
        /// stored and StateBleController is false. With true, a stored address and a true
        /// controller state, it is Gone.
        /// </summary>
        void SetBleWarning()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _bleWarning.Visibility = !StateBleController && DataValues.Instance.BluetoothState && !string.IsNullOrEmpty(DataValues.Instance.BluetoothAddress) ? ViewStates.Visible : ViewStates.Gone;
            });
        }
        /// <summary>
        /// Besides re-reading every localized menu label, this refreshes the Bluetooth row, the BLE
        /// warning, the login and server labels, the TLS and QR icons, the user icon and the lone
        /// worker text. The many Update* and Show* methods that end here therefore each trigger a
        /// full menu refresh.
        /// </summary>
        public void UpdateTitles()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _textNFC.Text = Localize.CurrentLanguage.Menu_NFC;
                _textBeacon.Text = Localize.CurrentLanguage.Menu_Beacons;
                _aboutText.Text = Localize.CurrentLanguage.Menu_About;
                _settingsText.Text = Localize.CurrentLanguage.Menu_Settings;
                _exitText.Text = Localize.CurrentLanguage.Menu_Disconnect;
                UpdateBluetoothState();
                SetBleWarning();

                if (_dontDistText != null) _dontDistText.Text = Localize.CurrentLanguage.Menu_DontDist;
                if (_manDownText != null) _manDownText.Text = Localize.CurrentLanguage.Menu_ManDown;
                if (_noMovementsText != null) _noMovementsText.Text = Localize.CurrentLanguage.Menu_NoMovements;
                if (_shakeText != null) _shakeText.Text = Localize.CurrentLanguage.Menu_Shake;

                // When the registered contact has no user name, the label falls back to
                // RedundancyConnection.SipValue.
                string login = AppData.CurrentRegisterService.SelfContact.UserName;
                if (string.IsNullOrEmpty(login)) login = RedundancyConnection.SipValue;

                if (_textServerName != null) _textUserName.Text = login;
                if (_textServerName != null) _textServerName.Text = RedundancyConnection.ServerName;

                // The TLS icon is shown only while RedundancyConnection reports TLS as active.
                if (_tlsIco != null)
                {
                    _tlsIco.Visibility = RedundancyConnection.TLSState ? ViewStates.Visible : ViewStates.Gone;
                }

                if (_qrIco != null)
                {
                    // A locked active profile hides the QR icon. An unlocked profile shows it.
                    if (RedundancyConnection.GetLockProfile(RedundancyConnection.ActiveProfileName))
                        _qrIco.Visibility = ViewStates.Gone;
                    else
                        _qrIco.Visibility = ViewStates.Visible;
                }

                SetUserIco();
                SetTextLW();
            });
        }
        /// <summary>
        /// Draws the current user's avatar and state icon into the menu header through
        /// DataImages.SetIco, sized with NavigationUi.Instance.HeightIco. It is skipped when the
        /// header image view is not present.
        /// </summary>
        public void SetUserIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_userIcoImg != null)
                    DataImages.SetIco(new MessageKeyType() { TypeUser = TypeSwich.Me }, _userStateIco, _userIcoImg, null, ResType.Main, NavigationUi.Instance.HeightIco);
            });
        }
        /// <summary>
        /// Only the hide case does anything: if the SIP phone window is current, the screen falls
        /// back to the radio. Showing changes nothing except the title refresh. UpdateText,
        /// UpdateJob, UpdateRecent and UpdateMap follow the same pattern for their own windows.
        /// </summary>
        void UpdateSIP(bool show)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!show)
                {
                    if (CurrentWindow == nameof(SipPhoneActivity))
                    {
                        OpenRadio();
                    }
                }
            });
            UpdateTitles();
        }

        /// <summary>
        /// Any of the three message windows (the conversation list, the user list or a single
        /// message box) counts as current when text messaging is turned off.
        /// </summary>
        void UpdateText(bool show)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!show)
                {
                    if (CurrentWindow == nameof(MessagesActivity) || CurrentWindow == nameof(MessagesUsersActivity) || CurrentWindow == nameof(MessageBoxActivity))
                    {
                        OpenRadio();
                    }
                }
            });
            UpdateTitles();
        }
        void UpdateContact()
        {
        }

        void UpdateJob(bool show)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!show)
                {
                    if (CurrentWindow == nameof(JobsActivity))
                    {
                        OpenRadio();
                    }
                }
            });
            UpdateTitles();
        }
        /// <summary>
        /// UpdateButtons always passes true, so the fallback to the radio never triggers from that
        /// caller.
        /// </summary>
        void UpdateRecent(bool show)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!show)
                {
                    if (CurrentWindow == nameof(RecentCallsActivity))
                    {
                        OpenRadio();
                    }
                }
            });
            UpdateTitles();
        }

        void UpdateMap(bool show)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!show)
                {
                    if (CurrentWindow == nameof(MapsActivity))
                    {
                        OpenRadio();
                    }
                }
            });
            UpdateTitles();
        }

        /// <summary>
        /// Applies the theme colours to every separator, row background, label and icon, then
        /// highlights the row named by fragmentName and closes the menu. For example, "NFCActivity"
        /// gives the NFC row the menuBlueSelected background and the selected text and icon
        /// colours. About and Settings change only the background and the text. "LoginActivity" or
        /// an unknown name leaves every row unselected.
        /// </summary>
        void SetButtonsMenu(string fragmentName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool night = MainController.Instance.NightMode;

                Color selected = night ? ColorInfo.TextSelectedNight : ColorInfo.TextSelected;
                // In night mode, selected and unselected text both resolve to TextSelectedNight,
                // so the highlighted row is told apart only by its menuBlueSelected background.
                Color unSelect = night ? ColorInfo.TextSelectedNight : ColorInfo.TextUnSelected;
                Color menuBlueSelected = night ? ColorInfo.MenuDark : ColorInfo.ChatGray;
                Color fon = night ? ColorInfo.NightGrey : ColorInfo.WhiteGrey;
                Color fonLine = night ? ColorInfo.MenuDark : ColorInfo.MenuLineGrey;

                SetBackgroundColorView(new View[]
                {
                    _lineSep1,
                    _lineSep2, _lineSep4, _lineSep5
                }, fonLine);

                SetBackgroundColorView(new View[]
                {
                    _DNDButton,
                    _manDownButton, _NoMovementsButton, _LWButton, _shakeButton, _nfcButton, _beaconButton, _aboutButton, _settingsButton
                }, fon);
                SetTextColorView(new TextView[]
                {
                    _shakeText,
                    _manDownText, _noMovementsText, _dontDistText, _textServerName, _textUserName,
                    _textNFC, _textBeacon, _aboutText, _lwTextMenu, _settingsText, _exitText, _textBle, _batteryText
                }, unSelect);

                _menu.SetBackgroundColor(fon);

                var imagesColors = new List<ImageView>()
                {
                    _imageNFC,
                    _imageBeacon,
                    _qrIco,
                    _tlsIco,
                    _LWRight,
                    _LWLeft
                }.ToList();

                // Filters are cleared on all six icons first, so the highlight from a previous
                // call doesn't stay. The QR and TLS icons are then tinted again straight away.
                ClearColorFilterView(imagesColors.ToArray());

                _qrIco.SetColorFilter(unSelect);
                _tlsIco.SetColorFilter(unSelect);

                switch (fragmentName)
                {
                    case "BeaconsActivity":
                        _beaconButton.SetBackgroundColor(menuBlueSelected);
                        _textBeacon.SetTextColor(selected);
                        _imageBeacon.SetColorFilter(selected);

                        // The highlighted icon is removed from the list so that the night-mode
                        // loop below doesn't recolour it with the unselected tint.
                        imagesColors.Remove(_imageBeacon);
                        break;
                    case "NFCActivity":
                        _nfcButton.SetBackgroundColor(menuBlueSelected);
                        _textNFC.SetTextColor(selected);
                        _imageNFC.SetColorFilter(selected);

                        imagesColors.Remove(_imageNFC);
                        break;
                    case "AboutActivity":
                        _aboutButton.SetBackgroundColor(menuBlueSelected);
                        _aboutText.SetTextColor(selected);
                        break;
                    case "SettingsActivity":
                        _settingsButton.SetBackgroundColor(menuBlueSelected);
                        _settingsText.SetTextColor(selected);
                        break;

                    case "LoginActivity":
                        break;
                }
                // Only in night mode are the remaining icons tinted. In day mode they keep the
                // cleared filter and show their drawables' own colours.
                if (night)
                {
                    foreach (var image in imagesColors)
                    {
                        image.SetColorFilter(unSelect);
                    }
                }

                UpdateBeaconAlarm(BeaconHardware.Lsl, true);
                CloseMenu();
            });
        }
        /// <summary>
        /// Passes each flag of the current registration service to its own method. Maps require
        /// Play services to be available (PlayServiceStatus not None) and the Map flag to be set.
        /// SIP requires InitializeCall, PhoneCalls and a protocol version of 21 or higher. For
        /// example, version 20 gives UpdateSIP(false), which sends the user to the radio if the SIP
        /// window is open. The lone worker entry needs both LW and LWStart.
        /// </summary>
        public void UpdateButtons(RegisterServerType registerServer)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                UpdateContact();

                UpdateJob(AppData.CurrentRegisterService.Job);
                UpdateText(AppData.CurrentRegisterService.Text);
                UpdateRecent(true);

                UpdateMap(LoadingActivity.PlayServiceStatus != PlayServiceType.None && AppData.CurrentRegisterService.Map);

                UpdateBeacon(AppData.BeaconConfig);

                UpdateSIP(AppData.CurrentRegisterService.InitializeCall && AppData.CurrentRegisterService.PhoneCalls && AppData.CurrentProtocolVersion >= 21);

                ShowDND(AppData.CurrentRegisterService.DND);
                ShowLW(AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStart);
                ShowManDown(AppData.CurrentRegisterService.ManDown);
                ShowNoMovemwnts(AppData.CurrentRegisterService.NoMovements);
                ShowShake(AppData.CurrentRegisterService.Shake);
            });
        }

        /// <summary>
        /// Reapplies the DND row from the service flag alone, with none of the other refreshes done
        /// by UpdateButtons.
        /// </summary>
        void DNDAction() => ShowDND(AppData.CurrentRegisterService.DND);

        /// <summary>
        /// The row is removed when the flag is false. When it is true, the icon follows the user's
        /// stored DontDist setting, and the titles are refreshed.
        /// </summary>
        void ShowDND(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _DNDButton.Visibility = state ? ViewStates.Visible : ViewStates.Gone;
                if (state)
                {
                    SetDND(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.DontDist));
                    UpdateTitles();
                }
            });
        }

        /// <summary>
        /// Makes the lone worker row visible and redraws its icons and text only when the service
        /// enables the feature. Otherwise the row is removed and its content is left untouched.
        /// </summary>
        void ShowLW(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _LWButton.Visibility = state ? ViewStates.Visible : ViewStates.Gone;
                if (state)
                {
                    SetLW();
                    UpdateTitles();
                    SetTextLW();
                }
            });
        }
        /// <summary>
        /// When ChangeSafetyActivation is false, the user may not choose. The feature is then shown
        /// as on and the stored setting is forced to true, without a title refresh. When it is
        /// true, the icon follows whatever the user saved. ShowManDown and ShowShake use the same
        /// rule for their own settings.
        /// </summary>
        void ShowNoMovemwnts(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _NoMovementsButton.Visibility = state ? ViewStates.Visible : ViewStates.Gone;
                if (state)
                {
                    if (!AppData.CurrentRegisterService.ChangeSafetyActivation)
                    {
                        SetNoMovements(true);
                        MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements, true);
                    }
                    else
                    {
                        SetNoMovements(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements));
                        UpdateTitles();
                    }
                }
            });
        }
        void ShowManDown(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _manDownButton.Visibility = state ? ViewStates.Visible : ViewStates.Gone;
                if (state)
                {
                    if (!AppData.CurrentRegisterService.ChangeSafetyActivation)
                    {
                        SetManDown(true);
                        MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown, true);
                    }
                    else
                    {
                        SetManDown(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown));
                        UpdateTitles();
                    }
                }
            });
        }
        void ShowShake(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _shakeButton.Visibility = state ? ViewStates.Visible : ViewStates.Gone;
                if (state)
                {
                    if (!AppData.CurrentRegisterService.ChangeSafetyActivation)
                    {
                        SetShake(true);
                        MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake, true);
                    }
                    else
                    {
                        SetShake(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake));
                        UpdateTitles();
                    }
                }
            });
        }

        /// <summary>
        /// Does nothing when the DND icon view is missing or the service has DND turned off. The
        /// lock icon is given a theme image but is always set to Gone here, unlike the lock icons
        /// of the safety features.
        /// </summary>
        void SetDND(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_dontDist == null) return;
                if (!AppData.CurrentRegisterService.DND) return;

                // NightMode
                bool night = MainController.Instance.NightMode;
                int imgOn = night ? Resource.Drawable.dont_dist_on_day : Resource.Drawable.dont_dist_on_day;
                int imgOff = night ? Resource.Drawable.dont_dist_off_night : Resource.Drawable.dont_dist_off_day;
                var unSelect = MainController.Instance.NightMode ? ColorInfo.TextSelectedNight : ColorInfo.TextUnSelected;

                SetTextColorView(new TextView[] { _dontDistText }, unSelect);

                _dontDist.SetImageResource(state ? imgOn : imgOff);

                _dontDistLock.SetImageResource(night ? Resource.Drawable.lock_white : Resource.Drawable.lock_black);
                _dontDistLock.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// The main icon shows the off drawable whenever LoneWorker.LWState is Stop. Any other
        /// state shows the on drawable for the current theme.
        /// </summary>
        void SetLW()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_LWIco == null) return;
                //NightMode
                bool night = MainController.Instance.NightMode;
                var unSelect = MainController.Instance.NightMode ? ColorInfo.TextSelectedNight : ColorInfo.TextUnSelected;
                SetTextColorView(new TextView[] { _lwTextMenu, _lwTextTimeMenu }, unSelect);

                _LWIco.SetImageResource(LoneWorker.LWState == LWStateType.Stop ? Resource.Drawable.lone_worker_off_day : night ? Resource.Drawable.lone_worker_on_night : Resource.Drawable.lone_worker_on_day);
                _LWRight.SetImageResource(night ? Resource.Drawable.list_arrow_white : Resource.Drawable.list_arrow_white);
                _LWLeft.SetImageResource(night ? Resource.Drawable.lone_worker_grey_day : Resource.Drawable.lone_worker_grey_day);
            });
        }

        /// <summary>
        /// The lock icon is visible exactly when ChangeSafetyActivation is false, which is the case
        /// where ShowNoMovemwnts forces the feature on. The same rule holds in SetManDown and
        /// SetShake.
        /// </summary>
        void SetNoMovements(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_noMovements == null) return;

                bool night = MainController.Instance.NightMode;
                int imgOn = night ? Resource.Drawable.menu_interval__fix_on_day : Resource.Drawable.menu_interval__fix_on_day;
                int imgOff = night ? Resource.Drawable.menu_interval__fix_off_night : Resource.Drawable.menu_interval__fix_off_day;

                var unSelect = MainController.Instance.NightMode ? ColorInfo.TextSelectedNight : ColorInfo.TextUnSelected;

                SetTextColorView(new TextView[] { _noMovementsText }, unSelect);

                _noMovements.SetImageResource(state ? imgOn : imgOff);

                _noMovementsLock.SetImageResource(night ? Resource.Drawable.lock_white : Resource.Drawable.lock_black);
                _noMovementsLock.Visibility = AppData.CurrentRegisterService.ChangeSafetyActivation ? ViewStates.Gone : ViewStates.Visible;
            });
        }
        void SetManDown(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_manDown == null) return;

                bool night = MainController.Instance.NightMode;
                int imgOn = night ? Resource.Drawable.menu_man_down_on_day : Resource.Drawable.menu_man_down_on_day;
                int imgOff = night ? Resource.Drawable.menu_mandown_off_night : Resource.Drawable.menu_mandown_off_day;
                var unSelect = MainController.Instance.NightMode ? ColorInfo.TextSelectedNight : ColorInfo.TextUnSelected;

                SetTextColorView(new TextView[] { _manDownText }, unSelect);

                _manDown.SetImageResource(state ? imgOn : imgOff);

                _manDownLock.SetImageResource(night ? Resource.Drawable.lock_white : Resource.Drawable.lock_black);
                _manDownLock.Visibility = AppData.CurrentRegisterService.ChangeSafetyActivation ? ViewStates.Gone : ViewStates.Visible;
            });
        }
        void SetShake(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_shake == null) return;

                bool night = MainController.Instance.NightMode;
                int imgOn = night ? Resource.Drawable.menu_lone__shake_on_day : Resource.Drawable.menu_lone__shake_on_day;
                int imgOff = night ? Resource.Drawable.menu_lone__shake_of_night : Resource.Drawable.menu_lone__shake_of_day;
                var unSelect = MainController.Instance.NightMode ? ColorInfo.TextSelectedNight : ColorInfo.TextUnSelected;

                SetTextColorView(new TextView[] { _shakeText }, unSelect);

                _shake.SetImageResource(state ? imgOn : imgOff);

                _shakeLock.SetImageResource(night ? Resource.Drawable.lock_white : Resource.Drawable.lock_black);
                _shakeLock.Visibility = AppData.CurrentRegisterService.ChangeSafetyActivation ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        /// <summary>
        /// The three player buttons hand off to MainController.Instance.SoundControl. The panel's
        /// visible state is then updated through the callbacks further down, such as
        /// SetAudioPlayState.
        /// </summary>
        void NextPlayerAudio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SoundControl.NextPlayerAudio();
            });
        }
        void PrevPlayerAudio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SoundControl.PrevPlayerAudio();
            });
        }
        void PauseStartPlayerAudio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SoundControl.PauseStartPlayerAudio(false);
            });
        }

        /// <summary>
        /// While audio is playing the button shows the pause image, and while paused it shows play,
        /// so it always offers the opposite action. The next and previous buttons are re-dimmed on
        /// every state change.
        /// </summary>
        public void SetAudioPlayState(bool play, string name)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (play)
                {
                    PlayPauseButton.SetImageResource(Resource.Drawable.pause);
                }
                else
                {
                    PlayPauseButton.SetImageResource(Resource.Drawable.play);
                }

                SetNextState();
                SetPrevState();
            });
        }
        /// <summary>
        /// Only the opacity changes: 1 when SoundControl reports another track, 0.5 otherwise. The
        /// button's enabled state is not touched here.
        /// </summary>
        void SetNextState()
        {
            NextButton.Alpha = MainController.Instance.SoundControl.HasNext ? 1 : 0.5f;
        }

        void SetPrevState()
        {
            PrewButton.Alpha = MainController.Instance.SoundControl.HasPrev ? 1 : 0.5f;
        }
        /// <summary>
        /// Writes the value straight into the player's progress bar, so its scale is whatever
        /// maximum that bar is set to.
        /// </summary>
        public void SetMediaProgress(int val)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ProgressPlayer.Progress = val;
            });
        }

        /// <summary>
        /// The sender is put before the text with a single space between them. Setting Selected
        /// lets a marquee ellipsize on the TextView scroll, since Android runs the marquee only on
        /// a selected view.
        /// </summary>
        public void SetTextAudio(string text, string from)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TextPlayer.Text = from + " " + text;
                TextPlayer.Selected = true;
            });
        }
        /// <summary>
        /// SoundControl moves to the next speed step in the direction given by next and returns the
        /// label to display. The bubble background is then reapplied for the current theme.
        /// </summary>
        public void SetSpeed(bool next = true)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string speed = MainController.Instance.SoundControl.SetNextSpeed(next);
                TextSpeed.Text = speed;
                SpeeUI();
            });
        }

        void SpeeUI()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TextSpeed.SetBackgroundResource(MainController.Instance.NightMode ? Resource.Drawable.bubble_4_x_night : Resource.Drawable.bubble_4_x_day);
            });
        }

        /// <summary>
        /// The getter returns the cached field, not the panel's real visibility. The setter writes
        /// the field and then shows or hides the AudioPanel of
        /// NavigationUi.Instance.AppActivityMain.
        /// </summary>
        public bool ShowPlayer
        {
            get
            {
                try
                {
                    return _playerState;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                _playerState = value;
                NavigationUi.Instance.AppActivityMain.AudioPanel.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Playback stops before the panel is hidden, so ShowPlayer reads false only after
        /// SoundControl has been told to stop.
        /// </summary>
        public void StopPlayerAudio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SoundControl.StopPlayerAudio();
                ShowPlayer = false;
            });
        }
        /// <summary>
        /// Reads true only while the search view is Visible. If accessing the view throws, it
        /// reports false.
        /// </summary>
        public bool SearchShow
        {
            get
            {
                try
                {
                    return SearchViewComponent.Visibility == ViewStates.Visible;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Hides the navigation label and the user state, then shows the search view with an empty
        /// suggestion list, expands it and gives it focus. It then records every ListButtons
        /// visibility and hides those buttons, so HideSearchComponent can put them back.
        /// </summary>
        public void ShowSearchComponent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LabelNavigate.Enabled = false;
                LabelNavigate.Visibility = ViewStates.Invisible;
                UserState.Visibility = ViewStates.Gone;

                SearchViewComponent.Visibility = ViewStates.Visible;
                SearchViewComponent.Enabled = true;
                SearchViewComponent.SetQueryHint(Localize.CurrentLanguage.Search);

                // The overload of SetFocusable that takes a ViewFocusability value exists only
                // from API 26. Older devices use the boolean Focusable property.
                if ((int)Build.VERSION.SdkInt >= 26)
                {
                    SearchViewComponent.SetFocusable(ViewFocusability.Focusable);
                }
                else SearchViewComponent.Focusable = true;

                SetSearchItems(null);

                SearchViewComponent.SetIconifiedByDefault(true);

                SearchViewComponent.Focusable = true;

                // With Iconified set to false, the collapsed search icon opens straight into an
                // editable field, which RequestFocus then targets.
                SearchViewComponent.Iconified = false;

                SearchViewComponent.RequestFocus();
                SearchViewComponent.RequestFocusFromTouch();


                // Save item enable
                ListStates.Clear();

                // ListStates is kept index-aligned with ListButtons. HideSearchComponent relies on
                // entry i belonging to button i.
                for (int i = 0; i < ListButtons.Count; i++)
                {
                    ListStates.Add(ListButtons[i].Visibility);
                    ListButtons[i].Visibility = ViewStates.Gone;
                }

                // Closing the search view from its own close control runs the full hide path,
                // which restores the saved buttons.
                SearchViewComponent.Close += (sender, e) =>
                {
                    HideSearchComponent();
                };
                NotificationController.Instance.SearchShow = true;
            });
        }

        /// <summary>
        /// Shows at most 20 values, in the SortedDictionary's key order, plus an overflow row. For
        /// example, 25 entries give 20 values followed by "+5" and the localized "more" text, 21
        /// rows in all. Exactly 20 entries add no overflow row. Null or empty input hides and
        /// disables the list and clears the new adapter.
        /// </summary>
        public void SetSearchItems(SortedDictionary<string, string> dict)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                List<string> items = new List<string>();

                if (dict != null && dict.Count > 0)
                {
                    SearchList.Enabled = true;
                    SearchList.Visibility = ViewStates.Visible;

                    foreach (var entry in dict)
                    {
                        items.Add(entry.Value);

                        // The check runs after an item is added, so the break happens once the
                        // 20th value is in and more entries remain.
                        if (items.Count >= 20 && dict.Count > 20)
                        {
                            string val = "+" + (dict.Count - 20).ToString() + " " + Localize.CurrentLanguage.Notify_More;
                            items.Add(val);
                            break;
                        }
                    }
                }

                _searchAdapter = new SearchAdapter(this, Resource.Layout.listview_entity, items);

                if (dict == null || dict.Count == 0)
                {
                    SearchList.Enabled = false;
                    SearchList.Visibility = ViewStates.Invisible;
                    _searchAdapter.Clear();
                }

                SearchList.Adapter = _searchAdapter;
                _searchAdapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// When the query has text, only the keyboard is hidden and the results stay on screen.
        /// When the query is empty, the whole search mode is closed.
        /// </summary>
        public void HideSearchInput()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (SearchViewComponent.Query.Length > 0)
                {
                    HideInput(NavigationUi.Instance.AppActivityMain.SearchViewComponent);
                }
                else
                {
                    HideSearchComponent();
                }
            });
        }
        /// <summary>
        /// Restores only the ListStates entries that hold a value, clears the saved states, then
        /// empties the suggestions, resets and unfocuses the search view, shows the navigation
        /// label again and hides the keyboard.
        /// </summary>
        public void HideSearchComponent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NotificationController.Instance.SearchShow = false;

                for (int i = 0; i < ListStates.Count; i++)
                {
                    // Index i of ListStates must still match index i of ListButtons. Entries
                    // without a value leave their button as it currently is.
                    if (ListStates[i].HasValue) ListButtons[i].Visibility = ListStates[i].Value;
                }

                ListStates.Clear();

                SetSearchItems(null);
                SearchViewComponent.Visibility = ViewStates.Invisible;
                SearchViewComponent.Enabled = false;

                SearchViewComponent.SetQuery("", false);
                SearchViewComponent.SetIconifiedByDefault(false);
                SearchViewComponent.Focusable = false;

                SearchViewComponent.Selected = false;
                SearchViewComponent.ClearFocus();

                LabelNavigate.Enabled = true;
                LabelNavigate.Visibility = ViewStates.Visible;
                HideInput(NavigationUi.Instance.AppActivityMain.SearchViewComponent);
            });
        }

        /// <summary>
        /// Any dialog already registered under this tag is removed and committed in its own
        /// transaction, and a fresh transaction is started, so only one such dialog stays attached.
        /// Failures during that removal are swallowed and the new dialog is still shown. The
        /// back-stack entry lets Back pop the dialog, and the saved instance feeds
        /// StateKeyCodeBLEButtons.
        /// </summary>
        public void ShowKeyCodeBLEButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var ft = SupportFragmentManager.BeginTransaction();
                AndroidX.Fragment.App.Fragment prev = SupportFragmentManager.FindFragmentByTag("dialogKeyCodeBLE");
                try
                {
                    if (prev != null)
                    {
                        ft.Remove(prev);
                        ft.Commit();
                        ft = SupportFragmentManager.BeginTransaction();
                    }
                }
                catch
                {
                }

                ft.AddToBackStack(null);

                _keyCodeBLEActivity = KeyCodeBLEActivity.NewInstance(null);
                _keyCodeBLEActivity.Show(ft, "dialogKeyCodeBLE");
            });
        }

        /// <summary>
        /// False when no dialog has been created yet, and also when the created one reports that it
        /// isn't showing.
        /// </summary>
        public bool StateKeyCodeBLEButtons
        {
            get
            {
                return _keyCodeBLEActivity?.IsShow == true;
            }
        }

        /// <summary>
        /// Works like the BLE keypad dialog but uses its own tag and instance field, so the two
        /// dialogs don't replace each other.
        /// </summary>
        public void ShowKeyCodeButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var ft = SupportFragmentManager.BeginTransaction();
                AndroidX.Fragment.App.Fragment prev = SupportFragmentManager.FindFragmentByTag("dialogKeyKode");
                try
                {
                    if (prev != null)
                    {
                        ft.Remove(prev);
                        ft.Commit();
                        ft = SupportFragmentManager.BeginTransaction();
                    }
                }
                catch
                {
                }

                ft.AddToBackStack(null);

                _keyCodeActivity = KeyCodeActivity.NewInstance(null);
                _keyCodeActivity.Show(ft, "dialogKeyKode");
            });
        }

        /// <summary>
        /// Returning false reports that the key wasn't consumed, so the dialog's default key
        /// handling, such as Back, still runs.
        /// </summary>
        public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        /// <summary>
        /// Works out the orientation from the screen height and width stored in NavigationUi. A
        /// square screen counts as Portrait. When height is greater than width the result is
        /// Portrait, or ReversePortrait if the display rotation is 180. Otherwise it is Landscape,
        /// or ReverseLandscape only at rotation 270. For example, 1080 wide by 2340 high at
        /// rotation 0 gives Portrait.
        /// </summary>
        public static ScreenOrientation Orientation
        {
            get
            {
                ScreenOrientation screen = ScreenOrientation.Unspecified;

                if (NavigationUi.Instance.CurrentScreenHeight == (NavigationUi.Instance.CurrentScreenWidth))
                {
                    screen = ScreenOrientation.Portrait;
                }
                else
                {
                    if (NavigationUi.Instance.CurrentScreenHeight > (NavigationUi.Instance.CurrentScreenWidth))
                    {
                        screen = ScreenOrientation.Portrait;

                        try
                        {
                            // If the current activity or its display can't be read, the exception
                            // is swallowed and the plain Portrait result is kept.
                            SurfaceOrientation rotation = NavigationUi.Instance.CurrentActivity.WindowManager.DefaultDisplay.Rotation;
                            if (rotation == SurfaceOrientation.Rotation180)
                            {
                                screen = ScreenOrientation.ReversePortrait;
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        screen = ScreenOrientation.Landscape;

                        try
                        {
                            SurfaceOrientation rotation = NavigationUi.Instance.CurrentActivity.WindowManager.DefaultDisplay.Rotation;
                            // Rotation 90 and 0 both stay Landscape. Only 270 is reported as the
                            // reversed form, and a failed read keeps Landscape.
                            if (rotation == SurfaceOrientation.Rotation270)
                            {
                                screen = ScreenOrientation.ReverseLandscape;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                return screen;
            }
        }
    }
}
