/*
 * Binds the rows of an Android contact list (radios, groups, dispatchers and dispatcher systems)
 * and picks a holder type for each row from the item's TypeUser. GetView inflates or reuses the
 * row view and fills a holder from its child views. It then runs the init for that type, and last
 * Buttons, which shows the action buttons only on the row matching TableContactasBase.Selected.
 * Group rows wire their two check boxes to home-group and monitoring calls on
 * MainController.Instance.Group, and register per-key handlers on EventManager.UpdateHomeGroup and
 * UpdateListener that are kept in static dictionaries shared by every adapter instance. Radio rows
 * toggle the favorite flag in AppData.RadioList and the AppData.Favorites list. Each holder is
 * stored in its row's Tag so later events can tell whether a row still shows the item they were
 * bound to.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidBase;
using GartaRo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GartaRo
{
    /// <summary>
    /// Array adapter over ContactsAdapterType items; each item carries the display texts and, in
    /// InfoItem, the key and type used for every lookup in AppData.
    /// </summary>
    public class TableContacts_Adapter : ArrayAdapter<ContactsAdapterType>
    {
        /// <summary>
        /// Activity whose LayoutInflater creates new rows in GetView.
        /// </summary>
        protected readonly Activity _context;
        /// <summary>
        /// Layout resource passed to the base adapter and inflated for every row, whatever its
        /// type, so type-specific lookups such as Favoutite or CheckHomeItem can return null on
        /// rows that lack those views.
        /// </summary>
        protected readonly int idTable;

        /// <summary>
        /// Group key mapped to the Action currently subscribed to EventManager.UpdateHomeGroup for
        /// that key. Being static, the map is shared across adapter instances, so rebinding a key
        /// anywhere first unsubscribes the handler stored for it, leaving at most one handler per
        /// key.
        /// </summary>
        private static Dictionary<string, Action> _delegates = new Dictionary<string, Action>();
        /// <summary>
        /// Same per-key bookkeeping as the map above, for handlers attached to
        /// EventManager.UpdateListener.
        /// </summary>
        private static Dictionary<string, Action<string>> _delegatesListener = new Dictionary<string, Action<string>>();

        public TableContacts_Adapter(Activity context, int idTable, IList<ContactsAdapterType> objects) : base(context, idTable, objects)
        {
            // Detaches every stored home-group handler so rows bound by an earlier adapter stop
            // reacting to home-group changes; the map entries stay and are replaced when InitGroup
            // binds the same key again. Listener handlers are not detached here, only replaced per
            // key in InitGroup.
            foreach (var d in _delegates)
            {
                EventManager.UpdateHomeGroup -= d.Value;
            }

            this.idTable = idTable;
            this._context = context;
        }

        protected Android.Graphics.Drawables.AnimationDrawable _animationLogo = null;

        /// <summary>
        /// Copies the views shared by every row type into the holder. An id missing from the layout
        /// gives null, which later code checks only for some fields (ImgFavoutite, ImgDuplex,
        /// ImgVideoCall, ImgTitle, LayoutButtons, FavoutiteState).
        /// </summary>
        private void LoadButtons(MyViewHolder holder, View view)
        {
            holder.LayoutButtons = view.FindViewById<LinearLayout>(Resource.Id.LayoutButtons);

            holder.ImgFavoutite = view.FindViewById<ImageView>(Resource.Id.ImgFavoutite);
            holder.ImgMessage = view.FindViewById<ImageView>(Resource.Id.ImgMessage);
            holder.ImgPTT = view.FindViewById<ImageView>(Resource.Id.ImgPTT);
            holder.ImgDuplex = view.FindViewById<ImageView>(Resource.Id.ImgDuplex);
            holder.ImgRTT = view.FindViewById<ImageView>(Resource.Id.ImgRTT);
            holder.ImgFastVideo = view.FindViewById<ImageView>(Resource.Id.ImgFastVideo);
            holder.ImgVideoCall = view.FindViewById<ImageView>(Resource.Id.ImgVideoCall);
            holder.FastVideo = view.FindViewById<FrameLayout>(Resource.Id.FastVideo);
            holder.Message = view.FindViewById<FrameLayout>(Resource.Id.Message);
            holder.PTT = view.FindViewById<FrameLayout>(Resource.Id.PTT);
            holder.Duplex = view.FindViewById<FrameLayout>(Resource.Id.Duplex);
            holder.VideoCall = view.FindViewById<FrameLayout>(Resource.Id.VideoCall);
            holder.RTT = view.FindViewById<FrameLayout>(Resource.Id.RTT);

            holder.TextTitle = view.FindViewById<TextView>(Resource.Id.TextTitle);
            holder.TextSubTitle = view.FindViewById<TextView>(Resource.Id.TextSubTitle);

            holder.ImgIco = view.FindViewById<ImageView>(Resource.Id.ImgIco);
            holder.ImgState = view.FindViewById<ImageView>(Resource.Id.ImgState);
            holder.ImgTitle = view.FindViewById<TextView>(Resource.Id.ImgTitle);
        }
        /// <summary>
        /// A new holder is built on every call rather than read back from convertView.Tag, so a
        /// recycled row always gets a holder of the class that matches the current item's type.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MyViewHolder holder = null;
            var item = GetItem(position);

            if (convertView == null)
            {
                // attachToRoot is false because the list adds the returned row to the parent
                // itself.
                convertView = _context.LayoutInflater.Inflate(idTable, parent, false);
            }

            // All binding runs inside ActionTryCatch; convertView is returned afterwards in every
            // case.
            TryCatchMethod.ActionTryCatch(delegate
            {
                // Dispatcher detection overrides the stored TypeUser before the switch, so such
                // items always take the TrbonetSystem branch.
                if (AppData.SystemDispatcher(item.InfoItem)) item.InfoItem.TypeUser = TypeSwich.TrbonetSystem;

                switch (item.InfoItem.TypeUser)
                {
                    case TypeSwich.Radio:
                        holder = new RadioHolder()
                        {
                            FavoutiteState = convertView.FindViewById<ImageView>(Resource.Id.FavoutiteState),
                            Favoutite = convertView.FindViewById<FrameLayout>(Resource.Id.Favoutite)
                        };
                        // LoadButtons must run before InitRadio, because InitRadio and
                        // CheckBoxItemRadio use ImgTitle and ImgFavoutite, which it fills; Buttons
                        // comes last, once every field is set.
                        LoadButtons(holder, convertView);
                        InitRadio((RadioHolder)holder, item.InfoItem.UniqueKey);
                        Buttons(holder, item.InfoItem);
                        break;
                    case TypeSwich.Group:

                        holder = new GroupHolder()
                        {
                            CheckHomeItem = convertView.FindViewById<CheckBox>(Resource.Id.CheckHomeItem),
                            CheckBoxItem = convertView.FindViewById<CheckBox>(Resource.Id.CheckBoxItem)
                        };
                        LoadButtons(holder, convertView);
                        // The row position is passed so the check box handlers can fetch the item
                        // again through GetItem at click time instead of holding a copy.
                        InitGroup((GroupHolder)holder, item.InfoItem.UniqueKey, position, item.TextTitle);
                        Buttons(holder, item.InfoItem);
                        break;
                    case TypeSwich.Dispatcher:
                    case TypeSwich.TrbonetSystem:
                        holder = new MyViewHolder();
                        LoadButtons(holder, convertView);
                        // Dispatcher and system rows show no text over their icon; SetIco at the
                        // end may set it again.
                        if (holder.ImgTitle != null)
                        {
                            holder.ImgTitle.Text = string.Empty;
                        }

                        Buttons(holder, item.InfoItem);
                        break;
                    default:
                        break;
                }

                // The same holder is tagged on the row and on its home check box. UpdateListener
                // and UpdateHomeState compare their captured holder with CheckHomeItem.Tag, so
                // once a recycled row gets a new holder, handlers that captured the old one do
                // nothing.
                convertView.Tag = holder;
                var homeCheck = convertView.FindViewById<CheckBox>(Resource.Id.CheckHomeItem);
                if (homeCheck != null) homeCheck.Tag = holder;

                // Night mode gives white titles and ColorInfo.TextSelectedNight subtitles at full
                // opacity; day mode gives black text with the subtitle at alpha 0.8.
                bool nigth = MainController.Instance.NightMode;

                var textColor = nigth ? Color.White : Color.Black;
                var textSubTitleColor = nigth ? ColorInfo.TextSelectedNight : Color.Black;
                var alpaTextSubtitle = nigth ? 1f : (float)0.8; // 20% transparent

                holder.TextTitle.SetTextColor(textColor);
                holder.TextSubTitle.SetTextColor(textSubTitleColor);
                holder.TextSubTitle.Alpha = alpaTextSubtitle;
                holder.TextTitle.Text = item.TextTitle;

                // Cleared first so that group rows with the HomeFavorites setting on, and unknown
                // types, show an empty subtitle instead of text left over from a recycled row.
                holder.TextSubTitle.Text = "";
                switch (item.InfoItem.TypeUser)
                {
                    case TypeSwich.TrbonetSystem:
                        var serverOnline = "";
                        // Looks up the system's entry in DispatcherList by the item key. With 3
                        // dispatchers the subtitle becomes the Server text followed by " (" +
                        // Menu_Online + ": 3)"; with 1 it gets only " (" + Menu_Online + ")"; with
                        // 0 it is the Server text alone.
                        var SytemDispatchers = AppData.DispatcherList[item.InfoItem.UniqueKey];
                        if (SytemDispatchers.Dispatchers.Count > 0)
                        {

                            if (SytemDispatchers.Dispatchers.Count > 1)
                                serverOnline = " (" + Localize.CurrentLanguage.Menu_Online + ": " + SytemDispatchers.Dispatchers.Count.ToString() + ")";
                            else
                                serverOnline = " (" + Localize.CurrentLanguage.Menu_Online + ")";
                        }
                        // Written back to the item as well as the view, so the item holds the text
                        // that was last shown.
                        item.TextSubTitle = Localize.CurrentLanguage.Server + serverOnline;
                        holder.TextSubTitle.Text = item.TextSubTitle;
                        break;
                    case TypeSwich.Dispatcher:
                        var onlineContacts = "";
                        var ContactsDispatchers = AppData.DispatcherList[item.InfoItem.UniqueKey];
                        if (ContactsDispatchers.Dispatchers.Count > 0)
                        {

                            if (ContactsDispatchers.Dispatchers.Count > 1)
                                onlineContacts = " (" + Localize.CurrentLanguage.Menu_Online + ": " + ContactsDispatchers.Dispatchers.Count.ToString() + ")";
                            else
                                onlineContacts = " (" + Localize.CurrentLanguage.Menu_Online + ")";
                        }

                        // Dispatcher subtitle is "#", the key and the online suffix; for example,
                        // key "12" with 2 dispatchers gives "#12 (" + Menu_Online + ": 2)".
                        item.TextSubTitle = "#" + item.InfoItem.UniqueKey + onlineContacts;
                        holder.TextSubTitle.Text = item.TextSubTitle;
                        break;

                    case TypeSwich.Radio:
                        holder.TextSubTitle.Text = item.TextSubTitle;
                        break;
                    case TypeSwich.Group:
                        // Group subtitles appear only while the HomeFavorites setting is off.
                        if (!MainController.Instance.Settings.ValueSetting(SwitchElemetnName.HomeFavorites))
                        {
                            holder.TextSubTitle.Text = item.TextSubTitle;

                        }
                        break;
                    default:
                        break;
                }

                if (!AppData.SimplifiedMode)
                {
                    // Icon, state image and icon title are drawn only outside simplified mode,
                    // sized by NavigationUi.Instance.HeightIco.
                    DataImages.SetIco(item.InfoItem, holder.ImgState, holder.ImgIco, holder.ImgTitle, ResType.UserDispatcher, NavigationUi.Instance.HeightIco);
                }
            });
            return convertView;
        }

        int GetId(string path)
        {
            var picturePath = System.IO.Path.GetFileNameWithoutExtension(path);
            var resourceId = NavigationUi.Instance.CurrentContext.Resources.GetIdentifier(picturePath, "drawable", NavigationUi.Instance.CurrentContext.PackageName);

            return 0;
        }
        /// <summary>
        /// Each button follows one pattern: its visibility comes from a capability of the
        /// registered service, its image from night mode, and its enabled look from an item check.
        /// Enabled buttons get alpha 1 and an action; disabled ones get alpha 0.25 and an empty
        /// ClickEvent, which replaces any listener left from a recycled row.
        /// </summary>
        private void Buttons(MyViewHolder holder, MessageKeyType item)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {
                bool nigth = MainController.Instance.NightMode;
                // Both type and key must match the selected contact; only that row shows its
                // buttons, and every other row hides LayoutButtons.
                if (TableContactasBase.Selected.TypeUser == item.TypeUser && TableContactasBase.Selected.UniqueKey == item.UniqueKey)
                {

                    // VC allows the video button when the service permits private video calls. DG
                    // allows the duplex button when the service permits calls and private
                    // full-duplex calls, and only for radio, dispatcher or system items, so group
                    // rows never show it.
                    var VC = AppData.CurrentRegisterService.PrivateVideoCall;
                    var DG = AppData.CurrentRegisterService.InitializeCall && AppData.CurrentRegisterService.PrivateFullDuplexCalls &&
                              (item.TypeUser == TypeSwich.Radio || item.TypeUser == TypeSwich.Dispatcher
                              || item.TypeUser == TypeSwich.TrbonetSystem);

                    bool isRadio = item.TypeUser == TypeSwich.Radio;

                    holder.LayoutButtons.Visibility = ViewStates.Visible;

                    // Favoutite ------------------------------
                    if (isRadio && holder.ImgFavoutite != null)
                    {
                        // The holder is cast to RadioHolder inside the click action; on radio rows
                        // GetView always builds a RadioHolder.
                        holder.ImgFavoutite.Alpha = (float)1.0;
                        holder.Favoutite.SetOnClickListener(new ClickEvent()
                        {
                            Act = new Action(() =>
                            {

                                TryCatchMethod.ActionTryCatch(delegate ()
                                {
                                    // Inverts the stored favorite flag, lets CheckBoxItemRadio
                                    // update the icons and the saved list, then reports the key
                                    // through AddRadioActionList.
                                    var stateValue = !AppData.RadioList[item.UniqueKey].Favorite;
                                    CheckBoxItemRadio(item.UniqueKey, (RadioHolder)holder, stateValue);
                                    EventManager.AddRadioActionList?.Invoke(new List<string>() { item.UniqueKey });
                                });

                            })
                        });
                    }
                    else
                    {
                        holder?.Favoutite?.SetOnClickListener(new ClickEvent());
                    }

                    // The RTT button uses the same SupportPTT test as the PTT button, so both are
                    // shown or hidden together; HasRTT then decides whether it is enabled.
                    if (AppData.SupportPTT(item))
                    {
                        holder.RTT.Visibility = ViewStates.Visible;
                        holder.ImgRTT.SetImageResource(nigth ? Resource.Mipmap.chat_night : Resource.Mipmap.chat);
                        if (AppData.HasRTT(item, false))
                        {
                            holder.RTT.SetOnClickListener(new ClickEvent() { Act = new Action(() => { MainController.Instance.OpenRTT(item); }) });
                            holder.ImgRTT.Alpha = 1;
                        }
                        else
                        {
                            holder?.RTT?.SetOnClickListener(new ClickEvent());
                            holder.ImgRTT.Alpha = (float)0.25;
                        }
                    }
                    else
                    {
                        holder.RTT.Visibility = ViewStates.Gone;
                    }

                    if (holder.ImgDuplex != null)
                    {
                        if (!DG)
                        {
                            (holder.Duplex).Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            holder.Duplex.Visibility = ViewStates.Visible;
                            holder.ImgDuplex.SetImageResource(nigth ? Resource.Mipmap.Handset_night : Resource.Mipmap.Handset);
                            if (AppData.HasCall(item))
                            {
                                holder.Duplex.SetOnClickListener(new ClickEvent()
                                {
                                    Act = new Action(() =>
                                    {
                                        // AutoCall is set before OpenCall so the call opened next
                                        // sees it; the video button below sets it to false before
                                        // opening a video call.
                                        AppData.PTTData.AutoCall = true;
                                        MainController.Instance.OpenCall(item, false);
                                    })
                                });
                                holder.ImgDuplex.Alpha = (float)1;
                            }
                            else
                            {
                                holder?.Duplex?.SetOnClickListener(new ClickEvent());
                                holder.ImgDuplex.Alpha = (float)0.25;
                            }
                        }
                    }

                    if (holder.ImgVideoCall != null)
                    {
                        if (!VC)
                        {
                            holder.VideoCall.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            holder.VideoCall.Visibility = ViewStates.Visible;
                            holder.ImgVideoCall.SetImageResource(nigth ? Resource.Mipmap.VideoCalo_night : Resource.Mipmap.VideoCalo);
                            if (AppData.HasVideoCall(item))
                            {
                                holder.VideoCall.SetOnClickListener(new ClickEvent()
                                {
                                    Act = new Action(() =>
                                    {
                                        AppData.PTTData.AutoCall = false;
                                        MainController.Instance.OpenCall(item, true);
                                    })
                                });
                                holder.ImgVideoCall.Alpha = (float)1;
                            }
                            else
                            {
                                holder?.VideoCall?.SetOnClickListener(new ClickEvent());
                                holder.ImgVideoCall.Alpha = (float)0.25;
                            }
                        }
                    }

                    if (AppData.SupportPTT(item))
                    {
                        holder.PTT.Visibility = ViewStates.Visible;
                        holder.ImgPTT.SetImageResource(nigth ? Resource.Mipmap.MicrophoneW : Resource.Mipmap.Microphone);
                        if (AppData.HasPtt(item))
                        {
                            holder.PTT.SetOnClickListener(new ClickEvent() { Act = new Action(() => { MainController.Instance.OpenPTT(item); }) });
                            holder.ImgPTT.Alpha = (float)1;
                        }
                        else
                        {
                            holder?.PTT?.SetOnClickListener(new ClickEvent());
                            holder.ImgPTT.Alpha = (float)0.25;
                        }
                    }
                    else
                    {
                        holder.PTT.Visibility = ViewStates.Gone;
                    }

                    // The message and fast-video buttons share the service's Text flag and are
                    // shown or hidden together; each is then enabled on its own by HasMessage or
                    // HasFastVideo.
                    if (AppData.CurrentRegisterService.Text)
                    {
                        holder.Message.Visibility = ViewStates.Visible;
                        holder.FastVideo.Visibility = ViewStates.Visible;
                        holder.ImgMessage.SetImageResource(nigth ? Resource.Mipmap.messageW : Resource.Mipmap.message);
                        holder.ImgFastVideo.SetImageResource(nigth ? Resource.Mipmap.videoW : Resource.Mipmap.video);
                        if (AppData.HasMessage(item))
                        {
                            holder.Message.SetOnClickListener(new ClickEvent() { Act = new Action(() => { MainController.Instance.OpenMessage(item); }) });
                            holder.ImgMessage.Alpha = (float)1;
                        }
                        else
                        {
                            holder?.Message?.SetOnClickListener(new ClickEvent());
                            holder.ImgMessage.Alpha = (float)0.25;
                        }

                        if (AppData.HasFastVideo(item))
                        {
                            holder.FastVideo.SetOnClickListener(new ClickEvent()
                            {
                                Act = new Action(() =>
                                {
                                    // Fast video opens the records screen of the main activity for
                                    // this item, with the first argument true.
                                    NavigationUi.Instance.AppActivityMain.OpenRecords(true, item);
                                })
                            });
                            holder.ImgFastVideo.Alpha = (float)1;
                        }
                        else
                        {
                            holder?.FastVideo?.SetOnClickListener(new ClickEvent());
                            holder.ImgFastVideo.Alpha = (float)0.25;
                        }
                    }
                    else
                    {
                        holder.Message.Visibility = ViewStates.Gone;
                        holder.FastVideo.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    // LayoutButtons is null-checked here because this branch runs for every row
                    // that is not selected.
                    if (holder.LayoutButtons != null) holder.LayoutButtons.Visibility = ViewStates.Gone;
                }
            });
        }

        /// <summary>
        /// Row height in pixels for 60 density-independent units, truncated; at density 2.0 it is
        /// 120 and at 2.625 it is 157. Returns 0 if reading the density throws.
        /// </summary>
        public int ViewHeight
        {
            get
            {
                try
                {
                    return (int)(NavigationUi.Instance.DisplayDensity * 60);
                }
                catch
                {
                    return 0;
                }

            }
        }

        /// <summary>
        /// Handles a click on the home check box, where state is the box's checked value after the
        /// click. Changes are made only when the service allows both changing the home group and
        /// group calls; otherwise the tick is just reset from stored state.
        /// </summary>
        private void CheckHomeItemGroup(GroupHolder holder, bool state, int position)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {
                var item = GetItem(position);
                string uniqueKey = item.InfoItem.UniqueKey;
                MessageKeyType option = item.InfoItem;
                if (AppData.CurrentRegisterService.ChangeHomeGroup && AppData.CurrentRegisterService.GroupCalls)
                {
                    option.HomeGroup = true;
                    if (state)
                    {
                        holder.CheckHomeItem.Checked = true;
                        // Close open cal

                        var oldGroup = AppData.HomeGroup;

                        AppData.SetHomeGroupState(true, uniqueKey);
                        if (!string.IsNullOrEmpty(oldGroup))
                        {
                            MainController.Instance.Group.RejectGroup(new MessageKeyType() { UniqueKey = oldGroup, TypeUser = TypeSwich.Group, HomeGroup = true }, false);

                        }

                        // If the connection attempt fails the tick is removed; on success
                        // GetIndexByGroup is called with this key.
                        var result = MainController.Instance.Group.ConnectionGroupTimer(option);

                        if (!result)
                        {
                            holder.CheckHomeItem.Checked = false;
                        }
                        else
                        {
                            MainController.Instance.Group.GetIndexByGroup(uniqueKey);
                        }
                    }
                    else
                    {
                        holder.CheckHomeItem.Checked = false;

                        AppData.SetHomeGroupState(false, uniqueKey);
                        var resultItem = MainController.Instance.Group.RejectGroup(option, false);
                    }
                    SetGroupState(holder, option.UniqueKey);
                }

                // The tick is recomputed from AppData.HomeGroup on every path, so a click that was
                // not allowed or did not take effect is visually undone.
                holder.CheckHomeItem.Checked = AppData.CurrentRegisterService.GroupCalls && AppData.HomeGroup == uniqueKey;

                SetGroupState(holder, option.UniqueKey);
            });
        }

        /// <summary>
        /// Sets check box visibility and the backgrounds that reflect the group's connection state.
        /// Returns at once on rows lacking either check box, which makes calling it from InitGroup
        /// harmless for such rows.
        /// </summary>
        private void SetGroupState(GroupHolder holder, string uniqueKey)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {
                if (holder.CheckHomeItem == null || holder.CheckBoxItem == null) return;

                var state = AppData.GroupState(uniqueKey);

                var isAnimation = false;
                holder.CheckHomeItem.Visibility = ViewStates.Visible;
                holder.CheckBoxItem.Visibility = ViewStates.Visible;

                // Invisible rather than Gone keeps the row layout stable. The home box hides when
                // voice or group calls are off, or when the home group cannot be changed and this
                // key is not the home group.
                if (!AppData.CurrentRegisterService.Voice || !AppData.CurrentRegisterService.GroupCalls
                      || (!AppData.CurrentRegisterService.ChangeHomeGroup && AppData.HomeGroup != uniqueKey))
                {
                    holder.CheckHomeItem.Visibility = ViewStates.Invisible;
                }

                // The monitor box hides when voice or group calls are off, or when monitoring
                // cannot be changed and the key is not among the service's DefaultMonitors.
                if (!AppData.CurrentRegisterService.Voice || !AppData.CurrentRegisterService.GroupCalls
                    || (!AppData.CurrentRegisterService.ChangeMonitorGroup && !AppData.CurrentRegisterService.DefaultMonitors.Contains(uniqueKey)))
                {
                    holder.CheckBoxItem.Visibility = ViewStates.Invisible;
                }

                // A state not listed here leaves the backgrounds as they were; only Speaking turns
                // on rotation.
                switch (state)
                {
                    case GroupConnectionState.Idle:
                        holder.CheckBoxItem.SetBackgroundResource(Resource.Drawable.teams_apple);
                        holder.CheckHomeItem.SetBackgroundResource(Resource.Drawable.homecheck_state);
                        break;
                    case GroupConnectionState.Monitoring:

                        var listenerGroup = MainController.Instance.Group.ListenerGroup(uniqueKey);
                        // The listening background animates only when the group listener is active
                        // and the monitor box is ticked; an active listener with an unticked box
                        // shows teams_active.
                        var animation = listenerGroup && holder.CheckBoxItem.Checked;

                        holder.CheckHomeItem.SetBackgroundResource(listenerGroup ? Resource.Drawable.homecheck_state_ani : Resource.Drawable.homecheck_state);
                        holder.CheckBoxItem.SetBackgroundResource(listenerGroup & animation ? Resource.Drawable.teams_listen : Resource.Drawable.teams_active);

                        if (animation)
                        {
                            // The cast treats the background just set as an AnimationDrawable, and
                            // Start runs its frames.
                            var anim = (Android.Graphics.Drawables.AnimationDrawable)holder.CheckBoxItem.Background;
                            anim.Start();
                        }
                        break;
                    case GroupConnectionState.Speaking:
                        holder.CheckBoxItem.SetBackgroundResource(Resource.Drawable.teams_speak);
                        holder.CheckHomeItem.SetBackgroundResource(Resource.Drawable.homecheck_state_active);
                        isAnimation = true;
                        break;
                }
                // Called on both boxes in every state, so leaving Speaking clears any rotation
                // started earlier.
                SetAnimation(holder.CheckHomeItem, isAnimation);
                SetAnimation(holder.CheckBoxItem, isAnimation);
            });
        }

        /// <summary>
        /// Loads a new rotation animation on each read; on failure it logs the stack trace through
        /// EventManager.AddLog and returns null.
        /// </summary>
        public Animation RotateCornerAnimation
        {
            get
            {
                try
                {
                    return AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.rotate_corners);
                }
                catch (Exception ex)
                {
                    var error = ex.StackTrace;
                    EventManager.AddLog?.Invoke(error, LogsState.Add);
                    return null;
                }
            }
        }
        /// <summary>
        /// Does nothing below API 23. Otherwise it clears any running animation first, then starts
        /// rotation only when anim is true and the box is ticked.
        /// </summary>
        private void SetAnimation(CheckBox checkBox, bool anim)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {
                if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.M) return;
                checkBox.ClearAnimation();
                if (anim && checkBox.Checked)
                {
                    checkBox.StartAnimation(RotateCornerAnimation);
                }
            });
        }

        /// <summary>
        /// Handles a click on the monitor check box, where stateValue is the checked value after
        /// the click. The home tick is first reset from stored state so it is not left changed by
        /// the tap.
        /// </summary>
        private void SubscribeItemGroup(GroupHolder holder, bool stateValue, int position)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {
                var item = GetItem(position);
                var option = item.InfoItem;
                var homeState = AppData.GetHomeGroupState(item.InfoItem.UniqueKey);
                holder.CheckHomeItem.Checked = homeState;

                if (AppData.CurrentRegisterService.ChangeMonitorGroup)
                {
                    if (stateValue) // OPEN
                    {
                        // Opening a session saves group data only on success; a failed connection
                        // unticks the box.
                        bool result = MainController.Instance.Group.ConnectionGroupTimer(option);
                        Console.WriteLine("Open Session");

                        if (result)
                        {
                            MessageParser.Instance.SaveDataGroups(string.Empty);
                        }
                        else
                        {
                            holder.CheckBoxItem.Checked = false;
                        }
                    }
                    else // CLOSE SESSION
                    {
                        
                        Console.WriteLine("Close Session");

                        // Closing clears the home flag on the item's MessageKeyType, rejects the
                        // group, removes it from auto-connect, unticks and saves group data.
                        option.HomeGroup = false;
                        var resultReject = MainController.Instance.Group.RejectGroup(option,false);

                        MainController.Instance.Group.RemoveAutoConnect(option.UniqueKey);

                        holder.CheckBoxItem.Checked = false;
                        
                        MessageParser.Instance.SaveDataGroups(string.Empty);
                    }
                }
                else
                {
                    // When monitoring cannot be changed, the tick simply mirrors the result of a
                    // connection attempt.
                    holder.CheckBoxItem.Checked = MainController.Instance.Group.ConnectionGroupTimer(option);
                }

                

                // Backgrounds and visibility are refreshed last, after the ticks have their final
                // values.
                SetGroupState(holder, option.UniqueKey);
            });
        }
        /// <summary>
        /// Binds a group row: initial ticks, click handlers and event subscriptions. The handlers
        /// capture this holder, so events update its views only while the row still holds it.
        /// </summary>
        private void InitGroup(GroupHolder holder, string uniqueKey, int position, string textTittle)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {

                if (holder.CheckHomeItem != null && holder.CheckBoxItem != null)
                {
                    GroupSubscribeType state;
                    
                    // activeCall is true when the key is present in GroupActiveSubscribe; it sets
                    // the monitor tick below.
                    var activeCall = AppData.GroupActiveSubscribe.TryGetValue(uniqueKey, out state);
                                        var registered = AppData.GroupList.ContainsKey(uniqueKey) &&
                                         AppData.GroupList[uniqueKey].State == RadioState.Monitoring;

                    var homeGroup = AppData.GetHomeGroupState(uniqueKey);

                    // The home box is ticked only when voice is on and the group is either
                    // subscribed or the home group; GetIndexByGroup runs only for the home group.
                    if ((activeCall || homeGroup) && AppData.CurrentRegisterService.Voice)
                    {
                        holder.CheckHomeItem.Checked = homeGroup;

                        if (homeGroup)
                        {

                            MainController.Instance.Group.GetIndexByGroup(uniqueKey);
                        }
                    }
                    else
                    {
                        holder.CheckHomeItem.Checked = false;
                    }

                    // Both boxes start visible only with voice and group calls on; SetGroupState
                    // at the end may hide one of them depending on the change permissions.
                    holder.CheckHomeItem.Visibility = AppData.CurrentRegisterService.Voice && AppData.CurrentRegisterService.GroupCalls
                                                    ? ViewStates.Visible
                                                    : ViewStates.Invisible;

                    holder.CheckBoxItem.Visibility = AppData.CurrentRegisterService.Voice && AppData.CurrentRegisterService.GroupCalls
                                                ? ViewStates.Visible
                                                : ViewStates.Invisible;

                    holder.CheckBoxItem.Checked = activeCall;

                    // OnCancelPendingInputEvents is a View method available from API 19 (KitKat),
                    // so it is called only there.
                    if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat)
                    {
                        holder.CheckBoxItem.OnCancelPendingInputEvents();
                        holder.CheckHomeItem.OnCancelPendingInputEvents();
                    }

                    holder.CheckBoxItem.Clickable = AppData.CurrentRegisterService.ChangeMonitorGroup;

                    holder.CheckBoxItem.SetOnClickListener(new ClickEvent()
                    {
                        Act = new Action(() =>
                        {
                            // Checked is read when the click runs, after the check box has toggled
                            // itself, and the captured position lets the handler fetch the current
                            // item.
                            SubscribeItemGroup(holder, holder.CheckBoxItem.Checked, position);

                        })
                    });

                    holder.CheckHomeItem.Clickable = AppData.CurrentRegisterService.ChangeHomeGroup;
                    holder.CheckHomeItem.SetOnClickListener(new ClickEvent()
                    {
                        Act = new Action(() =>
                        {
                            CheckHomeItemGroup(holder, holder.CheckHomeItem.Checked, position);

                        })
                    });

                    // Replaces this key's home-group handler: the stored one is unsubscribed and
                    // the new one, bound to this holder, is stored and subscribed. Binding key "A"
                    // twice leaves only the second holder's handler attached.
                    var ActionDelegate = new Action(() => UpdateHomeState(holder, uniqueKey));
                    if (_delegates.ContainsKey(uniqueKey))
                    {
                        EventManager.UpdateHomeGroup -= _delegates[uniqueKey];
                        _delegates[uniqueKey] = ActionDelegate;
                    }
                    else
                    {
                        _delegates.Add(uniqueKey, ActionDelegate);
                    }

                    EventManager.UpdateHomeGroup += ActionDelegate;

                    // The listener receives the key of the group that changed; UpdateListener
                    // ignores every other key.
                    var ActionDelegateListener = new Action<string>((string uk) => UpdateListener(holder, uk, uniqueKey));
                    if (_delegatesListener.ContainsKey(uniqueKey))
                    {
                        EventManager.UpdateListener -= _delegatesListener[uniqueKey];
                        _delegatesListener[uniqueKey] = ActionDelegateListener;
                    }
                    else
                    {
                        _delegatesListener.Add(uniqueKey, ActionDelegateListener);
                    }

                    EventManager.UpdateListener += ActionDelegateListener;
                }

                SetGroupState(holder, uniqueKey);

            });
        }

        /// <summary>
        /// Refreshes the group state only when the event's key is this row's key and the holder is
        /// still the one tagged on its home check box, so rows reused for another item are not
        /// touched.
        /// </summary>
        private void UpdateListener(GroupHolder myView, string uniqueKeyAction, string uniqueKey)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {
                if (uniqueKeyAction != uniqueKey) return;
                if (!myView.Equals(myView.CheckHomeItem?.Tag)) return;
                SetGroupState(myView, uniqueKeyAction);
            });
        }

        /// <summary>
        /// Every group row's handler runs on any home-group change; each re-reads the home state
        /// for its own key, after confirming via the Tag that the row still holds this holder.
        /// </summary>
        private void UpdateHomeState(GroupHolder myView, string uniqueKey)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {
                if (!myView.Equals(myView.CheckHomeItem?.Tag)) return;
                myView.CheckHomeItem.Checked = AppData.GetHomeGroupState(uniqueKey);
                SetGroupState(myView, uniqueKey);
            });
        }

        /// <summary>
        /// The favorite flag is taken as false when the key is missing from RadioList; the icon
        /// title is always cleared on radio rows.
        /// </summary>
        private void InitRadio(RadioHolder holder, string uniqueKey)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {
                if (holder.FavoutiteState != null)
                {
                    // This reads the current flag and writes the same value back through
                    // CheckBoxItemRadio, so binding a radio row also updates its icons and
                    // increments IndexUpdate.
                    var StateView = AppData.RadioList.ContainsKey(uniqueKey) && AppData.RadioList[uniqueKey].Favorite;
                    CheckBoxItemRadio(uniqueKey, holder, StateView);
                }
                if (holder.ImgTitle != null)
                {
                    holder.ImgTitle.Text = string.Empty;
                }
            });
        }
        /// <summary>
        /// Stores the flag on the radio, increments its IndexUpdate, and keeps AppData.Favorites
        /// free of duplicates. SaveFavorites runs only when the list actually gains or loses the
        /// key.
        /// </summary>
        private void CheckBoxItemRadio(string uniqueKey, RadioHolder holder, bool stateValue)
        {
            TryCatchMethod.ActionTryCatch(delegate ()
            {
                var nigth = MainController.Instance.NightMode;
                AppData.RadioList[uniqueKey].Favorite = stateValue;
                AppData.RadioList[uniqueKey].IndexUpdate++;

                if (stateValue)
                {
                    if (!AppData.Favorites.Contains(uniqueKey))
                    {
                        AppData.Favorites.Add(uniqueKey);
                        MessageParser.Instance.SaveFavorites();
                    }
                    holder.FavoutiteState.SetImageResource(nigth ? Resource.Mipmap.favCheck : Resource.Mipmap.favCheck_night);
                    holder.ImgFavoutite.SetImageResource(Resource.Mipmap.StarFlight);

                }
                else
                {
                    if (AppData.Favorites.Contains(uniqueKey))
                    {
                        AppData.Favorites.Remove(uniqueKey);
                        MessageParser.Instance.SaveFavorites();
                    }
                    holder.ImgFavoutite.SetImageResource(nigth ? Resource.Mipmap.favStar_night : Resource.Mipmap.favStar);
                }

                // Invisible rather than Gone, so the row layout does not shift when the marker
                // disappears.
                holder.FavoutiteState.Visibility = stateValue ? ViewStates.Visible : ViewStates.Invisible;
            });
        }

        /// <summary>
        /// Holds the looked-up child views of one row. It derives from Java.Lang.Object so it can
        /// be stored in View.Tag.
        /// </summary>
        private class MyViewHolder : Java.Lang.Object
        {
            public LinearLayout LayoutButtons
            {
                get; set;
            }
            public TextView ImgTitle
            {
                get; set;
            }
            public TextView TextTitle
            {
                get; set;
            }
            public TextView TextSubTitle
            {
                get; set;
            }
            public ImageView ImgIco
            {
                get; set;
            }
            public ImageView ImgState
            {
                get; set;
            }
            public FrameLayout Favoutite
            {
                get; set;
            }
            public FrameLayout PTT
            {
                get; set;
            }
            public FrameLayout Duplex
            {
                get; set;
            }
            public FrameLayout VideoCall
            {
                get; set;
            }
            public FrameLayout RTT
            {
                get; set;
            }
            public FrameLayout Message
            {
                get; set;
            }
            public FrameLayout FastVideo
            {
                get; set;
            }
            public ImageView ImgFastVideo
            {
                get; set;
            }

            public ImageView ImgFavoutite
            {
                get; set;
            }
            public ImageView ImgPTT
            {
                get; set;
            }
            public ImageView ImgDuplex
            {
                get; set;
            }
            public ImageView ImgVideoCall
            {
                get; set;
            }

            public ImageView ImgRTT
            {
                get; set;
            }
            public ImageView ImgMessage
            {
                get; set;
            }
        }

        /// <summary>
        /// Adds the monitor and home check boxes; the home box's Tag also identifies which holder a
        /// recycled row currently belongs to.
        /// </summary>
        private class GroupHolder : MyViewHolder
        {
            public CheckBox CheckBoxItem
            {
                get; set;
            }
            public CheckBox CheckHomeItem
            {
                get; set;
            }
        }

        /// <summary>
        /// Adds the favorite marker that CheckBoxItemRadio shows or hides.
        /// </summary>
        private class RadioHolder : MyViewHolder
        {
            public ImageView FavoutiteState
            {
                get; set;
            }
        }

    }


}
