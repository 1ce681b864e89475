/*
 * Imports server lists for a client ID that the user enters in a dialog. OK in ShowAlert hands the
 * ID to CheckValueClientID, which requires a connection and an ID longer than three characters
 * before calling ReadAddress. ReadAddress downloads and parses the addresses, then merges every
 * server by name into its profile. It saves each profile and then raises AddData. Each failure is
 * reported with an error dialog; only a too-short ID reopens the form.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.AppCompat.App;
using Google.Android.Material.TextField;
using System;

namespace GartaRo
{
    /// <summary>
    /// Lazily created singleton that keeps a reference to the one dialog it is showing.
    /// </summary>
    public class AlertGetServers
    {
        /// <summary>
        /// Static callback raised once after all profiles from an import are saved.
        /// </summary>
        public static Action AddData;
        AlertDialog _dialogShowInput;

        /// <summary>
        /// Cancels the open dialog, if any, and forgets it; when no dialog is open, this does
        /// nothing.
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


        public static AlertGetServers _instance;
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

        /// <summary>
        /// Because this is async void, the caller returns at once. A failed download is swallowed
        /// and leaves the freshly constructed object in place, which then goes through the same
        /// checks as a real result.
        /// </summary>
        private async void ReadAddress(string clientID)
        {
            GetAddresesType addressContents = new GetAddresesType();
            try
            {
                var content = await GetAddresesClientId.ReadAddreses(clientID);
                addressContents = content;
            }
            catch
            {

            }

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Checks run in order: missing content, then a server-side error, then an empty
                // parse result. For an error text E the message becomes GetServersError followed
                // by "(E)".
                if (addressContents == null || string.IsNullOrEmpty(addressContents.Content))
                {
                    var mess1 = Localize.CurrentLanguage.GetServersError;
                    MainController.Instance.ShowDialogOk(mess1, null, Localize.CurrentLanguage.PTT_Error);
                    return;
                }
                if (!string.IsNullOrEmpty(addressContents.Error))
                {
                    var mess1 = Localize.CurrentLanguage.GetServersError + "(" + addressContents.Error + ")";
                    MainController.Instance.ShowDialogOk(mess1, null, Localize.CurrentLanguage.PTT_Error);
                    return;
                }
                var result = MessageParser.Instance.ParseDataIPS(addressContents.Content);

                if (result.Count < 1)
                {
                    var mess1 = Localize.CurrentLanguage.GetServersError;
                    MainController.Instance.ShowDialogOk(mess1, null, Localize.CurrentLanguage.PTT_Error);
                    return;
                }

                foreach (var item in result)
                {
                    // Entries without a profile name go to the profile that GetProfileName returns
                    // for an empty name.
                    var profile = item.ProfileName;
                    if (string.IsNullOrEmpty(profile))
                        profile = RedundancyConnection.GetProfileName("");

                    foreach (var item1 in item.Servers)
                    {
                        // The merge is by server name: a known server keeps its other settings and
                        // only its IP and Port change, while an unknown name is added as parsed.
                        var oldServer = RedundancyConnection.GetServerInfoByName(item1.Name, profile);
                        if (oldServer != null)
                        {
                            oldServer.IP = item1.IP;
                            oldServer.Port = item1.Port;
                            RedundancyConnection.AddOrUpdate(oldServer, profile);
                        }
                        else
                        {
                            RedundancyConnection.AddOrUpdate(item1, profile);
                        }
                    }
                    // Saved once per profile, after all of its servers are merged.
                    MessageParser.Instance.SaveAllIps(profile);
                }
                AddData?.Invoke();
            });
        }

        private void CheckValueClientID(string clientID)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                var mess1 = string.Empty;
                // The connection check comes first; its error does not reopen the form.
                if (!IpController.Instance.AvailableConnection(NavigationUi.Instance.CurrentContext))
                {
                    mess1 = Localize.CurrentLanguage.AlertMessage_ServiceUnavailable + "\n" + Localize.CurrentLanguage.AlertMessage_PleaseCheckYouConnectionSettings;
                    MainController.Instance.ShowDialogOk(mess1, null, Localize.CurrentLanguage.PTT_Error);
                    return;
                }

                // The ID must be longer than three characters: "abc" is rejected, "abcd" starts
                // the download. A rejected ID comes back in the reopened form.
                if (clientID.Length > 3)
                {
                    ReadAddress(clientID);
                    return;
                }

                mess1 = Localize.CurrentLanguage.GetServersError;

                MainController.Instance.ShowDialogOk(mess1, () =>
                {
                    this.ShowAlert(clientID);
                }, Localize.CurrentLanguage.PTT_Error);
            });
        }


        /// <summary>
        /// The empty default is for the first showing; a reopen passes the typed ID back in.
        /// </summary>
        public void ShowAlert(string clientID = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CloseDialogeIp();
                View view = LayoutInflater.From(NavigationUi.Instance.CurrentContext).Inflate(Resource.Layout.alert_get_address, null);
                var builder = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, Resource.Style.AlertDialogCustom);
                builder.SetView(view);
                var clientIDInput = view.FindViewById<TextInputEditText>(Resource.Id.clientId);
                clientIDInput.Text = clientID;
                var labelAccount = view.FindViewById<TextView>(Resource.Id.labelAccount);
                labelAccount.Text = Localize.CurrentLanguage.ClientID;
                builder.SetCancelable(false)
                .SetPositiveButton(Localize.CurrentLanguage.Ok.ToUpper(), (c, e) =>
                {
                    // Cleared because the button press has already closed this dialog.
                    _dialogShowInput = null;
                    CheckValueClientID(clientIDInput.Text);

                })
                .SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), (c, e) =>
                {
                    CloseDialogeIp();
                });

                 _dialogShowInput = builder.Create();
               
                _dialogShowInput.Show();
            });
        }
    }
}
