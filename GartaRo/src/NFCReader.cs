/*
 * Adds NFC tag reading to an activity built on BluetoothActivity and reports the outcome in a
 * single themed dialog. OnCreate looks up the default adapter and builds a pending intent.
 * OnResume and OnPause call Start and Stop, which turn detection on and off. On SDK 31 and later,
 * detection uses reader mode, and tags arrive in OnTagDiscovered as a raw NfcA read. On older
 * devices, foreground dispatch delivers intents to OnNewIntent and GetDataFromTag, which read the
 * NDEF payload. Both paths pass the text to ParseInfo.ParseNFCValue. A parsed beacon opens the Ok
 * dialog and is sent through SendWaitAlarm; otherwise the error dialog is shown.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.OS;
using Android.Provider;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

using AndroidX.Core.Content;



namespace GartaRo
{
    public class NFCReader : BluetoothActivity, NfcAdapter.IReaderCallback
    {
        ImageView _nfcIco;
        TextView _nfcNotify;
        TextView _nfcText;
        TextView _okBtn;

        /// <summary>
        /// Holds at most one dialog at a time, because OpenNFC closes any earlier one before
        /// building a new one.
        /// </summary>
        AlertDialog _nfcDialog;

        protected void CloseDialogNFC()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Cancelling and then clearing the field makes repeated calls harmless.
                _nfcDialog?.Cancel();
                _nfcDialog = null;
            });
        }

        public void OpenNFC(NFCDialogType _NFCType)
        {
            // All view work goes through OnMainThread, so this can be called from the tag
            // callbacks as well as from UI code.
            MainController.Instance.OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    CloseDialogNFC();

                    var nightMode = MainController.Instance.NightMode;

                    var nfcView = LayoutInflater.From(NavigationUi.Instance.AppActivityMain).Inflate(Resource.Layout.NFCMessage, null);

                    var builder = new AlertDialog.Builder(NavigationUi.Instance.AppActivityMain);
                    builder.SetView(nfcView);

                    // These fields must be set before SetInfo runs, because SetInfo writes
                    // straight into them.
                    _okBtn = nfcView.FindViewById<TextView>(Resource.Id.NFCOkBtn);
                    _nfcNotify = nfcView.FindViewById<TextView>(Resource.Id.NFCBullet);
                    _nfcText = nfcView.FindViewById<TextView>(Resource.Id.NFCInfoText);
                    _nfcIco = nfcView.FindViewById<ImageView>(Resource.Id.NFCIco);

                    var nfcContainer = nfcView.FindViewById<LinearLayout>(Resource.Id.NFCEvent_bottom_Save);
                    var Line = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Color.blue_flat : Resource.Color.blue_saving));

                    _okBtn.Click += (object sender, EventArgs e) =>
                    {
                        CloseDialogNFC();
                    };

                    var textColor = nightMode ? ColorInfo.TextSelectedNight : Android.Graphics.Color.Black;
                    var mainColor = nightMode ? ColorInfo.NightDarkGrey : ColorInfo.AppMainBlue;

                    nfcContainer.SetBackgroundResource(nightMode ? Resource.Drawable.DarkGrayControlBackgroud : Resource.Drawable.GrayControlBackgroud);

                    var nfc_bot = nfcView.FindViewById<LinearLayout>(Resource.Id.NFC_bot);
                    nfc_bot?.SetBackgroundColor(mainColor);

                    _nfcText?.SetTextColor(textColor);
                    _nfcNotify?.SetTextColor(textColor);

                    _okBtn.SetTextColor(Line);

                    // The dialog's content is filled in before the dialog is created and shown.
                    SetInfo(_NFCType);

                    _nfcDialog = builder.Create();
                    _nfcDialog.SetCanceledOnTouchOutside(true);
                    // The transparent window background lets the layout's own backgrounds show
                    // instead of the default dialog frame.
                    _nfcDialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));

                    _nfcDialog.Show();
                });
            });
        }

        protected override void OnDestroy()
        {
            // Closes the dialog before base teardown, so it is not left attached to a destroyed
            // activity.
            CloseDialogNFC();

            base.OnDestroy();
        }

        private void SetInfo(NFCDialogType type)
        {
            _okBtn.Text = Localize.CurrentLanguage.Ok.ToUpper();

            var nightMode = MainController.Instance.NightMode;

            // The note line is hidden by default, and only the Scan case shows it. Types not
            // listed here keep the layout's default icon and text.
            _nfcNotify.Visibility = ViewStates.Gone;
            switch (type)
            {
                case NFCDialogType.Ok:
                    _nfcIco.SetImageResource(nightMode ? Resource.Drawable.NFCOk2 : Resource.Drawable.NFCOk1);
                    _nfcText.Text = Localize.CurrentLanguage.NFC_Succesfull;
                    break;

                case NFCDialogType.Scan:
                    _nfcIco.SetImageResource(nightMode ? Resource.Drawable.NFCScan2 : Resource.Drawable.NFCScan1);
                    _nfcText.Text = Localize.CurrentLanguage.NFC_Read;
                    _nfcNotify.Visibility = ViewStates.Visible;
                    _nfcNotify.Text = Localize.CurrentLanguage.NFC_ReadNote;
                    break;

                case NFCDialogType.ErorrUnsupported:
                    _nfcIco.SetImageResource(Resource.Drawable.NFCErorr);
                    _nfcText.Text = Localize.CurrentLanguage.NFC_Error;
                    break;

                // No internet connection shows the same icon and text as an unsupported tag.
                case NFCDialogType.NoInternetConnection:
                    _nfcIco.SetImageResource(Resource.Drawable.NFCErorr);
                    _nfcText.Text = Localize.CurrentLanguage.NFC_Error;
                    break;

                case NFCDialogType.DontWorkOnBaground:
                    _nfcIco.SetImageResource(Resource.Drawable.NFCErorr);
                    _nfcText.Text = Localize.CurrentLanguage.NFC_ErrorBackground;
                    break;
            }
        }

        #region NFC managements


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Init runs after base.OnCreate, so the activity context is ready when the adapter is
            // requested.
            Init(this);
        }

        protected override void OnResume()
        {
            base.OnResume();

            Start();
        }

        protected override void OnPause()
        {
            base.OnPause();

            Stop();
        }

        protected NfcAdapter mAdapter;

        private PendingIntent mPendingIntent;

        /// <summary>
        /// Is false on devices without NFC; Init then returns early and mPendingIntent stays null.
        /// </summary>
        protected bool HasNFC
        {
            get { return mAdapter != null; }
        }

        /// <summary>
        /// Инициализирует NFC
        /// </summary>
        /// <param name="context">Context приложения</param>
        private void Init(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                mAdapter = NfcAdapter.GetDefaultAdapter(context);

                if (mAdapter == null)
                    return;

                // SingleTop sends tag intents back to this running activity through OnNewIntent
                // instead of starting a new copy.
                var intent = new Intent(this, GetType()).AddFlags(ActivityFlags.SingleTop);

                var targetSdkVersion = (int)this.ApplicationInfo.TargetSdkVersion;

                // The Immutable flag is used only when both the device SDK and the app's target
                // SDK are 31 or higher. For example, a device on 33 with a target of 30 takes the
                // else branch with no flags.
                if ((int)Build.VERSION.SdkInt >= 31 && targetSdkVersion >= 31)
                {
                    mPendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
                }
                else
                {
                    mPendingIntent = PendingIntent.GetActivity(this, 0, intent, 0);
                }
            });
        }

        protected bool IsEnabledNFC
        {
            // Callers must check HasNFC first, because mAdapter is used here without a null check.
            get { return mAdapter.IsEnabled; }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Intents with these actions go to GetDataFromTag; anything else is ignored.
                if (intent.Action == NfcAdapter.ActionTagDiscovered ||
                    intent.Action == NfcAdapter.ActionNdefDiscovered ||
                    intent.Action == NfcAdapter.ActionTechDiscovered ||
                    intent.Action == NfcAdapter.ActionAdapterStateChanged ||
                    intent.Action == NfcAdapter.ActionTransactionDetected ||
                    intent.Action == NfcAdapter.ExtraNdefMessages ||
                    intent.Action == NfcAdapter.ExtraNdefMessages)
                {
                    GetDataFromTag(intent);
                }
                else
                {
                    var rawMessages = intent.GetParcelableArrayExtra(NfcAdapter.ExtraNdefMessages);
                }
            });
        }

        /// <summary>
        /// Записывает контент в тег
        /// </summary>
        /// <param name="intent">Intent из нового чтения</param>
        /// <param name="content">Что записывать в тег</param>
        public void WriteToTag(Intent intent, string content)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Returns quietly if the intent carries no tag, the tag is not NDEF, or it is
                // read-only.
                Tag tag = intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Tag;

                if (tag == null) return;

                Ndef ndef = Ndef.Get(tag);

                if (ndef == null || !ndef.IsWritable) return;

                // Encoding.ASCII turns every non-ASCII character into '?', so the content should
                // be plain ASCII.
                byte[] content_bytes = Encoding.ASCII.GetBytes(content);
                byte[] mimeBytes = Encoding.ASCII.GetBytes("text/plain");

                // Builds one well-known-TNF record with the type "text/plain", an empty id and the
                // content as its payload.
                NdefRecord ndefRecord = new NdefRecord(NdefRecord.TnfWellKnown, mimeBytes, new byte[0], content_bytes);
                NdefMessage ndefMessage = new NdefMessage(new NdefRecord[] { ndefRecord });

                ndef.Connect();
                ndef.WriteNdefMessage(ndefMessage);
                ndef.Close();
            });
        }

        private void GetDataFromTag(Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string isSuccesful = string.Empty;

                // Only the first record of the first message is read; a well-known record's
                // payload is decoded as ASCII and handed to the parser.
                var rawMessages = intent.GetParcelableArrayExtra(NfcAdapter.ExtraNdefMessages);
                if (rawMessages != null)
                {
                    var message = (NdefMessage)rawMessages[0];

                    var record = message.GetRecords()[0];

                    if (record != null)
                    {
                        if (record.Tnf == NdefRecord.TnfWellKnown)
                        {
                            isSuccesful = Encoding.ASCII.GetString(record.GetPayload());

                            var beacon = ParseInfo.ParseNFCValue(isSuccesful);

                            if (beacon != null)
                            {
                                OpenNFC(NFCDialogType.Ok);
                                // Shows the Ok dialog first, then sends the beacon through
                                // SendWaitAlarm tagged as SendingType.BeaconNFC.
                                MainController.Instance.SendWaitAlarm(() => MainController.Instance.Beacons.SendNFCBeacons(beacon), SendingType.BeaconNFC);
                                return;
                            }
                        }
                    }
                }

                // Reached when the intent has no messages, the record is not well-known, or the
                // parser returns null.
                OpenNFC(NFCDialogType.ErorrUnsupported);
            });
        }

        /// <summary>
        /// _onResume records whether the activity is in the foreground, and _started prevents
        /// detection from being enabled twice.
        /// </summary>
        protected bool _onResume;

        protected bool _started;

        protected void Start()
        {
            _onResume = true;

            StartDetectNFC();
        }

        protected void StartDetectNFC()
        {
            // Proceeds only when the activity is resumed, detection is not already started, and
            // AppData.BeaconConfig is true. A second Start call while running therefore returns
            // here.
            if (!(_onResume && !_started) || !AppData.BeaconConfig) return;            

            _started = true;

            TryCatchMethod.ActionTryCatch(() =>
            {
                IntentFilter tagDetected = new IntentFilter(NfcAdapter.ActionTagDiscovered);
                IntentFilter ndefDetected = new IntentFilter(NfcAdapter.ActionNdefDiscovered);
                IntentFilter techDetected = new IntentFilter(NfcAdapter.ActionTechDiscovered);

                IntentFilter[] nfcFilters = new IntentFilter[] { techDetected, tagDetected, ndefDetected };

                // On SDK 31 and later, reader mode with this activity as the callback sends NfcA,
                // NfcB, NfcF and NfcV tags to OnTagDiscovered and skips the NDEF check. Older
                // devices use foreground dispatch with the three filters, which routes intents to
                // OnNewIntent.
                if ((int)Build.VERSION.SdkInt >= 31)
                {
                    Bundle extras = new Bundle();
                    extras.PutInt(NfcAdapter.ExtraReaderPresenceCheckDelay, 30000);

                    mAdapter.EnableReaderMode(this, this, NfcReaderFlags.NfcA
                        | NfcReaderFlags.NfcB
                        | NfcReaderFlags.NfcF
                        | NfcReaderFlags.NfcV
                        | NfcReaderFlags.SkipNdefCheck
                        , null);
                }
                else
                {
                    mAdapter?.EnableForegroundDispatch(this, mPendingIntent, nfcFilters, null);
                }
            });
        }

        protected void StopDetectNFC()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Only clears the flag, so the next StartDetectNFC can run its enabling step
                // again.
                if (_started)
                {
                    _started = false;
                }
            });
        }

        protected void Stop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The resume flag is cleared first, so StartDetectNFC cannot restart until Start
                // runs again; any open dialog is closed.
                _onResume = false;
                StopDetectNFC();
                CloseDialogNFC();
            });
        }

        public void OnTagDiscovered(Tag tag)
        {
            Tag parcelable = tag;

            try
            {
                NfcA nfca = NfcA.Get(tag);

                // Tags that are not NfcA return here without showing any dialog.
                if (nfca == null) return;

                nfca.Connect();
                if (nfca.IsConnected)
                {
                    int offset = 0;
                    int block_number = 42;


                    // Sends a three-byte command in which offset and block_number are each masked
                    // to one byte; the raw response is then decoded as ASCII.
                    var result = nfca.Transceive(new byte[]
                    {
                        0x3A,
                        (byte)(offset & 0xFF),
                        (byte)(block_number & 0xFF)
                    });

                    BeaconType beacon = null;
                    string resultString = Encoding.ASCII.GetString(result);

                    // Keeps the text from "NSI" up to, but not including, the first "?" after it.
                    // For "xxNSI123?yy", startIndex is 2, endIndex is 8 and length is 6, which
                    // gives "NSI123". Without a "?", endIndex is -1 and nothing is parsed.
                    if (resultString.Contains("NSI"))
                    {
                        var startIndex = resultString.IndexOf("NSI");
                        var endIndex = resultString.IndexOf("?", startIndex);
                        var length = endIndex - startIndex;


                        if (endIndex > -1)
                        {
                            resultString = resultString.Substring(startIndex, length);

                            beacon = ParseInfo.ParseNFCValue(resultString);
                        }
                    }

                    // Close has its own try block, so a failure while closing still lets the
                    // result dialog appear.
                    try
                    {
                        nfca?.Close();
                    }
                    catch { };

                    if (beacon != null)
                    {                        
                        OpenNFC(NFCDialogType.Ok);
                        MainController.Instance.SendWaitAlarm(() => MainController.Instance.Beacons.SendNFCBeacons(beacon), SendingType.BeaconNFC);
                        return;
                    }

                    // Shown when no beacon was parsed. If the tag never connected, or any call
                    // above throws, the outer catch ends the method with no dialog.
                    OpenNFC(NFCDialogType.ErorrUnsupported);
                }
            }
            catch
            {
            }
        }

        #endregion
    }    
}
