/*
 * Shows a dialog with a QR code built from a value, plus a caption, and can print the same code.
 * Only one such dialog is tracked, in a static field, and opening a new one cancels the previous
 * one. The QR bitmap is encoded as UTF-8 at 600×600 pixels with a margin of 5. It is generated
 * once for display and generated again when printing.
 */
using Android.App;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Print;
using Android.Content;
using Android.Graphics;
using ZXing.Common;
using System;
using Android.Runtime;
using ZXing;
using Android.Views;

namespace GartaRo
{
    public class AlertQRCode
    {
        private static AndroidX.AppCompat.App.AlertDialog _dialogShowInput;

        public static void CloseDialogeIp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_dialogShowInput is not null)
                {
                    _dialogShowInput.Cancel();
                }
                _dialogShowInput = null;
            });
        }

        /// <summary>
        /// Sends a freshly generated QR bitmap to the Android print framework, scaled to fit the
        /// page, with `name` as the job name.
        /// </summary>
        public static void PrintPhoto(string name, string codeValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                PrintHelper printHelper = new(NavigationUi.Instance.CurrentContext)
                {
                    ScaleMode = PrintHelper.ScaleModeFit
                };
                printHelper.PrintBitmap(name, GenerateQR(codeValue));
            });
        }
        private static Bitmap GenerateQR(string codeValue)
        {
            EncodingOptions options = new()
            {
                Width = 600,
                Height = 600,
                Margin = 5
            };
            options.Hints.Add(EncodeHintType.CHARACTER_SET, "utf-8");
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = options
            };

            return writer.Write(codeValue);

        }

        public static void ShowAlert(string codeValue, string name)
        {
            // Uses the localized scan prompt as the caption.
            ShowAlert(codeValue, name, Localize.CurrentLanguage.ScanQR);
        }
        public static void ShowAlert(string codeValue, string name, string textInfo)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Cancels any earlier dialog first so that only one stays referenced.
                CloseDialogeIp();
                bool night = MainController.Instance.NightMode;
                var view = LayoutInflater.From(NavigationUi.Instance.CurrentContext).Inflate(Resource.Layout.alertqrcode_layout, null);

                var dialog = new AndroidX.AppCompat.App.AlertDialog.Builder(NavigationUi.Instance.CurrentContext, night ? Resource.Style.AlertDialogThemeLightFull : Resource.Style.AlertDialogThemeLightFull);

                dialog.SetView(view);

                // The dialog always uses the light theme, so the labels stay black to remain readable.
                Color textColor = Color.Black;

                ImageView imageView = view.FindViewById<ImageView>(Resource.Id.iv_barcode);
                TextView tv_barcode = view.FindViewById<TextView>(Resource.Id.tv_barcode);
                TextView tv_content = view.FindViewById<TextView>(Resource.Id.tv_content);

                tv_content.Text = textInfo;
                tv_barcode.SetTextColor(textColor);
                tv_content.SetTextColor(textColor);
                tv_barcode.Text = name;

                Bitmap bitmap = GenerateQR(codeValue);
                imageView.SetImageBitmap(bitmap);


                dialog.SetPositiveButton(Localize.CurrentLanguage.Print.ToUpper(), (c, e) =>
                {
                    // The button click already dismisses the dialog, so the reference is just
                    // dropped before printing starts.
                    _dialogShowInput = null;
                    PrintPhoto(name, codeValue);
                }).SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), (c, e) =>
                {
                    CloseDialogeIp();
                });

                _dialogShowInput = dialog.Create();
                _dialogShowInput.Show();
            });
        }
    }
}
