/*
 * Hosts a single-page tab for choosing a contact to message, built on BaseFragmentTab with one
 * shared instance. OnActivityCreated supplies the page and its title. OnViewCreated resets the
 * bottom bar icon handlers and drives the MessageUserList controller through its load and appear
 * steps. SetSettings then configures the navigation bar with a back button and a search button.
 * Show, hide and destroy forward the matching appear or disappear call to the same controller, and
 * Update reapplies the settings and the localized title.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace GartaRo
{
	public class MessagesUsersActivity : BaseFragmentTab
	{
		protected Action _updateNightMode;
		/// <summary>
		/// Detaches the previously stored handler from EventManager.UpdateNightMode before
		/// attaching the new one, so this property keeps at most one subscription; assigning null
		/// only detaches.
		/// </summary>
		protected Action UpdateNightModeAction
		{
			set
			{
				if(_updateNightMode != null)
					EventManager.UpdateNightMode -= _updateNightMode;
				if(value != null)
					EventManager.UpdateNightMode += value;

				_updateNightMode = value;
			}
		}

		public static MessagesUsersActivity Instance;

		/// <summary>
		/// Creates the fragment on the first call and returns that same object afterwards, so the
		/// static Instance is shared by every caller.
		/// </summary>
		public static MessagesUsersActivity NewInstance()
		{
			if(Instance == null)
				Instance = new MessagesUsersActivity();
			
			return Instance;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ShowBotBar(true);
		}

		public void Update()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				SetSettings();
				UpdateTitles();
			});
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
			Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.Fragment_MessagesUsersList, container, false);
		}

		protected override void Click(int position)
		{
			base.Click(position);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				base.OnViewCreated(view, savedInstanceState);

				NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
				NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
				NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
				NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
				NavigationUi.Instance.AppActivityMain.BarIco5Click = null;

				// The controller gets its load step and then its appear step before SetSettings
				// wires the navigation bar to it.
				MainController.Instance.MessageUserList.ViewDidLoad();
				MainController.Instance.MessageUserList.ViewWillAppear();
				SetSettings();
			});
		}

		protected override void SetSettings()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Returns early unless this tab is the window currently shown, so a background tab
				// does not overwrite the navigation bar.
				if(AppActivity.CurrentWindow != Class.SimpleName)
					return;
				SetDefaulNavigation();
				// Clearing first leaves the back handler as the only subscriber instead of adding
				// one more on every call.
				NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent = null;
				NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent += MainController.Instance.MessageUserList.OnBackClick;
				SetMenuButtonIco(menuButtonType.back);

				SetStateButtons(new addAndFilterType[] { addAndFilterType.searchButton });

				ShowBotBar(true);
			});
		}

		protected override void HideFragment()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// The controller is told it disappears before the base hides the view, and cached
				// images of the MessageUsers type are released afterwards.
				MainController.Instance.MessageUserList.ViewWillDisappear();
				base.HideFragment();
				DataImages.UnloadResources(ResType.MessageUsers);
			});
		}

		protected override void ShowFragment()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				MainController.Instance.MessageUserList.ViewWillAppear();
				base.ShowFragment();
			});
		}

		public override void OnDestroyView()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				MainController.Instance.MessageUserList.ViewWillDisappear();
				base.OnDestroyView();
			});
		}

		public override void UpdateTitles()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Until a pager adapter has been set there is nothing to retitle, so the call does
				// nothing.
				if(_pagerAdapter == null)
					return;
				_titles = new[] { Localize.CurrentLanguage.Text_ChooseContact };
				_pagerAdapter.UpdateTitles(_titles);
			});
		}

		public override void OnActivityCreated()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_adapters = new Fragment[]
				{
					TableUserList.NewInstance
				};

				_titles = new[] { Localize.CurrentLanguage.Text_ChooseContact };
				CreateAdapters();
			});
		}

	}
}
