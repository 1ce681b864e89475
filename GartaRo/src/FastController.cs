/*
 * Drives three quick-message dialogs: the message list, a text-input dialog for adding a message,
 * and a delete confirmation. Each dialog is kept in its own field. Every method that opens one
 * first calls CloseAllDialogs, so only one of them is held open at a time. Messages live in
 * AppData.FastMessages. Adding or deleting changes that list, saves it through
 * MessageParser.SaveDataFastMessages when it changed, and then calls FastClick to rebuild and
 * reopen the list dialog. Tapping a text row hands its text to SendMessage and closes everything.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using HelperLib;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace GartaRo
{
    public class FastController
    {
        /// <summary>
        /// Rebuilt on every FastClick. The click handlers read items from it by the tapped
        /// position, so it must match the list view currently shown.
        /// </summary>
        protected FastAdapter _adapter;
        protected Dialog _dialogDelete;
        protected AlertDialog _dialog;
        protected AlertDialog _dialogShowInput;
        /// <summary>
        /// Receives the chosen message text. It is invoked only when set.
        /// </summary>
        public Action<string> SendMessage;
        

        /// <summary>
        /// Cancels the delete dialog if one exists and clears the field, so repeated calls do
        /// nothing.
        /// </summary>
        protected void CloseDialogDelete()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _dialogDelete?.Cancel();
                _dialogDelete = null;
            });
        }

        protected void CloseDialogFast()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _dialog?.Cancel();
                _dialog = null;
            });
        }

        /// <summary>
        /// Same cancel-then-clear pattern as the other close helpers, applied to the input dialog.
        /// </summary>
        public void CloseDialogeAdd()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _dialogShowInput?.Cancel();
                _dialogShowInput = null;
            });
        }

        /// <summary>
        /// Closes every dialog this controller holds; each close step is independent of the others.
        /// </summary>
        public void CloseAllDialogs()
        {
            CloseDialogFast();
            CloseDialogeAdd();
            CloseDialogDelete();
        }
                
        public void ShowAdd()
        {
            TryCatchMethod.ActionTryCatch(() => {
                
                bool nightMode = MainController.Instance.NightMode;
                                
                // Closes the list dialog before the input dialog replaces it.
                CloseAllDialogs();

                var inflater = LayoutInflater.From(NavigationUi.Instance.CurrentContext);

                var viewInput = inflater.Inflate(Resource.Layout.view_input, null);

                var alertAdd = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Style.NightAlertDialog : Resource.Style.DayAlertDialog);

                alertAdd.SetView(viewInput);

                var fastInput = viewInput.FindViewById<EditText>(Resource.Id.fastInput);

                var enterTitle = viewInput.FindViewById<TextView>(Resource.Id.title);
                var textColor = nightMode ? ColorInfo.TextSelectedNight : Android.Graphics.Color.Black;
                enterTitle.SetTextColor(textColor);
                enterTitle.Text = Localize.CurrentLanguage.Text_PleaseEnterText;

                // The dialog is not cancelable, so only the two buttons close it. OK clears the
                // field first, since the button press dismisses the dialog by itself, and then
                // passes the typed text on.
                alertAdd.SetCancelable(false).SetPositiveButton(Localize.CurrentLanguage.Ok.ToUpper(), (a, v) =>
                {
                    _dialogShowInput = null;
                    AddFastMessage(fastInput.Text);
                })
                .SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), (a, v) =>
                {
                    // Cancel returns the user to a freshly built message list.
                    CloseAllDialogs();
                    FastClick();
                });


                _dialogShowInput = alertAdd.Create();
                _dialogShowInput.Show();
            });
        }

        /// <summary>
        /// Empty or null text is ignored, and then the list is not reopened. A new text is inserted
        /// at index 0, so it shows first. If "Hi" is already stored, nothing is inserted or saved,
        /// but the list still reopens.
        /// </summary>
        protected void AddFastMessage(string text)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (!string.IsNullOrEmpty(text))
                {
                    if (!AppData.FastMessages.Contains(text))
                    {
                        AppData.FastMessages.Insert(0, text);
                        MessageParser.Instance.SaveDataFastMessages();
                    }
                    FastClick();
                }
            });
        }

        /// <summary>
        /// Removes the stored message equal to the text and saves, then reopens the list whether or
        /// not anything was removed.
        /// </summary>
        public void EventDeleteClick(string text)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (AppData.FastMessages.Contains(text))
                {
                    AppData.FastMessages.Remove(text);
                    MessageParser.Instance.SaveDataFastMessages();
                }
                FastClick();
            });
        }

        /// <summary>
        /// Only Text rows can be long-pressed for deletion. The Add row and any other type return
        /// without effect.
        /// </summary>
        public void OnListAdapterLongClick(object sender, AdapterView.ItemLongClickEventArgs itemclickEvent)
        {
            TryCatchMethod.ActionTryCatch(() => {

                var item = _adapter.GetItem(itemclickEvent.Position);
                switch (item.ElemtntType)
                {
                    case HelperLib.FastEnum.Add:
                        return;
                    case HelperLib.FastEnum.Text:
                        break;
                    default:
                        return;
                }

                CloseAllDialogs();
                string title = Localize.CurrentLanguage.AlertTextMessage_Delete + ": " + item.Text;
                // Confirming deletes by the item's text rather than its position. FastClick is
                // also passed to the dialog helper.
                _dialogDelete = MainController.Instance.ShowDialogOkNo(title, () => EventDeleteClick(item.Text), Localize.CurrentLanguage.AlarmMessage_AreYouSure, 
                    "", "", FastClick, "");
            });
        }

        /// <summary>
        /// An Add row opens the input dialog. A Text row sends its text and then closes all
        /// dialogs. Any other type is ignored.
        /// </summary>
        public void OnListAdapterItemClick(object sender, AdapterView.ItemClickEventArgs itemclickEvent)
        {
            TryCatchMethod.ActionTryCatch(() => {
                var item = _adapter.GetItem(itemclickEvent.Position);
                switch (item.ElemtntType)
                {
                    case HelperLib.FastEnum.Add:
                        ShowAdd();
                        return;
                    case HelperLib.FastEnum.Text:
                        break;
                    default:
                        return;
                }
                // The text is sent before the dialogs close.
                SendMessage?.Invoke(item.Text);
                CloseAllDialogs();
            });
        }

    
        /// <summary>
        /// Builds a fresh adapter and view from the current stored messages, then shows them in a
        /// new list dialog. Calling it again replaces any open dialog.
        /// </summary>
        public void FastClick()
        {
            TryCatchMethod.ActionTryCatch(() => {
                CloseAllDialogs();

                var listItems = new List<FastItemType>();

                var itemAdd = new FastItemType
                {
                    Text = Localize.CurrentLanguage.ADD,
                    ElemtntType = HelperLib.FastEnum.Add
                };

                // One Text row per stored message, in stored order, so the newest added message
                // comes first.
                foreach (var item in AppData.FastMessages)
                {
                    listItems.Add(new FastItemType
                    {
                        Text = item,
                        ElemtntType = HelperLib.FastEnum.Text
                    });
                }

                _adapter = new FastAdapter(NavigationUi.Instance.CurrentActivity, listItems);
                var nightMode = MainController.Instance.NightMode;

                var inflater = LayoutInflater.From(NavigationUi.Instance.AppActivityMain);
                var view = inflater.Inflate(Resource.Layout.view_fast, null);
                var viewFon = view.FindViewById<LinearLayout>(Resource.Id.viewFon);
                if ((viewFon) != null)
                    viewFon.SetBackgroundResource(nightMode ? Resource.Drawable.round_layout_bg_night : Resource.Drawable.round_layout_bg);

                var builder = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Style.NightAlertDialog : Resource.Style.DayAlertDialog);

                builder.SetView(view);

                var layoutTitle = view.FindViewById<LinearLayout>(Resource.Id.layoutTitle);
                var title = view.FindViewById<TextView>(Resource.Id.title);

                var listView = view.FindViewById<ListView>(Resource.Id.fatsListView);

                // No selection mode and no focus, so a tap acts as a plain command and leaves no
                // highlighted row.
                listView.ChoiceMode = ChoiceMode.None;

                listView.Selected = false;
                listView.Focusable = false;

                var textCancel = view.FindViewById<TextView>(Resource.Id.textCancel);
                var textCreateNew = view.FindViewById<TextView>(Resource.Id.textCreateNew);
                var devider = view.FindViewById(Resource.Id.devider);

                layoutTitle.SetBackgroundResource(nightMode ? Resource.Drawable.round_left_night : Resource.Drawable.round_left);

                var colorGreen = new Android.Graphics.Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Color.liteGreen : Resource.Color.darkenGreen));

                textCancel.SetTextColor(colorGreen);
                textCreateNew.SetTextColor(colorGreen);
                devider.SetBackgroundColor(colorGreen);


                listView.Adapter = _adapter;

                // The handlers are attached to a newly inflated list view each time, so
                // subscriptions do not pile up on one view.
                listView.ItemClick += OnListAdapterItemClick;
                listView.ItemLongClick += OnListAdapterLongClick;

                var colorTitle = nightMode ? ColorInfo.TitleText : Android.Graphics.Color.White;
                title.SetTextColor(colorTitle);
                title.Text = Localize.CurrentLanguage.QuickMessages;

                textCancel.Text = Localize.CurrentLanguage.Cancel.ToUpper();
                textCreateNew.Text = Localize.CurrentLanguage.CreateNew.ToUpper();

                // Cancel closes only the list dialog. Create new opens the input dialog, which
                // closes the list itself.
                textCancel.Click += (a, v) => {
                    CloseDialogFast();
                };
                textCreateNew.Click += (a, v) => {
                    ShowAdd();
                };   
                builder.SetCancelable(false);

                _dialog = builder.Create();
                // Touching outside the dialog dismisses it.
                _dialog.SetCanceledOnTouchOutside(true);
                // A transparent window background lets the layout's own rounded background
                // drawables show.
                _dialog.Window.SetBackgroundDrawable( new ColorDrawable( Android.Graphics.Color.Transparent));
                _dialog.Show();
            });
        }
    }
}
