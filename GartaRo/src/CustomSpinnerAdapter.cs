/*
 * Shows each IpsType entry as a list row with its name and two icons, and handles taps on those
 * icons. Rows whose Port is negative get gray text and hidden icons. The QR icon opens an alert
 * built from a product header plus AppData.GetQR for the entry's name. The other icon asks for
 * confirmation, then removes the entry from AppData.Ips, clears DataValues.ServerName if it
 * matched, tells MessageParser, and raises DeleteEvent.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace GartaRo
{
    public class SessionStateType
    {
        public bool State;
        public Timer TimeState;
        public long ID;
    }

    public class CustomSpinnerAdapter : ArrayAdapter<IpsType>
    {
        protected readonly Activity _context;
        protected readonly int _idTable;
        /// <summary>
        /// Raised after a confirmed deletion so the owner can react, for example by reloading the
        /// list.
        /// </summary>
        public Action DeleteEvent;

        public CustomSpinnerAdapter(Activity context, int idTable, IList<IpsType> items) : base(context, idTable, items)
        {
            _context = context;
            _idTable = idTable;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new view is inflated on every call and convertView is not reused, so the click
            // handlers below are attached to a fresh view each time.
            View view = _context.LayoutInflater.Inflate(_idTable, parent, false);
            IpsType item = GetItem(position);

            TextView tService = view.FindViewById<TextView>(Resource.Id.textView155221652);
            ImageView imAvailability = view.FindViewById<ImageView>(Resource.Id.imageView01211521);
            ImageView imQR = view.FindViewById<ImageView>(Resource.Id.imageView01211521Copy);

            // A negative Port marks a row without actions: with Port -1 both icons are hidden and
            // the text is gray, while with Port 0 or more both icons show and the text is white.
            if (item.Port < 0)
            {
                imAvailability.Visibility = ViewStates.Invisible;
                imQR.Visibility = ViewStates.Invisible;
            }
            else
            {
                imAvailability.Visibility = ViewStates.Visible;
                imQR.Visibility = ViewStates.Visible;
            }

            tService.SetTextColor(new Color(item.Port < 0
                ? ContextCompat.GetColor(_context, Resource.Color.gray200)
                : ContextCompat.GetColor(_context, Resource.Color.TextWhite)));

            tService.Text = item.Name;

            tService.SetTypeface(null,
                item.Port < 0 ? Android.Graphics.TypefaceStyle.Normal : Android.Graphics.TypefaceStyle.Normal);
            imAvailability.Click += (c, e) => { DeleteIpDialog(item.Name); };
            imQR.Click += (c, e) =>
            {
                ShowQR(item.Name);
            };
            return view;
        }

        public void ShowQR(string name)
        {
            // The header names the product variant and is followed by a line break before the QR
            // payload.
            string text = AppData.AppTRBOSOS ? "TRBOSOS" : "TRBOnet Mobile";
            text += "\n\r";
            
            string qr =  AppData.GetQR(name);

            string textForQR = text + qr;
            if (!string.IsNullOrEmpty(textForQR))
            {
                AlertQRCode.ShowAlert(textForQR, name);
            }
        }

        public void DeleteIpDialog(string name)
        {
            string messageTitle = Localize.CurrentLanguage.AlertTextMessage_Delete + " \"" + name + "\"";
            string messageCenter = Localize.CurrentLanguage.AlertTextMessage_AreYouSureYouWantToDeleteIps;
            // DeleteIP runs only if the user confirms.
            MainController.Instance.ShowDialogOkNo(messageCenter, () => { DeleteIP(name); }, messageTitle);
        }


        void DeleteIP(string name)
        {
            // A name missing from Ips skips only this removal; the later cleanup steps still run.
            if (AppData.Ips.ContainsKey(name))
            {
                AppData.Ips.Remove(name);
            }
            // Clears the selected server when it is the entry being deleted.
            if (DataValues.Instance.ServerName == name)
            {
                DataValues.Instance.ServerName = string.Empty;
            }
            MessageParser.Instance.RemoveIp(name);

            DeleteEvent?.Invoke();
        }
    }
}
