/*
 * Shows a themed dialog with a QR code built from a string, a title and an info line, and can send
 * the same code to the system print service. ShowAlert first closes any dialog held in the shared
 * static field, then inflates the layout, renders the code through GenerateQR and stores the new
 * dialog in that field. The Print button clears the field and calls PrintPhoto, which renders the
 * code again rather than reusing the shown bitmap; Cancel goes through CloseDialogeIp. Because the
 * field is static, only one of these dialogs is tracked at a time across the app.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Gms.Vision;
using ZXing.Common;
using ZXing;
using Android.Net;
using Android;
using Android.Runtime;
using Android.OS;

using Android.Gms.Common.Apis;

using Xamarin.Essentials;
using Android.Views;
using AndroidX.Core.App;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.Print;
using Log = Android.Util.Log;

namespace GartaRo
{
    public class AlertQRCode
    {
        /// <summary>
        /// Shared by all callers: holds the dialog opened last by ShowAlert, or null after it has
        /// been closed or printed.
        /// </summary>
        private static AlertDialog _dialogShowInput;


        /// <summary>
        /// Cancels the tracked dialog if there is one and then clears the field, so a second call,
        /// or a call with nothing open, only sets null again.
        /// </summary>
        public static void CloseDialogeIp()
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

        public static void PrintPhoto(string name, string codeValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
                                          {
                                              // The name passed in becomes the print job name, and
                                              // the bitmap is built fresh from codeValue.
                                              PrintHelper photoPrinter = new PrintHelper(NavigationUi.Instance.CurrentContext);
                                              // Fit mode scales the whole 600 by 600 image onto
                                              // the page without cropping it.
                                              photoPrinter.ScaleMode = PrintHelper.ScaleModeFit;
                                              photoPrinter.PrintBitmap(name, GenerateQR(codeValue));
                                          });
        }

        private static Bitmap GenerateQR(string codeValue)
        {
            // A 600 by 600 pixel bitmap with a margin of 5; a new options object per call means
            // the hint below goes into an empty dictionary, so Add never meets a duplicate key.
            EncodingOptions encodingOptions = new EncodingOptions() {Width = 600, Height = 600, Margin = 5};
            // Forces UTF-8, so any characters of codeValue outside ASCII are written into the QR
            // payload as UTF-8 bytes.
            encodingOptions.Hints.Add(EncodeHintType.CHARACTER_SET, "utf-8");
            BarcodeWriter qr = new BarcodeWriter();
            qr.Format = BarcodeFormat.QR_CODE;
            qr.Options = encodingOptions;
            Bitmap qrImage = qr.Write(codeValue);
            return qrImage;
        }

        public static void ShowAlert(string codeValue, string name)
        {
            // Uses the localized scan hint as the info text.
            ShowAlert(codeValue, name, Localize.CurrentLanguage.ScanQR);
        }

        public static void ShowAlert(string codeValue, string name, string textInfo)
        {
            TryCatchMethod.ActionTryCatch(() =>
                                          {
                                              // Closes any earlier QR dialog first, so the static
                                              // field never loses track of a dialog still on
                                              // screen.
                                              CloseDialogeIp();
                                              bool night = MainController.Instance.NightMode;
                                              LayoutInflater inflater = LayoutInflater.From(NavigationUi.Instance.CurrentContext);
                                              View dialogView = inflater.Inflate(Resource.Layout.AlertQrCode, null);

                                              // Night mode picks the dark popup theme and white
                                              // text below; otherwise the light theme with black
                                              // text.
                                              AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, night ? Resource.Style.Theme_PopupTheme_Dark : Resource.Style.Theme_PopupTheme);

                                              dialogBuilder.SetView(dialogView);

                                              Color colorText = night ? Color.White : Color.Black;

                                              ImageView qr = dialogView.FindViewById<ImageView>(Resource.Id.imageViewQr);

                                              TextView textViewTittle = dialogView.FindViewById<TextView>(Resource.Id.textTittle);

                                              TextView textViewInfo = dialogView.FindViewById<TextView>(Resource.Id.textInfo);

                                              textViewInfo.Text = textInfo;

                                              textViewTittle.SetTextColor(colorText);

                                              textViewInfo.SetTextColor(colorText);

                                              textViewTittle.Text = name;

                                              Bitmap qrImage = GenerateQR(codeValue);

                                              qr.SetImageBitmap(qrImage);

                                              dialogBuilder.SetPositiveButton(Localize.CurrentLanguage.Print.ToUpper(), (sender, e) =>
                                                                                                                        {
                                                                                                                            // Builder buttons dismiss the dialog on their own,
                                                                                                                            // so only the field is cleared before printing.
                                                                                                                            _dialogShowInput = null;
                                                                                                                            PrintPhoto(name, codeValue);
                                                                                                                        }).SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), (sender, e) =>
                                                                                                                                                                                        {
                                                                                                                                                                                            CloseDialogeIp();
                                                                                                                                                                                        });

                                              _dialogShowInput = dialogBuilder.Create();

                                              _dialogShowInput.Show();
                                          });
        }
    }
}
