/*
 * Lets each screen set the main activity's shared chrome: the top bar label and menu icon, the
 * status and navigation bar colours, the background, the audio panel and the toolbar buttons.
 * Every view is reached through NavigationUi.Instance, and most steps run inside
 * TryCatchMethod.ActionTryCatch. The colour calls form a chain: SetColorBar() picks a resource by
 * night mode, SetColorBar(int) turns it into a Color, and SetColorBar(Color) paints the bar and
 * audio panel before SetStatusBarColor finishes with SetNavigationBarColor. Lifecycle hooks route
 * into the virtual OnActivityCreated(), UpdateTitles and SetSettings members, which subclasses
 * override.
 */
using AndroidBase;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;

namespace GartaRo
{
	/// <summary>
	/// Base screen that drives the shared top bar, status and navigation bars, audio panel and
	/// toolbar buttons of the main activity.
	/// </summary>
	public class BaseFragment : Fragment
	{
		/// <summary>
		/// Toolbar button kinds used by SetStateButtons. The aliases share numeric values. allUsers
		/// equals none, so it gets no icon. archivied and hasArchiviedNew equal archiveEdit, so
		/// they get the ic_archive icon.
		/// </summary>
		public enum addAndFilterType
		{
			filterButton,
			addButton,
			none,
			logButton,
			searchButton,
			ptt,
			filterButtonBlue,
			filterButtonGreen,
			removeButton,
			duplex,
			videoCall,
			sipDialer,
			dtmf,
			reply,
			forward,
			copy,
			archive,
			save,
			muteOn,
			muteOff,
			archiveEdit,
			archiveOff,
			delete_Chat,
			pinOn,
			pinOff,
			recentLast,
			allUsers = none,
			archivied = archiveEdit,
			hasArchiviedNew = archiveEdit
		};
		public enum menuButtonType
		{
			menu,
			back,
			none
		};
		protected int _lastPosition = -1;
		protected virtual void Click(int position)
		{
		}
		/// <summary>
		/// Cleared in OnDestroyView before the base call.
		/// </summary>
		protected bool _viewCreated = false;
		protected virtual void SetSettings()
		{
		}
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return base.OnCreateView(inflater, container, savedInstanceState);
		}
		/// <summary>
		/// Parameterless hook, called from OnViewCreated, that subclasses override instead of the
		/// obsolete framework callback.
		/// </summary>
		public virtual void OnActivityCreated()
		{ }
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
		}
		public virtual void UpdateTitles()
		{}
		/// <summary>
		/// The bar colour is set first because SetColorBar also resets the status and navigation
		/// bars. The label and user-state changes follow, and the menu icon is last.
		/// </summary>
		public void SetDefaulNavigation()
		{
			SetColorBar();
			SetBgMainActivity(Resource.Color.app_main_bg);
			TryCatchMethod.ActionTryCatch(() =>
			{
				NavigationUi.Instance.AppActivityMain.UserState.Visibility = ViewStates.Gone;
				NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = "TRBOnet Mobile";
				NavigationUi.Instance.AppActivityMain.LabelNavigate.Gravity = GravityFlags.CenterVertical;
			});
			SetMenuButtonIco(menuButtonType.menu);
		}
		public void SetColorBar(Color color)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				NavigationUi.Instance.AppActivityMain.NavigationBarPanelElement.SetBackgroundColor(color);
				NavigationUi.Instance.AppActivityMain.AudioPanel.SetBackgroundColor(ColorInfo.AuPlayer);
			});
			// Setting the status bar colour also resets the navigation bar to its night-mode
			// default, so any custom navigation bar colour must be applied after this call.
			SetStatusBarColor(color);
		}
		public void SetBgMainActivity(int resId = Resource.Color.app_main_bg)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				NavigationUi.Instance.AppActivityMain.AppBase.SetBackgroundResource(resId);
			});
		}
		public void SetColorBar()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Night mode selects the dev colour resource; otherwise it selects sdsd.
				int idColor = MainController.Instance.NightMode ? Resource.Color.dev : Resource.Color.sdsd;
				SetColorBar(idColor);
			});
		}
		public void SetColorBar(int idColor)
		{
            TryCatchMethod.ActionTryCatch(() =>
            {
				// ContextCompat.GetColor resolves the resource id against the current context into
				// a packed ARGB int, which the Color constructor wraps.
				int col = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, idColor);
				Color color = new Color(col);
				SetColorBar(color);
            });
        }
		public void SetNavigationBarColor(Color? color = null)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Window bar colours can only be set on API 21 and above; on older devices these
				// calls do nothing.
				if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
				{
					// When no colour is passed, night mode picks NightDarkGrey and day mode picks
					// AppMainBlue. SetStatusBarColor always calls this without an argument, so
					// that default is what it applies.
					if (color == null)
						color = MainController.Instance.NightMode ? ColorInfo.NightDarkGrey : ColorInfo.AppMainBlue;
					NavigationUi.Instance.CurrentActivity.Window.SetNavigationBarColor((Color)color);
				}
			});
		}
		public void SetStatusBarColor(Color color)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
				{
					NavigationUi.Instance.CurrentActivity.Window.SetStatusBarColor(color);
				}
			});
			SetNavigationBarColor();
		}
		public void SetMenuButtonIco(menuButtonType ico)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Each visible case sets Alpha back to 1 so that a button hidden earlier by the
				// none case reappears opaque.
				switch (ico)
				{
					case menuButtonType.back:
						NavigationUi.Instance.AppActivityMain.MenuButtonView.Visibility = ViewStates.Visible;
						NavigationUi.Instance.AppActivityMain.MenuButtonView.SetBackgroundResource(Resource.Drawable.Backbtn);
						NavigationUi.Instance.AppActivityMain.MenuButtonView.Alpha = 1f;
						break;
					case menuButtonType.menu:
						NavigationUi.Instance.AppActivityMain.MenuButtonView.Visibility = ViewStates.Visible;
						NavigationUi.Instance.AppActivityMain.MenuButtonView.SetBackgroundResource(Resource.Drawable.ic_action_menu_3);
						NavigationUi.Instance.AppActivityMain.MenuButtonView.Alpha = 1f;
						break;
					case menuButtonType.none:
						NavigationUi.Instance.AppActivityMain.MenuButtonView.Visibility = ViewStates.Gone;
						// Alpha is cleared as well as visibility; the back and menu cases restore
						// it to 1.
						NavigationUi.Instance.AppActivityMain.MenuButtonView.Alpha = 0f;
						break;
				}
			});
		}
		public override void OnDestroyView()
		{
			// The flag is reset before the base call, so anything the base call triggers already
			// sees the view as gone.
			_viewCreated = false;
			base.OnDestroyView();
		}
		public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// The base call, the subclass hook and hiding the search bar run in this order
				// inside one guarded block. The subclass hook therefore runs before the search
				// component is hidden.
				base.OnViewCreated(view, savedInstanceState);
				OnActivityCreated();
				NavigationUi.Instance.AppActivityMain.HideSearchComponent();
			});
		}
		public void SetStateButtons()
		{
			// An empty array leaves every toolbar slot hidden.
			SetStateButtons(new addAndFilterType[0]);
		}
		/// <summary>
		/// Hides every toolbar button, then shows them in the order given, so the array must not be
		/// longer than ListButtons.
		/// </summary>
		public void SetStateButtons(params addAndFilterType[] buttons)
		{
			// Every slot is hidden first, so slots after buttons.Length stay hidden from any
			// earlier call.
			var listButtons = NavigationUi.Instance.AppActivityMain.ListButtons;
			foreach (var button in listButtons)
			{
				button.Visibility = ViewStates.Gone;
			}
			for (int i = 0; i < buttons.Length; i++)
			{
				// Entry i of the array drives slot i. For example, (searchButton, none, addButton)
				// shows slot 0 with the search icon, leaves slot 1 hidden, and shows slot 2 with
				// the add icon.
				listButtons[i].Visibility = ViewStates.Visible;
				listButtons[i].Alpha = 1f;
				// Zero marks a type that has no icon.
				int source = 0;
				switch (buttons[i])
				{					
					case addAndFilterType.reply: source = Resource.Drawable.ic_menu_reply; break;
					case addAndFilterType.forward: source = Resource.Drawable.ic_menu_forward; break;
					
					case addAndFilterType.copy: source = Resource.Drawable.ic_menu_copy2; break;
					case addAndFilterType.save: source = Resource.Drawable.ic_save_24px; break;
					
					case addAndFilterType.dtmf: source = Resource.Drawable.ic_dtmf_24px; break;

					case addAndFilterType.addButton: source = Resource.Drawable.ic_blue_add; break;

					case addAndFilterType.videoCall: source = Resource.Drawable.ic_videocam_24px; break;


					case addAndFilterType.pinOn: source = Resource.Drawable.ic_pin_on; break;
					case addAndFilterType.pinOff: source = Resource.Drawable.ic_pin_off; break;
					
					
					case addAndFilterType.archive: source = Resource.Drawable.ic_archive_2; break;
					case addAndFilterType.archiveEdit: source = Resource.Drawable.ic_archive; break;

					case addAndFilterType.archiveOff: source = Resource.Drawable.ic_unarchive; break;
					
					case addAndFilterType.muteOn: source = Resource.Drawable.ic_off_sound_24px; break;
					case addAndFilterType.muteOff: source = Resource.Drawable.ic_vol_up_24px; break;

					case addAndFilterType.logButton: source = Resource.Drawable.ic_warning_white; break;
					case addAndFilterType.removeButton: source = Resource.Drawable.ic_delete; break;
					case addAndFilterType.recentLast: source = Resource.Drawable.ic_recent_blue_600_48x48; break;
					// delete_Chat and removeButton share the same delete icon.
					case addAndFilterType.delete_Chat: source = Resource.Drawable.ic_delete; break;
					// filterButton uses the unselected icon, while filterButtonGreen uses the
					// selected one.
					case addAndFilterType.filterButton: source = Resource.Drawable.ic_select_off; break;
					case addAndFilterType.filterButtonGreen: source = Resource.Drawable.ic_select_on ; break;
					case addAndFilterType.searchButton: source = Resource.Drawable.ic_search_white_24dp; break;
					case addAndFilterType.ptt: source = Resource.Drawable.ic_ptt_shadow; break;
					case addAndFilterType.duplex: source = Resource.Drawable.ic_duplex_24px; break;
					case addAndFilterType.sipDialer: source = Resource.Drawable.ic_call_blue_white_fon; break;
					// Types without an icon, such as none, filterButtonBlue and forward-only cases
					// left out of the switch, leave their slot hidden while still taking its
					// index.
					default: source = 0; break;
				}
				// A zero source leaves the slot's previous background in place, but hides the slot
				// again after it was made visible above.
				if (source > 0)
				{
					listButtons[i].SetBackgroundResource(source);
				}
				else
				{
					listButtons[i].Visibility = ViewStates.Gone;
				}
			}
		}
		public void SetPlayerVisible(bool state)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Only acts when the activity allows the player at all; hiding the panel also
				// pauses playback.
				if (NavigationUi.Instance.AppActivityMain.ShowPlayer)
				{
					if (state)
					{
						NavigationUi.Instance.AppActivityMain.AudioPanel.Visibility = ViewStates.Visible;
					}
					else
					{
						MainController.Instance.SoundControl.PauseStartPlayerAudio(true);
						NavigationUi.Instance.AppActivityMain.AudioPanel.Visibility = ViewStates.Gone;
					}
				}
			});
		}
		public void ShowBotBar(bool barState)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// The bottom bar state is passed straight to the main activity.
				NavigationUi.Instance.AppActivityMain.ShowBotBar(barState);
			});
		}
		/// <summary>
		/// Fragment transactions that hide or show this screen refresh the titles and settings
		/// instead of recreating the view.
		/// </summary>
		public override void OnHiddenChanged(bool hidden)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Hiding only closes the search component. Showing also refreshes titles and
				// settings through the virtual hooks.
				if (hidden)
				{
					HideFragment();
				}
				else
				{
					ShowFragment();
				}
				// The base handler runs after the subclass hooks, inside the same guarded block.
				base.OnHiddenChanged(hidden);
			});
		}
		protected virtual void ShowFragment()
		{
			
			TryCatchMethod.ActionTryCatch(() =>
			{
				// The search bar is closed before the titles and settings are refreshed. Both
				// hooks do nothing here unless a subclass overrides them.
				NavigationUi.Instance.AppActivityMain.HideSearchComponent();
				UpdateTitles();
				SetSettings();
			});
		}
		protected virtual void HideFragment()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				NavigationUi.Instance.AppActivityMain.HideSearchComponent();
			});
		}
	}
}
