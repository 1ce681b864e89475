/*
 * Builds the rows of a settings list for two sections, appearance and audio codecs, as lists of
 * TypeElementSettingsInfo. Each section begins with a heading row that is always returned. Its
 * other rows are added only when ActiveSettings contains that section's header, so a section that
 * is not active yields just its heading. The appearance list takes in rows from other members of
 * the class in a fixed order. Subclasses can change that list by overriding Appearance or
 * LockScreenSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class AppSettingsBase
{
    /// <summary>
    /// The order rows are added is the order they appear under the heading. Night mode shows up in
    /// one of two places: with SystemNightMode on, the rows from NighModeSettings come before the
    /// language row. With it off, the single NightModeItem comes after the language row.
    /// </summary>
    public virtual List<TypeElementSettingsInfo> Appearance()
    {
        List<TypeElementSettingsInfo> _items = new List<TypeElementSettingsInfo>();
        _items.Add(new TypeElementSettingsInfo() { Header = true, HeaderType = SwitchElemetnHeader.Appearance, Description = false, ElementText = Localize.CurrentLanguage.SettingsList_APPEARANCE, DetailText = "" });
        // Stops after the heading when the appearance section is not active, so none of the
        // row-building members below are called.
        if (!ActiveSettings.Contains(SwitchElemetnHeader.Appearance)) return _items;
      

        _items.AddRange(ContactMode());
        _items.AddRange(AutoClosePTT());
        if (SystemNightMode) _items.AddRange(NighModeSettings());
        _items.Add(new TypeElementSettingsInfo() { Header = false, Description = false, HeaderType = SwitchElemetnHeader.Appearance, ElementText = Localize.CurrentLanguage.SettingsList_Language, DetailText = Localize.CurrentLanguage.SettingsList_LanguageText,
            OffsetItem = OffsetLevelType.Level_2, CurrentOpenWindow = TypeWindowSettings.None, CurrentSwitchElemetn = SwitchElemetnName.Language, CurrentElement = TypeElementInput.ImageLanguage });

        // NightModeItem may be null, and then no night mode row is added at all.
        if (!SystemNightMode)
        {
            var item = NightModeItem;
            if (item != null) _items.Add(item);
        }
        // In simplified mode the keep-screen-on switch is left out, so the hide-system-names row
        // follows the lock screen rows directly.
        if (!AppData.SimplifiedMode) _items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Appearance, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.KeepScreen, ElementText = Localize.CurrentLanguage.SettingsList_KeepScreenON, DetailText = Localize.CurrentLanguage.SettingsList_KeepScreenONText });

        // The base version returns an empty list, so lock screen rows appear only when a subclass
        // overrides LockScreenSettings.
        var list = LockScreenSettings();
        if (list.Count > 0) _items.AddRange(list);

        _items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Appearance, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.HideSystemNames, ElementText = Localize.CurrentLanguage.SettingsList_HideSystemNames, DetailText = Localize.CurrentLanguage.SettingsList_HideSystemNamesText });

        // A null SortedGroup adds nothing, leaving the hide-system-names switch as the last row.
        var sg = SortedGroup;
        if (sg != null) _items.Add(sg);


        return _items;
    }

    /// <summary>
    /// Gives no lock screen rows in the base class, so Appearance adds nothing for it.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> LockScreenSettings()
    {
        return new List<TypeElementSettingsInfo>();
    }


    /// <summary>
    /// The codec heading is a described row that opens the Codecs window, not a header row with
    /// Header set, unlike the appearance heading.
    /// </summary>
    protected List<TypeElementSettingsInfo> AudioCodecs()
    {
        List<TypeElementSettingsInfo> _items = new List<TypeElementSettingsInfo>();
        _items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.None, HeaderType = SwitchElemetnHeader.Codecs, Header = false, Description = true, CurrentOpenWindow = TypeWindowSettings.Codecs, CurrentSwitchElemetn = SwitchElemetnName.None, ElementText = Localize.CurrentLanguage.SettingsList_CODECS, DetailText = Localize.CurrentLanguage.SettingsList_CODECSText });
        if (!ActiveSettings.Contains(SwitchElemetnHeader.Codecs)) return _items;
       
        // Detail text joins numbers with localized units; for PCMU it reads 8 plus the kHz text,
        // then 64 plus the kbit/s text.
        _items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Codecs, CurrentSwitchElemetn = SwitchElemetnName.codec__pcmu, ElementText = "PCMU(G.711 μ-Law)", IsCodec = true, DetailText = $"8{Localize.CurrentLanguage.SettingsList_KHZ}  64{Localize.CurrentLanguage.SettingsList_KbitSec}" });
        _items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Codecs, CurrentSwitchElemetn = SwitchElemetnName.codec_pcma, ElementText = "PCMA(G.711 A-Law)", IsCodec = true, DetailText = $"8{Localize.CurrentLanguage.SettingsList_KHZ}  64{Localize.CurrentLanguage.SettingsList_KbitSec}" });
        _items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Codecs, CurrentSwitchElemetn = SwitchElemetnName.codec__g729, ElementText = "G729", IsCodec = true, DetailText = $"8{Localize.CurrentLanguage.SettingsList_KHZ} 8{Localize.CurrentLanguage.SettingsList_KbitSec}" });
        // The two SPEEX switches are listed only when their include flags are set; the PCM, G729
        // and OPUS switches are always present when the section is active.
        if (_speexWBInclude) _items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Codecs, CurrentSwitchElemetn = SwitchElemetnName.codecSPEEX_WB, ElementText = "SPEEX_WB", IsCodec = true, DetailText = $"8{Localize.CurrentLanguage.SettingsList_KHZ}  16{Localize.CurrentLanguage.SettingsList_KbitSec}" });
        if (_speexInclude) _items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Codecs, CurrentSwitchElemetn = SwitchElemetnName.codecSPEEX, ElementText = "SPEEX", IsCodec = true, DetailText = $"8{Localize.CurrentLanguage.SettingsList_KHZ}  8{Localize.CurrentLanguage.SettingsList_KbitSec}" });
        _items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Codecs, CurrentSwitchElemetn = SwitchElemetnName.codec__opus, ElementText = "OPUS", IsCodec = true, DetailText = $"48{Localize.CurrentLanguage.SettingsList_KHZ}  32{Localize.CurrentLanguage.SettingsList_KbitSec}" });

        return _items;
    }


}
