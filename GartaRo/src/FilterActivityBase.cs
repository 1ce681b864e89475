/*
 * Base for a map-filter dialog that copies six boolean filter flags between subclass storage and
 * on-screen controls. OpenDialog inflates the layout given by id, applies night or day colours and
 * localized texts, and picks a control set by API level: check boxes on JellyBean and newer, radio
 * buttons on older systems. It then calls InitValues, which calls the GetDateValues hook and
 * pushes the flags into the visible controls, and shows an AlertDialog. OK reads the controls back
 * into the flags, calls the SetDateValues hook and closes the dialog. CurrentWinwow must be set
 * before OpenDialog, and the control getters only work after CurrentView has been inflated.
 */
using Android.Content;
using Android.Text;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content.PM;
using Android.Media;
using Android.Provider;
using System;
using Android.Net;
using Android.App;
using System.Diagnostics;
using Android.Runtime;
using Android.Content.Res;
using static Android.App.ActionBar;

namespace GartaRo
{
    /// <summary>
    /// Registers itself as the dialog's dismiss listener, but OnDismiss does nothing, so closing
    /// the dialog any way other than OK leaves the flags unsaved.
    /// </summary>
    public class FilterActivityBase : Java.Lang.Object, IDialogInterfaceOnDismissListener
    {
        /// <summary>
        /// The six flags pass values between the hooks and the controls: GetDateValues fills them
        /// before display, and ButtonOkClick rewrites them from the controls before SetDateValues.
        /// </summary>
        protected bool ONGPSON = false;
        protected bool ONGPSOFF = false;
        protected bool OFF = false;
        protected bool ALARM = false;
        protected bool RADIOBEACONON = false;
        /// <summary>
        /// Read and written only when CurrentWinwow is RADIOBEACONFILTER; in any other window it
        /// keeps whatever value it already had in InitValues and becomes false in ButtonOkClick.
        /// </summary>
        protected bool BEACONON = false;

        /// <summary>
        /// Static, so a single layout reference is shared by every instance; each OpenDialog
        /// overwrites it with the layout of the dialog it just inflated.
        /// </summary>
        private static LinearLayout _mainLayout;
        private AlertDialog _dialog;
        /// <summary>
        /// Decides whether the extra beacon control is themed, loaded and saved; with the default
        /// MOBILE it is skipped.
        /// </summary>
        protected TypeWindow CurrentWinwow = TypeWindow.MOBILE;

        protected View _current;

        public static LinearLayout MainLayout
        {
            get
            {
                return _mainLayout;
            }
            set
            {
                _mainLayout = value;
            }
        }

        /// <summary>
        /// Swaps the filter layout's background for night or day mode; it returns early when no
        /// layout is set, and any exception is swallowed so theming never blocks the dialog.
        /// </summary>
        private void SetTheme()
        {
            try
            {
                if (MainLayout == null)
                    return;
                var Night = MainController.Instance.NightMode;
                MainLayout.SetBackgroundResource(Night ? Resource.Drawable.BackgroundTransparentHideNight : Resource.Drawable.BackgroundTransparentHide);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds and shows a new filter dialog from the layout resource id; every control lookup
        /// below depends on CurrentView, which is set here.
        /// </summary>
        public virtual void OpenDialog(int id = 0)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Any dialog still open is cancelled first, so this instance holds at most one
                // _dialog.
                CloseDialog();
                var Night = MainController.Instance.NightMode;
                LayoutInflater inflater = LayoutInflater.From(NavigationUi.Instance.AppActivityMain);
                CurrentView = inflater.Inflate(id, null);
                AlertDialog.Builder dialogBuilder = null;
                dialogBuilder = new AlertDialog.Builder(NavigationUi.Instance.AppActivityMain, Resource.Style.ContactMenuAlertDialog);
                dialogBuilder.SetView(CurrentView);
                var buttonOK = CurrentView.FindViewById<TextView>(Resource.Id.textViewOK);
                var buttonCancel = CurrentView.FindViewById<TextView>(Resource.Id.textViewCancel);

                // Buttons and option texts get their night colours when NightMode is on, otherwise
                // the light-blue and black day colours.
                var colorButton = Night ? ColorInfo.AppBlue : ColorInfo.AppBlueLight;
                var colorRadio = Night ? ColorInfo.TextSelectedNight : Android.Graphics.Color.Black;

                var back = CurrentView.FindViewById<LinearLayout>(Resource.Id.linearLayout1);
                back?.SetBackgroundResource(Night ? Resource.Drawable.BackBordersBack2Night : Resource.Drawable.BackBordersBack2);

                var color = Night ? ColorInfo.TitleText : Android.Graphics.Color.White;
                var title = CurrentView.FindViewById<TextView>(Resource.Id.titleFilter);
                title?.SetTextColor(color);
                var texttOnGpsOn = CurrentView.FindViewById<TextView>(Resource.Id.ONGPSON);
                texttOnGpsOn?.SetTextColor(colorRadio);
                var texttOnGpsOff = CurrentView.FindViewById<TextView>(Resource.Id.OFFGPSON);
                texttOnGpsOff?.SetTextColor(colorRadio);
                var texttOff = CurrentView.FindViewById<TextView>(Resource.Id.textOFf);
                texttOff?.SetTextColor(colorRadio);
                var texttAlarm = CurrentView.FindViewById<TextView>(Resource.Id.ALARMTEXT);
                texttAlarm?.SetTextColor(colorRadio);
                var texttBeacon = CurrentView.FindViewById<TextView>(Resource.Id.BEACONTEXT);
                texttBeacon?.SetTextColor(colorRadio);

                texttOnGpsOn.Text = Localize.CurrentLanguage.MapFilters_RadioONGPSON;
                texttOnGpsOff.Text = Localize.CurrentLanguage.MapFilters_RadioONGPSOFF;
                texttOff.Text = Localize.CurrentLanguage.MapFilters_RadioOFF;
                texttAlarm.Text = Localize.CurrentLanguage.MapFilters_RadioALARM;
                texttBeacon.Text = Localize.CurrentLanguage.MapFilters_RadioBEACON;
                // MainLayout is pointed at this dialog's layout before SetTheme runs, so the theme
                // applies to the new view rather than an earlier one.
                MainLayout = CurrentView.FindViewById<LinearLayout>(Resource.Id.backLayoutFilter);
                SetTheme();
                // Only the beacon filter window's layout is expected to carry the extra beacon-on
                // label.
                if (CurrentWinwow == TypeWindow.RADIOBEACONFILTER)
                {
                    var texttBeaconOn = CurrentView.FindViewById<TextView>(Resource.Id.BEACONONTEXT);
                    texttBeaconOn.Text = Localize.CurrentLanguage.MapFilters_BEACON;
                    texttBeaconOn?.SetTextColor(colorRadio);
                }
                title.Text = Localize.CurrentLanguage.Maps_Filter;
                buttonOK.Text = Localize.CurrentLanguage.Ok.ToUpper();
                buttonCancel.Text = Localize.CurrentLanguage.Cancel.ToUpper();

                // On JellyBean (API 16) and newer the check boxes are shown and the radio buttons
                // hidden; below that it is the reverse. Invisible, unlike Gone, keeps each hidden
                // control's space in the layout.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                {
                    CheckRadioONGPSON.Visibility = ViewStates.Visible;
                    CheckRadioONGPSOFF.Visibility = ViewStates.Visible;
                    CheckRadioOFF.Visibility = ViewStates.Visible;
                    CheckRadioALARM.Visibility = ViewStates.Visible;
                    CheckRadioBEACON.Visibility = ViewStates.Visible;
                    RadioBEACONONRADIO.Visibility = ViewStates.Invisible;
                    RadioRadioONGPSON.Visibility = ViewStates.Invisible;
                    RadioRadioONGPSOFF.Visibility = ViewStates.Invisible;
                    RadioRadioOFF.Visibility = ViewStates.Invisible;
                    RadioRadioALARM.Visibility = ViewStates.Invisible;
                    if (CurrentWinwow == TypeWindow.RADIOBEACONFILTER)
                    {
                        CheckBEACON.Visibility = ViewStates.Visible;
                        RadioBeacon.Visibility = ViewStates.Invisible;
                    }
                }
                else
                {
                    CheckRadioONGPSON.Visibility = ViewStates.Invisible;
                    CheckRadioONGPSOFF.Visibility = ViewStates.Invisible;
                    CheckRadioOFF.Visibility = ViewStates.Invisible;
                    CheckRadioALARM.Visibility = ViewStates.Invisible;
                    CheckRadioBEACON.Visibility = ViewStates.Invisible;
                    RadioBEACONONRADIO.Visibility = ViewStates.Visible;
                    RadioRadioONGPSON.Visibility = ViewStates.Visible;
                    RadioRadioONGPSOFF.Visibility = ViewStates.Visible;
                    RadioRadioOFF.Visibility = ViewStates.Visible;
                    RadioRadioALARM.Visibility = ViewStates.Visible;
                    if (CurrentWinwow == TypeWindow.RADIOBEACONFILTER)
                    {
                        CheckBEACON.Visibility = ViewStates.Invisible;
                        RadioBeacon.Visibility = ViewStates.Visible;
                    }
                }

                buttonOK?.SetTextColor(colorButton);
                buttonCancel?.SetTextColor(colorButton);
                // The handlers are attached to buttons from the freshly inflated view, so repeated
                // opens do not stack handlers on the same button.
                buttonOK.Click += ButtonOkClick;
                buttonCancel.Click += ButtonCancelClick;
                // Must run after CurrentView is set and the control set is chosen, so the stored
                // flags appear in the visible controls before the dialog is shown.
                InitValues();
                _dialog = dialogBuilder.Create();
                // A touch outside cancels the dialog, which closes it like Cancel without saving.
                _dialog.SetCanceledOnTouchOutside(true);
                _dialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));
                _dialog.Show();
                _dialog.SetOnDismissListener(this);
            });
        }        

        /// <summary>
        /// Cancels and forgets the current dialog; with no dialog open, the null-conditional call
        /// does nothing and the field stays null.
        /// </summary>
        public void CloseDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _dialog?.Cancel();
                _dialog = null;
            });
        }

        /// <summary>
        /// Holds the inflated dialog view; every control getter below searches it on each access,
        /// so nothing is cached between dialogs.
        /// </summary>
        protected View CurrentView
        {
            get
            {
                return _current;
            }
            set
            {
                _current = value;
            }
        }

        /// <summary>
        /// InitValues calls this before copying the flags into the controls; the base does nothing,
        /// so without an override the controls show the flags' current values.
        /// </summary>
        protected virtual void GetDateValues()
        {
        }

        /// <summary>
        /// ButtonOkClick calls this after reading the controls into the flags and before closing;
        /// the base does nothing, so without an override the choices are not stored anywhere.
        /// </summary>
        protected virtual void SetDateValues()
        {
        }

        /// <summary>
        /// All flags are cleared first, so any flag not read below is false when SetDateValues
        /// runs; for example, outside RADIOBEACONFILTER BEACONON is never read and stays false.
        /// </summary>
        protected void ButtonOkClick(object sender, EventArgs e)
        {
            ONGPSON = false;
            ONGPSOFF = false;
            OFF = false;
            ALARM = false;
            RADIOBEACONON = false;
            BEACONON = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Uses the same API-level test as OpenDialog, so values come from the control set
                // that was visible.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                {
                    ONGPSON = CheckRadioONGPSON.Checked;
                    ONGPSOFF = CheckRadioONGPSOFF.Checked;
                    OFF = CheckRadioOFF.Checked;
                    ALARM = CheckRadioALARM.Checked;
                    RADIOBEACONON = CheckRadioBEACON.Checked;
                    if (CurrentWinwow == TypeWindow.RADIOBEACONFILTER)
                    {
                        BEACONON = CheckBEACON.Checked;
                    }
                }
                else
                {
                    ONGPSON = RadioRadioONGPSON.Checked;
                    ONGPSOFF = RadioRadioONGPSOFF.Checked;
                    OFF = RadioRadioOFF.Checked;
                    ALARM = RadioRadioALARM.Checked;
                    RADIOBEACONON = RadioBEACONONRADIO.Checked;
                    if (CurrentWinwow == TypeWindow.RADIOBEACONFILTER)
                    {
                        BEACONON = RadioBeacon.Checked;
                    }
                }
            });
            // The flags are saved before closing; closing first would not change the flags, but
            // SetDateValues must see the values read above.
            SetDateValues();
            CloseDialog();
        }

        /// <summary>
        /// Pulls the stored values through GetDateValues, then sets the controls of the set that is
        /// visible on this API level; the hidden set keeps its layout defaults.
        /// </summary>
        protected virtual void InitValues()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                GetDateValues();
                if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                {
                    CheckRadioONGPSON.Checked = ONGPSON;
                    CheckRadioONGPSOFF.Checked = ONGPSOFF;
                    CheckRadioOFF.Checked = OFF;
                    CheckRadioALARM.Checked = ALARM;
                    CheckRadioBEACON.Checked = RADIOBEACONON;
                    if (CurrentWinwow == TypeWindow.RADIOBEACONFILTER)
                    {
                        CheckBEACON.Checked = BEACONON;
                    }
                }
                else
                {
                    RadioRadioONGPSON.Checked = ONGPSON;
                    RadioRadioONGPSOFF.Checked = ONGPSOFF;
                    RadioRadioOFF.Checked = OFF;
                    RadioRadioALARM.Checked = ALARM;
                    RadioBEACONONRADIO.Checked = RADIOBEACONON;
                    if (CurrentWinwow == TypeWindow.RADIOBEACONFILTER)
                    {
                        RadioBeacon.Checked = BEACONON;
                    }
                }
            });
        }

        /// <summary>
        /// Required by IDialogInterfaceOnDismissListener; dismissal triggers no save or cleanup
        /// here.
        /// </summary>
        public void OnDismiss(IDialogInterface dialog)
        {
        }

        /// <summary>
        /// Closes without reading the controls or calling SetDateValues, so the flags keep the
        /// values they had when the dialog was opened.
        /// </summary>
        protected void ButtonCancelClick(object sender, EventArgs e)
        {
            CloseDialog();
        }

        /// <summary>
        /// Each control getter looks up its id in CurrentView on every call. If CurrentView is
        /// null, the exception is caught, its stack trace is logged at Error level and null is
        /// returned; FindViewById also returns null when the layout has no view with that id.
        /// </summary>
        protected CheckBox CheckRadioONGPSON
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<CheckBox>(Resource.Id.checkBoxONGPSON);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        protected CheckBox CheckRadioONGPSOFF
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<CheckBox>(Resource.Id.checkBoxONGPSOFF);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        protected CheckBox CheckRadioOFF
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<CheckBox>(Resource.Id.checkBoxOFF);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        protected CheckBox CheckRadioALARM
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<CheckBox>(Resource.Id.checkBoxALARM);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// Separate from CheckRadioBEACON (its id is checkBoxBeaconON, not checkBoxBEACON); it
        /// feeds BEACONON and is used only in the RADIOBEACONFILTER window.
        /// </summary>
        protected CheckBox CheckBEACON
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<CheckBox>(Resource.Id.checkBoxBeaconON);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// Check box that maps to the RADIOBEACONON flag on JellyBean and newer.
        /// </summary>
        protected CheckBox CheckRadioBEACON
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<CheckBox>(Resource.Id.checkBoxBEACON);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// On older systems radio1 holds ONGPSON; the radio ids do not follow option order, since
        /// radio2 is ALARM, radio3 is OFF and radio4 is ONGPSOFF.
        /// </summary>
        protected RadioButton RadioRadioONGPSON
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<RadioButton>(Resource.Id.radio1);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// Radio button for the RADIOBEACONON flag, the counterpart of CheckRadioBEACON.
        /// </summary>
        protected RadioButton RadioBEACONONRADIO
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<RadioButton>(Resource.Id.radioBEACONON);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// Radio button for BEACONON, used only in the RADIOBEACONFILTER window; its id
        /// radioBeaconON differs from radioBEACONON only in letter case.
        /// </summary>
        protected RadioButton RadioBeacon
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<RadioButton>(Resource.Id.radioBeaconON);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// radio4 holds the ONGPSOFF flag.
        /// </summary>
        protected RadioButton RadioRadioONGPSOFF
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<RadioButton>(Resource.Id.radio4);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// radio3 holds the OFF flag.
        /// </summary>
        protected RadioButton RadioRadioOFF
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<RadioButton>(Resource.Id.radio3);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// radio2 holds the ALARM flag.
        /// </summary>
        protected RadioButton RadioRadioALARM
        {
            get
            {
                try
                {
                    return CurrentView.FindViewById<RadioButton>(Resource.Id.radio2);
                }
                catch (Exception ex)
                {
                    var result = ex.StackTrace;
                    EventManager.AddLog?.Invoke(result, LogsState.Error);
                    return null;
                }
            }
        }
    }
}
