/*
 * Shows the settings rows in a modal dialog and reacts to taps on them. OpenSettings keeps the
 * supplied list builder. After each tap that changes what should be shown, the controller calls
 * the builder again and refills the adapter through AddRange, which also replaces _rangeList, the
 * list that tap positions index into. Values are read and changed through
 * MainController.Instance.Settings.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PortSIP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GartaRo
{
    public class SettingsController
    {
        private TableSettings_Adapter _adapter;
        private AndroidX.AppCompat.App.AlertDialog _dialog;
        /// <summary>
        /// Builds the current rows; it is called again after header, description and language taps.
        /// </summary>
        private Func<List<TypeElementSettingsInfo>> _listFunc;

        /// <summary>
        /// Rows currently in the adapter, in display order, so a tap position maps straight to its
        /// row.
        /// </summary>
        protected List<TypeElementSettingsInfo> _rangeList;
        private void CloseDialogSettings()
        {
            _dialog?.Cancel();
            _dialog = null;
        }

        public void OpenSettings(Func<List<TypeElementSettingsInfo>> listFunc)
        {
			_listFunc = listFunc;
			var view = LayoutInflater.From(NavigationUi.Instance.AppActivityMain).Inflate(Resource.Layout.winSettings, null);
            AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(NavigationUi.Instance.AppActivityMain);
            builder.SetView(view);
            ListView lv = view.FindViewById<ListView>(Resource.Id.listView);
            TextView tv = view.FindViewById<TextView>(Resource.Id.btnOk);
            // The adapter starts empty and is filled by AddRange with the builder's first result.
            _adapter = new TableSettings_Adapter(NavigationUi.Instance.CurrentActivity, Resource.Layout.winSettingsCell, new List<TypeElementSettingsInfo>());
            List<TypeElementSettingsInfo> temp = _listFunc();
            AddRange(temp);
            lv.Adapter = _adapter;
            lv.ItemClick += (c, e) =>
            {
                OpenItem(e.Position);
            };
            tv.Text = Localize.CurrentLanguage.Ok.ToUpper();
            tv.Click += (c, e) => CloseDialogSettings();
            // The back button does not dismiss the dialog, but touching outside it does; the OK
            // button cancels it through CloseDialogSettings.
            builder.SetCancelable(false);
            _dialog = builder.Create();
            _dialog.SetCanceledOnTouchOutside(true);
            _dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            _dialog.Show();
        }
		private void OpenItem(int position)
		{
			// A row can match more than one check below. After a header or description tap the
			// list is rebuilt, so the later checks read the new row at the same position.
			if(_rangeList[position].Description | _rangeList[position].Header)
			{
				SwitchElemetnHeader headerType = _rangeList[position].HeaderType;
				MainController.Instance.Settings.UpdateTableValues(headerType);
				AddRange(_listFunc());
			}
			if (_rangeList[position].CurrentElement == TypeElementInput.SwitchButton || _rangeList[position].CurrentElement == TypeElementInput.BoxButton)
			{
				// Toggles by negating the value currently stored for the row's switch.
				bool? value = MainController.Instance.Settings.ValueSetting(_rangeList[position].CurrentSwitchElemetn);
				SwitchClick(!value.Value, position);
			}
			if (_rangeList[position].CurrentElement == TypeElementInput.DetailButton || _rangeList[position].CurrentElement == TypeElementInput.Radio)
			{
				MainController.Instance.Settings.ValueSetting(_rangeList[position].CurrentSwitchElemetn, true);
				_adapter.NotifyDataSetChanged();
			}
			if (_rangeList[position].CurrentElement == TypeElementInput.LanguageButton && _rangeList[position].CurrentSwitchElemetn == SwitchElemetnName.Language)
			{
				string temp = "";
				// Moves to the language after the current one, saves it and refreshes the main
				// screen text; UpdateTextState runs only when PTTSessionId is -1.
				Localize.GetNextLanguage(out temp, MainController.Instance.CurrentLanguageString);
				MainController.Instance.CurrentLanguageString = temp;
				MainController.Instance.MainViewController.SetText();
				if (AppData.PTTData.PTTSessionId == -1)
					MainController.Instance.MainViewController.UpdateTextState();
				AddRange(_listFunc());
			}

		}
		  private void SwitchClick(bool state, int indexPath)
         {
             // Positions past the end of the current list are ignored.
             if (indexPath >= _rangeList.Count)
                 return;
             if (state)
             {
                 MainController.Instance.Settings.ValueSetting(_rangeList[indexPath].CurrentSwitchElemetn, true);
             }
             else
             {
                 // Turning a codec off is refused when it would leave no codec: with a count of 1,
                 // a dialog is shown and the codec stays on.
                 if (_rangeList[indexPath].IsCodec)
                 {
                     if (MainController.Instance.Settings.GetCountAudioCodecs() > 1)
                     {
                         MainController.Instance.Settings.ValueSetting(_rangeList[indexPath].CurrentSwitchElemetn, false);
                     }
                     else
                     {
                         MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.Setting_YouMustSelectAtLeastOneCodec, null, "TRBO.SOS", "");
                     }
                 }
                 else
                 {
                     MainController.Instance.Settings.ValueSetting(_rangeList[indexPath].CurrentSwitchElemetn, false);
                 }

             }
             _adapter.NotifyDataSetChanged();
         }

        private void ClearRange()
        {
            _adapter.Clear();
            _adapter.NotifyDataSetChanged();
        }
        private void AddRange(List<TypeElementSettingsInfo> rangeList, bool dontReload = false)
        {
            // Replaces the row list and the adapter contents together, so tap positions stay
            // aligned with the rows.
            _rangeList = rangeList;
            ClearRange();
            int run = 0;
            foreach(var item in rangeList)
            {
                _adapter.Insert(item, run);
                run++;
            }
            _adapter.NotifyDataSetChanged();
        }

	}
}
