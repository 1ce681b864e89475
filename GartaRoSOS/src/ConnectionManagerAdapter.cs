/*
 * Binds a list of IpsType entries to rows of a connection-manager list. Each row is drawn by
 * IpServersActivity.TypeConnectionWindow: profile rows with their first active server, server rows
 * with a usage checkbox, or numbered priority rows. Entries with a negative Port are command rows:
 * their title is a localized label instead of item.Name, and they are tinted red. Taps leave the
 * adapter through the static EditProfileClick and UpdateTable delegates, through
 * RedundancyConnection for checkbox state, and through QR alerts built from AppData strings passed
 * through RegisterCode.EncodeQR. Most work is wrapped in TryCatchMethod.ActionTryCatch.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.Core.Content;

namespace GartaRo
{
    /// <summary>
    /// GetView and GetPositionName index _items rather than the base adapter's storage, so _items
    /// must stay in step with the Count the base adapter reports.
    /// </summary>
    public class ConnectionManagerAdapter : ArrayAdapter<IpsType>
    {
        /// <summary>
        /// Raised with item.Name when the edit image of a Connections row is tapped for a profile
        /// not added by QR. It is static, so it is shared by every instance; with no subscriber the
        /// tap does nothing.
        /// </summary>
        public static Action<string> EditProfileClick;

        protected readonly Activity _context;
        protected readonly int _idTable;

        protected IList<IpsType> _items;
        /// <summary>
        /// Profile whose servers are listed in EditServer and PriorityConnection modes; it keys
        /// RedundancyConnection state and numbering, the editor alert and AppData.GetQR.
        /// </summary>
        protected string ProfileName;


        public ConnectionManagerAdapter(Activity context, int idTable, IList<IpsType> items, string profileName) : base(context, idTable, items)
        {
            _context = context;
            _idTable = idTable;
            _items = items;
            ProfileName = profileName;
        }

        /// <summary>
        /// Replaces this field and the contents of the base ArrayAdapter, so Count and
        /// NotifyDataSetChanged follow the new list.
        /// </summary>
        public void UpdateList(IList<IpsType> items)
        {
            // The copy is taken before Clear so that the re-added entries do not depend on items
            // surviving the Clear, as when items is the collection the adapter was built on.
            var copy = new List<IpsType>(items);
            _items = items;
            Clear();
            foreach (var item in copy)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Passes the row index as RedundancyConnection's position, so a row's index must match the
        /// order RedundancyConnection keeps for profileName; the table is then redrawn through
        /// UpdateTable.
        /// </summary>
        void CheckClick(bool state, int position, string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                RedundancyConnection.SetUsed(position, state, profileName);

                //обновляем таблицу
                UpdateTable?.Invoke();
            });
        }

        /// <summary>
        /// Static refresh hook run after each checkbox change; when unset, the list is not redrawn
        /// by this adapter.
        /// </summary>
        public static Action UpdateTable;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            // A fresh row is inflated on every call, so every visibility, image and listener below
            // is set on a new view.
            view = _context.LayoutInflater.Inflate(_idTable, parent, false);

            TryCatchMethod.ActionTryCatch(() =>
            {
                var isNightMode = MainController.Instance.NightMode;

                // position must be a valid index into _items.
                var item = _items[position];

                var textTitle = view.FindViewById<TextView>(Resource.Id.text_connectionMngTitle);
                var textName = view.FindViewById<TextView>(Resource.Id.text_connectionMngName);
                var textAddress = view.FindViewById<TextView>(Resource.Id.text_connectionMngAddress);
                var layouTovalue = view.FindViewById<LinearLayout>(Resource.Id.layout_connectionMng_actieve);

                var check = view.FindViewById<CheckBox>(Resource.Id.Info_Checkbox);

                var imageQR = view.FindViewById<ImageView>(Resource.Id.qrImageView);
                var imageEdit = view.FindViewById<ImageView>(Resource.Id.redudancyImageView);
                var imageProfileQR = view.FindViewById<ImageView>(Resource.Id.opneProfileQR);

                {
                    var colorID = Resource.Color.blackColor;
                    var color = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, colorID);
                    var colorAndroid = new Color(color);
                    colorAndroid = Color.Black;

                    // The row whose index equals IpServersActivity.ItemSelected gets a black
                    // background; all others are transparent.
                    view.SetBackgroundColor(IpServersActivity.ItemSelected == position ? colorAndroid : Color.Transparent);
                }

                // Hidden by default; only rows with Port >= 0 in Connections or EditServer mode
                // make it visible again.
                layouTovalue.Visibility = ViewStates.Gone;

                var textLocalize = "";
                // isCheck and isAction both start true; at the end they decide whether the text is
                // drawn at full or half opacity.
                var isCheck = true;
                var isAction = true;

                // Profiles added by QR show the profile-QR image instead of the edit image, and
                // the Connections edit listener ignores taps for them too.
                if (item.ByQr)
                {
                    imageEdit.Visibility = ViewStates.Gone;
                    imageProfileQR.Visibility = ViewStates.Visible;
                }
                else
                {
                    imageEdit.Visibility = ViewStates.Visible;
                    imageProfileQR.Visibility = ViewStates.Gone;
                }

                //ставим заголовок
                switch (item.Port)
                {
                    // Each listed negative port selects a localized command label; for example
                    // Port -3000 gives AddServerByQR. Any other port, including an unlisted
                    // negative, falls to default and shows item.Name.
                    case -1000:
                        textLocalize = Localize.CurrentLanguage.AddRedundencyServer;
                        break;
                    case -2000:
                        textLocalize = Localize.CurrentLanguage.GetServers; //"Get profiles"
                        break;
                    case -3000:
                        textLocalize = Localize.CurrentLanguage.AddServerByQR;
                        break;
                    case -4000:
                        textLocalize = Localize.CurrentLanguage.AddProfile;
                        break;
                    case -5000:
                        textLocalize = Localize.CurrentLanguage.Settings_LoadConfig;
                        break;
                    case -6000:
                        textLocalize = Localize.CurrentLanguage.Settings_SaveSettings;
                        break;
                    default:
                        textLocalize = item.Name;
                        break;
                }

                switch (IpServersActivity.TypeConnectionWindow)
                {
                    case ConnectionManagerWindow.Connections:

                        //ставим доп данные бд
                        // заголовок ip и SipID
                        //заголовок карандаш профиля

                        //если профиль добавили или полученный список данных
                        //скрываем бд и рисуем надпись
                        if (item.Port >= 0)
                        {
                            layouTovalue.Visibility = ViewStates.Visible;

                            textAddress.Visibility = ViewStates.Visible;
                            textName.Visibility = ViewStates.Visible;

                            textTitle.Visibility = ViewStates.Gone;

                            textName.Text = textLocalize;

                            // For real rows textLocalize is item.Name, so the profile's first
                            // server is looked up by name. A null or empty result puts the
                            // no-active-server text in the address, and clearing isAction both
                            // dims the row and picks the plain edit icon below.
                            var activeServer = RedundancyConnection.GetFirstServerNameByProfile(textLocalize);
                            if (string.IsNullOrEmpty(activeServer))
                            {
                                isAction = false;
                                activeServer = Localize.CurrentLanguage.NoActioveServers;
                            }

                            textAddress.Text = activeServer;
                        }
                        //скрываем бд и ставим заголовок 
                        else
                        {
                            textAddress.Visibility = ViewStates.Gone;
                            textName.Visibility = ViewStates.Gone;

                            textTitle.Visibility = ViewStates.Visible;
                            textTitle.Text = textLocalize;
                        }

                        // Connections rows never show the checkbox.
                        check.Visibility = ViewStates.Gone;

                        imageQR.SetImageResource(isNightMode ? Resource.Drawable.share_qr_light : Resource.Drawable.share_qr_dark);

                        // Shares the whole profile through ShowProfileQr, keyed by item.Name.
                        imageQR.SetOnClickListener(new ClickEvent
                        {
                            Act = () =>
                            {
                                TryCatchMethod.ActionTryCatch(() => { ShowProfileQr(item.Name); });
                            }
                        });

                        imageEdit.SetOnClickListener(new ClickEvent
                        {
                            Act = () =>
                            {
                                if (item.ByQr)
                                {
                                    return;
                                }

                                OpenRedudancy(item.Name);
                            }
                        });


                        if (isAction)
                        {
                            imageEdit.SetImageResource(isNightMode ? Resource.Drawable.new_redudancy_action_light : Resource.Drawable.new_redudancy_action_dark);
                        }
                        else
                        {
                            imageEdit.SetImageResource(isNightMode ? Resource.Drawable.new_redudancy_light : Resource.Drawable.new_redudancy_dark);
                        }

                        break;
                    case ConnectionManagerWindow.EditServer:

                        //всегда
                        textTitle.Visibility = ViewStates.Visible;
                        textAddress.Visibility = ViewStates.Gone;
                        textName.Visibility = ViewStates.Gone;

                        // Command rows (negative Port) skip this block and only get the title set
                        // below.
                        if (item.Port >= 0)
                        {
                            // isCheck takes the stored Used flag, so an unused server is drawn at
                            // half opacity at the end.
                            isCheck = item.Used;

                            layouTovalue.Visibility = ViewStates.Visible;

                            check.Visibility = isAction ? ViewStates.Visible : ViewStates.Gone;

                            imageQR.SetImageResource(isNightMode ? Resource.Drawable.share_qr_light : Resource.Drawable.share_qr_dark);

                            check.Checked = isCheck && isAction;
                            // The listener is attached after Checked is assigned on this new view,
                            // so setting the initial state does not trigger CheckClick; later
                            // toggles store the state for this position under ProfileName.
                            check.SetOnCheckedChangeListener(new CheckBoxClick
                            {
                                Act = (state) =>
                                {
                                    TryCatchMethod.ActionTryCatch(() =>
                                    {
                                        CheckClick(state, position, ProfileName);
                                    });
                                }
                            });

                            imageQR.SetOnClickListener(new ClickEvent
                            {
                                Act = () =>
                                {
                                    TryCatchMethod.ActionTryCatch(() => { ShowQR(item.Name); });
                                }
                            });

                            imageEdit.SetOnClickListener(new ClickEvent
                            {
                                Act = () =>
                                {
                                    TryCatchMethod.ActionTryCatch(() => { EditClick(item); });
                                }
                            });

                            imageEdit.SetImageResource(isNightMode ? Resource.Drawable.edit_connect_light : Resource.Drawable.edit_connect_dark);
                        }

                        // Real server rows get an ordinal prefix from GetPositionName; command
                        // rows keep the plain label.
                        textTitle.Text = GetPositionName(position, textLocalize, ProfileName);

                        break;
                    // Only the numbered title is shown here; no listeners are attached in this
                    // mode.
                    case ConnectionManagerWindow.PriorityConnection:

                        //всегда
                        textTitle.Visibility = ViewStates.Visible;
                        textAddress.Visibility = ViewStates.Gone;
                        textName.Visibility = ViewStates.Gone;

                        textTitle.Text = GetPositionName(position, textLocalize, ProfileName);

                        break;

                    default: break;

                }

                //подсвечиваем цвет не действующего
                var color1 = Color.White;

                // Command rows are tinted red; all other rows are white.
                if (item.Port < 0)
                {
                    color1 = ColorInfo.AppBasedarkRed;
                }

                textTitle?.SetTextColor(color1);
                textAddress?.SetTextColor(color1);
                textName?.SetTextColor(color1);

                // Full opacity only when both flags stay true; for example, an EditServer row with
                // Used false gets 0.5.
                var inf = isAction && isCheck ? 1f : 0.5f;
                textTitle.Alpha = inf;
                textName.Alpha = inf;
                textAddress.Alpha = inf;

                textTitle.SetTypeface(null, TypefaceStyle.Normal);
            });

            return view;
        }

        /// <summary>
        /// Prefixes a server label with its ordinal from RedundancyConnection.GetIndexOfList,
        /// right-aligned in three characters. Index 2 and name "A" give " 2. A". Index 0 or less
        /// gives an empty number, but the padding still yields four leading spaces. A negative Port
        /// returns before any change. The lambda writes the captured parameter, so its new value is
        /// what is returned.
        /// </summary>
        string GetPositionName(int position, string name, string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_items[position].Port < 0)
                {
                    return;
                }

                var index = RedundancyConnection.GetIndexOfList(position, profileName);
                var number = index > 0 ? index.ToString() + "." : "";

                name = $"{number,3} {name}";
            });

            return name;
        }

        /// <summary>
        /// Shows a fixed header line ending in \n\r followed by the encoded string from
        /// AppData.GetProfileQR. Nothing is shown when that string is null or empty. The header
        /// itself is never encoded.
        /// </summary>
        public void ShowProfileQr(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var message4 = "TRBO.SOS";
                message4 += " Encode";
                message4 += "\n\r";

                var qr = AppData.GetProfileQR(profileName);
                if (!string.IsNullOrEmpty(qr))
                {
                    qr = RegisterCode.EncodeQR(qr);

                    //показываем
                    AlertQRCode.ShowAlert(message4 + qr, profileName);
                }
            });
        }

        /// <summary>
        /// Concatenates the QR string of every profile from RedundancyConnection, each followed by
        /// \n\r, skipping empty ones. It then encodes the whole body once and prepends the plain
        /// header. If every string is empty, no alert appears. profileName only titles the alert.
        /// </summary>
        public void ShowAllProfileQr(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var message4 = "TRBO.SOS";
                message4 += " Encode";
                message4 += "\n\r";

                var all = "";

                //Перебираем все сервера и добавляем в кучу.
                var profiles = RedundancyConnection.GetAllServersProfile();
                foreach (var profile in profiles)
                {
                    var s = AppData.GetProfileQR(profile);

                    if (!string.IsNullOrEmpty(s))
                    {
                        all += s + "\n\r";
                    }
                }


                if (!string.IsNullOrEmpty(all))
                {
                    all = RegisterCode.EncodeQR(all);
                    all = message4 + all;

                    //показываем
                    AlertQRCode.ShowAlert(all, profileName);
                }
            });
        }

        /// <summary>
        /// Opens the server editor prefilled from the item; Port is passed as text, and item.Name
        /// fills two of the arguments.
        /// </summary>
        public void EditClick(IpsType item)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AlertAddServer.Instance.ShowAlert(ProfileName,
                    item.Name, item.IP, item.Port.ToString(), item.Name, item.SipId, item.Password, item.UseDefaultCredentials);
            });
        }

        /// <summary>
        /// Only forwards to the static EditProfileClick; with no subscriber nothing happens.
        /// </summary>
        public void OpenRedudancy(string profileName)
        {
            EditProfileClick?.Invoke(profileName);
        }


        /// <summary>
        /// Same header-plus-encoded layout as ShowProfileQr, but the text comes from AppData.GetQR
        /// for one server name within ProfileName.
        /// </summary>
        public void ShowQR(string name)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var message4 = "TRBO.SOS";
                message4 += " Encode";
                message4 += "\n\r";

                var qr = AppData.GetQR(name, ProfileName, true);


                if (!string.IsNullOrEmpty(qr))
                {
                    qr = RegisterCode.EncodeQR(qr);

                    //показываем
                    AlertQRCode.ShowAlert(message4 + qr, name);
                }
            });
        }
    }
}
