/*
 * Builds the rows of a settings list from a list of TypeElementSettingsInfo items, with each row
 * styled as a header, a description or a plain element. The base ArrayAdapter holds the items, and
 * GetView turns one item into one row view. GetView reuses a row when it can, and caches the row's
 * child views in a MyViewHolder kept in the view's Tag. It hides every child view, then picks
 * colors by night mode, a left margin by OffsetItem, a color swatch by HeaderType and a layout by
 * row kind. Last, it adds the input widget the item asks for. The four color fields are shared
 * between calls and are rewritten at the start of each GetView, and settings, density and language
 * come from the MainController and NavigationUi singletons.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace GartaRo
{
    /// <summary>
    /// Адаптер для выполнения настроек. Код
    /// </summary>
    public class TableSettings_Adapter : ArrayAdapter<TypeElementSettingsInfo>
    {
        #region private methods

        /// <summary>
        /// Activity whose LayoutInflater builds new rows in GetView.
        /// </summary>
        protected Activity _context = null;
        /// <summary>
        /// Layout resource id given to the constructor; GetView inflates it for each row it cannot
        /// reuse.
        /// </summary>
        protected int _resourceTable;
        /// <summary>
        /// Icon size in density-independent units; HeightIco multiplies it by the display density.
        /// </summary>
        private const int IcoSize = 60;
        /// <summary>
        /// Stays null until HeightIco is first read, then holds the computed pixel height.
        /// </summary>
        private int? _heightIco;
        /// <summary>
        /// Accent text color for headers, descriptions and input rows; GetView replaces this start
        /// value with a night-mode-dependent one before any row uses it.
        /// </summary>
        private Android.Graphics.Color _colorText = Android.Graphics.Color.ParseColor("#ff4a3876");
        /// <summary>
        /// Text color for plain element rows; GetView sets it to black by day or to the night text
        /// color before use.
        /// </summary>
        private Android.Graphics.Color _colorTextBlack = Android.Graphics.Color.ParseColor("#ff000000");
        /// <summary>
        /// Background for plain element rows; GetView replaces it on every call before it is
        /// applied.
        /// </summary>
        private Android.Graphics.Color _colorBg = Android.Graphics.Color.ParseColor("#fffafafa");
        /// <summary>
        /// Background for header and description rows; GetView also replaces it on every call
        /// before use.
        /// </summary>
        private Android.Graphics.Color _colorBgHeader = Android.Graphics.Color.ParseColor("#ffffffff");

        #endregion

        #region .ctor

        /// <summary>
        /// Passes the items to the base ArrayAdapter, which serves them to GetItem and counts them,
        /// and keeps the layout id and activity for inflating rows.
        /// </summary>
        public TableSettings_Adapter(Activity context, int idTable, IList<TypeElementSettingsInfo> objects) : 
            base(context, idTable, objects)
        {
            _resourceTable = idTable;
            this._context = context;
        }

        #endregion

        #region Base implemntation

        /// <summary>
        /// Builds one row in a fixed order. It reuses or inflates the row and hides all child
        /// views. It then sets colors, the margin, the swatch, the header, description or element
        /// layout, and the input widget. Each step shows only what the current item needs, so a
        /// reused row carries no stale visibility from an earlier item.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new LayoutParams for each call; only its LeftMargin changes later, and it is given
            // either to LabelHeader or to both ElementText and DetailText.
            LinearLayout.LayoutParams paramsView = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

            //Для динамического смешения внутри котнейнера (для уровней)
            int indexDp = (int)NavigationUi.Instance.DisplayDensity;
            // Margins are in dp and are multiplied by indexDp, the density cut to a whole number.
            // With a density of 2.75, indexDp is 2, so a margin of 20 becomes 40 pixels, not 55.
            // The value 10 stays when OffsetItem matches no case in the switch below.
            float marginLeftIco = 10;

            MyViewHolder holder = null;
            // convertView is a row the list offers for reuse; it may be null on first display.
            var itemView = convertView;

            // Item for this position from the list given to the constructor.
            TypeElementSettingsInfo subject = GetItem(position);


            //если объект пуст или это его первое отображение то создаёт новый
            if (itemView != null)
                holder = itemView.Tag as MyViewHolder;
           


            // holder is null either when there is no row to reuse or when that row's Tag is not a
            // MyViewHolder, since the as cast gives null. In both cases a new row is inflated and
            // the offered view is not used.
            if (holder == null)
            {
                holder = new MyViewHolder();

                // Passing parent with attachToRoot false lets the layout's root parameters be
                // resolved against the list while leaving the list to add the row itself.
                itemView = _context.LayoutInflater.Inflate(_resourceTable, parent, false);

                

                // The lookups run once for each inflated row; storing the results in Tag lets
                // reused rows skip FindViewById entirely.
                holder.ElementText = itemView.FindViewById<TextView>(Resource.Id.textViewElement);
                holder.DetailText = itemView.FindViewById<TextView>(Resource.Id.textViewDetail);

                holder.LabelHeader = itemView.FindViewById<TextView>(Resource.Id.textViewLabelHeader);
                holder.LayoutItem = itemView.FindViewById<FrameLayout>(Resource.Id.frameLayoutItem);
                holder.CheckItem = itemView.FindViewById<CheckBox>(Resource.Id.checkBoxItem);
                holder.HeaderImage = itemView.FindViewById<ImageView>(Resource.Id.imageViewItemHeader);//картинка
                holder.LanguageImage = itemView.FindViewById<ImageView>(Resource.Id.imageViewLanguageItem);//для показа полосок языка в языках
                holder.ImageSettings = itemView.FindViewById<ImageView>(Resource.Id.imageViewSettingslItem);//пиктограмма настроек
                holder.ColorViewAll = itemView.FindViewById<View>(Resource.Id.viewColorFgSetting);//цветное представление
                holder.RadioItem = itemView.FindViewById<RadioButton>(Resource.Id.radioButtonElement);//RadioButton

                //сохраняем
                itemView.Tag = holder;
            }

            //Для ночного режима
            bool nightMode = MainController.Instance.NightMode;
            // Night mode swaps each color for its night variant. By day, unselected text is black;
            // at night it uses the same color as selected text.
            Color colorBgheader = (nightMode) ? ColorInfo.NightGrey : ColorInfo.SettingsHeader;
            Color colorBg = (nightMode) ? ColorInfo.NightDarkGrey : ColorInfo.SettingsBG;
            Color colorText = (nightMode) ? ColorInfo.TextSelectedNight : ColorInfo.SettingsTextHeader;
            Color colorTextNoSelect = (nightMode) ? ColorInfo.TextSelectedNight : Color.Black;


            // Copying into the fields makes the branches below read the current night-mode colors;
            // each call overwrites the values left by the previous row.
            _colorText = colorText;
            _colorTextBlack = colorTextNoSelect;
            _colorBg = colorBg;
            _colorBgHeader = colorBgheader;
            
            //В самом начале всё скрываем
            holder.ElementText.Visibility = ViewStates.Invisible;
            // Every child is hidden first because rows are reused; the later branches switch on
            // only the views that apply to this item.
            holder.DetailText.Visibility = ViewStates.Invisible;
            holder.LabelHeader.Visibility = ViewStates.Invisible;
            holder.CheckItem.Visibility = ViewStates.Invisible;
            holder.HeaderImage.Visibility = ViewStates.Invisible;
            holder.LanguageImage.Visibility = ViewStates.Invisible;
            holder.ImageSettings.Visibility = ViewStates.Invisible;
            holder.ColorViewAll.Visibility = ViewStates.Invisible;
            holder.RadioItem.Visibility = ViewStates.Invisible;

            //Сначала рассчитываем цветоили фото для элемента настроек
            bool isIco = MainController.Instance.Settings.GetIcoState(subject.HeaderType);
            // The arrow image is chosen here from the stored icon state for this header type: up
            // when isIco is true, down otherwise. isIco may be forced to true in the switch below,
            // but that happens after suffix is fixed, so the arrow does not change.
            string suffix = (isIco) ? @"ico/up.png" : "ico/down.png";

            //вычисляем отступ для элемента
            switch (subject.OffsetItem)
            {
                // For Full, the margin depends on the row kind: a header gets 10, a description 20
                // and any other row 30. The other offset levels set a fixed margin whatever the
                // row kind.
                case OffsetLevelType.Full:
                    if (subject.Header)
                    {
                        marginLeftIco = 10;
                    }
                    else if (subject.Description)
                    {
                        marginLeftIco = 20;
                    }
                    else
                    {
                        marginLeftIco = 30;
                    }
                    break;
                case OffsetLevelType.NullLevel:
                    marginLeftIco = 10;
                    break;
                case OffsetLevelType.FirstLevel:
                    marginLeftIco = 20;
                    break;
                case OffsetLevelType.Topcond:
                    marginLeftIco = 30;
                    break;
            }


            //колоризация получения кодов цвета
            int colorBluie;

            // Picks the swatch color for the header type. ContextCompat.GetColor resolves the
            // color resource against the current context into a packed ARGB int, which is wrapped
            // in a Color for the background. Header types not listed leave isIco and the swatch
            // background as they were.
            switch (subject.HeaderType)
            {
                case SwitchElemetnHeader.soundColor:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.defaulttab_text_holo_light);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorBgIdle:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.defaulttab_text_2_holo_light);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorLogoIdle:
                    // These cases set isIco to true, so the swatch is shown whatever icon state is
                    // stored for the type.
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorLightSelectTabsMenu);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorLogoRegisterLogin:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorLightSelectTabsMenu);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorLogoRegisterPassword:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorLightSelectTabsMenu);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorLogoRegisterRegister:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorLightSelectTabsMenu);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorLogoRegisterLoginText:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorLightSelectTabsMenu);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorLogoRegisterUnregister:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorLightSelectTabsMenu);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorMailSender:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorTabBackground2);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorElementBackround:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorGreenCircle);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorBgNetworkDefault:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.coloryellowB);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorBgNetworkNormal:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.coloryellowB);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorBgNetworkNoConfig:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.coloryellowB);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorMenuScrollBg:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.darkBlue);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorMenuSelect:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.darkBlue);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorBgEditCallBar:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.darkBlue);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorBgSystemTitle:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorTabBackground);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorProgressState:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorForColoization1);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorSubAlredy:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorForColoization1);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorSubDefaultDefault:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorForColoization1);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorElementMail:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorTabBackground2);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorMailSubject:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorGreenCircle);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorContactListGradient:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorTabBackground);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorHelpTopic:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorTabBackground);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorMessageText:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorTabBackground);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorMessageBgDefault:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorTabBackground);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorAcceptCall:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.defaulttab_text_2_holo_light);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorLogOut:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorForColoration4);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorElementIp:
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.defaulttab_text_holo_light);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorMessageBgNotRead:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.coloryellowB);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorAcceptVideo:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.coloryellowB);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorSwitchCheckbox:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.coloryellowB);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorSwitchDefault:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.coloryellowB);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorProgressBar:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorForColoization1);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorSelectedSubLevel:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorForColoization1);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
                case SwitchElemetnHeader.colorInfoTextInputSolid:
                    isIco = true;
                    colorBluie = AndroidX.Core.Content.ContextCompat.
                        GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorTabBackground);
                    holder.ColorViewAll.SetBackgroundColor(new Android.Graphics.Color(colorBluie));
                    break;
            }

            //если нужно показываем
            if (isIco)
            {
                // The swatch is shown only when isIco ended up true; otherwise it stays hidden
                // from the reset above.
                holder.ColorViewAll.Visibility = ViewStates.Visible;
            }


            //Если это заголовок РАСКРАШИВАЕМ
            if (subject.Header)
            {
                Localize.GetIcolanguage(MainController.Instance.CurrentLanguageString);
                // Records whether the switch set a settings icon, so the tint step runs only for
                // header types that have one.
                bool issv = false;

                switch (subject.HeaderType)
                {
                    case SwitchElemetnHeader.soundColor:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imagebutton_exit2);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorBgIdle:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imap);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorLogoRegisterUnregister:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.info);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorLogOut:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imagebutton_block);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorMailSender:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imagebutton_missed);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorElementBackround:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imagebutton_chat_2);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorBgNetworkDefault:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imagebutton_options);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorBgNetworkNormal:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imagebutton_chat_2);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorBgNetworkNoConfig:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imagebutton_chat_2);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorMenuScrollBg:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imagebutton_start);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorBgSystemTitle:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imagebutton_fx);
                        issv = true;
                        break;

                    case SwitchElemetnHeader.colorProgressState:
                        holder.ImageSettings.SetImageResource(Resource.Drawable.imageButton_WP_Replace);
                        issv = true;
                        break;
                }
                //Если удачно отобразили, скорректируем
                if (issv)
                {

                    // The filter is cleared first so a tint left by a reused row does not stay; at
                    // night the icon is tinted with the accent text color.
                    holder.ImageSettings.ClearColorFilter();
                    if (nightMode) holder.ImageSettings.SetColorFilter(colorText);
                }
                // ImageSettings is made visible for every header row, whether or not a case above
                // matched.
                holder.ImageSettings.Visibility = ViewStates.Visible;
                
                //показываем заголовок
                holder.LabelHeader.Visibility = ViewStates.Visible;
                // Header text uses the accent color and the item's ElementText.
                holder.LabelHeader.SetTextColor(_colorText);
                holder.LabelHeader.Text = subject.ElementText;

                //только не в случае заметок
                if (AppData.CurrentApp != AppType.AppLako)
                {
                    // For apps other than AppLako, the header shows the arrow image chosen
                    // earlier, sized by NavigationUi's icon height and tinted with the accent
                    // color, and the row gets the header background. In AppLako none of these are
                    // set.
                    holder.HeaderImage.Visibility = ViewStates.Visible;
                    holder.HeaderImage.SetImageDrawable(AndroidBase.DataImages.GetIcoDrawable(suffix, AndroidBase.ResType.Drawable, null, null, NavigationUi.Instance.HeightIco));
                    holder.HeaderImage.ClearColorFilter();
                    holder.HeaderImage.SetColorFilter(colorText);
                    holder.LayoutItem.SetBackgroundColor(_colorBgHeader);
                }

                // The margin is applied to the header label only; the element and detail texts
                // stay hidden in header rows.
                paramsView.LeftMargin = (int)(marginLeftIco * indexDp);
                holder.LabelHeader.LayoutParameters = paramsView;
                holder.LabelHeader.Invalidate();
            }
            else
            {
                if (subject.Description)//ОПИСАНИЕ
                {
                    // Description rows use the accent color for both texts, show the arrow image
                    // like a header, and use the header background.
                    holder.ElementText.SetTextColor(_colorText);
                    holder.DetailText.SetTextColor(_colorText);

                    //Красим
                    holder.ElementText.Visibility = ViewStates.Visible;
                    holder.DetailText.Visibility = ViewStates.Visible;

                    holder.ElementText.Text = subject.ElementText;
                    holder.DetailText.Text = subject.DetailText;

                    //для всего меню для ОПИСАНИЯ
                    holder.HeaderImage.Visibility = ViewStates.Visible;
                    holder.LayoutItem.SetBackgroundColor(_colorBgHeader);
                    holder.HeaderImage.ClearColorFilter();
                    holder.HeaderImage.SetColorFilter(colorText);

                    holder.HeaderImage.SetImageDrawable(AndroidBase.DataImages.GetIcoDrawable(suffix, AndroidBase.ResType.Drawable, null, null, NavigationUi.Instance.HeightIco));


                }
                else//ЭЛЕМЕНТ
                {
                    // Plain element rows use the plain text color and the element background, and
                    // show no arrow image.
                    holder.ElementText.SetTextColor(_colorTextBlack);
                    holder.DetailText.SetTextColor(_colorTextBlack);

                    holder.ElementText.Visibility = ViewStates.Visible;
                    holder.DetailText.Visibility = ViewStates.Visible;

                    //для всего меню для ЭЛЕМЕНТА
                    holder.LayoutItem.SetBackgroundColor(_colorBg);

                    holder.ElementText.Text = subject.ElementText;
                    holder.DetailText.Text = subject.DetailText;

                }


                //смещения
                paramsView.LeftMargin = (int)(marginLeftIco * indexDp);
                

                //убираем детальное если его нету
                if (string.IsNullOrEmpty(subject.DetailText))
                {
                    // An empty or null DetailText hides the detail view again, overriding the
                    // visibility set in either branch above.
                    holder.DetailText.Visibility = ViewStates.Invisible;
                }
                
                // Both texts share one LayoutParams object, so they always get the same left
                // margin.
                holder.ElementText.LayoutParameters = paramsView;
                holder.DetailText.LayoutParameters = paramsView;

                // Asks for a redraw so the new layout parameters and colors take effect.
                holder.ElementText.Invalidate();
                holder.DetailText.Invalidate();
            }

            //Дополнения для элементов
            switch (subject.CurrentElement)
            {
                // Input rows show ElementText in the accent color with an underline across its
                // full length, from 0 to Length. Setting TextFormatted replaces the plain text set
                // earlier with the underlined span.
                case TypeElementInput.input:
                    holder.ElementText.SetTextColor(_colorText);
                    Android.Text.SpannableString spanString = new Android.Text.SpannableString(subject.ElementText);
                    spanString.SetSpan(new Android.Text.Style.UnderlineSpan(), 0, subject.ElementText.Length, Android.Text.SpanTypes.ExclusiveExclusive);
                    holder.ElementText.TextFormatted = spanString;
                    holder.ElementText.SetTextColor(_colorText);
                    break;
                case TypeElementInput.Language:
                    // The language icon name comes from Localize for the current language string
                    // and is loaded at NavigationUi's icon height.
                    string s2 = Localize.GetIcolanguage(MainController.Instance.CurrentLanguageString);
                    holder.LanguageImage.SetImageDrawable(AndroidBase.DataImages.GetIcoDrawable(s2, AndroidBase.ResType.Drawable, null, null, NavigationUi.Instance.HeightIco));
                    holder.LanguageImage.Visibility = ViewStates.Visible;
                    break;
                case TypeElementInput.ChekBox:
                    // The checked state is read from settings for this item's switch element. On
                    // SDK level 16 or higher it is shown with the CheckBox; below that, for
                    // example on level 15, the RadioButton shows it instead.
                    bool devCb = MainController.Instance.Settings.ValueSetting(subject.CurrentSwitchElemetn);
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
                    {
                        holder.CheckItem.Checked = devCb;
                        holder.CheckItem.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        holder.RadioItem.Checked = devCb;
                        holder.RadioItem.Visibility = ViewStates.Visible;
                    }
                    break;
                case TypeElementInput.RadioBt:
                    // Radio rows read the same stored setting value and always show the
                    // RadioButton.
                    bool devC = MainController.Instance.Settings.ValueSetting(subject.CurrentSwitchElemetn);

                    holder.RadioItem.Checked = devC;
                    holder.RadioItem.Visibility = ViewStates.Visible;
                    break;
             
            }
            // The result is either the reused convertView or the row inflated above, with its
            // holder in Tag.
            return itemView;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Computes the height once and caches it: a density of 3.0 gives 3.0 × 60 = 180 pixels.
        /// Later reads return the cached value, so a later density change is not picked up.
        /// </summary>
        private int HeightIco
        {
            get
            {
                if (!_heightIco.HasValue)
                {
                    _heightIco = (int) (NavigationUi.Instance.DisplayDensity * IcoSize); 
                }

                return _heightIco.Value;
            }
        }

        #endregion

        #region Holder

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag in Xamarin.Android holds only Java
        /// objects, and the holder is stored there.
        /// </summary>
        private class MyViewHolder : Java.Lang.Object
        {
            public TextView ElementText { get; set; }
            public TextView DetailText { get; set; }
            //Новые элементы 
            public TextView LabelHeader { get; set; }
            public FrameLayout LayoutItem { get; set; }
            public CheckBox CheckItem { get; set; }

            public ImageView HeaderImage { get; set; }
            public ImageView LanguageImage { get; set; }
            public ImageView ImageSettings { get; set; }
            public View ColorViewAll { get; set; }
            /// <summary>
            /// RadioItem is a public field, not a property, unlike the other members; it serves the
            /// RadioBt rows and stands in for the CheckBox below SDK level 16.
            /// </summary>
            public RadioButton RadioItem;
        }
        #endregion
    }
}
