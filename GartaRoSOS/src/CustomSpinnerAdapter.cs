/*
 * Shows saved server profiles of type IpsType as spinner rows with delete and QR buttons. Entries
 * with a negative Port are shown in grey with both buttons hidden. Delete first asks for
 * confirmation. It then removes the profile from the redundancy list and from MessageParser, and
 * clears the stored connection values when they belonged to it. Last it raises DeleteEvent so the
 * owner can rebuild the list. The QR button builds a header plus encoded profile text and shows it
 * in an alert.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using AndroidBase;

using AndroidX.Core.Content;


namespace GartaRo
{
    public class CustomSpinnerAdapter : ArrayAdapter<IpsType>
    {
        public Action DeleteEvent;
        protected readonly Activity _context;
        protected readonly int _idTable;

        public CustomSpinnerAdapter(Activity context, int idTable, IList<IpsType> items) : base(context, idTable, items)
        {
            _context = context;
            _idTable = idTable;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            // A new row is inflated on every call instead of reusing convertView, so the content2
            // removal and the Click handlers below act on a view that has neither yet.
            view = _context.LayoutInflater.Inflate(_idTable, parent, false);
            var item = GetItem(position);
            var valueName = view.FindViewById<TextView>(Resource.Id.spinnerItemName);
            var button = view.FindViewById<ImageView>(Resource.Id.spinnerButtonDelete);
            var buttonQr = view.FindViewById<ImageView>(Resource.Id.spinnerButtonQr);

            // content2 stays only for entries created by QR with a non-negative Port; otherwise it
            // is detached from its parent layout.
            if(!item.ByQr || item.Port < 0)
            {
                var view2 = view.FindViewById(Resource.Id.content2);
                (view2.Parent as ViewGroup).RemoveView(view2);
            }
            if (item.Port < 0)
            {
                // Invisible rather than Gone keeps the button space, so text aligns across rows.
                button.Visibility = ViewStates.Invisible;
                buttonQr.Visibility = ViewStates.Invisible;
            }
            else
            {
                button.Visibility = ViewStates.Visible;
                buttonQr.Visibility = ViewStates.Visible;
            }
            // Both branches pick Normal style; only the text colour distinguishes negative-Port
            // entries.
            TypefaceStyle style;
            Color color;
            if(item.Port < 0)
            {
                color = new Color(ContextCompat.GetColor(_context, Resource.Color.gray_3));
                style = TypefaceStyle.Normal;
            }
            else 
            {
                color = new Color(ContextCompat.GetColor(_context, Resource.Color.text1));
                style = TypefaceStyle.Normal;
            }
            valueName.SetTextColor(color);
            valueName.Text = item.Name;
            valueName.SetTypeface(null, style);
            button.Click += (c, e) =>
            {
                DeleteIpDialog(item.Name);
            };
            buttonQr.Click += (c, e) =>
            {
                ShowQR(item.Name);
            };
            return view;
        }

        public void ShowQR(string name)
        {
            var text = "Encode";
            // The header depends on AppData.CurrentApp and ends with "\n\r", so the encoded
            // profile starts on a new line.
            text = (AppData.CurrentApp == AppType.SOS ? "TRBOSOS" : "TRBOnet Mobile") + " " + text + "\n\r";
            var dText = AppData.GetProfileQR(name);
            dText = RegisterCode.EncodeQR(dText);
            var result = text + dText;
            if (!string.IsNullOrEmpty(result))
            {
                AlertQRCode.ShowAlert(result, name);
            }
        }
        public void DeleteIpDialog(string name)
        {
            var message = Localize.CurrentLanguage.AlertTextMessage_Delete + " " + "\"" + name + "\"";
            var okText = Localize.CurrentLanguage.AlertTextMessage_AreYouSureYouWantToDeleteIps;
            // DeleteIP runs only from the confirmation callback, never directly from the button.
            MainController.Instance.ShowDialogOkNo(okText, () => DeleteIP(name), message, string.Empty, string.Empty, null);
        }
        private void DeleteIP(string name)
        {
            if (RedundancyConnection.GetAllServersProfile().Contains(name))
            {
                RedundancyConnection.RemoveProfile(name);
            }
            // The current connection fields are cleared when the deleted profile is the active
            // one, or when no profiles remain, so no stale server stays selected.
            if(DataValues.Instance.ServerName == name || RedundancyConnection.GetAllServersProfile().Count == 0)
            {
                DataValues.Instance.ServerName = string.Empty;
                DataValues.Instance.IpAdressValue = string.Empty;
                DataValues.Instance.SipValue = string.Empty;
                DataValues.Instance.PasswordValue = string.Empty;
            }
            MessageParser.Instance.RemoveProvile(name);
            // Raised after every removal step, so a listener rebuilding the adapter sees the
            // updated profile set.
            DeleteEvent?.Invoke();
        }
    }
}
