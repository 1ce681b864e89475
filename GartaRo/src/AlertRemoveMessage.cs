/*
 * Shows a yes/no confirmation dialog with a question, a checkbox and two text labels acting as
 * buttons, each reporting the checkbox state to its callback. Every instance tracks its own dialog
 * in an instance field, and ShowAlert closes the previous one before building the next. Colours of
 * the text, the button strip and the labels follow the night-mode flag.
 */
using System;

using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Gms.Common;
using Android.Util;
using Xamarin.Essentials;
using Android.Net;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;

namespace GartaRo
{
    /// <summary>
    /// Сообщения
    /// </summary>
    public class AlertRemoveMessage
    {
        /// <summary>
        /// Dialog opened last by this instance; null when none is showing.
        /// </summary>
        AlertDialog _dialogShowInput;

        /// <summary>
        /// Cancels the tracked dialog if there is one, then drops the reference, so repeated calls
        /// only set null again.
        /// </summary>
        public void CloseDialogeIp()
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
        /// actionYes and actionNo may be null; each receives whether the checkbox was ticked at the
        /// moment of the tap.
        /// </summary>
        public void ShowAlert(Action<bool> actionYes, Action<bool> actionNo, string tittle, string checkBoxText, string textButtonYes, string textButtonNo)
        {
            TryCatchMethod.ActionTryCatch(() =>
                                          {
                                              bool night = MainController.Instance.NightMode;

                                              CloseDialogeIp();

                                              LayoutInflater inflater = LayoutInflater.From(NavigationUi.Instance.CurrentContext);
                                              View dialogView = inflater.Inflate(Resource.Layout.AlertDeleteMessage, null);

                                              AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, night ? Resource.Style.Theme_PopupTheme_Dark : Resource.Style.Theme_PopupTheme);
                                              dialogBuilder.SetView(dialogView);

                                              TextView textInfo = dialogView.FindViewById<TextView>(Resource.Id.textViewQuestion);

                                              CheckBox checkbox = dialogView.FindViewById<CheckBox>(Resource.Id.checkBox);

                                              // Reset on every show, so a tick from an earlier
                                              // dialog does not carry over.
                                              checkbox.Checked = false;

                                              LinearLayout linearLayoutButtons = dialogView.FindViewById<LinearLayout>(Resource.Id.linearLayoutButtons);

                                              // The button strip background follows the theme:
                                              // night grey at night, white grey otherwise.
                                              var colorB = night ? ColorInfo.NightGrey : ColorInfo.WhiteGrey;
                                              linearLayoutButtons.SetBackgroundColor(colorB);

                                              TextView textViewYes = dialogView.FindViewById<TextView>(Resource.Id.textViewYes);

                                              TextView textViewNo = dialogView.FindViewById<TextView>(Resource.Id.textViewNo);

                                              Color colorText = night ? ColorInfo.TextSelectedNight : Color.Black;

                                              textInfo.Text = tittle;
                                              textInfo?.SetTextColor(colorText);
                                              checkbox.Text = checkBoxText;
                                              checkbox?.SetTextColor(colorText);
                                              Color colorTextButtons = night ? ColorInfo.AppBlue : ColorInfo.AppBlueLight;
                                              textViewYes?.SetTextColor(colorTextButtons);
                                              textViewNo?.SetTextColor(colorTextButtons);

                                              textViewYes.Text = textButtonYes;

                                              textViewNo.Text = textButtonNo;

                                              // These labels are plain views, not builder buttons,
                                              // so the dialog does not dismiss itself and the
                                              // handler must close it.
                                              textViewYes.Click += (sender, e) =>
                                                                   {
                                                                       // Closing before the callback means a callback that
                                                                       // calls ShowAlert again on this instance keeps its
                                                                       // new dialog; in the other order that new dialog
                                                                       // would be cancelled right after opening.
                                                                       CloseDialogeIp();
                                                                       actionYes?.Invoke(checkbox.Checked);
                                                                   };


                                              textViewNo.Click += (sender, e) =>
                                                                  {
                                                                      CloseDialogeIp();
                                                                      // Also passes the checkbox state, so a caller can
                                                                      // tell a ticked No from an unticked one.
                                                                      actionNo?.Invoke(checkbox.Checked);

                                                                  };


                                              _dialogShowInput = dialogBuilder.Create();

                                              _dialogShowInput.Show();
                                          });
        }
    }
}
