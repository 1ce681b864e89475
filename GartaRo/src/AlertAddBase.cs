/*
 * Backs input dialogs that take a password, an address and a port. The password box follows a
 * fixed cycle. Gaining focus clears it for fresh entry, and each edit made while focused is copied
 * into _pl. Losing focus either commits _pl to _passwordValue or restores the old value, then
 * shows a mask label instead of the text. SetPassState runs after each step to sync the input
 * type, the eye icon and the reveal button, while the static helpers normalize typed IP, URL and
 * port text.
 */
using Google.Android.Material.TextField;
using System;
using System.Linq;
using AndroidX.AppCompat.App;
using static Android.Resource;

namespace GartaRo
{
    public class AlertAddBase
    {
        protected AlertDialog _dialogShowInput;
        public static Action AddData;
        public static Action<string> Rename;
        protected TextInputEditText _passwordInput;
        protected Android.Widget.LinearLayout _hidePass;
        protected Android.Widget.ImageView _hidePassIco;
        protected TextInputEditText _userInput;
        protected bool _passHide = true;
        /// <summary>
        /// Set while the focused field holds typed text; together with focus it decides whether the
        /// reveal button is shown.
        /// </summary>
        private bool _textChanged = false;
        /// <summary>
        /// Text typed during the current focus session, emptied whenever focus is gained.
        /// </summary>
        protected string _pl;
        /// <summary>
        /// Last committed password, restored when the user leaves the field without typing.
        /// </summary>
        protected string _passwordValue = string.Empty;
        protected void SetPassState(bool passHide)
        {
            TryCatchMethod.ActionTryCatch(() => {
                _passHide = passHide;
                Android.Text.InputTypes inputType = 0;
                if (_passHide)
                {
                    inputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword | Android.Text.InputTypes.TextFlagNoSuggestions;
                    _hidePassIco.SetImageResource(Resource.Drawable.eye);
                }
                else
                {
                    // Reveal mode keeps ClassText and the no-suggestions flag but drops the password
                    // variation, so the text is shown plainly.
                    inputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagNoSuggestions;
                    _hidePassIco.SetImageResource(Resource.Drawable.ic_eye_off);
                }
                if (_passwordInput.InputType != inputType)
                    _passwordInput.InputType = inputType;
                // The reveal button shows only while the field is focused and holds typed text, so
                // the mask label written on focus loss never gets one.
                if (_hidePass != null)
                    _hidePass.Visibility = (_passwordInput.IsFocused && _textChanged ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone);
            });
        }
        protected string GetPassLabel
        {
            get
            {
                // Any non-empty password shows the same fixed mask regardless of its length; an
                // empty one shows an empty field.
                return (string.IsNullOrEmpty(_pl) ? "" : "*12345678*");
            }
        }
        /// <summary>
        /// Gates PasswordTextChanged: it stays false while the code itself writes Text, so those
        /// writes never overwrite _pl.
        /// </summary>
        protected bool _focusable = false;
        protected virtual void PasswordEventFocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (e.HasFocus)
                {
                    _pl = string.Empty;
                    _textChanged = false;
                    // The field is cleared before _focusable turns true, so the text-change event
                    // this raises is ignored.
                    _passwordInput.Text = "";
                    _focusable = true;
                    SetPassState(_passHide);
                }
                else
                {
                    // Leaving without typing restores the stored value, e.g. stored "abc" with
                    // nothing typed makes _pl "abc"; otherwise the new text is committed.
                    if (string.IsNullOrEmpty(_pl))
                        _pl = _passwordValue;
                    else _passwordValue = _pl;
                    // Cleared before the mask is written so that text change is not copied into
                    // _pl; reveal mode is also reset to hidden.
                    _focusable = false;
                    _passwordInput.Text = GetPassLabel;
                    SetPassState(true);
                }
            });
        }
        protected void PasswordTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (!_focusable)
                    return;
                _pl = _passwordInput.Text;
                _textChanged = (!string.IsNullOrEmpty(_pl));
                SetPassState(_passHide);
            });
        }
        /// <summary>
        /// Strips spaces and parses the port; a value outside 1024 to 65535 or unparsable text
        /// empties the string, a valid one is rewritten. The parsed number is returned either way,
        /// e.g. " 80" returns 80 with port emptied, "abc" returns 0.
        /// </summary>
        protected int ReplacePort(ref string port)
        {
            int res = 0;
            try
            {
                if (port.Length > 0)
                {
                    while (port.Contains(" "))
                    {
                        port = port.Replace(" ", "");
                    }
                    res = Convert.ToInt32(port);
                    if (res > 65535 || res < 1024)
                    {
                        port = string.Empty;
                    }
                    else
                    {
                        port = res.ToString();
                    }
                }
            }
            catch
            {
                port = string.Empty;
            }
            return res;
        }
        /// <summary>
        /// Accepts an optional http or https scheme, a host with at least one dot, then at least
        /// one more URL character.
        /// </summary>
        public static bool IsValidURL(string URL)
        {
            bool valid = false;
            TryCatchMethod.ActionTryCatch(() => {
                string strRegex = @"^(?:http(s)?:\/\/)?[\w.-]+(?:\.[\w\.-]+)+[\w\-\._~:/?#[\]@!\$&'\(\)\*\+,;=.]+$";
                System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(strRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
                valid = re.IsMatch(URL);
            });
            return valid;
        }
        /// <summary>
        /// Gives a normalized address for IP text, the input as is for a matching URL, and an empty
        /// string when under four characters or neither; the return inside the lambda only leaves
        /// the lambda.
        /// </summary>
        public static string isValidUrl(string url)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (url.Length < 4)
                {
                    url = string.Empty;
                }
                else
                {
                    bool check = System.Net.IPAddress.TryParse(url, out System.Net.IPAddress ipAddress);
                    if (check)
                    {
                        url = ipAddress.ToString();
                    }
                    else
                    {
                        if (IsValidURL(url))
                            return;
                        url = string.Empty;
                    }
                }
            });
            return url;
        }
        public static string ReplaceIp(string ip)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (ip.Length > 0)
                {
                    while (ip.Contains(" "))
                    {
                        ip = ip.Replace(" ", "");
                    }
                    while (ip.Contains(","))
                    {
                        ip = ip.Replace(",", ".");
                    }
                }
            });
            return ip;
        }

        /// <summary>
        /// Cancels the open dialog and drops the reference, so a repeat call does nothing.
        /// </summary>
        public void CloseDialogeIp()
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (_dialogShowInput != null)
                {
                    _dialogShowInput.Cancel();
                }
                _dialogShowInput = null;
            });
        }
        /// <summary>
        /// Returns the port if it lies in 1024 to 65535, or -1 with a localized message in text
        /// when empty or out of range, e.g. "80" gives -1. Non-numeric text yields 0 with text
        /// empty; a null port fails on Length and returns -1.
        /// </summary>
        protected int GetSipPort(string port, out string text)
        {
            try
            {
                text = string.Empty;
                int SipPort = 0;
                if (port.Length < 1)
                {
                    text = Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort;
                    SipPort = 0;
                }
                else
                {
                    try
                    {
                        SipPort = Convert.ToInt32(port);
                        if ((SipPort > 65535 || SipPort < 1024))
                        {
                            text = Localize.CurrentLanguage.AlertMessage_IncorrectPort;
                            SipPort = 0;
                        }
                    }
                    catch
                    {
                        SipPort = 0;
                    }
                }
                if (!string.IsNullOrEmpty(text))
                {
                    return -1;
                }
                return SipPort;
            }
            catch
            {
                text = Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort;
                return -1;
            }
        }
    }
}
