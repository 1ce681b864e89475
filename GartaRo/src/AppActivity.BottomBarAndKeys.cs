/*
 * Runs the activity's bottom navigation bar, its fragment switching and its hardware key handling.
 * LoadBar builds a fixed pool of item views once; ShowBar chooses the visible items through
 * InitServices and binds each one with SetIcoAction, which records the slot in ActiveElement so
 * UpdateBar can later redraw that one item. LoadFragment shows one fragment per class and hides
 * the rest; the class name it stores is what SetIcoAction compares against to highlight the
 * current item. Key down, up and long-press events go first through a chain of handlers, then the
 * button mapping from AppData, then volume handling, and last the base Activity. PTT start and
 * release go through PttDown and PttUp, which fire the hardware PTT event only when the pressed
 * state changes.
 */
using System;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.Core.View;
using Com.Portsip;
using static AndroidX.DrawerLayout.Widget.DrawerLayout;
using Android.Widget;
using System.Collections.Generic;
using LocalizeBase;
using AndroidBase;
using PortSIP;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Media;
using Android.Util;

namespace GartaRo
{
    public partial class AppActivity : NFCReader, Java.Lang.Thread.IUncaughtExceptionHandler
    {
        #region BottomBar

        /// <summary>
        /// Builds the pool of bar item views once: six slots in the left bar and three in the
        /// right. ShowBar indexes straight into LeftBars and RightBars, so the number of items
        /// InitServices can produce must fit these counts.
        /// </summary>
        protected void LoadBar()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _allBar = FindViewById<FrameLayout>(Resource.Id.containerBot);
                _offsetBarLeft = FindViewById<FrameLayout>(Resource.Id.imBotOffsetLeft);
                _offsetBarRight = FindViewById<FrameLayout>(Resource.Id.imBotOffsetRight);
                _barLeft = FindViewById<LinearLayout>(Resource.Id.barLeft);
                _barRight = FindViewById<LinearLayout>(Resource.Id.barRight);
                _imageBot = FindViewById<FrameLayout>(Resource.Id.imBotOffset);

                _barQueued = FindViewById<LinearLayout>(Resource.Id.barQueued);
                _barLW = FindViewById<LinearLayout>(Resource.Id.barLW);
                _textQueued = FindViewById<TextView>(Resource.Id.textQueued);
                _textLW = FindViewById<TextView>(Resource.Id.textLW);
                _icoQueued = FindViewById<ImageView>(Resource.Id.icoQueued);
                _icoLW = FindViewById<ImageView>(Resource.Id.icoLW);

                // Each item is inflated without attaching it to a parent. Only its inner frame is
                // added to the bar, and that frame is the view ShowBar and SetIcoAction later
                // show, hide and attach click listeners to.
                var inflater = LayoutInflater.From(NavigationUi.Instance.CurrentContext);

                for (int i = 0; i < 6; i++)
                {
                    var containerBotLayout = inflater.Inflate(Resource.Layout.MenuBarItem, _barLeft, false);
                    var _itemMain = containerBotLayout.FindViewById<FrameLayout>(Resource.Id.containerBot);
                    var _iconBot = containerBotLayout.FindViewById<ImageView>(Resource.Id.iconBot);
                    var _iconInfo = containerBotLayout.FindViewById<ImageView>(Resource.Id.iconInfo);
                    var _textBot = containerBotLayout.FindViewById<TextView>(Resource.Id.textBot);
                    _barLeft.AddView(_itemMain);
                    LeftBars.Add(new BotBarType
                    {
                        Container = containerBotLayout,
                        Text = _textBot,
                        ImageSrc = _iconBot,
                        Frame = _itemMain,
                        ImageInfo = _iconInfo,
                    });
                }

                // The right bar is filled only when alarm mode splits the items into two halves,
                // so three slots are enough for the second half.
                for (int i = 0; i < 3; i++)
                {
                    var frameLayoutImage2 = inflater.Inflate(Resource.Layout.MenuBarItem, _barRight, false);
                    var _itemMain = frameLayoutImage2.FindViewById<FrameLayout>(Resource.Id.containerBot);
                    var _iconBot = frameLayoutImage2.FindViewById<ImageView>(Resource.Id.iconBot);
                    var _iconInfo = frameLayoutImage2.FindViewById<ImageView>(Resource.Id.iconInfo);
                    var _textBot = frameLayoutImage2.FindViewById<TextView>(Resource.Id.textBot);
                    _barRight.AddView(_itemMain);
                    RightBars.Add(new BotBarType
                    {
                        Container = frameLayoutImage2,
                        Text = _textBot,
                        ImageSrc = _iconBot,
                        Frame = _itemMain,
                        ImageInfo = _iconInfo,
                    });
                }
            });
        }

        /// <summary>
        /// Hides every slot and forgets which item type sits in which slot. After this, any slot
        /// that ShowBar does not bind again stays Gone, and UpdateBar does nothing until
        /// SetIcoAction registers the items again.
        /// </summary>
        void HideAll()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ActiveElement.Clear();
                foreach (var item in RightBars)
                    item.Frame.Visibility = ViewStates.Gone;
                foreach (var item in LeftBars)
                    item.Frame.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Rebuilds the ordered list of bar items from the current registration. The order of the
        /// Add calls is the left-to-right order on screen. With every service enabled the list is
        /// Zero, First, Fifth, Third, Fourth, Tenth, which is six items and fills the left pool
        /// exactly.
        /// </summary>
        void InitServices()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Elements.Clear();

                // Simplified mode shows the radio item alone and skips every service check below.
                if (AppData.SimplifiedMode)
                {
                    Elements.Add(BotBarItems.First);
                    return;
                }

                Elements.Add(BotBarItems.Zero);
                Elements.Add(BotBarItems.First);

                // The dialer item needs all three conditions: call initialization, phone calls,
                // and a protocol version of 21 or higher.
                if (AppData.CurrentRegisterService.InitializeCall && AppData.CurrentRegisterService.PhoneCalls && AppData.CurrentProtocolVersion >= 21)
                {
                    Elements.Add(BotBarItems.Fifth);
                }

                if (AppData.CurrentRegisterService.Job)
                {
                    Elements.Add(BotBarItems.Third);
                }

                // The map item also needs the Play service status to be anything other than None,
                // on top of the Map flag.
                if (LoadingActivity.PlayServiceStatus != PlayServiceType.None && AppData.CurrentRegisterService.Map)
                {
                    Elements.Add(BotBarItems.Fourth);
                }

                if (AppData.CurrentRegisterService.Text)
                {
                    Elements.Add(BotBarItems.Tenth);
                }
            });
        }

        /// <summary>
        /// Updates the queue indicator. The notification is raised only when the given id matches
        /// the stored queued request id; the callers in this file pass an empty id. A number of
        /// zero or less hides the bar, but its text is still rewritten.
        /// </summary>
        public void SetQueued(int number, string id)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.QueuedRequestId == id) ShowNumberQueuedNotification();
                _barQueued.Visibility = number <= 0 ? ViewStates.Gone : ViewStates.Visible;
                _textQueued.Text = Localize.CurrentLanguage.Queue + " #" + number;
            });
        }

        /// <summary>
        /// Rebuilds the whole bottom bar. HideAll must run before InitServices and the binding loop
        /// so that stale slots and stale ActiveElement entries from a previous layout do not
        /// survive. alarmState shows the alarm image and the right half. barState shows or hides
        /// the whole container.
        /// </summary>
        public void ShowBar(bool alarmState, bool barState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                HideAll();
                InitServices();

                var color = MainController.Instance.NightMode ? ColorInfo.NightDarkGrey : ColorInfo.AppMainBlue;

                _barRight.SetBackgroundColor(color);
                _barLeft.SetBackgroundColor(color);
                _offsetBarLeft.SetBackgroundColor(color);
                _offsetBarRight.SetBackgroundColor(color);
                _imageBot.SetBackgroundResource(MainController.Instance.NightMode ? Resource.Drawable.icAlarmedModeW : Resource.Drawable.icAlarmedMode);

                _imageBot.Visibility = alarmState ? ViewStates.Visible : ViewStates.Gone;
                _barRight.Visibility = alarmState ? ViewStates.Visible : ViewStates.Gone;
                _allBar.Visibility = barState ? ViewStates.Visible : ViewStates.Gone;

                _icoQueued.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.icQueueW : Resource.Drawable.icQueue);
                _icoLW.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.icHomeModeW : Resource.Drawable.icHomeModeW);
                _barQueued.SetBackgroundResource(MainController.Instance.NightMode ? Resource.Drawable.barQueueNight : Resource.Drawable.barQueue);
                _barLW.SetBackgroundResource(MainController.Instance.NightMode ? Resource.Drawable.barLW : Resource.Drawable.barLW);
                _textQueued.SetTextColor(MainController.Instance.NightMode ? ColorInfo.TextSelectedNight : Color.White);
                _textLW.SetTextColor(MainController.Instance.NightMode ? Color.White : Color.White);

                // Re-applies the queue and lone-worker indicators so they pick up the night or day
                // colours set just above.
                SetQueued(AppData.QueuedNumber, string.Empty);
                LWTick(LoneWorker.LWText, LoneWorker.LWState);

                _barQueued.SetOnClickListener(new ClickEvent
                {
                    Act = () => ShowNumberQueuedToast()
                });

                _barLW.SetOnClickListener(new ClickEvent
                {
                    Act = () => OpenStartedLW()
                });

                // In alarm mode the items are split between the left and right bars, and the left
                // bar gets the larger half. For example, 5 items gives middle 2 and count 3.
                // Because 2 differs from 3, Empty is appended to make 6 items: left slots take
                // items 0 to 2 and right slots 0 to 2 take items 3 to 5. With 4 items, left takes
                // 2 and right takes 2.
                int middle = Elements.Count / 2;
                int count = Elements.Count;

                if (alarmState)
                {
                    count = Elements.Count - middle;

                    if (middle != count)
                    {
                        // The appended Empty is drawn by SetIcoAction as the settings item, so an
                        // odd count gains a settings button on the right.
                        Elements.Add(BotBarItems.Empty); //need even element
                    }

                    for (int i = 0; i < count; i++)
                    {
                        SetIcoAction(LeftBars[i], Elements[i]);
                    }

                    // The right index is shifted by count, so right slot 0 holds the first item
                    // after the left half.
                    for (int i = count; i < Elements.Count; i++)
                    {
                        SetIcoAction(RightBars[i - count], Elements[i]);
                    }
                }
                else
                {
                    // Outside alarm mode every item goes to the left bar. Up to six items fit,
                    // which matches the size of the left pool.
                    for (int i = 0; i < count; i++)
                    {
                        SetIcoAction(LeftBars[i], Elements[i]);
                    }
                }
            });
        }

        /// <summary>
        /// Raises the system notification for the queue position, built from the user record looked
        /// up by the queued request id. Nothing happens when no position is held, that is when the
        /// number is 0 or less.
        /// </summary>
        private void ShowNumberQueuedNotification()
        {
            if (AppData.QueuedNumber > 0)
            {
                var item = AppData.GetUserRTT(AppData.QueuedRequestId);
                var text = Localize.CurrentLanguage.QueuedNumber + " " + AppData.QueuedNumber;
                NotificationController.Instance.ShowCallAlertStateNotification(item, text);
            }
        }

        /// <summary>
        /// Shown when the queue bar is tapped. The user name of the queued request becomes the
        /// message and the queue position becomes the text.
        /// </summary>
        private void ShowNumberQueuedToast()
        {
            if (AppData.QueuedNumber > 0)
            {
                var item = AppData.GetUserRTT(AppData.QueuedRequestId);
                var message = item.UserName;
                var text = Localize.CurrentLanguage.QueuedNumber + " " + AppData.QueuedNumber;
                NotificationController.Instance.ShowToast(text, message, TypeNotify.Notify, "");
            }
        }

        public void UpdateMessageBar()
        {
            UpdateBar(BotBarItems.Tenth);
        }

        /// <summary>
        /// Redraws a single bar item in place, for example to refresh its badge. It does nothing
        /// when ShowBar did not place that item type in any slot.
        /// </summary>
        protected void UpdateBar(BotBarItems elType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ActiveElement.ContainsKey(elType)) SetIcoAction(ActiveElement[elType], elType);
            });
        }

        /// <summary>
        /// Refreshes every item type ShowBar can place, including Empty for the settings slot, and
        /// then the queue indicator. Types that are not currently shown are skipped by UpdateBar.
        /// </summary>
        protected void UpdateAllBar()
        {
            UpdateBar(BotBarItems.Zero);
            UpdateBar(BotBarItems.First);
            UpdateBar(BotBarItems.Fifth);
            UpdateBar(BotBarItems.Third);
            UpdateBar(BotBarItems.Fourth);
            UpdateBar(BotBarItems.Tenth);
            UpdateBar(BotBarItems.Empty);
            SetQueued(AppData.QueuedNumber, string.Empty);
        }

        /// <summary>
        /// Binds an item type to a slot: label, icon, click action, badge dot, text size and
        /// highlight colour. The first slot bound to a type is the one kept in ActiveElement. Later
        /// calls for the same type still draw into the slot they are given. The click listener is
        /// replaced on every call, so repeated updates do not stack handlers.
        /// </summary>
        protected void SetIcoAction(BotBarType ico, BotBarItems elType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!ActiveElement.ContainsKey(elType)) ActiveElement.Add(elType, ico);

                var selectColor = ColorInfo.BarSelected;

                bool selectIco = false;
                bool iconInfoView = false;
                // Sets the default badge image. The Sixth case replaces it with its own dot.
                ico.ImageInfo.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.run_dot : Resource.Drawable.stop_run_dot);

                switch (elType)
                {
                    case BotBarItems.Fifth:
                        // An item is highlighted when the fragment class name stored by
                        // LoadFragment matches the screen it opens.
                        if (_curentFragmentName == "SipPhoneActivity") selectIco = true;
                        ico.ImageSrc.SetImageResource(Resource.Drawable.ico_numpad);
                        ico.Text.Text = Localize.CurrentLanguage.SIP_Dialer;
                        ico.Frame.SetOnClickListener(new ClickEvent
                        {
                            Act = () => OpenSipPhone(),
                        });
                        break;
                    case BotBarItems.Zero:
                        if (_curentFragmentName == "RecentCallsActivity") selectIco = true;
                        ico.ImageSrc.SetImageResource(Resource.Drawable.icon_recent_calls);
                        ico.Text.Text = Localize.CurrentLanguage.Menu_RecentCalls;
                        ico.Frame.SetOnClickListener(new ClickEvent
                        {
                            Act = () => OpenRecentCall(),
                        });
                        // The badge dot is shown while the recent-calls counter is above zero.
                        iconInfoView = MainController.Instance.RecentCalls.Counter > 0;
                        break;
                    case BotBarItems.First:
                        if (_curentFragmentName == "RadioActivity") selectIco = true;
                        ico.Text.Text = Localize.CurrentLanguage.Menu_Radio;
                        ico.ImageSrc.SetImageResource(Resource.Drawable.radiomode_enabled);
                        ico.Frame.SetOnClickListener(new ClickEvent
                        {
                            Act = () => OpenRadio(),
                        });
                        iconInfoView = false;
                        break;
                    case BotBarItems.Third:
                        if (_curentFragmentName == "JobsActivity") selectIco = true;
                        ico.Text.Text = Localize.CurrentLanguage.Menu_Jobs;
                        ico.ImageSrc.SetImageResource(Resource.Drawable.ico_job);
                        ico.Frame.SetOnClickListener(new ClickEvent
                        {
                            Act = () => OpenJobList(false),
                        });
                        iconInfoView = AppData.CountNewTask > 0;
                        break;
                    case BotBarItems.Fourth:
                        if (_curentFragmentName == "MapsActivity") selectIco = true;
                        ico.Text.Text = Localize.CurrentLanguage.Menu_Maps;
                        ico.ImageSrc.SetImageResource(Resource.Drawable.ico_mapmodule);
                        ico.Frame.SetOnClickListener(new ClickEvent
                        {
                            Act = () => OpenMap(),
                        });
                        iconInfoView = false;
                        break;
                    case BotBarItems.Sixth:
                        if (_curentFragmentName == "BeaconsActivity") selectIco = true;
                        ico.Text.Text = Localize.CurrentLanguage.Menu_Beacons;
                        ico.ImageSrc.SetImageResource(Resource.Drawable.ico_location);
                        ico.Frame.SetOnClickListener(new ClickEvent
                        {
                            Act = () => OpenBeacons(),
                        });
                        // For this item the badge is shown when BeaconState is false, the reverse
                        // of the other items, and it uses a different dot image.
                        iconInfoView = !BeaconState;
                        ico.ImageInfo.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.stop_dot_ : Resource.Drawable.stop_dot);
                        break;
                    case BotBarItems.Tenth:
                        if (_curentFragmentName == "MessagesActivity") { selectIco = true; }
                        ico.Text.Text = Localize.CurrentLanguage.Menu_Text;
                        ico.ImageSrc.SetImageResource(Resource.Drawable.ico_text);
                        ico.Frame.SetOnClickListener(new ClickEvent
                        {
                            Act = () => OpenMessage(),
                        });
                        iconInfoView = AppData.HasNewMassage;
                        break;
                    case BotBarItems.Empty:
                        if (_curentFragmentName == "SettingsActivity") selectIco = true;
                        ico.Text.Text = Localize.CurrentLanguage.Menu_Settings;
                        ico.ImageSrc.SetImageResource(Resource.Drawable.ico_settings);
                        ico.Frame.SetOnClickListener(new ClickEvent
                        {
                            Act = () => OpenSetting(),
                        });
                        iconInfoView = false;
                        break;
                    // A blank placeholder: the icon is made invisible, the label is emptied and no
                    // click listener is attached.
                    case BotBarItems.Empty_True:
                        ico.Text.Text = "";
                        ico.ImageSrc.Visibility = ViewStates.Invisible;
                        iconInfoView = false;
                        break;
                }
                // The slot is made visible here whichever case ran, so every bound slot becomes
                // visible again after HideAll.
                ico.Frame.Visibility = ViewStates.Visible;
                ico.ImageInfo.Visibility = iconInfoView ? ViewStates.Visible : ViewStates.Invisible;

                // Label size follows screen density. Density 0.75 or lower gives 6sp, up to 1.5
                // gives 8sp, and above that 9sp when more than five items share the bar or 10sp
                // otherwise. For example, density 2.0 with six items gives 9sp.
                if (NavigationUi.Instance.DisplayDensity <= 0.75)
                {
                    ico.Text.SetTextSize(Android.Util.ComplexUnitType.Sp, 6);
                }
                else if (NavigationUi.Instance.DisplayDensity <= 1.5)
                {
                    ico.Text.SetTextSize(Android.Util.ComplexUnitType.Sp, 8);
                }
                else
                {
                    if (Elements.Count > 5)
                    {
                        ico.Text.SetTextSize(Android.Util.ComplexUnitType.Sp, 9);
                    }
                    else
                    {
                        ico.Text.SetTextSize(Android.Util.ComplexUnitType.Sp, 10);
                    }
                }

                // The filter is cleared first, so an item that was highlighted before loses its
                // tint. In day mode an item that is not selected keeps its original icon colours
                // and only gets white text.
                ico.ImageSrc.ClearColorFilter();

                if (selectIco)
                {
                    ico.ImageSrc.SetColorFilter(selectColor);
                    ico.Text.SetTextColor(selectColor);
                }
                else if (MainController.Instance.NightMode)
                {
                    ico.ImageSrc.SetColorFilter(ColorInfo.TextSelectedNight);
                    ico.Text.SetTextColor(ColorInfo.TextSelectedNight);
                }
                else
                {
                    ico.Text.SetTextColor(Color.White);
                }
            });
        }

        #endregion

        #region Start methods

        /// <summary>
        /// Switches the visible screen to the given fragment. Fragments are matched by class simple
        /// name, so at most one instance per class is reused. The stored name drives both the
        /// CurrentWindow property and the bar highlight in SetIcoAction.
        /// </summary>
        private void LoadFragment(AndroidX.Fragment.App.Fragment fragment)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (fragment == null) return;

                _curentFragmentName = fragment.Class.SimpleName;
                CurrentWindow = _curentFragmentName;

                var lstFragments = SupportFragmentManager.Fragments;

                FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();

                // Every fragment of another class is hidden in the same transaction, before the
                // target is shown.
                foreach (var item in lstFragments)
                {
                    if (item.Class.SimpleName != _curentFragmentName) transaction.Hide(item);
                }

                // If a fragment of the same class is already in the manager, that existing
                // instance is shown and the passed instance is dropped.
                foreach (var item in lstFragments)
                {
                    if (item.Class.SimpleName.Equals(_curentFragmentName))
                    {
                        transaction.Show(item);
                        transaction.CommitAllowingStateLoss();
                        return;
                    }
                }

                // Only a new instance is added to the frame container; a fragment that is already
                // added is just shown.
                if (fragment.IsAdded)
                {
                    TryCatchMethod.ActionTryCatch(() => transaction
                  .Show(fragment));
                }
                else
                {
                    transaction.Add(Resource.Id.frame, fragment);
                }

                transaction.CommitAllowingStateLoss();

                TryCatchMethod.ActionTryCatch(() => transaction
                .Show(fragment));

                transaction.CommitAllowingStateLoss();
            });
        }

        /// <summary>
        /// Hides and removes every fragment in a single transaction and resets the stored name.
        /// After this no bar item compares as selected, and the next LoadFragment call adds its
        /// fragment fresh.
        /// </summary>
        public void UnloadFragments()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var lstFragments = SupportFragmentManager.Fragments;

                FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();

                foreach (var item in lstFragments)
                {
                    transaction.Hide(item);
                    transaction.Remove(item);
                }
                transaction.CommitAllowingStateLoss();

                _curentFragmentName = string.Empty;
            });
        }

        #endregion

        #region Window navigation

        /// <summary>
        /// Keeps QueueNavigations free of duplicates with the most recent window last. For example,
        /// [A, B, C] with A added becomes [B, C, A]. With clear set, the queue is emptied first,
        /// which also resets CurrentWindow.
        /// </summary>
        private void AddToQueue(string windowName, bool clear = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (clear) ClearQueue();

                if (QueueNavigations.Contains(windowName))
                {
                    QueueNavigations.Remove(windowName);
                }

                QueueNavigations.Add(windowName);
            });
        }

        private void RemoveFromQueue(string windowName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (QueueNavigations.Contains(windowName)) QueueNavigations.Remove(windowName);
            });
        }

        /// <summary>
        /// Empties the navigation queue. If a window to keep is given it becomes the only entry;
        /// otherwise CurrentWindow is set to null.
        /// </summary>
        private void ClearQueue(string exceptWindow = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                QueueNavigations.Clear();

                if (!string.IsNullOrEmpty(exceptWindow)) QueueNavigations.Add(exceptWindow);
                else CurrentWindow = null;
            });
        }

        #endregion

        #region PTT up down

        /// <summary>
        /// The _pttPressed flag makes release fire at most once per press, so a second key-up or a
        /// release without a press sends no event.
        /// </summary>
        private void PttUp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_pttPressed) return;

                _pttPressed = false;

                EventManager.PTTHardButtonEvent?.Invoke(false, PTTModeType.Log);
            });
        }

        /// <summary>
        /// Android repeats key-down while a key is held; the flag makes only the first down event
        /// start transmission.
        /// </summary>
        private void PttDown()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_pttPressed) return;

                _pttPressed = true;

                EventManager.PTTHardButtonEvent?.Invoke(true, PTTModeType.Log);
            });
        }

        #endregion

        #region OnKeyUp

        /// <summary>
        /// Handles key release in stages. First comes a chain of handlers in fixed order, then, if
        /// none claimed the key, the button mapping from AppData, then extra volume handling, and
        /// last the base Activity. A return inside the lambda leaves only the lambda, so value
        /// keeps what was set before it.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            bool value = false;

            TryCatchMethod.ActionTryCatch(() =>
            {
                bool stopAll = false;

                // Once a handler returns true the rest are skipped. A handler that sets stopAll
                // skips every later handler in the chain, but the else block below still runs.
                if (!stopAll && RuggearOnKeyUp(keyCode, ref stopAll)) value = true;
                else if (!stopAll && AbellOnKeyUp(keyCode, ref stopAll)) value = true;
                else if (!stopAll && KirisunOnKeyUp(keyCode, ref stopAll)) value = true;
                else if (!stopAll && EstalkyOnKeyUp(keyCode, ref stopAll)) value = true;
                else if (!stopAll && NovatelOnKeyUp(keyCode, ref stopAll)) value = true;
                else if (!stopAll && TeloOnKeyUp(keyCode, ref stopAll)) value = true;
                else if (!stopAll && AllOnKeyUp(keyCode)) value = true;
                else
                {
                    // For the flagged device, F12 release ends PTT only when a channel is open or
                    // a group is set. Otherwise it goes on to the checks below.
                    if (AppData.TelloDevice && PttButtonReceiver.TeloT8)
                    {
                        if (keyCode == Keycode.F12)
                        {
                            if (AppData.PTTData.PttOpened)
                            {
                                PttUp();
                                value = true;
                                return;
                            }

                            EventManager.AddLog?.Invoke("OnKeyUp keyCode F12", LogsState.LogDebug);

                            if (!string.IsNullOrEmpty(AppData.HomeGroup) || !string.IsNullOrEmpty(GroupController.UniqueKey))
                            {
                                PttUp();
                                value = true;
                                return;
                            }
                        }
                    }

                    if (keyCode == Keycode.VolumeUp || keyCode == Keycode.VolumeDown)
                    {
                        EventManager.VolumeClick?.Invoke();

                        // With the volumePttPriority setting on, releasing a volume key ends PTT.
                        // The VolumeClick event fires in either case.
                        if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.volumePttPriority))
                        {
                            value = PTTUP();
                        }
                    }
                }
            });

            if (!value)
            {
                var stringValue = ((int)keyCode).ToString();

                // The key code is looked up as a decimal string in the user's button mapping for
                // the up event. Keys with no mapping (None) are treated as PTT release, which only
                // claims the key when PTTUP finds an open channel or a group.
                ButtonType eventType = AppData.GetButton(stringValue, EventClickType.Up);
                switch (eventType)
                {
                    case ButtonType.None:
                        EventManager.AddLog?.Invoke("OnKeyUp PTT keyCode=" + stringValue, LogsState.LogDebug);
                        value = PTTUP();
                        break;
                    case ButtonType.RecentsPTT:
                        EventManager.AddLog?.Invoke("OnKeyUp PTT keyCode=" + stringValue, LogsState.LogDebug);
                        value = PlayBackRecords();
                        break;
                    case ButtonType.PTT:
                    case ButtonType.PTTUp:
                        EventManager.AddLog?.Invoke("OnKeyUp PTT keyCode=" + stringValue, LogsState.LogDebug);
                        value = PTTUP();
                        break;
                    // SOS, channel change and RTT act on release. OnKeyDown only marks these keys
                    // as handled, so each press triggers its action once.
                    case ButtonType.SOS:
                        ReceiverController.Instance?._pttButtonReceiver?.SosClicked();
                        value = true;
                        break;
                    case ButtonType.Down:
                        ReceiverController.Instance?._pttButtonReceiver?.ChannelDown("InputButtonDown");
                        value = true;
                        break;
                    case ButtonType.Up:
                        ReceiverController.Instance?._pttButtonReceiver?.ChannelUp("InputButtonUp");
                        value = true;
                        break;
                    case ButtonType.RTT:
                        value = MainController.Instance.RTTClick();
                        break;
                }

                // On this device flag the volume keys also raise VolumeEvent and are always
                // claimed, which keeps the base handler from acting on them.
                if (AppData.RuggearRG190)
                {
                    if (keyCode == Keycode.VolumeUp)
                    {
                        EventManager.VolumeEvent?.Invoke(true);
                        value = true;
                    }
                    if (keyCode == Keycode.VolumeDown)
                    {
                        EventManager.VolumeEvent?.Invoke(false);
                        value = true;
                    }
                }

                if (!value)
                {
                    return base.OnKeyUp(keyCode, e);
                }
            }

            return value;
        }

        protected void RTTClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.RTTClick();
            });
        }


        protected bool PlayBackRecord()
        {
            bool value = true;

            TryCatchMethod.ActionTryCatch(() =>
            {
                var ok = MainController.Instance.RecentCalls.PlayBackRecords(false);
            });

            return value;
        }


        /// <summary>
        /// Changes channel only when the registered service allows changing the home group.
        /// Otherwise the end sound plays and nothing else happens.
        /// </summary>
        protected void ChannelUpDown(bool up)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.CurrentRegisterService.ChangeHomeGroup)
                {
                    MainController.Instance.SoundControl.PlayEnd();
                    return;
                }

                if (up) ReceiverController.Instance?._pttButtonReceiver?.ChannelUp("EventButtonUp");
                else ReceiverController.Instance?._pttButtonReceiver?.ChannelDown("EventButtonDown");
            });
        }

        protected void VolumeUpDown(bool up)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (up) VolumePlus(Stream.VoiceCall);
                else VolumeMinus(Stream.VoiceCall);
            });
        }

        /// <summary>
        /// Ends PTT and claims the key when a PTT channel is open, or when a home group or group
        /// unique key is set. It returns false otherwise, so the caller can try other handling.
        /// </summary>
        protected bool PTTUP()
        {
            if (AppData.PTTData.PttOpened)
            {
                PttUp();
                return true;
            }

            if (!string.IsNullOrEmpty(AppData.HomeGroup) || !string.IsNullOrEmpty(GroupController.UniqueKey))
            {
                PttUp();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The same as PTTUP for pressing. It returns false when there is nothing to talk on, and
        /// the key then falls through to other handling.
        /// </summary>
        protected bool PTTDown()
        {
            if (AppData.PTTData.PttOpened)
            {
                PttDown();
                return true;
            }

            if (!string.IsNullOrEmpty(AppData.HomeGroup) || !string.IsNullOrEmpty(GroupController.UniqueKey))
            {
                PttDown();
                return true;
            }

            return false;
        }

        #endregion

        #region OnKeyLongPress

        /// <summary>
        /// Handles a long press through its own chain of handlers. If none claims it, KeyEventClick
        /// is raised with LongDown and the result of the base handler is returned.
        /// </summary>
        public override bool OnKeyLongPress([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            bool value = false;

            TryCatchMethod.ActionTryCatch(() =>
            {
                bool stopAll = false;

                if (!stopAll && TelonOnKeyLongPress(keyCode, ref stopAll)) value = true;
                else if (!stopAll && RuggearOnKeyLongPress(keyCode, ref stopAll)) value = true;
                else if (!stopAll && AbellOnKeyLongPress(keyCode, ref stopAll)) value = true;
                else if (!stopAll && KirisunOnKeyLongPress(keyCode, ref stopAll)) value = true;
                else if (!stopAll && AllOnKeyLongPress(keyCode)) value = true;
                else
                {
                    KeyEventClick?.Invoke(keyCode, EventClickType.LongDown);
                    value = OnKeyLong(keyCode, e);
                }
            });

            return value;
        }

        /// <summary>
        /// A long press that no handler claimed goes on to the default handling.
        /// </summary>
        protected bool OnKeyLong(Keycode keyCode, KeyEvent e)
        {
            return base.OnKeyLongPress(keyCode, e);
        }

        /// <summary>
        /// Handler of KeyEventClick: the key event is logged.
        /// </summary>
        void OnKeyEvenyClick(Keycode keyCode, EventClickType clickType)
        {
            EventManager.AddLog?.Invoke("KeyEvent keyCode=" + ((int)keyCode).ToString() + " " + clickType.ToString(), LogsState.LogDebug);
        }

        /// <summary>
        /// When a local group controller exists and the applyToAll setting is on, the volume change
        /// applies to the group value instead of the stream volume. It moves by a step from
        /// ConvertationVolume.PercentFromValueInt and is capped at VolumeSeekBar minus two steps.
        /// For example, with a seek bar of 100, a step of 5 and a volume of 92: 92 + 5 = 97, capped
        /// to 90.
        /// </summary>
        protected void VolumeMinus(Stream stream = Stream.VoiceCall)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (GroupController.Instance.LocalGroupController != null && MainController.Instance.Settings.ValueSetting(SwitchElemetnName.applyToAll))
                {
                    if (GroupController.Instance.LocalGroupController.prepareVolume())
                    {
                        var progress = GroupController.Instance.LocalGroupController._group.Volume;
                        var progres = ConvertationVolume.PercentFromValueInt(GroupController.Instance.LocalGroupController._group.Volume, AppData.VolumeSeekBar);

                        progress += progres;
                        if (progress >= AppData.VolumeSeekBar - progres * 2) progress = AppData.VolumeSeekBar - progres * 2;

                        GroupController.Instance.LocalGroupController._group.Volume = progress;
                        GroupController.Instance.LocalGroupController.saveVolume();

                        MainController.Instance.SoundControl.VolumeMinus(stream, (int)GroupController.Instance.LocalGroupController._group.Volume);
                    }
                    // In applyToAll mode the method returns even when prepareVolume fails, so the
                    // plain stream volume path runs only when applyToAll does not apply.
                    return;
                }

                MainController.Instance.SoundControl.VolumeMinus(stream);
            });
        }

        /// <summary>
        /// Group mode moves the value the other way by one step, with a floor of one step. For
        /// example, with a step of 5 and a volume of 8: 8 − 5 = 3, raised to 5. The new value is
        /// saved before the sound control is called.
        /// </summary>
        protected void VolumePlus(Stream stream = Stream.VoiceCall)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (GroupController.Instance.LocalGroupController != null && MainController.Instance.Settings.ValueSetting(SwitchElemetnName.applyToAll))
                {
                    if (GroupController.Instance.LocalGroupController.prepareVolume())
                    {
                        var progress = GroupController.Instance.LocalGroupController._group.Volume;
                        var progres = ConvertationVolume.PercentFromValueInt(GroupController.Instance.LocalGroupController._group.Volume, AppData.VolumeSeekBar);

                        progress -= progres;
                        if (progress <= progres) progress = progres;

                        GroupController.Instance.LocalGroupController._group.Volume = progress;
                        GroupController.Instance.LocalGroupController.saveVolume();

                        MainController.Instance.SoundControl.VolumeMinus(stream, (int)GroupController.Instance.LocalGroupController._group.Volume);
                    }
                    return;
                }

                MainController.Instance.SoundControl.VolumePlus(stream);
            });
        }

        #endregion

        #region OnKeyDown

        /// <summary>
        /// Mirrors OnKeyUp for key press: first the handler chain, then the button mapping, volume
        /// keys, two raw key codes, and finally the base Activity. The key code is logged on its
        /// own first, so a failure in logging does not stop handling.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            bool value = false;

            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog($"OnKeyDown={(int)keyCode}", LogsState.LogDebug);
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                bool stopAll = false;

                // The same else-if chain as OnKeyUp, except that the last handler is called even
                // after stopAll has been set.
                if (!stopAll && EstalkyOnKeyDown(keyCode, ref stopAll)) value = true;
                else if (!stopAll && NovatelOnKeyDown(keyCode, ref stopAll)) value = true;
                else if (!stopAll && TeloOnKeyDown(keyCode, ref stopAll)) value = true;
                else if (!stopAll && RuggearOnKeyDown(keyCode, ref stopAll)) value = true;
                else if (!stopAll && AbellOnKeyDown(keyCode, ref stopAll)) value = true;
                else if (!stopAll && AllOnKeyDown(keyCode)) value = true;
                else if (KirisunOnKeyDown(keyCode, ref stopAll)) value = true;
                else
                {
                    // For the flagged device, F12 starts PTT when possible, and F11 raises the SOS
                    // event without claiming the key.
                    if (AppData.TelloDevice && PttButtonReceiver.TeloT8)
                    {
                        if (keyCode == Keycode.F12)
                        {
                            EventManager.AddLog?.Invoke("OnKeyDown keyCode F12", LogsState.LogDebug);
                            value = PTTDown(); if (value) return;
                        }

                        if (keyCode == Keycode.F11) EventManager.SOSHardButtonEvent?.Invoke();
                    }

                    // Returning here leaves the key unclaimed for every key other than volume, so
                    // the button mapping below still sees it.
                    if (keyCode != Keycode.VolumeUp && keyCode != Keycode.VolumeDown) return;

                    // With volumePttPriority on, a volume key starts PTT if possible. Otherwise it
                    // falls through to normal volume handling further down.
                    if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.volumePttPriority))
                    {
                        EventManager.AddLog?.Invoke("OnKeyDown VolumeUp/VolumeDown", LogsState.LogDebug);
                        value = PTTDown(); if (value) return;
                    }
                }
            });


            if (!value)
            {
                var stringValue = ((int)keyCode).ToString();

                ButtonType eventType = AppData.GetButton(stringValue, EventClickType.Down);
                switch (eventType)
                {
                    // A key that is not mapped, or one bound to PTT, tries to start talk. It stays
                    // unhandled if there is no open channel and no group is set.
                    case ButtonType.None:
                    case ButtonType.PTT:
                        EventManager.AddLog?.Invoke("OnKeyDown PTT keyCode=" + ((int)keyCode).ToString(), LogsState.LogDebug);
                        value = PTTDown();
                        break;

                    // These types are only claimed on press, so the base handler does not act on
                    // them; their actions run in OnKeyUp.
                    case ButtonType.SOS:
                        value = true;
                        break;
                    case ButtonType.Down:
                        value = true;
                        break;
                    case ButtonType.Up:
                        value = true;
                        break;
                    case ButtonType.RTT:
                        value = true;
                        break;
                    case ButtonType.RecentsPTT:
                        value = true;
                        break;
                }

                // A volume key that was not taken by PTT or the mapping changes the volume, using
                // the group value when applyToAll applies.
                if (!value)
                {
                    switch (keyCode)
                    {
                        case Keycode.VolumeUp:
                            VolumePlus();
                            value = true;
                            break;
                        case Keycode.VolumeDown:
                            VolumeMinus();
                            value = true;
                            break;
                    }
                }

                // Two raw key codes that have no case above also change volume, except when the
                // AppData device flag checked here is set.
                if (!value && !AppData.InricoTM7)
                {
                    switch ((int)keyCode)
                    {
                        case 293: VolumeMinus(); value = true; break;
                        case 294: VolumePlus(); value = true; break;
                    }
                }

                if (!value) return base.OnKeyDown(keyCode, e);
            }

            return value;
        }

        #endregion

        #region Menu

        void InitMenu()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
            });
        }

        /// <summary>
        /// Opens the start drawer. If the start drawer is already open, the end drawer is opened
        /// instead. The search input is hidden either way.
        /// </summary>
        public void OpenMenu()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_drawerLayout == null) return;

                if (_drawerLayout.IsDrawerOpen(GravityCompat.Start)) _drawerLayout.OpenDrawer(GravityCompat.End);
                else _drawerLayout.OpenDrawer(GravityCompat.Start);

                HideSearchInput();
            });
        }

        /// <summary>
        /// Clears the drawer state flag at once instead of waiting for DrawerClosed.
        /// </summary>
        public void CloseMenu()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _driverState = false;
                _drawerLayout?.CloseDrawers();
            });
        }

        /// <summary>
        /// Navigation requested while the drawer was open runs here, after it has fully closed. The
        /// login screen takes priority over a pending fragment.
        /// </summary>
        private void DrawerClosed(object senderDrawerClosed, DrawerClosedEventArgs eDrawerClosed)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _driverState = false;

                if (CurrentWindow == "LoginActivity")
                {
                    LoadLogin();
                }
                else if (_loadFragment != null)
                {
                    LoadFragment(_loadFragment);
                }
            });
        }

        /// <summary>
        /// Refreshes the job, message and recent-call badges and the Bluetooth and button states
        /// each time the drawer opens, so they are current when shown.
        /// </summary>
        private void DrawerOpened(object senderDrawerClosed, DrawerOpenedEventArgs eDrawerOpend)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _driverState = true;

                UpdateIndexJobs();
                UpdateIndexMessages();
                UpdateIndexRecents();

                HideSearchInput();
                UpdateBluetoothState();
                UpdateButtons(null);
            });
        }

        /// <summary>
        /// Only the recent-calls slot is redrawn, and its badge follows the recent-calls counter.
        /// </summary>
        void UpdateIndexRecents()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                UpdateBar(BotBarItems.Zero);
            });
        }
        #endregion
    }
}
