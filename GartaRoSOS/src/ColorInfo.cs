/*
 * Exposes the app's colours as static properties, each resolved from a colour resource through
 * ContextCompat.GetColor using NavigationUi.Instance.CurrentContext and wrapped in an Android
 * Color. Each cached property pairs with a nullable static field. A null field means the colour
 * has not been read yet; the first get fills it, and later gets return the stored value without
 * touching resources. NavBarLogin is the one exception: it rebuilds its colour on every read and
 * picks one of two resources from MainController.Instance.NightMode. No lock is taken, so
 * concurrent first reads may each call GetColor and each store its own result.
 */
using Android.Content.Res;
using Android.Graphics;
using AndroidX.Core.Content;

namespace GartaRo
{
    /// <summary>
    /// Each colour is read from resources on first access and kept for the life of the process. A
    /// later theme or night-mode change is not picked up until restart.
    /// </summary>
    public static class ColorInfo
    {
        /// <summary>
        /// Null marks the colour as not yet read. Color is a struct, so the nullable wrapper is
        /// what gives the field a not-read state that no real colour value can be mistaken for.
        /// </summary>
        static Color? _messageDelevered;
        /// <summary>
        /// The property keeps the Delevered spelling of the colorMessageDelevered resource it
        /// reads. Renaming the property does not rename the resource, and the reverse also holds.
        /// </summary>
        public static Color MessageDelevered
        {
            get
            {
                // The first access must happen while NavigationUi.Instance.CurrentContext is
                // non-null; after that the cached value is returned with no context needed.
                if (_messageDelevered == null)
                {
                    // GetColor returns the colour as a packed ARGB int for the context's current
                    // configuration, and the Color constructor unpacks it. If the resource has day
                    // and night variants, the one matching the configuration at this first read is
                    // the one stored.
                    _messageDelevered = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorMessageDelevered));
                }
                // The cast unwraps the nullable. It would throw InvalidOperationException on null,
                // but the branch above has just assigned the field, so the value is present here.
                return (Color) _messageDelevered;
            }
        }

        /// <summary>
        /// Uses the same not-yet-read marker as the other fields, but its getter returns from
        /// inside both branches instead of falling through to a single return.
        /// </summary>
        static Color? _selectedItem;
        /// <summary>
        /// Reads the selectionItems resource, whose name differs from the property name.
        /// </summary>
        public static Color SelectedItem
        {
            get
            {
                // The first read takes this branch, which builds, stores and returns the colour.
                // Every later read takes the else branch and makes no resource lookup.
                if (_selectedItem == null)
                {
                    // The null check has already passed, so the ?? operand is always the newly
                    // built colour.
                    var n = _selectedItem ?? new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.selectionItems));

                    // Storing the field is what lets the next read skip GetColor. Without it, each
                    // access would resolve the resource again and would need a live CurrentContext
                    // every time.
                    _selectedItem = n;

                    // Returns the local that was just built rather than reading the field back, so
                    // this call hands out the colour it resolved itself.
                    return n;
                }
                else return (Color)_selectedItem;
            }
        }

        /// <summary>
        /// The backing field is named _appBlueNight and reads app_theme_blue_night, while the
        /// property is named AppBlueLight.
        /// </summary>
        static Color? _appBlueNight;
        /// <summary>
        /// The first read has the same need for a non-null NavigationUi.Instance.CurrentContext as
        /// MessageDelevered. This holds for every cached getter in this class.
        /// </summary>
        public static Color AppBlueLight
        {
            get
            {
                if (_appBlueNight == null)
                {
                    _appBlueNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.app_theme_blue_night));
                }
                return (Color)_appBlueNight;
            }
        }

        static Color? _appBlue;
        /// <summary>
        /// Reads app_theme_blue, while AppBlueLight above reads app_theme_blue_night. The two have
        /// separate caches, so reading one never fills the other.
        /// </summary>
        public static Color AppBlue
        {
            get
            {
                if (_appBlue == null)
                {
                    _appBlue = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.app_theme_blue));
                }
                return (Color)_appBlue;
            }
        }

        static Color? _colorActiveBleNight;
        /// <summary>
        /// The Bluetooth-state colours come as four properties: active and inactive, each with a
        /// day resource and a _night resource. Nothing in this class chooses between them, so the
        /// caller must pick the variant.
        /// </summary>
        public static Color ColorActiveBleNight
        {
            get
            {
                if (_colorActiveBleNight == null)
                {
                    _colorActiveBleNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorActiveBle_night));
                }
                return (Color)_colorActiveBleNight;
            }
        }

        static Color? _colorInactiveBle;
        /// <summary>
        /// Day inactive variant, paired with ColorInactiveBleNight below. Each of the pair is read
        /// and cached on its own first access.
        /// </summary>
        public static Color ColorInactiveBle
        {
            get
            {
                if (_colorInactiveBle == null)
                {
                    _colorInactiveBle = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorInactiveBle));
                }
                return (Color)_colorInactiveBle;
            }
        }

        static Color? _colorInactiveBleNight;
        public static Color ColorInactiveBleNight
        {
            get
            {
                if (_colorInactiveBleNight == null)
                {
                    _colorInactiveBleNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorInactiveBle_night));
                }
                return (Color)_colorInactiveBleNight;
            }
        }

        static Color? _colorActiveBle;
        /// <summary>
        /// Day counterpart of ColorActiveBleNight. Reading either one leaves the other's field null
        /// until it is read itself.
        /// </summary>
        public static Color ColorActiveBle
        {
            get
            {
                if (_colorActiveBle == null)
                {
                    _colorActiveBle = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.colorActiveBle));
                }
                return (Color)_colorActiveBle;
            }
        }

        static Color? _titleText;
        /// <summary>
        /// As an example of the caching, reading TitleText ten times makes one GetColor call, on
        /// the first read; the other nine return the stored struct.
        /// </summary>
        public static Color TitleText
        {
            get
            {
                if (_titleText == null)
                {
                    _titleText = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.title_text));
                }
                return (Color)_titleText;
            }
        }

        /// <summary>
        /// This colour is not cached and is resolved on every access, so it follows the current
        /// NightMode value.
        /// </summary>
        public static Color NavBarLogin
        {
            // When NightMode is on, this picks navi_bar_light; when it is off, it picks
            // navi_bar_dark.
            get => new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, 
                MainController.Instance.NightMode ? Resource.Color.navi_bar_light : Resource.Color.navi_bar_dark));
        }

        static Color? _chatBlue;
        /// <summary>
        /// ChatBlue reads chat_blue, and ChatBubbleBlue further down reads chat_bubble_blue. These
        /// are different resources with different caches, even though both names say blue.
        /// </summary>
        public static Color ChatBlue
        {
            get
            {
                if (_chatBlue == null)
                {
                    _chatBlue = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_blue));
                }
                return (Color)_chatBlue;
            }
        }

        static Color? _messageNotDelevered;
        /// <summary>
        /// Reads messageNotDelevered, whose casing and prefix differ from colorMessageDelevered.
        /// The two delivery-state colours are independent fields.
        /// </summary>
        public static Color MessageNotDelevered
        {
            get
            {
                if (_messageNotDelevered == null)
                {
                    _messageNotDelevered = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.messageNotDelevered));
                }
                return (Color)_messageNotDelevered;
            }
        }

        static Color? _darkGreyColor;
        /// <summary>
        /// Reads darkGreyColor. NightDarkGrey further down reads a different resource,
        /// night_dark_grey, and has its own cache.
        /// </summary>
        public static Color DarkGreyColor
        {
            get
            {
                if (_darkGreyColor == null)
                {
                    _darkGreyColor = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.darkGreyColor));
                }
                return (Color)_darkGreyColor;
            }
        }

        static Color? _mainBackground;
        /// <summary>
        /// Reads main_background, the same resource the home-screen widget resolves directly with
        /// its own context. That widget path does not go through this cache.
        /// </summary>
        public static Color MainBackground
        {
            get
            {
                if (_mainBackground == null)
                {
                    _mainBackground = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.main_background));
                }
                return (Color)_mainBackground;
            }
        }

        static Color? _appBasedarkRed;
        /// <summary>
        /// The property is named AppBasedarkRed but reads the app_base_off resource.
        /// </summary>
        public static Color AppBasedarkRed
        {
            get
            {
                if (_appBasedarkRed == null)
                {
                    _appBasedarkRed = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.app_base_off));
                }
                return (Color)_appBasedarkRed;
            }
        }

        static Color? _menuLineGrey;
        /// <summary>
        /// Reads menu_line; the property name adds Grey, which the resource name does not have.
        /// </summary>
        public static Color MenuLineGrey
        {
            get
            {
                if (_menuLineGrey == null)
                {
                    _menuLineGrey = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.menu_line));
                }
                return (Color)_menuLineGrey;
            }
        }

        static Color? _chatDarkWhite;
        /// <summary>
        /// Reads chat_dark_white. It is not a day or night pair with ChatWhiteNight, which reads a
        /// separate resource.
        /// </summary>
        public static Color ChatDarkWhite
        {
            get
            {
                if (_chatDarkWhite == null)
                {
                    _chatDarkWhite = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_dark_white));
                }
                return (Color)_chatDarkWhite;
            }
        }

        static Color? _appGray;
        /// <summary>
        /// AppGray reads app_gray and ChatGray reads chat_gray. These are two resources and two
        /// caches, so changing one colour in resources leaves the other as it was.
        /// </summary>
        public static Color AppGray
        {
            get
            {
                if (_appGray == null)
                {
                    _appGray = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.app_gray));
                }
                return (Color)_appGray;
            }
        }

        static Color? _chatGray;
        public static Color ChatGray
        {
            get
            {
                if (_chatGray == null)
                {
                    _chatGray = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_gray));
                }
                return (Color)_chatGray;
            }
        }

        static Color? _menuDark;
        public static Color MenuDark
        {
            get
            {
                if (_menuDark == null)
                {
                    _menuDark = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.menu_dark));
                }
                return (Color)_menuDark;
            }
        }

        static Color? _whiteGrey;
        /// <summary>
        /// The property is named WhiteGrey but reads the white_opacity_0 resource.
        /// </summary>
        public static Color WhiteGrey
        {
            get
            {
                if (_whiteGrey == null)
                {
                    _whiteGrey = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.white_opacity_0));
                }
                return (Color)_whiteGrey;
            }
        }

        static Color? _textSelectedNight;
        /// <summary>
        /// Night variant of TextSelected further down. Each of the two reads its own resource,
        /// text_selected_night or text_selected.
        /// </summary>
        public static Color TextSelectedNight
        {
            get
            {
                if (_textSelectedNight == null)
                {
                    _textSelectedNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.text_selected_night));
                }
                return (Color)_textSelectedNight;
            }
        }

        static Color? _textUnSelectedNight;
        /// <summary>
        /// Night variant of TextUnSelected further down. The resource spelling
        /// text_unSelected_night keeps the capital S.
        /// </summary>
        public static Color TextUnSelectedNight
        {
            get
            {
                if (_textUnSelectedNight == null)
                {
                    _textUnSelectedNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.text_unSelected_night));
                }
                return (Color)_textUnSelectedNight;
            }
        }

        static Color? _nightDarkGrey;
        /// <summary>
        /// Reads night_dark_grey and has no day property of its own in this class.
        /// </summary>
        public static Color NightDarkGrey
        {
            get
            {
                if (_nightDarkGrey == null)
                {
                    _nightDarkGrey = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.night_dark_grey));
                }
                return (Color)_nightDarkGrey;
            }
        }

        static Color? _settingsBG;
        /// <summary>
        /// The settings colours (SettingsBG, SettingsTextHeader, SettingsHeader) read settings_bg,
        /// settings_text_header and settings_header in turn, each cached separately.
        /// </summary>
        public static Color SettingsBG
        {
            get
            {
                if (_settingsBG == null)
                {
                    _settingsBG = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.settings_bg));
                }
                return (Color)_settingsBG;
            }
        }

        static Color? _nightGrey;
        public static Color NightGrey
        {
            get
            {
                if (_nightGrey == null)
                {
                    _nightGrey = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.night_grey));
                }
                return (Color)_nightGrey;
            }
        }

        static Color? _searchItem;
        /// <summary>
        /// SearchItem reads search_item, which is distinct from the search_chat and
        /// search_chat_night resources read by SearchChat and SearchChatNight.
        /// </summary>
        public static Color SearchItem
        {
            get
            {
                if (_searchItem == null)
                {
                    _searchItem = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.search_item));
                }
                return (Color)_searchItem;
            }
        }

        static Color? _settingsTextHeader;
        public static Color SettingsTextHeader
        {
            get
            {
                if (_settingsTextHeader == null)
                {
                    _settingsTextHeader = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.settings_text_header));
                }
                return (Color)_settingsTextHeader;
            }
        }

        static Color? _settingsHeader;
        public static Color SettingsHeader
        {
            get
            {
                if (_settingsHeader == null)
                {
                    _settingsHeader = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.settings_header));
                }
                return (Color)_settingsHeader;
            }
        }

        static Color? _appPurple;
        /// <summary>
        /// Reads app_purple on first access.
        /// </summary>
        public static Color AppPurple
        {
            get
            {
                if (_appPurple == null)
                {
                    _appPurple = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.app_purple));
                }
                return (Color)_appPurple;
            }
        }

        static Color? _textSelected;
        /// <summary>
        /// Day variant of TextSelectedNight. The two cached values are independent, so a caller
        /// that switches themes must switch properties.
        /// </summary>
        public static Color TextSelected
        {
            get
            {
                if (_textSelected == null)
                {
                    _textSelected = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.text_selected));
                }
                return (Color)_textSelected;
            }
        }

        static Color? _chatWhiteNight;
        /// <summary>
        /// Only a night variant exists here: no property in this class reads a chat_white resource.
        /// </summary>
        public static Color ChatWhiteNight
        {
            get
            {
                if (_chatWhiteNight == null)
                {
                    _chatWhiteNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_white_night));
                }
                return (Color)_chatWhiteNight;
            }
        }

        static Color? _attachFile;
        public static Color AttachFile
        {
            get
            {
                if (_attachFile == null)
                {
                    // AttachFile reads the app_green_shallow resource.
                    _attachFile = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.app_green_shallow));
                }
                return (Color)_attachFile;
            }
        }

        static Color? _textUnSelected;
        /// <summary>
        /// Day counterpart of TextUnSelectedNight.
        /// </summary>
        public static Color TextUnSelected
        {
            get
            {
                if (_textUnSelected == null)
                {
                    _textUnSelected = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.text_unSelected));
                }
                return (Color)_textUnSelected;
            }
        }

        static Color? _chatBubbleGray;
        /// <summary>
        /// ChatBubbleGray reads chat_bubble_gray, which is separate from the chat_gray resource
        /// behind ChatGray.
        /// </summary>
        public static Color ChatBubbleGray
        {
            get
            {
                if (_chatBubbleGray == null)
                {
                    _chatBubbleGray = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_bubble_gray));
                }
                return (Color)_chatBubbleGray;
            }
        }

        static Color? _chatBubbleBlue;
        public static Color ChatBubbleBlue
        {
            get
            {
                if (_chatBubbleBlue == null)
                {
                    _chatBubbleBlue = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_bubble_blue));
                }
                return (Color)_chatBubbleBlue;
            }
        }

        // Colours of the mobile app's screens (chat, login, tasks, recent calls), read and kept like the ones above.
        static Color? _appMainBlue;
        public static Color AppMainBlue
        {
            get
            {
                if (_appMainBlue == null)
                {
                    _appMainBlue = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.app_main_blue));
                }
                return (Color)_appMainBlue;
            }
        }

        static Color? _auPlayer;
        /// <summary>
        /// Reads au_player on first access.
        /// </summary>
        public static Color AuPlayer
        {
            get
            {
                if (_auPlayer == null)
                {
                    _auPlayer = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.au_player));
                }
                return (Color)_auPlayer;
            }
        }

        static Color? _barSelected;
        /// <summary>
        /// Reads bar_selected. This is separate from SelectedItem, which reads selectionItems.
        /// </summary>
        public static Color BarSelected
        {
            get
            {
                if (_barSelected == null)
                {
                    _barSelected = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.bar_selected));
                }
                return (Color)_barSelected;
            }
        }

        static Color? _chatAttachIco;
        /// <summary>
        /// Reads chat_attach_ico. This is separate from AttachFile, which reads a green resource,
        /// so the two attachment colours can differ.
        /// </summary>
        public static Color ChatAttachIco
        {
            get
            {
                if (_chatAttachIco == null)
                {
                    _chatAttachIco = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_attach_ico));
                }
                return (Color)_chatAttachIco;
            }
        }

        static Color? _chatDate;
        /// <summary>
        /// ChatDate and ChatDateNight read chat_date and chat_date_night. Which one is used depends
        /// on the caller, not on NightMode.
        /// </summary>
        public static Color ChatDate
        {
            get
            {
                if (_chatDate == null)
                {
                    _chatDate = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_date));
                }
                return (Color)_chatDate;
            }
        }

        static Color? _chatDateNight;
        public static Color ChatDateNight
        {
            get
            {
                if (_chatDateNight == null)
                {
                    _chatDateNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_date_night));
                }
                return (Color)_chatDateNight;
            }
        }

        static Color? _chatErrorMessageLight;
        /// <summary>
        /// Unlike most pairs here, the day variant carries a Light suffix, matching its
        /// chat_error_message_light resource.
        /// </summary>
        public static Color ChatErrorMessageLight
        {
            get
            {
                if (_chatErrorMessageLight == null)
                {
                    _chatErrorMessageLight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_error_message_light));
                }
                return (Color)_chatErrorMessageLight;
            }
        }

        static Color? _chatErrorMessageNight;
        public static Color ChatErrorMessageNight
        {
            get
            {
                if (_chatErrorMessageNight == null)
                {
                    _chatErrorMessageNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_error_message_night));
                }
                return (Color)_chatErrorMessageNight;
            }
        }

        static Color? _chatSenderLight;
        /// <summary>
        /// Also uses the Light suffix for its day variant, matching chat_sender_light; its pair is
        /// ChatSenderNight.
        /// </summary>
        public static Color ChatSenderLight
        {
            get
            {
                if (_chatSenderLight == null)
                {
                    _chatSenderLight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_sender_light));
                }
                return (Color)_chatSenderLight;
            }
        }

        static Color? _chatSenderNight;
        public static Color ChatSenderNight
        {
            get
            {
                if (_chatSenderNight == null)
                {
                    _chatSenderNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_sender_night));
                }
                return (Color)_chatSenderNight;
            }
        }

        static Color? _chatText;
        /// <summary>
        /// ChatText and ChatTextNight are separate caches. If chat_text has a night-qualified
        /// value, the one stored is whichever matched the context at first read.
        /// </summary>
        public static Color ChatText
        {
            get
            {
                if (_chatText == null)
                {
                    _chatText = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_text));
                }
                return (Color)_chatText;
            }
        }

        static Color? _chatTextNight;
        public static Color ChatTextNight
        {
            get
            {
                if (_chatTextNight == null)
                {
                    _chatTextNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_text_night));
                }
                return (Color)_chatTextNight;
            }
        }

        static Color? _chatTime;
        /// <summary>
        /// ChatTime and ChatTimeNight follow the same day and night split as the chat text and date
        /// colours.
        /// </summary>
        public static Color ChatTime
        {
            get
            {
                if (_chatTime == null)
                {
                    _chatTime = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_time));
                }
                return (Color)_chatTime;
            }
        }

        static Color? _chatTimeNight;
        public static Color ChatTimeNight
        {
            get
            {
                if (_chatTimeNight == null)
                {
                    _chatTimeNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.chat_time_night));
                }
                return (Color)_chatTimeNight;
            }
        }

        static Color? _colorAlarm;
        /// <summary>
        /// Reads color_alarm on first access.
        /// </summary>
        public static Color ColorAlarm
        {
            get
            {
                if (_colorAlarm == null)
                {
                    _colorAlarm = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.color_alarm));
                }
                return (Color)_colorAlarm;
            }
        }

        static Color? _colorCancelInactiveNight;
        /// <summary>
        /// Only a night variant of the cancel-inactive colour is defined in this class.
        /// </summary>
        public static Color ColorCancelInactiveNight
        {
            get
            {
                if (_colorCancelInactiveNight == null)
                {
                    _colorCancelInactiveNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.color_cancel_inactive_night));
                }
                return (Color)_colorCancelInactiveNight;
            }
        }

        static Color? _connectionManagerButtonsDark;
        /// <summary>
        /// Reads connection_manager_buttons_dark. The Dark suffix comes from the resource name, and
        /// there is no light property here.
        /// </summary>
        public static Color ConnectionManagerButtonsDark
        {
            get
            {
                if (_connectionManagerButtonsDark == null)
                {
                    _connectionManagerButtonsDark = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.connection_manager_buttons_dark));
                }
                return (Color)_connectionManagerButtonsDark;
            }
        }

        static Color? _focusColor;
        /// <summary>
        /// FocusColor and FocusColorNight read focus_color and focus_color_night, each cached on
        /// its own first read.
        /// </summary>
        public static Color FocusColor
        {
            get
            {
                if (_focusColor == null)
                {
                    _focusColor = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.focus_color));
                }
                return (Color)_focusColor;
            }
        }

        static Color? _focusColorNight;
        public static Color FocusColorNight
        {
            get
            {
                if (_focusColorNight == null)
                {
                    _focusColorNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.focus_color_night));
                }
                return (Color)_focusColorNight;
            }
        }

        static Color? _newMessageBubble;
        /// <summary>
        /// Reads new_message_bubble on first access.
        /// </summary>
        public static Color NewMessageBubble
        {
            get
            {
                if (_newMessageBubble == null)
                {
                    _newMessageBubble = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.new_message_bubble));
                }
                return (Color)_newMessageBubble;
            }
        }

        static Color? _orangeChat;
        /// <summary>
        /// Reads orange_chat; the property name reverses the word order of the resource.
        /// </summary>
        public static Color OrangeChat
        {
            get
            {
                if (_orangeChat == null)
                {
                    _orangeChat = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.orange_chat));
                }
                return (Color)_orangeChat;
            }
        }

        static Color? _searchChat;
        /// <summary>
        /// Day variant of the chat search colour, paired with SearchChatNight below.
        /// </summary>
        public static Color SearchChat
        {
            get
            {
                if (_searchChat == null)
                {
                    _searchChat = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.search_chat));
                }
                return (Color)_searchChat;
            }
        }

        static Color? _searchChatNight;
        public static Color SearchChatNight
        {
            get
            {
                if (_searchChatNight == null)
                {
                    _searchChatNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.search_chat_night));
                }
                return (Color)_searchChatNight;
            }
        }

        static Color? _selectedChatLight;
        /// <summary>
        /// The selected-chat colours come as four properties: light and night, each with an opaque
        /// and a _trans resource. All four are cached separately.
        /// </summary>
        public static Color SelectedChatLight
        {
            get
            {
                if (_selectedChatLight == null)
                {
                    _selectedChatLight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.selected_chat_light));
                }
                return (Color)_selectedChatLight;
            }
        }

        static Color? _selectedChatLightTrans;
        /// <summary>
        /// Trans variant of SelectedChatLight, read from selected_chat_light_trans.
        /// </summary>
        public static Color SelectedChatLightTrans
        {
            get
            {
                if (_selectedChatLightTrans == null)
                {
                    _selectedChatLightTrans = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.selected_chat_light_trans));
                }
                return (Color)_selectedChatLightTrans;
            }
        }

        static Color? _selectedChatNight;
        public static Color SelectedChatNight
        {
            get
            {
                if (_selectedChatNight == null)
                {
                    _selectedChatNight = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.selected_chat_night));
                }
                return (Color)_selectedChatNight;
            }
        }

        static Color? _selectedChatNightTrans;
        /// <summary>
        /// Trans variant of SelectedChatNight, read from selected_chat_night_trans.
        /// </summary>
        public static Color SelectedChatNightTrans
        {
            get
            {
                if (_selectedChatNightTrans == null)
                {
                    _selectedChatNightTrans = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.selected_chat_night_trans));
                }
                return (Color)_selectedChatNightTrans;
            }
        }

        static Color? _textGreen;
        /// <summary>
        /// Reads text_green. Like every cached getter here, its first read needs a live
        /// CurrentContext, and every later read returns the stored value.
        /// </summary>
        public static Color TextGreen
        {
            get
            {
                if (_textGreen == null)
                {
                    _textGreen = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.text_green));
                }
                return (Color)_textGreen;
            }
        }
    }
}
