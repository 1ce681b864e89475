/*
 * Binds the rows of a recent-calls list on Android, where each adapter item is an integer index
 * rather than a call record. GetView reuses a row's view holder through the view's Tag and hides
 * every section of the row. It then renders one of three kinds of row: a recording row when the
 * shared window type is RecentRecords, a date header when the history entry is a date item, or a
 * contact row. Contact rows read their entry from the static RecentCallsControllerBase.History by
 * that index. In the RecentRoot window, the selected row also gets action buttons from Buttons,
 * whose handlers mostly go through the Open* methods, which look the entry up in History again
 * when tapped.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Essentials;
using AlertDialog = Android.App.AlertDialog;
using Color = Android.Graphics.Color;
using System;
using System.IO;

using Android.Media;
using System.Collections.Generic;
using AndroidBase;
using MelriLix;
using Android.Runtime;

namespace GartaRo
{
    /// <summary>
    /// Items are indices. In the records window they index the Records of History[PositionRecords];
    /// otherwise they index History itself.
    /// </summary>
    public class RecentCallsAdapter : ArrayAdapter<int>
    {
        /// <summary>
        /// Kept for its LayoutInflater, which GetView uses to inflate new rows.
        /// </summary>
        protected readonly Activity _context;

        public RecentCallsAdapter(Activity context, IList<int> objects) : base(context, 2, objects)
        {
            _context = context;
        }

        /// <summary>
        /// Read from the shared controller on every access, so a change of window type takes effect
        /// on the next bind without rebuilding the adapter. Root and Records compare against
        /// different values, so at most one of them is true.
        /// </summary>
        protected bool Root
        {
            get
            {
                return MainController.Instance.RecentCalls.CurrentType == TypeWindow.RecentRoot;
            }
        }

        protected bool Records
        {
            get
            {
                return MainController.Instance.RecentCalls.CurrentType == TypeWindow.RecentRecords;
            }
        }

        /// <summary>
        /// Formats a header row's date with the date pattern and culture chosen for the current
        /// language. The string is assigned to dateTime inside the inner ToString call; the empty
        /// initial value is what comes back if that assignment does not run.
        /// </summary>
        private string GetDataValue(DateTime dateTimeFull)
        {
            string dateTime = "";
            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    dateTimeFull.ToString(dateTime = dateTimeFull.ToString(AppData.DateFull(Localize.CurrentLanguageEnums(MainController.Instance.CurrentLanguageString)), 
                        AppData.CultureScreen(Localize.CurrentLanguageEnums(MainController.Instance.CurrentLanguageString))));
                }
            );
            return dateTime;
        }

        #region Records

        /// <summary>
        /// Binds one row of the records window. Here position gives an index into the Records list
        /// of the history entry at PositionRecords, not into History. Colors, typefaces, icons and
        /// the click handler are all set again on every call, because the view may be recycled from
        /// another row.
        /// </summary>
        private void SetViewRecords(int position, MyViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    var historyPosition = GetItem(position);
                    RecordType info = RecentCallsControllerBase.History[RecentCallsControllerBase.PositionRecords].Records[historyPosition];
                    // Night mode picks the first of each pair of colors and drawables below, and
                    // day mode picks the second.
                    bool Theme = MainController.Instance.NightMode;
                    Color selectedColor = Theme ? ColorInfo.TextSelectedNight : Color.Black;


                    holder.LayoutUser.Visibility = ViewStates.Visible;
                    Color black = Theme ? ColorInfo.TextSelectedNight : Android.Graphics.Color.Black;
                    Color color = Theme ? Color.White : Android.Graphics.Color.Black;

                    holder.RecordIco.SetImageResource(Theme ? Resource.Drawable.ic_play : Resource.Drawable.ic_play_w);
                    holder.TextName.SetTextColor(color);
                    holder.TextMessage.SetTextColor(black);
                    holder.TextDate.SetTextColor(black);

                    holder.TextName.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                    holder.TextMessage.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                    holder.TextDate.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);

                    // Avatar, tint and title views are filled from the record's user, sized to the
                    // navigation icon height.
                    AndroidBase.DataImages.SetIco(info.User, holder.ImgTint, holder.ImgIco, holder.ImgTitle,
                        AndroidBase.ResType.is_Avatar, NavigationUi.Instance.HeightIco);

                    // Records made by the local user get the outgoing icon, and every other sender
                    // gets the incoming one.
                    if(info.User.TypeUser == TypeSwich.Me)
                    {
                        holder.ImgIcoType.SetImageResource(Theme ? Resource.Drawable.ic_issue : Resource.Drawable.ic_issue_w);
                    }
                    else
                    {
                        holder.ImgIcoType.SetImageResource(Theme ? Resource.Drawable.ic_input : Resource.Drawable.ic_input_w);
                    }

                    // The local user is shown by the localized word for "me" rather than by a user
                    // name.
                    string userName = info.User.TypeUser == TypeSwich.Me ? Localize.CurrentLanguage.Text_Me : info.User.UserName;
                    // The record's file name without extension is what GetDateTime turns into the
                    // shown date. In this row TextMessage therefore carries the date and TextDate
                    // carries the duration.
                    string message = System.IO.Path.GetFileNameWithoutExtension(info.PathRecord);
                    string date = RecentCallsControllerBase.GetDateTime(message,MainController.Instance.CurrentLanguageString);
                    holder.TextName.Text = userName;
                    holder.TextMessage.Text = date;

                    // SoundControl reports the length in milliseconds, and AppData.GetDuration
                    // formats the resulting TimeSpan.
                    string duration = AppData.GetDuration(TimeSpan.FromMilliseconds(MainController.Instance.SoundControl.GetDuration(info.PathRecord)));

                    // A record whose file is gone from disk keeps its row but loses the play icon
                    // and the enabled click area.
                    holder.RecordIco.Visibility = File.Exists(info.PathRecord)? ViewStates.Visible : ViewStates.Gone;
                    holder.RecordLayout.Enabled = File.Exists(info.PathRecord);

                    holder.TextDate.Text = duration;
                    // A disabled layout still gets a new, empty ClickEvent, so the handler left on
                    // a recycled view from a previous row is replaced rather than kept.
                    holder.RecordLayout.SetOnClickListener(!holder.RecordLayout.Enabled ? new ClickEvent() : new ClickEvent
                    {
                        Act = () =>
                        {
                            // Playback is given a one-item list holding just this record.
                            var PlayerControl = MainController.Instance.SoundControl;
                            List<RecordType> list = new List<RecordType>();
                            list.Add(info);
                            PlayerControl.StartPlayerAudioList(list);
                        }
                    });
                }
                );
        }

        #endregion

        /// <summary>
        /// Looks up every child view once and stores the holder in the view's Tag, so recycled rows
        /// skip the FindViewById calls. An id absent from the inflated layout leaves that field
        /// null; Buttons checks ImgDuplex and ImgVideoCall for null before using them.
        /// </summary>
        private MyViewHolder InitHolder(View view)
        {
            MyViewHolder holder = new MyViewHolder();
            holder.TextName = view.FindViewById<TextView>(Resource.Id.typeText);
            holder.TextMessage = view.FindViewById<TextView>(Resource.Id.textmessage);

            holder.ImgIco = view.FindViewById<ImageView>(Resource.Id.buttonTint);
            holder.ImgTint = view.FindViewById<ImageView>(Resource.Id.imgTint);
            holder.ImgIcoType = view.FindViewById<ImageView>(Resource.Id.type_ico);
            holder.ImgTitle = view.FindViewById<TextView>(Resource.Id.imgTitle);

            holder.ImgInfo = view.FindViewById<ImageView>(Resource.Id.info_ico);
            holder.ImgPTT = view.FindViewById<ImageView>(Resource.Id.call_logs_list_ptt_ico);
            holder.ImgRTT = view.FindViewById<ImageView>(Resource.Id.call_logs_list_rtt_ico);
            holder.ImgMessage = view.FindViewById<ImageView>(Resource.Id.call_logs_list_message_ico);
            holder.ImgDuplex = view.FindViewById<ImageView>(Resource.Id.call_logs_list_privat_ico);
            holder.ImgFastVideo = view.FindViewById<ImageView>(Resource.Id.imgRight);
            holder.ImgVideoCall = view.FindViewById<ImageView>(Resource.Id.call_logs_list_privat_video_ico);


            holder.Message = view.FindViewById<FrameLayout>(Resource.Id.call_logs_list_message);
            holder.FastVideo = view.FindViewById<FrameLayout>(Resource.Id.call_logs_list_last_video);
            holder.PTT = view.FindViewById<FrameLayout>(Resource.Id.call_logs_list_ptt);
            holder.Duplex = view.FindViewById<FrameLayout>(Resource.Id.call_logs_list_privat);
            holder.RTT = view.FindViewById<FrameLayout>(Resource.Id.call_logs_list_rtt);
            holder.Info = view.FindViewById<FrameLayout>(Resource.Id.info);

            holder.VideoCall = view.FindViewById<FrameLayout>(Resource.Id.call_logs_list_privat_video);

            holder.TextDate = view.FindViewById<TextView>(Resource.Id.textday);
            holder.RecordIco = view.FindViewById<ImageView>(Resource.Id.recordView);

            holder.RecordLayout = view.FindViewById<LinearLayout>(Resource.Id.recordview_layout);

            holder.LayoutButtons = view.FindViewById<LinearLayout>(Resource.Id.itemlayout_buttons);
            holder.LayoutDate = view.FindViewById<LinearLayout>(Resource.Id.itemlayout_date);
            holder.LayoutUser = view.FindViewById<LinearLayout>(Resource.Id.itemlayout_user);
            holder.Date = view.FindViewById<TextView>(Resource.Id.lv_item_title);

            holder.ViewLeft = view.FindViewById<View>(Resource.Id.dl_left_d);
            holder.ViewRight = view.FindViewById<View>(Resource.Id.dl_right_d);

            view.Tag = holder;
            return holder;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MyViewHolder holder = null;
            var view = convertView;

            holder = convertView?.Tag as MyViewHolder;

            // A null convertView, or one whose Tag is not a MyViewHolder, both lead to inflating a
            // fresh row. Inflating with attachToRoot false leaves attaching the row to the list.
            if (holder == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.recentcalls_row, parent, false);
                holder = InitHolder(view);
            }

            // All three sections start hidden because a recycled row keeps whatever the previous
            // binding showed. Each branch below turns on only the section it fills.
            holder.LayoutUser.Visibility = ViewStates.Gone;
            holder.LayoutDate.Visibility = ViewStates.Gone;
            holder.LayoutButtons.Visibility = ViewStates.Gone;

            // Records rows bypass the History-based binding entirely and return early.
            if(Records )
            {
                SetViewRecords(position,holder);
                return view;
            }

            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    // Here the item is an index straight into History. The same index is passed to
                    // Buttons and captured by its handlers.
                    var historyPosition = GetItem(position);
                    RecentCallsType info = RecentCallsControllerBase.History[historyPosition];

                    // Changes the shared History item itself, not a copy. Once flagged, a system
                    // dispatcher is typed TrbonetSystem for every later reader, including
                    // GetTextInfo further down.
                    if(AppData.SystemDispatcher(info.Item))
                        info.Item.TypeUser = TypeSwich.TrbonetSystem;

                    // Date items separate days. Only the header text and the two side lines are
                    // shown, all tinted with the unselected text color.
                    if (info.DateItem)
                    {
                        holder.LayoutDate.Visibility = ViewStates.Visible;
                        holder.Date.Text = GetDataValue(info.Date);
                        Color colorDate = MainController.Instance.NightMode ? ColorInfo.TextUnSelectedNight : ColorInfo.TextUnSelected;
                        holder.Date.SetTextColor(colorDate);
                        holder.ViewLeft.SetBackgroundColor(colorDate);
                        holder.ViewRight.SetBackgroundColor(colorDate);
                    }
                    else
                    {
                        holder.LayoutUser.Visibility = ViewStates.Visible;

                        string title = string.Empty;
                        MessageKeyType item = null;
                        item = info.Item;

                        // By default the name is white at night and black by day. Message and time
                        // text use the selected-text color at night and are drawn at 0.8 alpha by
                        // day.
                        bool Theme = MainController.Instance.NightMode;

                        Color black = Theme?ColorInfo.TextSelectedNight : Android.Graphics.Color.Black;
                        float alpha = 1f;
                        Color textMessage = Theme ? ColorInfo.TextSelectedNight : Android.Graphics.Color.Black;
                        Color color = Theme ? Color.White : Android.Graphics.Color.Black;
                        alpha = Theme ? 1 : .8f;
                        // In the root window, entries whose CallsEnum is Accepted, Outgoing,
                        // Incoming, ptt or FastVideoPlay get their name in the alarm color. Every
                        // other kind keeps the default name color.
                        if(Root)
                        {
                            if(info.CallsEnum == RecentCallsEnum.Accepted 
                                || info.CallsEnum == RecentCallsEnum.Outgoing 
                                || info.CallsEnum == RecentCallsEnum.Incoming
                                || info.CallsEnum == RecentCallsEnum.ptt
                                || info.CallsEnum == RecentCallsEnum.FastVideoPlay)
                            {
                                color = ColorInfo.ColorAlarm;
                            }
                        }
                        // Default name from the controller. Outside the root window it is replaced
                        // by the speaker list below whenever the entry has speakers.
                        string text = MainController.Instance.RecentCalls.GetItemName(info);

                        holder.LayoutButtons.Visibility = ViewStates.Gone;
                        holder.TextMessage.Alpha = alpha;
                        holder.TextDate.Alpha = alpha;

                        // Recording controls start hidden and disabled. Only the non-root branch
                        // below can turn them back on.
                        holder.RecordIco.Visibility = ViewStates.Gone;
                        holder.RecordLayout.Enabled = false;

                        holder.RecordIco.SetImageResource(Theme ? Resource.Drawable.ic_play : Resource.Drawable.ic_play_w);
                        holder.TextName.SetTextColor(color);
                        holder.TextMessage.SetTextColor(textMessage);
                        holder.TextDate.SetTextColor(textMessage);
                        // Unread entries are marked by drawing name, message and time in bold. The
                        // else branch resets them, since a recycled view keeps its previous
                        // typeface.
                        if (info.New)
                        {
                            holder.TextName.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                            holder.TextMessage.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                            holder.TextDate.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                        }
                        else
                        {
                            holder.TextName.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                            holder.TextMessage.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                            holder.TextDate.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                        }

                        AndroidBase.DataImages.SetIco(item, holder.ImgTint, holder.ImgIco, holder.ImgTitle,
                            AndroidBase.ResType.is_Avatar, NavigationUi.Instance.HeightIco);
                        try
                        {
                            // The direction icon follows EventType. Me and Dispatcher share the
                            // issued icon, outgoing and RealtimeText share the output icon, and
                            // missing and FastVideo share the missed-call icon. Any other value
                            // leaves the icon from the view's previous binding.
                            switch (info.EventType)
                            {
                                case CallsEventType.Me:
                                    holder.ImgIcoType.SetImageResource(Theme ? Resource.Drawable.ic_issue : Resource.Drawable.ic_issue_w);
                                    break;
                                    
                                case CallsEventType.incoming:
                                    holder.ImgIcoType.SetImageResource(Theme ? Resource.Drawable.ic_input : Resource.Drawable.ic_input_w);
                                    break;
                                case CallsEventType.missing:
                                    holder.ImgIcoType.SetImageResource(Theme ? Resource.Drawable.ic_phone_miss : Resource.Drawable.ic_phone_miss_w);
                                    break;
                                case CallsEventType.outgoing:
                                    holder.ImgIcoType.SetImageResource(Theme ? Resource.Drawable.ic_output : Resource.Drawable.ic_output_w);
                                    break;
                                case CallsEventType.RealtimeText:
                                    holder.ImgIcoType.SetImageResource(Theme ? Resource.Drawable.ic_output : Resource.Drawable.ic_output_w);
                                    break;
                                case CallsEventType.Dispatcher:
                                    holder.ImgIcoType.SetImageResource(Theme ? Resource.Drawable.ic_issue : Resource.Drawable.ic_issue_w);
                                    break;
                                case CallsEventType.FastVideo:
                                    holder.ImgIcoType.SetImageResource(Theme ? Resource.Drawable.ic_phone_miss : Resource.Drawable.ic_phone_miss_w);
                                    break;
                            }
                        }
                        catch
                        {
                            holder.ImgIco = null;
                        }

                        // Speakers are joined in enumeration order with ", ", and the local user
                        // is shown by the localized word for "me". For speakers X and the local
                        // user, the name reads "X, " followed by that word.
                        if (!Root)
                        {
                            if (info.Speakers.Count > 0)
                            {
                                text = string.Empty;
                                foreach (var user in info.Speakers)
                                {
                                    if (!string.IsNullOrEmpty(text))
                                    {
                                        text += ", ";
                                    }
                                    text += user.Value.TypeUser == TypeSwich.Me ? Localize.CurrentLanguage.Text_Me : user.Value.UserName;
                                }
                            }
                        }

                        holder.TextName.Text = text;

                        // Root rows carry the action buttons, while other rows offer playback of
                        // the entry's recordings instead.
                        if(Root)
                        {
                            Buttons(holder, historyPosition, item);
                        }
                        else
                        {
                            // One existing file is enough to enable playback. The handler then
                            // passes the whole Records list, including entries whose files no
                            // longer exist.
                            if (info.Records.Count > 0)
                            {
                                bool rec = false;
                                foreach(var record in info.Records)
                                {
                                    if (File.Exists(record.PathRecord))
                                    {
                                        rec = true;
                                        break;
                                    }
                                }

                                holder.RecordIco.Visibility = rec ? ViewStates.Visible : ViewStates.Gone;
                                holder.RecordLayout.Enabled = rec;

                                holder.RecordLayout.SetOnClickListener(!rec ? new ClickEvent() :  new ClickEvent
                                {
                                    Act = () =>
                                        {
                                            var playerControl = MainController.Instance.SoundControl;
                                            playerControl.StartPlayerAudioList(info.Records);
                                        }
                                });
                            }
                        }

                        holder.TextMessage.Text = MainController.Instance.RecentCalls.GetTextInfo(info, info.Item.TypeUser);
                        // Time text comes from MainController.GetTime for the entry date, while
                        // header rows use GetDataValue for the full date.
                        holder.TextDate.Text = MainController.Instance.GetTime(info.Date);
                    }
                    }
                    );
            return view;
        }

        /// <summary>
        /// Shows the action bar only for the row whose history index equals the controller's
        /// SelectedItem, and hides it for any other row. Each action follows the same pattern:
        /// hidden when the service or contact does not support it, otherwise shown and either
        /// active with a handler at alpha 1 or dimmed to 0.25. A dimmed action gets an empty
        /// ClickEvent that replaces any handler from an earlier binding.
        /// </summary>
        private void Buttons(MyViewHolder holder,int positionHistory, MessageKeyType item)
        {
            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    bool Theme = MainController.Instance.NightMode;

                    if (MainController.Instance.RecentCalls.SelectedItem == positionHistory)
                    {
                        holder.LayoutButtons.Visibility = ViewStates.Visible;

                        //////////////////        Info         //////////
                        holder.ImgInfo.SetImageResource(Theme ? Resource.Drawable.ic_info_down:Resource.Drawable.ic_info_down_w);
                        holder.ImgInfo.Alpha = 1f;
                        // Info is offered on every selected row, with no capability check.
                        holder.Info.SetOnClickListener(new ClickEvent
                        {
                            Act = () => 
                            { 
                               OpenInfo(positionHistory);
                            }
                        });

                        //////////////////        RTT         //////////
                        if (AppData.SupportPTT(item))
                        {
                            // RTT visibility is decided by SupportPTT, the same test the PTT
                            // button uses, while whether the button is active depends on HasRTT.
                            holder.RTT.Visibility = ViewStates.Visible;
                            holder.ImgRTT.SetImageResource(Theme ? Resource.Drawable.ic_text : Resource.Drawable.ic_text_w);
                            if (AppData.HasRTT(item, false))
                            {
                                holder.RTT.SetOnClickListener(new ClickEvent
                                {
                                    Act = () =>
                                    {
                                        OpenRTT(positionHistory);
                                    }
                                });
                                holder.ImgRTT.Alpha = 1f;
                            }
                            else
                            {
                                holder.RTT.SetOnClickListener(new ClickEvent { });
                                holder.ImgRTT.Alpha = .25f;
                            }
                        }
                        else
                        {
                            holder.RTT.Visibility = ViewStates.Gone;
                        }

                        //////////////////        Privat         //////////
                        if ((AppData.CurrentRegisterService.InitializeCall && AppData.CurrentRegisterService.PrivateFullDuplexCalls && item.TypeUser != TypeSwich.Sip)
                            || (AppData.CurrentRegisterService.PhoneCalls && item.TypeUser == TypeSwich.Sip))
                        {
                            // Shown for non-SIP contacts when the service can start calls and
                            // allows private full-duplex calls, or for SIP contacts when phone
                            // calls are enabled. A SIP contact with phone calls on is therefore
                            // shown even if InitializeCall is false.
                            holder.Duplex.Visibility = ViewStates.Visible;
                            if (holder.ImgDuplex != null)
                            {
                                holder.ImgDuplex.SetImageResource(Theme ? Resource.Drawable.ic_phone_w : Resource.Drawable.ic_phone_no_w);

                                if (AppData.HasCall(item))
                                {
                                    holder.Duplex.SetOnClickListener(new ClickEvent
                                    {
                                        Act = () =>
                                        {
                                            OpenCall(positionHistory);
                                        }
                                    });
                                    holder.ImgDuplex.Alpha = 1f;
                                }
                                else
                                {
                                    holder.Duplex.SetOnClickListener(new ClickEvent { });
                                    holder.ImgDuplex.Alpha = .25f;
                                }
                            }
                        }
                        else
                        {
                            holder.Duplex.Visibility = ViewStates.Gone;
                        }

                        //////////////////        Video Call        //////////
                        bool video = AppData.CurrentRegisterService.PrivateVideoCall;
                        // When the holder has no video icon, this block is skipped entirely and
                        // VideoCall's visibility is left as it was.
                        if (holder.ImgVideoCall != null)
                        {
                            if (!video)
                            {
                                holder.VideoCall.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                holder.VideoCall.Visibility = ViewStates.Visible;

                                holder.ImgVideoCall.SetImageResource(Theme ? Resource.Drawable.ic_video_call : Resource.Drawable.ic_video_call_w);

                                if (AppData.HasVideoCall(item))
                                {
                                    holder.VideoCall.SetOnClickListener(new ClickEvent
                                    {
                                        Act = () =>
                                        {
                                            // Video calls clear AutoCall and open with true,
                                            // whereas OpenCall for the duplex button sets AutoCall
                                            // and passes false. This handler uses the item
                                            // captured at bind time rather than reading History
                                            // again.
                                            AppData.PTTData.AutoCall = false;
                                            MainController.Instance.OpenCall(item, true);
                                        }
                                    });
                                    holder.ImgVideoCall.Alpha = 1f;
                                }
                                else
                                {
                                    holder?.VideoCall?.SetOnClickListener(new ClickEvent { });
                                    holder.ImgVideoCall.Alpha = .25f;
                                }
                            }
                        }

                        //////////////////        PTT        //////////
                        if (AppData.SupportPTT(item))
                        {
                            holder.PTT.Visibility = ViewStates.Visible;
                            holder.ImgPTT.SetImageResource(Theme ? Resource.Drawable.ic_handup : Resource.Drawable.ic_handup_w);

                            if (AppData.HasPtt(item))
                            {
                                holder.PTT.SetOnClickListener(new ClickEvent
                                {
                                    Act = () =>
                                    {
                                        OpenPTT(positionHistory);
                                    }
                                });
                                holder.ImgPTT.Alpha = 1f;
                            }
                            else
                            {
                                holder.PTT.SetOnClickListener(new ClickEvent { });
                                holder.ImgPTT.Alpha = .25f;
                            }
                        }
                        else
                        {
                            holder.PTT.Visibility = ViewStates.Gone;
                        }

                        // The message and fast-video buttons both depend on the service's Text
                        // flag and are shown or hidden together. Each is then enabled separately,
                        // by HasMessage and HasFastVideo.
                        if (AppData.CurrentRegisterService.Text)
                        {
                            holder.Message.Visibility = ViewStates.Visible;
                            holder.ImgMessage.SetImageResource(Theme ? Resource.Drawable.ic_message : Resource.Drawable.ic_message_w);

                            holder.FastVideo.Visibility = ViewStates.Visible;
                            holder.ImgFastVideo.SetImageResource(Theme ? Resource.Drawable.ic_play_recent : Resource.Drawable.ic_play_recent_w);


                            if (AppData.HasMessage(item))
                            {
                                holder.Message.SetOnClickListener(new ClickEvent
                                {
                                    Act = () =>
                                    {
                                        
                                        OpenMessage(positionHistory);
                                    }
                                });
                                holder.ImgMessage.Alpha = 1f;
                            }
                            else
                            {
                                holder.Message.SetOnClickListener(new ClickEvent { });
                                holder.ImgMessage.Alpha = .25f;
                            }

                            if (AppData.HasFastVideo(item))
                            {
                                holder.FastVideo.SetOnClickListener(new ClickEvent
                                {
                                    Act = () =>
                                    {
                                        // Like the video call handler, this opens records for the
                                        // bound item directly rather than looking it up in
                                        // History.
                                        NavigationUi.Instance.AppActivityMain.OpenRecords(true, item);
                                    }
                                });
                                holder.ImgFastVideo.Alpha = 1f;
                            }
                            else
                            {
                                holder?.FastVideo?.SetOnClickListener(new ClickEvent { });
                                holder.ImgFastVideo.Alpha = .25f;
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

                    // Only Message, FastVideo and the bar itself are hidden here for rows that are
                    // not selected.
                    holder.Message.Visibility = ViewStates.Gone;
                    holder.FastVideo.Visibility = ViewStates.Gone;
                    holder.LayoutButtons.Visibility = ViewStates.Gone;
                }
            }
                    );
        }

        /// <summary>
        /// The Open* handlers receive the history index captured when the row was bound. They read
        /// History[index] at tap time, so they act on whatever entry sits at that index when
        /// tapped.
        /// </summary>
        private void OpenMessage(int historyPosition)
        {
            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    RecentCallsType info = RecentCallsControllerBase.History[historyPosition];
                    MainController.Instance.OpenMessage(info.Item);
                }
                    );
        }

        /// <summary>
        /// Opens the records screen for the entry's contact, the same call the fast-video button
        /// makes with its captured item.
        /// </summary>
        private void OpenFastVideo(int historyPosition)
        {
            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    RecentCallsType info = RecentCallsControllerBase.History[historyPosition];
                    NavigationUi.Instance.AppActivityMain.OpenRecords(true, info.Item);
                }
                    );
        }

        /// <summary>
        /// Passes a detail key made of the CallsEnum name, a "%" and the contact id. For an
        /// Outgoing entry with id 42, that gives "Outgoing%42".
        /// </summary>
        private void OpenInfo(int historyPosition)
        {
            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    RecentCallsType info = RecentCallsControllerBase.History[historyPosition];
                    var contactId = CustomizeData.GetMessageId(info.Item);
                    string itemKey = info.CallsEnum.ToString() + "%" + contactId;
                    MainController.Instance.RecentCalls.AddDetailData(itemKey);
                }
                    );
        }

        /// <summary>
        /// Opens real-time text with the contact read from History at tap time.
        /// </summary>
        private void OpenRTT(int historyPosition)
        {
            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    RecentCallsType info = RecentCallsControllerBase.History[historyPosition];
                    MainController.Instance.OpenRTT(info.Item);
                }
                    );
        }

        /// <summary>
        /// Sets AutoCall before opening a non-video call, unlike the video handler in Buttons,
        /// which clears it.
        /// </summary>
        private void OpenCall(int historyPosition)
        {
            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    RecentCallsType info = RecentCallsControllerBase.History[historyPosition];
                    AppData.PTTData.AutoCall = true;
                    MainController.Instance.OpenCall(info.Item,false);
                }
                    );
        }

        /// <summary>
        /// Opens push-to-talk for the contact read from History at tap time.
        /// </summary>
        private void OpenPTT(int historyPosition)
        {
            TryCatchMethod.ActionTryCatch(
                delegate
                {
                    RecentCallsType info = RecentCallsControllerBase.History[historyPosition];
                    MainController.Instance.OpenPTT(info.Item);
                }
                    );
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds Java objects, which lets the holder
        /// be attached to the row view and recovered when the view is recycled.
        /// </summary>
        private class MyViewHolder : Java.Lang.Object
        {
            public LinearLayout LayoutUser { get; set; }
            public LinearLayout LayoutDate { get; set; }
            public LinearLayout LayoutButtons { get; set; }

            public TextView TextName { get; set; }
            public TextView TextMessage { get; set; }

            public TextView Date { get; set; }
            public View ViewLeft { get; set; }
            public View ViewRight { get; set; }

            public ImageView ImgIcoType { get; set; }
            public ImageView ImgIco { get; set; }

            public ImageView ImgTint { get; set; }
            public TextView ImgTitle { get; set; }

            public TextView TextDate { get; set; }

            /// <summary>
            /// RecordIco and RecordLayout serve both records rows and non-root history rows for
            /// playback.
            /// </summary>
            public ImageView RecordIco { get; set; }
            public LinearLayout RecordLayout { get; set; }

            public ImageView ImgInfo { get; set; }
            public ImageView ImgPTT { get; set; }
            public ImageView ImgRTT { get; set; }
            public ImageView ImgMessage { get; set; }
            public ImageView ImgFastVideo { get; set; }
            public ImageView ImgDuplex { get; set; }
            public ImageView ImgVideoCall { get; set; }

            public FrameLayout VideoCall { get; set; }
            public FrameLayout PTT { get; set; }
            public FrameLayout Duplex { get; set; }
            public FrameLayout RTT { get; set; }
            public FrameLayout Message { get; set; }
            public FrameLayout FastVideo { get; set; }
            public FrameLayout Info { get; set; }
        }
    }
}
