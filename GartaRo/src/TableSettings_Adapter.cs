/*
 * Renders the rows of a settings list, where each TypeElementSettingsInfo item becomes a header
 * row, a description row or a plain setting row. GetView reuses the child views cached on a row's
 * Tag, hides every child, then turns back on only what the item needs. Indentation comes from the
 * item's OffsetItem, a coloured stripe and its visibility from HeaderType together with the stored
 * icon state in MainController's settings, and the trailing control from CurrentElement:
 * underlined text, a language flag, a check box or a radio button. All colours follow
 * MainController's night mode and are copied into the adapter's colour fields on every call.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Lang;
using Exception = System.Exception;

namespace GartaRo
{
    public class TableSettings_Adapter : ArrayAdapter<TypeElementSettingsInfo>
    {
        protected Activity _context;
        protected int _resourceTable;

        /// <summary>
        /// These four colours only hold until the first GetView call, which overwrites all of them
        /// from the night-mode palette before any of them is used.
        /// </summary>
        private Color _colorText = Color.ParseColor("#ff4a3876");
        private Color _colorTextBlack = Color.ParseColor("#ff000000");
        private Color _colorBg = Color.ParseColor("#fffafafa");
        private Color _colorBgHeader = Color.ParseColor("#ffffffff");

        
        /// <summary>
        /// Icon size in density-independent units, turned into pixels by HeightIco.
        /// </summary>
        private const int IcoSize = 60;
        private int? _heightIco;
        /// <summary>
        /// Computes the icon height once, as DisplayDensity times 60 truncated to int, and caches
        /// it in _heightIco; with a density of 2.0 it yields 120, and the cached value is returned
        /// on every later read.
        /// </summary>
        private int HeightIco
        {
            get {
                if (!_heightIco.HasValue) {
                    _heightIco = (int) (NavigationUi.Instance.DisplayDensity*TableSettings_Adapter.IcoSize);
                }
                return _heightIco.Value;
            }
        }

        /// <summary>
        /// Keeps the child views of one inflated settings row so reused rows skip FindViewById; it
        /// derives from Java.Lang.Object because View.Tag stores only Java objects.
        /// </summary>
        private class MyViewHolder : Java.Lang.Object
        {
            public TextView ElementText { get; set; }

            public TextView DetailText { get; set; }

            public TextView LabelHeader { get; set; }

            public FrameLayout LayoutItem { get; set; }

            public CheckBox CheckItem { get; set; }
            public ImageView HeaderImage { get; set; }

            public ImageView LanguageImage { get; set; }

            public ImageView ImageSettings { get; set; }

            public View ColorViewAll { get; set; }

            public RadioButton RadioItem;
        }


        public TableSettings_Adapter(Activity context, int idTable, IList<TypeElementSettingsInfo> objects)
            : base(context, idTable, objects)
        {
            _resourceTable = idTable;
            _context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new MatchParent layout params object is built per call; only its left margin is
            // changed later, and it is then assigned to the header label or to the two text views.
            LinearLayout.LayoutParams linearParams = new LinearLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            // Density is truncated to a whole number before it scales the offsets, so a density of
            // 2.75 gives 2 and an offset of 20 becomes a 40-pixel margin.
            float disp = (int) (NavigationUi.Instance.DisplayDensity);
            // Stays 10 when OffsetItem matches none of the cases in the switch below.
            float xOffset = 10f;

            MyViewHolder holder = null;

            TypeElementSettingsInfo item = GetItem(position);

            // Holder stays null when no view is offered or its Tag is not this holder type, which
            // forces a fresh inflation.
            if (convertView != null)
                holder = convertView.Tag as MyViewHolder;

            // If there is no viewholder, instantiate new.
            if (holder == null)
            {
                holder = new MyViewHolder();
                // Inflated with attachToRoot false so the row gets the parent's layout parameters
                // while the list view adds the returned view itself.
                convertView = _context.LayoutInflater.Inflate(_resourceTable, parent, false);

                holder.ElementText = convertView.FindViewById<TextView>(Resource.Id.elementText);
                holder.DetailText = convertView.FindViewById<TextView>(Resource.Id.detailText);
                holder.LabelHeader = convertView.FindViewById<TextView>(Resource.Id.labelHeader);
                holder.LayoutItem = convertView.FindViewById<FrameLayout>(Resource.Id.layoutItem);
                holder.CheckItem = convertView.FindViewById<CheckBox>(Resource.Id.checkItem);
                holder.HeaderImage = convertView.FindViewById<ImageView>(Resource.Id.headerImage);
                holder.LanguageImage = convertView.FindViewById<ImageView>(Resource.Id.languageImage);
                holder.ImageSettings = convertView.FindViewById<ImageView>(Resource.Id.imageSettings);
                holder.ColorViewAll = convertView.FindViewById<View>(Resource.Id.subview);
                holder.RadioItem = convertView.FindViewById<RadioButton>(Resource.Id.radioItem);

                // Cache the viewholder as a tag.
                convertView.Tag = holder;
            }
            // Night mode swaps every palette entry: grey header and background colours and the
            // night text colour for both header and body text; by day the settings palette and
            // black text are used.
            var nightMode = MainController.Instance.NightMode;
            var colorHeader = nightMode ? ColorInfo.NightGrey : ColorInfo.SettingsHeader;
            var colorBg = nightMode ? ColorInfo.NightDarkGrey : ColorInfo.SettingsBG;
            var colorSelected = nightMode ? ColorInfo.TextSelectedNight : ColorInfo.SettingsTextHeader;
            var colorText = nightMode ? ColorInfo.TextSelectedNight : Color.Black;

            // The fields are refreshed on every call so a change of night mode shows on the next
            // rows drawn without building a new adapter.
            _colorText = colorSelected;
            _colorTextBlack = colorText;
            _colorBg = colorBg;
            _colorBgHeader = colorHeader;

            // Every optional child is hidden first because a reused row still shows whatever the
            // previous item turned on; each branch below makes visible only the views its row type
            // needs.
            holder.ElementText.Visibility = ViewStates.Invisible;
            holder.DetailText.Visibility = ViewStates.Invisible;
            holder.LabelHeader.Visibility = ViewStates.Invisible;
            holder.CheckItem.Visibility = ViewStates.Invisible;
            holder.HeaderImage.Visibility = ViewStates.Invisible;
            holder.LanguageImage.Visibility = ViewStates.Invisible;
            holder.ImageSettings.Visibility = ViewStates.Invisible;

            holder.ColorViewAll.Visibility = ViewStates.Invisible;
            holder.RadioItem.Visibility = ViewStates.Invisible;

            // The stored icon state is read before the HeaderType switch, so iconState, and with
            // it the up or down arrow, reflects the saved value even for header types whose case
            // below forces stateIco to true.
            var stateIco = MainController.Instance.Settings.GetIcoState(item.HeaderType);
            string iconState = stateIco ? "up" : "down";

            // Default derives the indentation from the row kind, 10 for a header, 20 for a
            // description and 30 for a plain row, while the level values fix it at 10, 20 or 30
            // whatever the row kind.
            switch (item.OffsetItem)
            {
                case OffsetLevelType.Default: {
                    if (item.Header) {
                        xOffset = 10f;
                    }
                    else if (item.Description) {
                        xOffset = 20f;
                    }
                    else {
                        xOffset = 30f;
                    }
                        break;
                    }
                case OffsetLevelType.Level_1: {
                    xOffset = 10f;
                    break;
                }
                case OffsetLevelType.Level_2: {
                    xOffset = 20f;
                    break;
                }
                case OffsetLevelType.Level_3: {
                    xOffset = 30f;
                    break;
                }
            }

            // Picks the stripe colour for the row's header type. Cases that set stateIco to true
            // make the stripe visible whatever the stored state is; in the others it shows only
            // when the stored state is true. A type with no case here gets no new stripe colour in
            // this call.
            switch (item.HeaderType)
            {
                case SwitchElemetnHeader.SettingsContacts: {
                        stateIco = true;
                        // ContextCompat.GetColor returns the resource colour as a packed ARGB int,
                        // which new Color turns back into a Color value.
                        int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.contactsHeader);
                        holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                        break;
                    }
                case SwitchElemetnHeader.SettingsNIS: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.worksHeader);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                        break;
                    }

                case SwitchElemetnHeader.Settings: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.worksHeader);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                }

                case SwitchElemetnHeader.SettingsInterface: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.nisBgHeaderColor);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                }

                case SwitchElemetnHeader.SettingsWorkTask: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_green);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                }
                case SwitchElemetnHeader.Video: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.taskProposalsHeader);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                }
                case SwitchElemetnHeader.SettingsAnalitic: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.contactsHeader);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticRadiation: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_dark_grey);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                }
                case SwitchElemetnHeader.SettingsAnaliticNoise: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_dark_grey);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticElectrical: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_dark_grey);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticFire: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_blue_grey);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticFireElem: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_dark_grey);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticChemical: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_dark_grey);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticEPB: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_dark_grey);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticWork: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_dark_grey);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsWorkBook: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_blue_grey);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }

                case SwitchElemetnHeader.SettingsAnaliticMain: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_blue);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticMainOgo: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.taskProposalsHeader);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticMainIRZ: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.taskProposalsHeader);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }

                case SwitchElemetnHeader.SettingsAnaliticMainMvk: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_blue);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }

                case SwitchElemetnHeader.SettingsAnaliticMainWeb: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_yellow);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticMainWebCab: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_yellow);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticMainWebRep: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_yellow);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticMainWebSop: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_yellow);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                    }
                case SwitchElemetnHeader.SettingsAnaliticMainWebIRZ: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_yellow);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                        }
                case SwitchElemetnHeader.SettingsAnaliticMainWebAis: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_yellow);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                        }
                case SwitchElemetnHeader.SettingsProfile: {
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.profile_bg);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                        }
                case SwitchElemetnHeader.SettingsProfileMessageNumber: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.profile_bg);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                        }
                case SwitchElemetnHeader.SettingsProfileMessageCompany: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.profile_bg);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                        }
                case SwitchElemetnHeader.SettingsProfileMessageProject: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.profile_bg);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                        }
                case SwitchElemetnHeader.SettingsProfileMessageObject: {
                    stateIco = true;
                    int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.profile_bg);
                    holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                        }
                case SwitchElemetnHeader.SettingsProfileMessageTask: {
                        stateIco = true;
                        int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.profile_bg);
                        holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                        break;
                        }
                case SwitchElemetnHeader.SettingsNisConnection: {
                        stateIco = true;
                        int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.nisBgHeaderColor);
                        holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                        break;
                        }
                case SwitchElemetnHeader.SettingsNisMail: {
                        stateIco = true;
                        int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.nisBgHeaderColor);
                        holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                        break;
                        }
                case SwitchElemetnHeader.SettingsNisAccount: {
                        stateIco = true;
                        int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.nisBgHeaderColor);
                        holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                        break;
                        }
                case SwitchElemetnHeader.SettingsNisReserved: {
                        stateIco = true;
                        int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.nisBgHeaderColor);
                        holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                        break;
                        }
                case SwitchElemetnHeader.SettingsNisNAT: {
                        stateIco = true;
                        int colorIndex = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.nisBgHeaderColor);
                        holder.ColorViewAll.SetBackgroundColor(new Color(colorIndex));
                    break;
                }
            }

            // The stripe is only switched on here; the Invisible state set above covers the false
            // case.
            if (stateIco) {
                holder.ColorViewAll.Visibility = ViewStates.Visible;
            }
           
            if (item.Header) {
                
                var lang = Localize.GetIcolanguage(MainController.Instance.CurrentLanguageString);
                bool isImgEsixt = false;

                // Chooses the header's leading icon. Types without a case here, and SettingsNIS,
                // load no new image in this call and leave isImgEsixt false.
                switch (item.HeaderType) {
                    case SwitchElemetnHeader.SettingsWorkTask: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.job_icon);
                            isImgEsixt = true;
                            break;
                        }
                    case SwitchElemetnHeader.Settings: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.settings_ico);
                        isImgEsixt = true;
                        break;
                        }
                    case SwitchElemetnHeader.SettingsNIS: {
                        isImgEsixt = false;
                        break;
                        }
                    case SwitchElemetnHeader.SettingsAnalitic: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.nav_analytics_ico);
                            isImgEsixt = true;
                            break;
                        }
                    case SwitchElemetnHeader.SettingsAnaliticFireElem: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.set_fire);
                        isImgEsixt = true;
                        break;
                    }
                    case SwitchElemetnHeader.SettingsAnaliticMain: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.set_main_ico);
                        isImgEsixt = true;
                        break;
                        }
                    case SwitchElemetnHeader.SettingsAnaliticMainWeb: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.set_main_web);
                        isImgEsixt = true;
                        break;
                        }
                    case SwitchElemetnHeader.SettingsAnaliticFire: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.set_fire);
                        isImgEsixt = true;
                        break;
                        }
                    case SwitchElemetnHeader.SettingsAnaliticNoise: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.set_noise);
                        isImgEsixt = true;
                        break;
                    }
                    case SwitchElemetnHeader.SettingsAnaliticElectrical: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.set_fire);
                        isImgEsixt = true;
                        break;
                    }
                    case SwitchElemetnHeader.SettingsInterface: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.set_interface);
                            isImgEsixt = true;
                            break;
                        }
                    case SwitchElemetnHeader.SettingsProfile: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.account_setting_ico);
                        isImgEsixt = true;
                        break;
                    }
                    case SwitchElemetnHeader.Video: {
                        holder.ImageSettings.SetImageResource(Resource.Drawable.video_settings);
                        isImgEsixt = true;
                        break;
                    }
                }

                // The tint is cleared and reapplied only when an image was loaded in this call:
                // none by day, the selected text colour at night.
                if (isImgEsixt) {
                    holder.ImageSettings.ClearColorFilter();
                    if (nightMode) {
                        holder.ImageSettings.SetColorFilter(colorSelected);
                    }
                }

                // The settings image and the label are shown for every header, whether or not an
                // image was loaded above.
                holder.ImageSettings.Visibility = ViewStates.Visible;
                holder.LabelHeader.Visibility = ViewStates.Visible;

                holder.LabelHeader.SetTextColor(_colorText);
                holder.LabelHeader.Text = item.ElementText;

                // Only when the running app is AppType.Prinoren does the header get the up or down
                // arrow, tinted with the selected colour, and the header background.
                if (AppData.CurrentApp == AppType.Prinoren) {

                    holder.HeaderImage.Visibility = ViewStates.Visible;
                    holder.HeaderImage.SetImageResource(AndroidBase.DataImages.GetIcoId(iconState));
                    holder.HeaderImage.ClearColorFilter();
                    holder.HeaderImage.SetColorFilter(colorSelected);

                    holder.LayoutItem.SetBackgroundColor(_colorBgHeader);
                }


                // Left margin in pixels is the offset times the truncated density, for example 10
                // times 3 gives 30.
                linearParams.LeftMargin = (int)(xOffset * disp);
                holder.LabelHeader.LayoutParameters = linearParams;
                holder.LabelHeader.Invalidate();

            }
            else {
                // Description rows use the selected text colour, the header background and the
                // same up or down arrow as a header.
                if (item.Description) {

                    holder.ElementText.SetTextColor(_colorText);
                    holder.DetailText.SetTextColor(_colorText);

                    holder.ElementText.Visibility = ViewStates.Visible;
                    holder.DetailText.Visibility = ViewStates.Visible;

                    holder.ElementText.Text = item.ElementText;
                    holder.DetailText.Text = item.DetailText;

                    holder.HeaderImage.Visibility = ViewStates.Visible;
                    holder.LayoutItem.SetBackgroundColor(_colorBgHeader);
                    holder.HeaderImage.ClearColorFilter();
                    holder.HeaderImage.SetColorFilter(colorSelected);
                    holder.HeaderImage.SetImageResource(AndroidBase.DataImages.GetIcoId(iconState));

                }
                else {
                    // Plain setting rows use the body text colour on the normal background and
                    // show no arrow.
                    holder.ElementText.SetTextColor(_colorTextBlack);
                    holder.DetailText.SetTextColor(_colorTextBlack);

                    holder.ElementText.Visibility = ViewStates.Visible;
                    holder.DetailText.Visibility = ViewStates.Visible;

                    holder.LayoutItem.SetBackgroundColor(_colorBg);

                    holder.ElementText.Text = item.ElementText;
                    holder.DetailText.Text = item.DetailText;
                }

                linearParams.LeftMargin = (int)(xOffset * disp);
                // Detail text is hidden after both branches made it visible, so an item with a
                // null or empty detail leaves no blank line drawn.
                if (string.IsNullOrEmpty(item.DetailText)) {
                    holder.DetailText.Visibility = ViewStates.Invisible;
                }
                // The same layout params object, and so the same left margin, is assigned to both
                // text views.
                holder.ElementText.LayoutParameters = linearParams;
                holder.DetailText.LayoutParameters = linearParams;

                holder.ElementText.Invalidate();
                holder.DetailText.Invalidate();
            }

            // Adds the row's trailing control or styling after the text is laid out, so it can
            // override what the branches above set; the underline case replaces the element text
            // with a formatted copy.
            switch (item.CurrentElement) {
                case TypeElementInput.Text: {
                    holder.ElementText.SetTextColor(_colorText);
                    // The span covers the whole element text, from index 0 to its length, and
                    // ExclusiveExclusive keeps it from growing if text is inserted at either end.
                    SpannableString spanString = new SpannableString(item.ElementText);
                    spanString.SetSpan(new Android.Text.Style.UnderlineSpan(), 0, item.ElementText.Length, SpanTypes.ExclusiveExclusive);
                    holder.ElementText.TextFormatted = spanString;
                    holder.ElementText.SetTextColor(_colorText);
                    break;
                }
                case TypeElementInput.ImageLanguage: {
                    var iso = Localize.GetIcolanguage( MainController.Instance.CurrentLanguageString);
                    // The flag for the current language's ISO code is loaded as a drawable at
                    // NavigationUi's icon height.
                    holder.LanguageImage.SetImageDrawable(AndroidBase.DataImages.GetIcoDrawable(iso, AndroidBase.ResType.LocalFlags, null, null, NavigationUi.Instance.HeightIco));
                    holder.LanguageImage.Visibility = ViewStates.Visible;
                    break;
                }
                case TypeElementInput.ChekBox: {
                    bool currentValue = MainController.Instance.Settings.ValueSetting(item.CurrentSwitchElemetn);
                    // From API level 16 (Jelly Bean) the setting value is shown in the check box;
                    // on older versions the radio button is used instead, so only one of the two
                    // controls is ever made visible.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                    {
                        holder.CheckItem.Checked = currentValue;;
                        holder.CheckItem.Visibility = ViewStates.Visible;
                    }
                    else {
                        holder.RadioItem.Checked = currentValue;
                        holder.RadioItem.Visibility = ViewStates.Visible;
                    }
                  
                    break;
                }
                // Radio rows read the same boolean setting as check-box rows and show it in the
                // radio button.
                case TypeElementInput.Radio: {
                    bool currentValue = MainController.Instance.Settings.ValueSetting(item.CurrentSwitchElemetn);

                    holder.RadioItem.Checked = currentValue;
                    holder.RadioItem.Visibility = ViewStates.Visible;
                    break;
                }
                // Image rows add no control; the row keeps only what the branches above made
                // visible.
                case TypeElementInput.ImageBox: {
                    break;
                }
            }


            // Returns the view that was reused or inflated in this call, with its holder cached on
            // its Tag for the next reuse.
            return convertView;
        }
    }
}
