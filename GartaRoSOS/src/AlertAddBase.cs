/*
 * Drives a password field and validates server-address input for dialog classes that derive from
 * this one. While the field has focus, typing is stored in `_pl`. When focus leaves, the value is
 * committed to `_passwordValue` and the field shows a fixed masking label instead of the real
 * text. Static helpers normalise IP and URL strings, and two port parsers restrict ports to
 * 1024–65535. `CloseDialogeIp` cancels and forgets whichever dialog the subclass stored in
 * `_dialogShowInput`.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using Android.Runtime;
using Android.Graphics;
using Android.Content;

namespace GartaRo
{
    public class AlertAddBase
    {
        protected AndroidX.AppCompat.App.AlertDialog _dialogShowInput;

        public static Action AddData;
        public static Action<string> Rename;

        protected TextInputEditText _passwordInput;
        protected LinearLayout _hidePass;
        protected ImageView _hidePassIco;
        /// <summary>
        /// True only after text was typed during the current focus session; it decides whether the
        /// reveal toggle is shown.
        /// </summary>
        private bool _textChanged;
        protected TextInputEditText _userInput;
        /// <summary>
        /// Gates `PasswordTextChanged`, so that programmatic `Text` assignments made while it is
        /// false are not taken as user input.
        /// </summary>
        protected bool _focusable;
        /// <summary>
        /// Text typed during the current focus session; `_passwordValue` keeps the last committed
        /// password.
        /// </summary>
        protected string _pl;
        protected bool _passHide = true;
        protected string _passwordValue = string.Empty;

        /// <summary>
        /// Switches the field between masked and visible password input and swaps the eye icon to
        /// match.
        /// </summary>
        protected void SetPassState(bool passHide)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                InputTypes newType = InputTypes.Null;
                _passHide = passHide;

                if (_passHide)
                {
                    newType = InputTypes.TextFlagNoSuggestions | InputTypes.TextVariationPassword | InputTypes.ClassText;
                    _hidePassIco.SetImageResource(Resource.Drawable.eye_hide);
                }
                else
                {
                    newType = InputTypes.TextFlagNoSuggestions | InputTypes.TextVariationVisiblePassword | InputTypes.ClassText;
                    _hidePassIco.SetImageResource(Resource.Drawable.eye);
                }

                // The input type is assigned only when it actually differs from the current one.
                if (_passwordInput.InputType != newType)
                {
                    _passwordInput.InputType = newType;
                }

                if (_hidePass is not null)
                {
                    // The reveal toggle appears only while the field is focused and holds typed
                    // text.
                    _hidePass.Visibility = _passwordInput.IsFocused && _textChanged ? ViewStates.Visible : ViewStates.Gone;
                }
            });
        }

        /// <summary>
        /// Focus gain starts a fresh entry with an empty field. Focus loss commits what was typed,
        /// or keeps the previous value if nothing was typed, then shows the mask.
        /// </summary>
        protected virtual void PasswordEventFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (e.HasFocus)
                {
                    _pl = string.Empty;
                    _textChanged = false;
                    // The field is cleared before `_focusable` becomes true, so this assignment is
                    // not recorded as input.
                    _passwordInput.Text = "";
                    _focusable = true;
                    SetPassState(_passHide);
                }
                else
                {
                    // Leaving without typing restores the earlier committed password into `_pl`,
                    // so the mask still appears.
                    if (string.IsNullOrEmpty(_pl))
                    {
                        _pl = _passwordValue;
                    }
                    else
                    {
                        _passwordValue = _pl;
                    }

                    // Must become false before `Text` is set to the mask; otherwise the
                    // text-changed handler would store the mask as the password.
                    _focusable = false;
                    _passwordInput.Text = GetPassLabel;
                    SetPassState(true);
                }
            });
        }

        /// <summary>
        /// Returns the fixed mask whenever a password is held, otherwise empty, so the real value
        /// is never displayed after editing.
        /// </summary>
        protected string GetPassLabel
        {
            get
            {
                if (!string.IsNullOrEmpty(_pl))
                {
                    return "*12345678*";
                }
                return "";
            }
        }

        protected void PasswordTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_focusable)
                {
                    return;
                }

                _pl = _passwordInput.Text;
                _textChanged = !string.IsNullOrEmpty(_pl);
                SetPassState(_passHide);
            });
        }
        /// <summary>
        /// Strips spaces and parses the port. An empty input, a parse failure, or a value outside
        /// 1024–65535 leaves `port` empty. For example, " 80 80" becomes "8080", while "80" becomes
        /// empty. Returns the parsed number, or 0 when parsing fails.
        /// </summary>
        protected int ReplacePort(ref string port)
        {
            int textValue = 0;
            try
            {
                if (port.Length > 0)
                {
                    while (port.Contains(" "))
                    {
                        port = port.Replace(" ", "");
                    }


                    textValue = Convert.ToInt32(port);
                    if (textValue > 65535 || textValue < 1024)
                    {
                        port = string.Empty;
                    }
                    else
                    {
                        port = textValue.ToString();
                    }
                }
            }
            catch
            {
                port = string.Empty;
            }
            return textValue;
        }
        /// <summary>
        /// Accepts an optional http or https scheme followed by a host containing at least one dot.
        /// The pattern is built on every call, and any exception yields false.
        /// </summary>
        public static bool IsValidURL(string URL)
        {
            bool isValid = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                Regex regex = new(@"^(?:http(s)?:\/\/)?[\w.-]+(?:\.[\w\.-]+)+[\w\-\._~:/?#[\]@!\$&'\(\)\*\+,;=.]+$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                isValid = regex.IsMatch(URL);
            });

            return isValid;
        }

        /// <summary>
        /// Inputs shorter than 4 characters become empty. An input that parses as an IP address is
        /// returned in its normalised form. Otherwise it is kept only if `IsValidURL` accepts it.
        /// </summary>
        public static string isValidUrl(string url)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (url.Length < 4)
                {
                    url = string.Empty;
                    return;
                }

                if (IPAddress.TryParse(url, out var IpAddress))
                {
                    url = IpAddress.ToString();
                    return;
                }

                if (IsValidURL(url))
                {
                    return;
                }
                url = string.Empty;
            });
            return url;
        }

        public static string ReplaceIp(string ip)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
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
        /// Clearing the reference after cancelling means a repeated call does nothing.
        /// </summary>
        public void CloseDialogeIp()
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
        /// Returns -1 with a localized message when the input is empty or out of range
        /// (1024–65535). Non-numeric input returns 0 with an empty message.
        /// </summary>
        protected int GetSipPort(string port, out string text)
        {
            try
            {
                text = string.Empty;
                int textValue = 0;

                if (port.Length < 1)
                {
                    text = Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort;
                    textValue = 0;
                }

                else
                {
                    try
                    {
                        textValue = Convert.ToInt32(port);
                        if (textValue > 65535 || textValue < 1024)
                        {
                            text = Localize.CurrentLanguage.AlertMessage_IncorrectPort;
                            textValue = 0;
                        }
                    }
                    catch
                    {
                        textValue = 0;
                    }
                }
                if (!string.IsNullOrEmpty(text))
                {
                    return -1;
                }

                return textValue;
            }
            catch
            {
                // Reached, for example, when `port` is null and reading `Length` throws.
                text = Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort;
                return -1;
            }
        }
    }
}
