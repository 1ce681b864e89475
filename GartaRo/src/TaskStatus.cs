/*
 * Shows a dialog that lists the job statuses a task can move to, then sends the chosen one. Open
 * builds the list from AppData.SortedTaskStatusList, wraps it in a TaskAdapter and shows an
 * AlertDialog. An item click stores the index in the static SelectedPosition, which the adapter
 * also reads to highlight the row, and enables the Send button. Send passes the picked item and
 * the task id to MainController.Instance.TaskBoxElement.SendMessage and closes the dialog. Open
 * must run first, because it sets the adapter, TaskId and SendButton that the click handlers use.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using PortSip;
using MelriLix;
using Button = Android.Widget.Button;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace GartaRo
{
    public class TaskStatus
    {
        protected TaskAdapter _adapter;
        protected Dialog _dialogDelete;
        /// <summary>
        /// Shared by all instances and by TaskAdapter.GetView; -1 means no row is selected.
        /// </summary>
        public static int SelectedPosition = -1;
        protected string TaskId;
        protected AlertDialog _dialog;
        protected AlertDialog _dialogShowInput;

        private TextView _sendButton;

        protected void CloseDialogDelete()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                // The null-conditional call makes closing an already closed dialog a no-op, and
                // clearing the field lets the next Open start fresh.
                _dialogDelete?.Cancel();
                _dialogDelete = null;

            });

        }
        protected void CloseDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _dialog?.Cancel();
                _dialog = null;

            });
        }

        public void CloseDialogeAdd()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                if (_dialogShowInput != null)
                {
                    _dialogShowInput.Cancel();

                }
                _dialogShowInput = null;

            });

        }

        /// <summary>
        /// Clearing SelectedPosition first keeps an earlier selection from being highlighted or
        /// sent in the next dialog.
        /// </summary>
        public void CloseAllDialogs()
        {
            SelectedPosition = -1;
            CloseDialog();
            CloseDialogeAdd();
            CloseDialogDelete();
        }


        private void SetTaskStatus()
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                // With no selection, Send does nothing and the dialog stays open.
                if (SelectedPosition == -1) return;
                // GetItem reads the base ArrayAdapter's list, which here is the same list Open
                // passed to the adapter.
                var item = _adapter.GetItem(SelectedPosition);
                MainController.Instance.TaskBoxElement.SendMessage(item, TaskId);
                CloseDialog();
            });
        }


        /// <summary>
        /// A long click and a plain click do the same thing: enable Send, store the index, and
        /// redraw the rows so the highlight moves.
        /// </summary>
        public void OnListAdapterLongClick(object sender, AdapterView.ItemLongClickEventArgs itemclickEvent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetSendColor(true);
                SelectedPosition = itemclickEvent.Position;
                var item = _adapter.GetItem(SelectedPosition);
                _adapter.NotifyDataSetChanged();
            });
        }

        public void OnListAdapterItemClick(object sender, AdapterView.ItemClickEventArgs itemclickEvent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetSendColor(true);
                SelectedPosition = itemclickEvent.Position;
                var item = _adapter.GetItem(SelectedPosition);
                _adapter.NotifyDataSetChanged();
            });
        }

        private TextView SendButton
        {
            get => _sendButton;
            set => _sendButton = value;
        }
        private void SetSendColor(bool active)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // An active Send button is AppBlue at night and AppBlueLight by day; an inactive
                // one uses ColorCancelInactiveNight.
                var color = active
                    ? ((MainController.Instance.NightMode) ? ColorInfo.AppBlue : ColorInfo.AppBlueLight)
                    : ((MainController.Instance.NightMode) ? ColorInfo.ColorCancelInactiveNight : ColorInfo.ColorCancelInactiveNight);
                SendButton.SetTextColor(color);
                // Clickable false stops the button from taking taps until an item is chosen.
                SendButton.Clickable = active;
            });

        }

        public void Open(JobStateType currentState, string statusName, string taskId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Starts from a clean state: earlier dialogs are cancelled and the selection is
                // reset.
                CloseAllDialogs();
                TaskId = taskId;
                var items = new List<ChangeStatusType>();
                foreach (var item in AppData.SortedTaskStatusList)
                {
                    // From HydroExcavationCall, only the EnrouteToMaintenance and JobComplete
                    // groups are offered; from any other state, EnrouteToMaintenance is dropped.
                    if (currentState == JobStateType.HydroExcavationCall && item.Key != JobStateType.EnrouteToMaintenance && item.Key != JobStateType.JobComplete) continue;
                    if (currentState != JobStateType.HydroExcavationCall && item.Key == JobStateType.EnrouteToMaintenance) continue;
                    // These groups are never offered, whatever the current state.
                    switch (item.Key)
                    {
                        case JobStateType.HydroExcavationCall:
                        case JobStateType.OnSite:
                        case JobStateType.IncompleteJob:
                        case JobStateType.UpdatedToNeoLink:
                        case JobStateType.JobLinking:
                            continue;
                    }
                    foreach (var value in item.Value)
                    {
                        // The status the task already has is left out. It is matched on both state
                        // and name, so a status with the same name under another state still
                        // appears.
                        if (currentState == item.Key && statusName == value) continue;
                        items.Add(new ChangeStatusType { StatusName = value, State = item.Key });
                    }


                }
                // If filtering leaves nothing, an OK dialog says the action is unavailable and no
                // picker opens.
                if (items.Count == 0)
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.Task_PleaseContactYourTRBOnetAdministrator, null, Localize.CurrentLanguage.Task_SorryThisActionIsUnavailable);
                    return;
                }
                _adapter = new TaskAdapter(NavigationUi.Instance.CurrentActivity, items);

                var night = MainController.Instance.NightMode;
                LayoutInflater inflater = LayoutInflater.From(NavigationUi.Instance.AppActivityMain);
                var view = inflater.Inflate(Resource.Layout.choose_status, null);
                var linearClickYellow = view.FindViewById<LinearLayout>(Resource.Id.linear_click_yellow);
                linearClickYellow?.SetBackgroundResource(night ? Resource.Drawable.colorClickYellowNight : Resource.Drawable.colorClickYellow);

                var builder = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, night ? Resource.Style.ThemeNight : Resource.Style.ThemeDay);
                builder.SetView(view);

                var main = view.FindViewById<LinearLayout>(Resource.Id.mainStatus);
                var title = view.FindViewById<TextView>(Resource.Id.title);
                var listView = view.FindViewById<ListView>(Resource.Id.choose_list);
                listView.ChoiceMode = ChoiceMode.None;
                listView.Selected = false;
                listView.Focusable = false;
                var cancel = view.FindViewById<TextView>(Resource.Id.cancel);

                SendButton = view.FindViewById<TextView>(Resource.Id.send);


                var horizontalLine = view.FindViewById(Resource.Id.horizontal_line);

                main.SetBackgroundResource(night ? Resource.Drawable.colorMainStatusNight : Resource.Drawable.colorMainStatus);
                var textColor = MainController.Instance.NightMode ? ColorInfo.AppBlue : ColorInfo.AppBlueLight;
                var titleTextColor = night ? ColorInfo.TitleText : Android.Graphics.Color.White;
                SetSendColor(false);
                cancel.SetTextColor(textColor);

                horizontalLine.SetBackgroundColor(textColor);

                listView.Adapter = _adapter;
                listView.ItemClick += OnListAdapterItemClick;
                listView.ItemLongClick += OnListAdapterLongClick;

                title.SetTextColor(titleTextColor);
                // For task id 42 the title reads the localized TaskStatus text followed by "
                // (42)".
                title.Text = Localize.CurrentLanguage.TaskStatus+" ("+taskId+")";

                cancel.Text = Localize.CurrentLanguage.Cancel.ToUpper();
                SendButton.Text = Localize.CurrentLanguage.Text_Send.ToUpper();


                cancel.Click += delegate
                {
                    CloseDialog();
                };

                SendButton.Click += delegate
                {
                    SetTaskStatus();
                };
                // Attaching a Click handler makes an Android view clickable, so Send is disabled
                // again here after subscribing.
                SetSendColor(false);
                builder.SetCancelable(false);

                _dialog = builder.Create();
                // SetCanceledOnTouchOutside(true) also makes the dialog cancelable again, so
                // touching outside it or pressing Back closes it despite SetCancelable(false).
                _dialog.SetCanceledOnTouchOutside(true);
                // With a transparent window background, only the layout's own background drawables
                // show.
                _dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                _dialog.Show();

            });

        }

    }
}
