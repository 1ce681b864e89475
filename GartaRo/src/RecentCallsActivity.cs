/*
 * Hosts the recent-calls tab as a one-page pager fragment and keeps the shared navigation bar in
 * step with the recent-calls controller's current view: root list, details or recordings.
 * Lifecycle callbacks pass appear and disappear notices to MainController.Instance.RecentCalls.
 * Showing and configuring are skipped unless AppActivity.CurrentWindow equals this class's simple
 * name. SetSettings clears and rewires the bar icon handlers for the current view type, then
 * refreshes the single pager title through UpdateTitles. One field tracks the open confirmation
 * dialog, so each new prompt cancels the last.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using GartaRo;
using static GartaRo.BaseFragment;

namespace GartaRo
{
    public class RecentCallsActivity : BaseFragmentTab
    {
        /// <summary>
        /// Shared instance; NewInstance creates it on the first call and returns that same object
        /// on every later call.
        /// </summary>
        public static RecentCallsActivity Instance = null;
        public static RecentCallsActivity NewInstance()
        {
            if (Instance == null) Instance = new RecentCallsActivity();
            return Instance;
        }

        /// <summary>
        /// Latest confirmation dialog, kept so CloseAlerts can cancel it before another prompt
        /// opens or when the view is destroyed.
        /// </summary>
        Dialog _dialog;

        public override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnCreate(savedInstanceState);
                // When another window is current, the fragment is created without showing the
                // bottom bar.
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                ShowBotBar(true);
            });
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.FragmentTab, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                // The controller is told the view appeared, then the bar is set up for the
                // controller's current type.
                MainController.Instance.RecentCalls.ViewWillAppear();
                SetSettings();
            });
        }

        /// <summary>
        /// Public entry point that reapplies SetSettings for whatever CurrentType the controller
        /// now holds.
        /// </summary>
        public void UpdateMenu()
        {
            SetSettings();
        }

        /// <summary>
        /// Back handler wired only in the details and records views. Details returns through
        /// AddAllData, records through RecordsBack, and any other type does nothing.
        /// </summary>
        public void MenuBackClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (MainController.Instance.RecentCalls.CurrentType)
                {
                    case TypeWindow.RecentDetails:
                        MainController.Instance.RecentCalls.AddAllData();
                        break;
                    case TypeWindow.RecentRecords:
                        MainController.Instance.RecentCalls.RecordsBack();
                        break;
                }
            });
        }

        protected void PlayBackRecords()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.RecentCalls.PlayBackRecords(true);
            });
        }

        protected override void SetSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                // Both icon handlers are nulled first because the cases below attach with +=.
                // Without this, repeated SetSettings calls would stack handlers, and one tap would
                // run several.
                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;

                switch (MainController.Instance.RecentCalls.CurrentType)
                {
                    case TypeWindow.RecentRoot:
                        NavigationUi.Instance.AppActivityMain.OpenMenuEvent();
                        SetDefaulNavigation();
                        SetStateButtons();
                        NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = "TRBOnet Mobile";
                        // With the voice recorder, icon 1 plays recordings and icon 2 asks to
                        // clear all, matching the recentLast, removeButton order. Without it, icon
                        // 1 alone asks to clear all.
                        if (AppData.CurrentRegisterService.VoiceRecorder)
                        {
                            NavigationUi.Instance.AppActivityMain.BarIco1Click += PlayBackRecords;
                            NavigationUi.Instance.AppActivityMain.BarIco2Click += RemoveAllDialog;
                            SetStateButtons(new addAndFilterType[] { addAndFilterType.recentLast, addAndFilterType.removeButton });
                        }
                        else
                        {
                            NavigationUi.Instance.AppActivityMain.BarIco1Click += RemoveAllDialog;
                            SetStateButtons(new addAndFilterType[] { addAndFilterType.removeButton });
                        }
                        break;
                    case TypeWindow.RecentDetails:
                        NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = MainController.Instance.RecentCalls.GetDetailName;
                        // The menu button is reset before attaching MenuBackClick, for the same
                        // stacking reason as the icon handlers.
                        NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent = null;
                        NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent += MenuBackClick;
                        // In details only icon 1 is wired, to RemoveDialog, and icon 2 stays null.
                        NavigationUi.Instance.AppActivityMain.BarIco1Click += RemoveDialog;
                        SetStateButtons(new addAndFilterType[] { addAndFilterType.removeButton });
                        SetMenuButtonIco(menuButtonType.back);
                        break;
                    case TypeWindow.RecentRecords:
                        NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = MainController.Instance.RecentCalls.GetDetailName;
                        NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent = null;
                        NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent += MenuBackClick;
                        // The records view attaches no icon handlers and passes no button states.
                        SetStateButtons();
                        SetMenuButtonIco(menuButtonType.back);
                        break;
                }
                // These run after every case, including an unmatched type, which leaves both icon
                // handlers null.
                ShowBotBar(true);
                UpdateTitles();
            });
        }

        private void CloseAlerts()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // _dialog is not reset after cancelling, so a later call cancels the same dialog
                // object again.
                if (_dialog != null)
                {
                    _dialog.Cancel();
                }
            });
        }

        protected void RemoveAllDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CloseAlerts();
                // ClearAllRecent is handed to the OK/No dialog as its action, and the returned
                // dialog replaces the tracked one.
                _dialog = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.DeleteRecentAllItems, MainController.Instance.RecentCalls.ClearAllRecent);
            });
        }

        protected void RemoveDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CloseAlerts();
                // Uses the same prompt text as RemoveAllDialog but passes RemoveAll as the action.
                _dialog = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.DeleteRecentAllItems, MainController.Instance.RecentCalls.RemoveAll);
            });
        }

        protected override void HideFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The controller is told of the disappearance before the base hides the fragment,
                // then button images are unloaded. Unlike ShowFragment, there is no CurrentWindow
                // check.
                MainController.Instance.RecentCalls.ViewWillDisappear();
                base.HideFragment();
                AndroidBase.DataImages.UnloadResources(AndroidBase.ResType.Button);
            });
        }

        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowFragment();
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                MainController.Instance.RecentCalls.ViewWillAppear();
            });
        }

        public override void OnDestroyView()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.RecentCalls.ViewWillDisappear();
                MainController.Instance.RecentCalls.OnDestroyView();
                CloseAlerts();
            });
            // The base teardown sits outside the wrapped block and runs last, after the controller
            // and dialog cleanup.
            base.OnDestroyView();
        }

        public override void UpdateTitles()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Before OnActivityCreated builds the adapter, titles cannot be pushed, so the
                // method returns.
                if (_pagerAdapter == null) return;
                string title = string.Empty;
                // For example, RecentDetails yields ShowDetails in upper case, while RecentRoot
                // keeps Menu_RecentCalls unchanged. An unmatched type leaves the empty title.
                switch (MainController.Instance.RecentCalls.CurrentType)
                {
                    case TypeWindow.RecentDetails:
                        title = Localize.CurrentLanguage.ShowDetails.ToUpper();
                        break;
                    case TypeWindow.RecentRecords:
                        title = Localize.CurrentLanguage.ConversationDetails.ToUpper();
                        break;
                    case TypeWindow.RecentRoot:
                        title = Localize.CurrentLanguage.Menu_RecentCalls;
                        break;
                }
                _titles = new string[] { title };
                _pagerAdapter.UpdateTitles(_titles);
            });
        }

        public override void OnActivityCreated()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A single page, so _titles holds one entry in step with _adapters. UpdateTitles
                // keeps that one-element shape.
                _adapters = new AndroidX.Fragment.App.Fragment[] { TableRecentCalls.NewInstance };
                _titles = new string[] { Localize.CurrentLanguage.Menu_RecentCalls };
                CreateAdapters();
            });
        }

    }
}
