/*
 * Fills each row of a server and profile list from IpsType items. Each row is shaped by the window
 * mode in IpServersActivity.TypeConnectionWindow and by the sign of item.Port: a negative port
 * marks an action row whose caption is a localized string instead of item.Name. Row icons open QR
 * dialogs, the profile editor through the static EditProfileClick callback, or the server edit
 * dialog. Checkbox changes pass through CheckClick to RedundancyConnection.SetUsed and then to the
 * static UpdateTable callback. Count and GetView both read _items, so rows follow the list given
 * last to UpdateList.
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

namespace GartaRo {

	public class ConnectionManagerAdapter : ArrayAdapter<IpsType> {
		/// <summary>
		/// Static, so it is shared by every adapter instance; OpenRedudancy calls it with a profile
		/// name, and while it is null edit clicks on profile rows do nothing.
		/// </summary>
		public static Action<String> EditProfileClick;
		protected readonly Activity _context;
		protected readonly Int32 _idTable;
		/// <summary>
		/// Count and GetView index this field rather than the list held by the base ArrayAdapter.
		/// </summary>
		protected IList<IpsType> _items;
		/// <summary>
		/// Profile that the listed servers belong to, passed to SetUsed, GetIndexOfList, GetQR and
		/// the edit dialog.
		/// </summary>
		protected String ProfileName;
		/// <summary>
		/// Static callback run after every checkbox change, so the table can be rebuilt from the
		/// new used flags.
		/// </summary>
		public static Action UpdateTable;

		public ConnectionManagerAdapter(Activity context, Int32 idTable, IList<IpsType> items, String profileName) : base(context, idTable, items) {
			_context = context;
			_idTable = idTable;
			_items = items;
			this.ProfileName = profileName;
		}

		/// <summary>
		/// Swaps only the reference; rows change the next time GetView runs.
		/// </summary>
		public void UpdateList(IList<IpsType> items) {
			_items = items;
		}

		public override Int32 Count {
			get { return _items.Count; }
		}

		/// <summary>
		/// The adapter row index goes to SetUsed as-is, so it must match the row order
		/// RedundancyConnection uses for this profile.
		/// </summary>
		private void CheckClick(Boolean state, Int32 position, String profileName) {
			TryCatchMethod.ActionTryCatch(() => {
				RedundancyConnection.SetUsed(position, state, profileName);
				UpdateTable?.Invoke();
			});
		}

		public override View GetView(Int32 position, View convertView, ViewGroup parent) {
			// A fresh row view is inflated on every call.
			View view = convertView; view = _context.LayoutInflater.Inflate(_idTable, parent, false);
			TryCatchMethod.ActionTryCatch(() => {
				Boolean nightMode = MainController.Instance.NightMode;
				IpsType item = _items[position];
				var lblHeader = view.FindViewById<TextView>(Resource.Id.lblServerHeaderName);
				var lblProfileName = view.FindViewById<TextView>(Resource.Id.lblProfileName);
				var lblServerName = view.FindViewById<TextView>(Resource.Id.lblServerName);
				var icoLock = view.FindViewById<ImageView>(Resource.Id.icoLock);
				var line = view.FindViewById<LinearLayout>(Resource.Id.Line);
				var checkBox = view.FindViewById<CheckBox>(Resource.Id.chSelected);
				var icoShare = view.FindViewById<ImageView>(Resource.Id.icoShare);
				var icoEdit = view.FindViewById<ImageView>(Resource.Id.icoEdit);

				Int32 bgColorId = nightMode ? Resource.Color.backgroundSelected : Resource.Color.backgroundSelected;
				Int32 bgColor = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, bgColorId);
				Android.Graphics.Color color = new Android.Graphics.Color(bgColor);

				view.SetBackgroundColor((IpServersActivity.ItemSelected == position) ? color : Color.Transparent);
				// On the small-display flag, the highlighted row is also made focusable.
				if (AppData.DisplayEnable_160_120 && IpServersActivity.ItemSelected == position) view.SetFocusable(ViewFocusability.Focusable);

				line.Visibility = ViewStates.Gone;
				var caption = String.Empty;
				Boolean enableEdit = true;
				Boolean FirstAddress = true;

				// Negative ports are sentinels for action rows, for example Port -2000 shows the
				// GetServers caption; any other port shows the item's own name.
				switch (item.Port) {
					case -1000: caption = Localize.CurrentLanguage.AddRedundencyServer; break;
					case -2000: caption = Localize.CurrentLanguage.GetServers; break;
					case -3000: caption = Localize.CurrentLanguage.AddServerByQR; break;
					case -4000: caption = Localize.CurrentLanguage.AddProfile; break;
					case -5000: caption = Localize.CurrentLanguage.Settings_LoadConfig; break;
					case -6000: caption = Localize.CurrentLanguage.Settings_SaveSettings; break;
					default: caption = item.Name; break;
				}

				TryCatchMethod.ActionTryCatch(() => {
					var id = nightMode ? Resource.Drawable.bg_orange_lock_dark : Resource.Drawable.bg_orange_lock;
					icoLock.SetImageResource(id);
				});
				switch (IpServersActivity.TypeConnectionWindow) {
					case ConnectionManagerWindow.Profile: /// 1
						// Profile mode: rows with a port of zero or more are profiles, showing the
						// profile name and its first server; action rows show only the header.
						if (item.Port >= 0) {
							line.Visibility = ViewStates.Visible;
							lblProfileName.Visibility = ViewStates.Visible;
							lblServerName.Visibility = ViewStates.Visible;
							lblHeader.Visibility = ViewStates.Gone;
							lblServerName.Text = caption;

							// For these rows caption holds item.Name, so it is used as the profile
							// key.
							var firstServerName = RedundancyConnection.GetFirstServerNameByProfile(caption);
							var lockProfile = RedundancyConnection.GetLockProfile(caption);
							if (lockProfile) {
								icoEdit.Visibility = ViewStates.Visible;
								icoLock.Visibility = ViewStates.Gone;
								icoShare.Visibility = ViewStates.Gone;
							}
							else {
								icoShare.Visibility = ViewStates.Visible;
								icoEdit.Visibility = ViewStates.Visible;
								icoLock.Visibility = ViewStates.Gone;
							}
							// A profile with no first server gets the no-active-servers text, the
							// orange edit icon and half alpha further down.
							if (String.IsNullOrEmpty(firstServerName)) {
								enableEdit = false;
								firstServerName = Localize.CurrentLanguage.NoActioveServers;
							}
							lblProfileName.Text = firstServerName;
						}
						else {
							lblProfileName.Visibility = ViewStates.Gone;
							lblServerName.Visibility = ViewStates.Gone;
							lblHeader.Visibility = ViewStates.Visible;
							lblHeader.Text = caption;
						}
						checkBox.Visibility = ViewStates.Gone;
						var icoShareId = nightMode ? Resource.Drawable.bg_orange_share_dark : Resource.Drawable.bg_orange_share;
						icoShare.SetImageResource(icoShareId);
						icoShare.SetOnClickListener(new ClickEvent { Act = delegate { TryCatchMethod.ActionTryCatch(() => ShowProfileQr(item.Name)); } });
						icoEdit.SetOnClickListener(new ClickEvent { Act = () => {
							// Items imported by QR ignore the edit click.
							if (item.ByQr) return;
							OpenRedudancy(item.Name);
						} });

						if (enableEdit) icoEdit.SetImageResource(nightMode ? Resource.Drawable.bg_green_edit_dark : Resource.Drawable.bg_green_edit);
						else icoEdit.SetImageResource(nightMode ? Resource.Drawable.bg_orange_edit_dark : Resource.Drawable.bg_orange_edit);
						break;
					case ConnectionManagerWindow.Redundancy: /// 2
						lblHeader.Visibility = ViewStates.Visible;
						lblProfileName.Visibility = ViewStates.Gone;
						lblServerName.Visibility = ViewStates.Gone;
						// Redundancy mode: QR-imported servers show only the lock icon; other rows
						// show share and edit.
						if (item.ByQr) {
							icoEdit.Visibility = ViewStates.Gone;
							icoLock.Visibility = ViewStates.Visible;
							icoShare.Visibility = ViewStates.Gone;
						}
						else {
							icoShare.Visibility = ViewStates.Visible;
							icoEdit.Visibility = ViewStates.Visible;
							icoLock.Visibility = ViewStates.Gone;
						}

						if (item.Port >= 0) {
							// A server not marked used leaves FirstAddress false, which unchecks
							// the box and dims the row to half alpha.
							FirstAddress = item.Used;
							line.Visibility = ViewStates.Visible;
							checkBox.Visibility = enableEdit ? ViewStates.Visible : ViewStates.Gone;
							icoShareId = nightMode ? Resource.Drawable.bg_orange_share_dark : Resource.Drawable.bg_orange_share;
							icoShare.SetImageResource(icoShareId);

							checkBox.Checked = FirstAddress && enableEdit;
							// The listener captures this row's position, so SetUsed receives the
							// index of the row that was tapped.
							checkBox.SetOnCheckedChangeListener(new CheckBoxClick { Act = state => {
								TryCatchMethod.ActionTryCatch(() => {
									CheckClick(state, position, ProfileName);
								});
							} });
							icoShare.SetOnClickListener(new ClickEvent { Act = delegate {
								TryCatchMethod.ActionTryCatch(() => {
									ShowQR(item.Name);
								});
							} });
							
							icoEdit.SetOnClickListener(new ClickEvent { Act = delegate {
								TryCatchMethod.ActionTryCatch(() => {
									EditClick(item);
								});
							} });
							icoEdit.SetImageResource(nightMode ? Resource.Drawable.bg_gray_edit_dark : Resource.Drawable.bg_gray_edit);
						}
						lblHeader.Text = GetPositionName(position, caption, ProfileName);
						break;
					case ConnectionManagerWindow.Close: /// 3
						lblHeader.Visibility = ViewStates.Visible;
						lblProfileName.Visibility = ViewStates.Gone;
						lblServerName.Visibility = ViewStates.Gone;
						lblHeader.Text = GetPositionName(position, caption, ProfileName);
						break;
				}

				// Action rows (negative port) get an accent colour so they stand out from server
				// and profile rows.
				var textColor = nightMode ? ColorInfo.TitleText : Color.Black;
				if (item.Port < 0) {
					textColor = nightMode ? ColorInfo.ConnectionManagerButtonsDark : ColorInfo.AppBlueLight;
				}
				if (lblHeader == null) { }
				else lblHeader.SetTextColor(textColor);
				if (lblProfileName == null) { }
				else lblProfileName.SetTextColor(textColor);
				if (lblServerName == null) { }
				else lblServerName.SetTextColor(textColor);

				var enableAndUsed = enableEdit && FirstAddress;

				// Example: a used server in redundancy mode keeps both flags true and draws at
				// alpha 1; a profile with no first server draws at 0.5.
				Single alpha = enableAndUsed ? 1 : .5f;
				lblHeader.Alpha = alpha;
				lblServerName.Alpha = alpha;
				lblProfileName.Alpha = alpha;
				lblHeader.SetTypeface(null, TypefaceStyle.Normal);

				// On the small-display flag the share icon is always hidden, whatever the mode set
				// above.
				if (AppData.DisplayEnable_160_120) {
					icoShare.Visibility = ViewStates.Gone;
				}
			});
			return view;
		}

		/// <summary>
		/// For server rows, prefixes the name with its list index; for example, index 2 and name A
		/// give " 2. A", because "{0,3}" pads "2." to three characters. An index of 0 or less gives
		/// three spaces. Action rows return the name unchanged.
		/// </summary>
		String GetPositionName(Int32 position, String name, String profileName) {
			TryCatchMethod.ActionTryCatch(() => {
				if (_items[position].Port < 0) return ;
				var positionE = RedundancyConnection.GetIndexOfList(position, profileName);
				var num = positionE > 0 ? positionE.ToString() + "." : "";
				name = String.Format("{0,3} {1}", num, name);
			});
			return name;
		}

		/// <summary>
		/// Builds a header line, then the profile's QR string after RegisterCode.EncodeQR, and
		/// shows it in a dialog. Nothing is shown when the profile yields an empty string.
		/// </summary>
		public void ShowProfileQr(String profileName) {
			TryCatchMethod.ActionTryCatch(() => {
				var txt = "TRBOnet Mobile";
				txt += " Encode";
				txt += "\n\r";
				var by = AppData.GetProfileQR(profileName);
				if (!String.IsNullOrEmpty(by)) {
					by = RegisterCode.EncodeQR(by);
					var txt1 = txt + by;
					AlertQRCode.ShowAlert(txt1, profileName);
				}
			});
		}

		/// <summary>
		/// Joins the QR string of every profile from GetAllServersProfile, each followed by \n\r
		/// and left unencoded. The parameter is used only as the dialog title, and nothing is shown
		/// when all strings are empty.
		/// </summary>
		public void ShowAllProfileQr(String profileName) {
			TryCatchMethod.ActionTryCatch(() => {
				var txt = "TRBOnet Mobile";
				txt += "\n\r";
				var text = "";
				foreach (var item in RedundancyConnection.GetAllServersProfile()) {
					var by = AppData.GetProfileQR(item);
					if (!String.IsNullOrEmpty(by))
						text += by + "\n\r";
				}
				if (!String.IsNullOrEmpty(text)) {
					text = txt + text;
					AlertQRCode.ShowAlert(text, profileName);
				}
			});
		}

		public void EditClick(IpsType item) {
			TryCatchMethod.ActionTryCatch(() => {
				// Opens the server dialog prefilled with this item's fields, with the final
				// argument false.
				AlertAddServer.Instance.ShowAlert(ProfileName, item.Name, item.IP, item.Port.ToString(), item.Name, item.SipId, item.Password, item.UseDefaultCredentials,false);
			});
		}

		public void OpenRedudancy(String profileName) {
			EditProfileClick?.Invoke(profileName);
		}

		/// <summary>
		/// Same flow as ShowProfileQr but for a single server of ProfileName, using AppData.GetQR.
		/// </summary>
		public void ShowQR(String name) {
			TryCatchMethod.ActionTryCatch(() => {
				var txt = "TRBOnet Mobile";
				txt += " Encode";
				txt += "\n\r";
				var by = AppData.GetQR(name, ProfileName, true);
				if (!String.IsNullOrEmpty(by)) {
					by = RegisterCode.EncodeQR(by);
					var txt1 = txt + by;
					AlertQRCode.ShowAlert(txt1, name);
				}
			});
		}
	}
}
