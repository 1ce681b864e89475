/*
 * Asks the user for a client ID, fetches that client's server lists and merges them into the
 * stored profiles. ShowAlert builds the dialog, and OK passes the text to CheckValueClientID. That
 * method checks for a network connection and an ID longer than three characters before calling
 * ReadAddress. ReadAddress awaits the remote read, treats an exception or empty content as failure
 * and parses the content into per-profile server lists. It then updates or adds each server by
 * name, saves each profile and raises AddData once. Failures are reported through MainController
 * dialogs.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using Java.Lang;
using Google.Android.Material.TextField;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Net;

namespace GartaRo
{
    public class AlertGetServers
    {
        /// <summary>
        /// The dialog currently shown, cleared by OK and by CloseDialogeIp.
        /// </summary>
        private AndroidX.AppCompat.App.AlertDialog _dialogShowInput;
        /// <summary>
        /// Static callback raised once after a successful import has been saved.
        /// </summary>
        public static Action AddData;
        
        /// <summary>
        /// When no dialog is held, this only sets the field to null.
        /// </summary>
        public void CloseDialogeIp()
        {
            TryCatchMethod.ActionTryCatch(new Action(() =>
            {
                if (_dialogShowInput != null)
                {
                    _dialogShowInput.Cancel();
                }

                _dialogShowInput = null;
            }));
        }
        #region Instance
        public static AlertGetServers _instance;
        /// <summary>
        /// Lazily created shared instance. The backing field is public and can also be assigned
        /// directly.
        /// </summary>
        public static AlertGetServers Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AlertGetServers();
                }
                return _instance;
            }
        }
        #endregion
        /// <summary>
        /// Declared async void, so callers do not wait for it. Any exception from the remote read
        /// is swallowed and leaves result as a freshly constructed GetAddresesType.
        /// </summary>
        async void ReadAddress(string clientID)
        {
            var result = new GetAddresesType();
            try
            {
                var address = await GetAddresesClientId.ReadAddreses(clientID);
                result = address;

            }
            catch 
            {
                 
            }

            TryCatchMethod.ActionTryCatch(new Action(() =>
            {
                // Missing content is checked before Error, so a reply with error text but no
                // content shows the generic message without the detail.
                if (result == null || string.IsNullOrEmpty(result.Content))
                {
                    var content = Localize.CurrentLanguage.GetServersError;
                    MainController.Instance.ShowDialogOk(content, null, Localize.CurrentLanguage.PTT_Error, "");
                }
                else if (!string.IsNullOrEmpty(result.Error))
                {
                    var content = Localize.CurrentLanguage.GetServersError + "(" + result.Error + ")";
                    MainController.Instance.ShowDialogOk(content, null, Localize.CurrentLanguage.PTT_Error, "");
                }
                else
                {
                    var addresses = MessageParser.Instance.ParseDataIPS(result.Content);
                    // A reply that parses into zero profile lists is reported the same way as a
                    // failed read.
                    if (addresses.Count < 1)
                    {
                        var content = Localize.CurrentLanguage.GetServersError;
                        MainController.Instance.ShowDialogOk(content, null, Localize.CurrentLanguage.PTT_Error, "");
                    }
                    else
                    {
                        foreach (var address in addresses)
                        {
                            var profileName = address.ProfileName;
                            if (string.IsNullOrEmpty(profileName))
                            {
                                // Entries that carry no profile name are stored under
                                // GetProfileName("").
                                profileName = RedundancyConnection.GetProfileName("");
                            }

                            foreach (var s in address.Servers)
                            {
                                // Servers are matched by name within the profile. A match keeps
                                // its stored record, and only the address and port are
                                // overwritten, so its other stored fields stay. Servers without a
                                // match are added as received.
                                var info = RedundancyConnection.GetServerInfoByName(s.Name, profileName);
                                if (info != null)
                                {
                                    info.IP = s.IP;
                                    info.Port = s.Port;
                                    RedundancyConnection.AddOrUpdate(info, profileName);
                                }
                                else
                                    RedundancyConnection.AddOrUpdate(s, profileName);
                            }
                            // Each profile is saved right after its own servers are merged.
                            MessageParser.Instance.SaveAllIps(profileName);
                        }

                        AddData?.Invoke();
                    }
                }
            }));
        }

        /// <summary>
        /// An ID must be longer than three characters, so "abcd" is fetched and "abc" is rejected.
        /// The connection check comes first and takes priority over the length check.
        /// </summary>
        void CheckValueClientID(string clientID)
        {
            TryCatchMethod.ActionTryCatch(new Action(() =>
            {
                var connection = AndroidBase.IpController.Instance.AvailableConnection(NavigationUi.Instance.CurrentContext);
                if (!connection)
                {
                    var content = Localize.CurrentLanguage.AlertMessage_ServiceUnavailable + "\n" + Localize.CurrentLanguage.AlertMessage_PleaseCheckYouConnectionSettings;
                    MainController.Instance.ShowDialogOk(content, null, Localize.CurrentLanguage.PTT_Error, "");
                }
                else if (clientID.Length > 3)
                {
                    ReadAddress(clientID);
                }
                else
                {
                    var content = Localize.CurrentLanguage.GetServersError;
                    // The message's OK button reopens the input dialog with the ID the user typed.
                    MainController.Instance.ShowDialogOk(content, new Action(() => ShowAlert(clientID)), Localize.CurrentLanguage.PTT_Error, "");
                }

            }));
        }
        
        public void ShowAlert(string clientID = "")
        {
            TryCatchMethod.ActionTryCatch(new Action(() =>
            {
                CloseDialogeIp();

                var _inflater = LayoutInflater.From(NavigationUi.Instance.CurrentContext);
                View _layout = _inflater.Inflate(Resource.Layout.dialog_input_get_servers, null);
                // This dialog always uses the dark theme, whatever the night-mode setting.
                var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(NavigationUi.Instance.CurrentContext, Resource.Style.TealMyThemeBlack);
                builder.SetView(_layout);

                var clientIDInput = _layout.FindViewById<TextInputEditText>(Resource.Id.clientId);
                clientIDInput.Text = clientID;

                var clientIDLabel = _layout.FindViewById<TextView>(Resource.Id.clientIdLabel);
                clientIDLabel.Text = Localize.CurrentLanguage.ClientID;
                
                builder.SetCancelable(false).SetPositiveButton(Localize.CurrentLanguage.Ok.ToUpper(), delegate (object a, DialogClickEventArgs c)
                {
                    // Cleared before validation, so that a reopen after an error does not cancel
                    // this closing dialog.
                    _dialogShowInput = null;
                    CheckValueClientID(clientIDInput.Text);
                }).SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), delegate (object a, DialogClickEventArgs c)
                {
                    CloseDialogeIp();
                });

                _dialogShowInput = builder.Create();
                _dialogShowInput.Show();
            }));
        }
    }
}
