/*
 * Builds the flat lists of row descriptors for the settings sections on messages, contact mode,
 * voice records, video, image, location and configuration. Each builder starts a new list with one
 * title or description row, then checks ActiveSettings for its section's SwitchElemetnHeader. When
 * that value is absent it returns that single row, so a collapsed section still has its title;
 * when present it appends the selectable rows in the order they are returned. MessagesElements
 * calls four of the other builders, and each of those checks its own expand state inside an
 * expanded messages section. Some builders also add or drop rows based on AppData values: the
 * protocol version, the registered service's voice recorder and location flags, and the camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class AppSettingsBase
	{
	


	/// <summary>
	/// This is the top-level messages section: a header row and then, only when Messages is in
	/// ActiveSettings, four sub-section blocks and an optional auto-download switch. With every
	/// block expanded on protocol 28 or higher, the result has 1 + 6 + 6 + 6 + 7 + 1 = 27 rows.
	/// With every block collapsed it has 1 + 4 + 1 = 6.
	/// </summary>
	protected List <TypeElementSettingsInfo> MessagesElements ()
	{

		var list = new List<TypeElementSettingsInfo>
		{

			new TypeElementSettingsInfo
			{
				// Header is true only on section titles, here and in ConfigsElements. The
				// sub-section builders start with Description rows instead.
				Header = true,
				HeaderType = SwitchElemetnHeader.Messages,
				Description = false,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageHistory,
				DetailText = ""
				
			}
		};



		// When the section is collapsed only the header is returned, and none of the sub-section
		// builders run, so their own ActiveSettings checks never happen.
		if (!ActiveSettings.Contains(SwitchElemetnHeader.Messages))
			return list;

		// The blocks are appended in this fixed order. Each block brings its description row even
		// when collapsed, so reordering these calls moves whole blocks in the returned list.
		list.AddRange(MessagesLeaveHistory());
		list.AddRange(MessagesImageQuality());

		list.AddRange(MessagesImageSize());
		// MessagesVideoQuality is virtual, so a derived class that overrides it also changes the
		// video block of this section. StreamVideoQuality is not included here.
		list.AddRange(MessagesVideoQuality());
		



		// The auto-download switch is added only when the protocol version is 28 or above. On
		// version 27 a fully expanded list ends after the video rows, with 26 entries.
		if (AppData.CurrentProtocolVersion >= 28)
		{


			// This row is a Switch at OffsetLevelType.Level_2 rather than a Radio, and it has no
			// description row of its own. It therefore appears or disappears only with the
			// messages header.
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Switch,
				HeaderType = SwitchElemetnHeader.Messages,
				CurrentSwitchElemetn = SwitchElemetnName.AutoDownloadFile,
				CurrentOpenWindow = TypeWindowSettings.None,
				OffsetItem = OffsetLevelType.Level_2,
				ElementText = Localize.CurrentLanguage.AutoDownload,
				DetailText = Localize.CurrentLanguage.AutoDownloadDetails
			});
	
		}


		// The returned order is the header, then the four blocks, then the optional switch.
		return list;

	}


		/// <summary>
		/// Contact mode section: a description row, followed by a PTT Radio row and a message Radio
		/// row when ContactsMode is expanded. It is virtual, so a derived settings class can
		/// replace the whole block.
		/// </summary>
		protected virtual List <TypeElementSettingsInfo>  ContactMode ()
	{
		var list = new List <TypeElementSettingsInfo>
		{

			new TypeElementSettingsInfo
			{
			
				// Description rows use TypeElementInput.None and SwitchElemetnName.None, so they
				// carry text but no selectable value.
				CurrentElement = TypeElementInput.None,
				HeaderType = SwitchElemetnHeader.ContactsMode,
				Header = false,
				Description = true,
				CurrentOpenWindow = TypeWindowSettings.None,
				CurrentSwitchElemetn = SwitchElemetnName.None,
				ElementText = Localize.CurrentLanguage.SettingsList_ContactModeLong,
				DetailText = Localize.CurrentLanguage.SettingsList_ContactModeLongDetail
			}
		};

		// When the section is collapsed the caller gets exactly one row, the description.
		if (!ActiveSettings.Contains(SwitchElemetnHeader.ContactsMode))
			return list;

		{
			// The bare braces only group these additions and add no condition, so both radios
			// always follow once the section is expanded.
			list.Add(
				new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.ContactsMode,
				CurrentSwitchElemetn = SwitchElemetnName.ContactsModePtt,
				CurrentOpenWindow = TypeWindowSettings.ContactModeType,
				ElementText = Localize.CurrentLanguage.SettingsList_ContactModePTT,
				DetailText = Localize.CurrentLanguage.SettingsList_ContactModeLongPTTDetail
			});

			// Both radios share CurrentOpenWindow ContactModeType. They are told apart only by
			// their CurrentSwitchElemetn value.
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.ContactsMode,
				CurrentSwitchElemetn = SwitchElemetnName.ContactsModeMessage,
				CurrentOpenWindow = TypeWindowSettings.ContactModeType,
				ElementText = Localize.CurrentLanguage.SettingsList_ContactModeMessage,
				DetailText = Localize.CurrentLanguage.SettingsList_ContactModeLongMessagDetail
			});

		}

		return list;
		}




	/// <summary>
	/// Image quality block, called from MessagesElements. It returns one row when collapsed, and
	/// six when expanded: the description plus five Radio rows from 100% down to 30%.
	/// </summary>
	protected List<TypeElementSettingsInfo> MessagesImageQuality()
	{

		var list = new List<TypeElementSettingsInfo>
		{

			new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.None,
				HeaderType = SwitchElemetnHeader.MessagesImageQuality,
				Header = false,
				Description = true,
				CurrentOpenWindow = TypeWindowSettings.None,
				CurrentSwitchElemetn = SwitchElemetnName.None,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageImageQuality,
				DetailText = Localize.CurrentLanguage.SettingsList_MessageImageQualityDetail
			}
		};

		if (!ActiveSettings.Contains(SwitchElemetnHeader.MessagesImageQuality))
			return list;

		// The percentage labels are literal strings, not localized text, and every option shares
		// the SettingsList_ImageQualityInfo detail. The option is identified only by
		// CurrentSwitchElemetn, so editing a label does not change what is selected.
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.MessagesImageQuality,
			CurrentSwitchElemetn = SwitchElemetnName.Quality100,
			CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
			ElementText = "100%",
			DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.MessagesImageQuality,
			CurrentSwitchElemetn = SwitchElemetnName.Quality90,
			CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
			ElementText = "90%",
			DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.MessagesImageQuality,
			CurrentSwitchElemetn = SwitchElemetnName.Quality70,
			CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
			ElementText = "70%",
			DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.MessagesImageQuality,
			CurrentSwitchElemetn = SwitchElemetnName.Quality50,
			CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
			ElementText = "50%",
			DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
		});
		// Options are appended in descending order: 100, 90, 70, 50, 30. A new step has to be
		// inserted at its matching position to keep that order.
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.MessagesImageQuality,
			CurrentSwitchElemetn = SwitchElemetnName.Quality30,
			CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
			ElementText = "30%",
			DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
		});
		

		// Returns the new list. Each call builds new row objects, so a caller can change the
		// result without affecting later calls.
		return list;

	}




	/// <summary>
	/// Playback mode block, offering full or trimmed playback. Unlike the description-first
	/// builders, it returns an empty list when the registered service has no voice recorder, so the
	/// section disappears rather than collapsing.
	/// </summary>
	protected List<TypeElementSettingsInfo> PlayBackRecordsItems()
	{

		var list = new List<TypeElementSettingsInfo>();

		// This check runs before the description row is added. Moving it later would leave a lone
		// description row for services without a voice recorder.
		if (!AppData.CurrentRegisterService.VoiceRecorder)
			return list;

		// ToUpper() uses the current culture, so the uppercased title follows the active locale's
		// casing rules.
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.None,
			HeaderType = SwitchElemetnHeader.PlayBackRecordsItems,
			Header = false,
			Description = true,
			CurrentOpenWindow = TypeWindowSettings.None,
			CurrentSwitchElemetn = SwitchElemetnName.None,
			ElementText = Localize.CurrentLanguage.SettingsList_PlayBackRecordsItem.ToUpper(),
			DetailText = Localize.CurrentLanguage.SettingsList_RecordsPlaybackItemDetail


		});

		


		// The expand state is keyed on PlayBackRecordsItems, the same value as the description
		// row's HeaderType.
		if (!ActiveSettings.Contains(SwitchElemetnHeader.PlayBackRecordsItems))
			return list;



		// These radio rows carry HeaderType RecordsItems and window Records, the same values used
		// by the radios of RecordSessionItems and PlayBackRecordsIntervalItems. Code that matches
		// on HeaderType alone therefore sees the options of all three blocks together.
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.PlayBackFull,
			ElementText = Localize.CurrentLanguage.SettingsList_PlayBackFull,
			DetailText = Localize.CurrentLanguage.SettingsList_PlayBackFullDetail

		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.PlayBackTrim,
			ElementText = Localize.CurrentLanguage.SettingsList_PlayBackTrim,
			DetailText = Localize.CurrentLanguage.SettingsList_PlayBackTrimDetail

		});
	


		// The result has zero rows without a voice recorder, one when collapsed and three when
		// expanded.
		return list;

	}



	/// <summary>
	/// Playback interval block: when expanded, five Radio rows from PlayBack_30 to PlayBack_300,
	/// all sharing one detail text. It yields no rows without a voice recorder, one when collapsed
	/// and six when expanded.
	/// </summary>
	protected List<TypeElementSettingsInfo> PlayBackRecordsIntervalItems()
	{

		var list = new List<TypeElementSettingsInfo>();

		// The voice recorder check comes first, so services without recording get no row at all.
		if (!AppData.CurrentRegisterService.VoiceRecorder)
			return list;

		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.None,
			HeaderType = SwitchElemetnHeader.PlayBackRecordsIntervalItems,
			Header = false,
			Description = true,
			CurrentOpenWindow = TypeWindowSettings.None,
			CurrentSwitchElemetn = SwitchElemetnName.None,
			ElementText = Localize.CurrentLanguage.SettingsList_PlayBackRecordsIntervalItem.ToUpper(),
			DetailText = Localize.CurrentLanguage.SettingsList_PlayBackRecordsIntervalItemDetail


		});


		// The expand state uses PlayBackRecordsIntervalItems, while the option rows below are
		// tagged RecordsItems.
		if (!ActiveSettings.Contains(SwitchElemetnHeader.PlayBackRecordsIntervalItems))
			return list;

		// The options ascend from 30 to 300. Each option's value is identified by its
		// SwitchElemetnName, not by its localized label.
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.PlayBack_30,
			ElementText = Localize.CurrentLanguage.SettingsList_PlayBackInterval30,
			DetailText = Localize.CurrentLanguage.SettingsList_PlayBackRecordsInterval_Detail

		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.PlayBack_60,
			ElementText = Localize.CurrentLanguage.SettingsList_PlayBackInterval60,
			DetailText = Localize.CurrentLanguage.SettingsList_PlayBackRecordsInterval_Detail

		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.PlayBack_120,
			ElementText = Localize.CurrentLanguage.SettingsList_PlayBackInterval120,
			DetailText = Localize.CurrentLanguage.SettingsList_PlayBackRecordsInterval_Detail

		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.PlayBack_180,
			ElementText = Localize.CurrentLanguage.SettingsList_PlayBackInterval180,
			DetailText = Localize.CurrentLanguage.SettingsList_PlayBackRecordsInterval_Detail

		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.PlayBack_300,
			ElementText = Localize.CurrentLanguage.SettingsList_PlayBackInterval300,
			DetailText = Localize.CurrentLanguage.SettingsList_PlayBackRecordsInterval_Detail

		});
	
		// The order of these Add calls is the order returned; nothing sorts the options afterward.
		return list;

	}



	/// <summary>
	/// Record session block: five Radio rows from Record_500 to Record_10000. Unlike the two
	/// playback builders, its description row, expand check and radio rows all use RecordsItems.
	/// </summary>
	protected List<TypeElementSettingsInfo> RecordSessionItems()
	{

		var list = new List<TypeElementSettingsInfo>();

		// As in the two playback builders, a service without a voice recorder gets an empty list
		// here.
		if (!AppData.CurrentRegisterService.VoiceRecorder)
			return list;

		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.None,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			Header = false,
			Description = true,
			CurrentOpenWindow = TypeWindowSettings.None,
			CurrentSwitchElemetn = SwitchElemetnName.None,
			ElementText = Localize.CurrentLanguage.SettingsList_VoiceRecordsItem.ToUpper(),
			DetailText = Localize.CurrentLanguage.SettingsList_RecordsItemDetail


		});
	

		// When collapsed, only the uppercased description is returned.
		if (!ActiveSettings.Contains(SwitchElemetnHeader.RecordsItems))
			return list;


			list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.Record_500,
			ElementText = Localize.CurrentLanguage.SettingsList_RecordSession500,
			DetailText = Localize.CurrentLanguage.SettingsList_RecordSessionInfo

		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.Record_1000,
			ElementText = Localize.CurrentLanguage.SettingsList_RecordSession1000,
			DetailText = Localize.CurrentLanguage.SettingsList_RecordSessionInfo

		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.Record_3000,
			ElementText = Localize.CurrentLanguage.SettingsList_RecordSession3000,
			DetailText = Localize.CurrentLanguage.SettingsList_RecordSessionInfo

		});
		// This row sets CurrentSwitchElemetn before CurrentOpenWindow. The order of the
		// assignments in an object initializer does not change the resulting values.
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentSwitchElemetn = SwitchElemetnName.Record_5000,
			CurrentOpenWindow = TypeWindowSettings.Records,
			ElementText = Localize.CurrentLanguage.SettingsList_RecordSession5000,
			DetailText = Localize.CurrentLanguage.SettingsList_RecordSessionInfo

		});
		list.Add(new TypeElementSettingsInfo
		{
			CurrentElement = TypeElementInput.Radio,
			HeaderType = SwitchElemetnHeader.RecordsItems,
			CurrentOpenWindow = TypeWindowSettings.Records,
			CurrentSwitchElemetn = SwitchElemetnName.Record_10000,
			ElementText = Localize.CurrentLanguage.SettingsList_RecordSession10000,
			DetailText = Localize.CurrentLanguage.SettingsList_RecordSessionInfo

		});

		// The result has zero rows without a voice recorder, one when collapsed and six when
		// expanded.
		return list;

	}

	/// <summary>
	/// Message video quality block: when expanded, six Radio rows, three named levels followed by
	/// three resolutions, all sharing SettingsList_VideoQualityInfo. It is virtual, and because
	/// MessagesElements calls it, an override also changes the messages section.
	/// </summary>
	protected virtual List<TypeElementSettingsInfo> MessagesVideoQuality()
	{

		var list = new List<TypeElementSettingsInfo>
		{

			new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.None,
				HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
				Header = false,
				Description = true,
				CurrentOpenWindow = TypeWindowSettings.None,
				CurrentSwitchElemetn = SwitchElemetnName.None,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageVideoQuality,
				DetailText = Localize.CurrentLanguage.SettingsList_MessageVideoQualityDetail
			}
		};

		// When collapsed, only the description row is returned.
		if (!ActiveSettings.Contains(SwitchElemetnHeader.MessagesVideoQuality))
			return list;


		{

			// The labels High, Medium and Low and the resolution strings are literals, not
			// localized text. The selected option is identified by CurrentSwitchElemetn, for
			// example VideoHight for the High row.
			list.Add(
				new TypeElementSettingsInfo
				{
					CurrentElement = TypeElementInput.Radio,
					HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
					CurrentSwitchElemetn = SwitchElemetnName.VideoHight,
					CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
					ElementText = "High",
					DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
				});
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
				CurrentSwitchElemetn = SwitchElemetnName.VideoMedium,
				CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
				ElementText = "Medium",
				DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
			});
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
				CurrentSwitchElemetn = SwitchElemetnName.VideoLow,
				CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
				ElementText = "Low",
				DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
			});
			// The resolution options follow the named levels in descending size: 1280x720,
			// 960x540, then 640x480.
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
				CurrentSwitchElemetn = SwitchElemetnName.Video1280x720,
				CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
				ElementText = "1280x720",
				DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
			});
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
				CurrentSwitchElemetn = SwitchElemetnName.Video960x540,
				CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
				ElementText = "960x540",
				DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
			});
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
				CurrentSwitchElemetn = SwitchElemetnName.Video640x480,
				CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
				ElementText = "640x480",
				DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
			});
		}
		return list;

	}

		/// <summary>
		/// Stream video quality block with HD, SD and LD Radio rows. Unlike the message quality
		/// blocks, each option has its own detail text. It is virtual and is not included by
		/// MessagesElements.
		/// </summary>
		protected virtual List<TypeElementSettingsInfo> StreamVideoQuality()
		{

			var list = new List<TypeElementSettingsInfo>
		{

			new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.None,
				HeaderType = SwitchElemetnHeader.StreamVideoQuality,
				Header = false,
				Description = true,
				CurrentOpenWindow = TypeWindowSettings.None,
				CurrentSwitchElemetn = SwitchElemetnName.None,
				ElementText = Localize.CurrentLanguage.SettingsList_VideoStream,
				DetailText = Localize.CurrentLanguage.SettingsList_VideoStreamDetail
			}
		};

			// The result is one row when StreamVideoQuality is collapsed and four when it is
			// expanded.
			if (!ActiveSettings.Contains(SwitchElemetnHeader.StreamVideoQuality))
				return list;


			{
				list.Add(new TypeElementSettingsInfo
				{
					CurrentElement = TypeElementInput.Radio,
					HeaderType = SwitchElemetnHeader.StreamVideoQuality,
					CurrentSwitchElemetn = SwitchElemetnName.VideoStreamHD,
					CurrentOpenWindow = TypeWindowSettings.StreamVideoQuality,
					ElementText = "HD",
					DetailText = Localize.CurrentLanguage.SettingsList_VideoStreamInfoHD
				});
				list.Add(new TypeElementSettingsInfo
				{
					CurrentElement = TypeElementInput.Radio,
					HeaderType = SwitchElemetnHeader.StreamVideoQuality,
					CurrentSwitchElemetn = SwitchElemetnName.VideoStreamSD,
					CurrentOpenWindow = TypeWindowSettings.StreamVideoQuality,
					ElementText = "SD",
					DetailText = Localize.CurrentLanguage.SettingsList_VideoStreamInfoSD
				});
				list.Add(new TypeElementSettingsInfo
				{
					CurrentElement = TypeElementInput.Radio,
					HeaderType = SwitchElemetnHeader.StreamVideoQuality,
					CurrentSwitchElemetn = SwitchElemetnName.VideoStreamLD,
					CurrentOpenWindow = TypeWindowSettings.StreamVideoQuality,
					ElementText = "LD",
					DetailText = Localize.CurrentLanguage.SettingsList_VideoStreamInfoLD
				});
			
			}
			return list;
		
	}



		/// <summary>
		/// Image size block: Original first, then 2K UHD, Full HD, HD and QHD, for six rows when
		/// expanded. Only the Original label comes from Localize; the others are literals.
		/// </summary>
		protected List<TypeElementSettingsInfo> MessagesImageSize()
		{

			var list = new List<TypeElementSettingsInfo>
		{

			new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.None,
				HeaderType = SwitchElemetnHeader.MessagesImageSize,
				Header = false,
				Description = true,
				CurrentOpenWindow = TypeWindowSettings.None,
				CurrentSwitchElemetn = SwitchElemetnName.None,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageImageSize,
				DetailText = Localize.CurrentLanguage.SettingsList_MessageImageSizeDetail
			}
		};

			// The expand check happens after the description row is created, so the description is
			// present whether the block is open or closed.
			if (!ActiveSettings.Contains(SwitchElemetnHeader.MessagesImageSize))
				return list;




			{

				list.Add(new TypeElementSettingsInfo
				{
					CurrentElement = TypeElementInput.Radio,
					HeaderType = SwitchElemetnHeader.MessagesImageSize,
					CurrentSwitchElemetn = SwitchElemetnName.SizeOriginal,
					CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
					ElementText = Localize.CurrentLanguage.Original,
					DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
				});
				list.Add(new TypeElementSettingsInfo
				{
					CurrentElement = TypeElementInput.Radio,
					HeaderType = SwitchElemetnHeader.MessagesImageSize,
					CurrentSwitchElemetn = SwitchElemetnName.Size2KUHD,
					CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
					ElementText = "2K UHD",
					DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
				});
				list.Add(new TypeElementSettingsInfo
				{
					CurrentElement = TypeElementInput.Radio,
					HeaderType = SwitchElemetnHeader.MessagesImageSize,
					CurrentSwitchElemetn = SwitchElemetnName.SizeFullHD,
					CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
					ElementText = "Full HD",
					DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
				});
				list.Add(new TypeElementSettingsInfo
				{
					CurrentElement = TypeElementInput.Radio,
					HeaderType = SwitchElemetnHeader.MessagesImageSize,
					CurrentSwitchElemetn = SwitchElemetnName.SizeHD,
					CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
					ElementText = "HD",
					DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
				});
				// QHD is appended last, after HD. The returned order is exactly the order of these
				// Add calls.
				list.Add(new TypeElementSettingsInfo
				{
					CurrentElement = TypeElementInput.Radio,
					HeaderType = SwitchElemetnHeader.MessagesImageSize,
					CurrentSwitchElemetn = SwitchElemetnName.SizeQHD,
					CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
					ElementText = "QHD",
					DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
				});

			}
		

		// The result is one row when collapsed and six when expanded.
		return list;

	}




	/// <summary>
	/// History retention block with five Radio rows: never, one day, seven days, thirty days, and
	/// on unregister. It has no access modifier, so it is private to AppSettingsBase and cannot be
	/// overridden, unlike the virtual builders.
	/// </summary>
	List<TypeElementSettingsInfo> MessagesLeaveHistory()
	{

		var list = new List<TypeElementSettingsInfo>
		{

			new TypeElementSettingsInfo
			{
				// This description row sets CurrentOpenWindow to MessagesType, the same value as
				// its radios, whereas most description rows in these builders use None.
				CurrentElement = TypeElementInput.None,
				HeaderType = SwitchElemetnHeader.MessagesLeaveHistory,
				Header = false,
				Description = true,
				CurrentOpenWindow = TypeWindowSettings.MessagesType,
				CurrentSwitchElemetn = SwitchElemetnName.None,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageLeave_Header.ToUpper(),
				DetailText = Localize.CurrentLanguage.SettingsList_MessageLeave_HeaderDetail
			}
		};

		// The result is one row when collapsed and six when expanded.
		if (!ActiveSettings.Contains(SwitchElemetnHeader.MessagesLeaveHistory))
			return list;

		{

			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesLeaveHistory,
				CurrentSwitchElemetn = SwitchElemetnName.MessagesLeaveHistory_Never,
				CurrentOpenWindow = TypeWindowSettings.MessagesType,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageLeave_Never,
				DetailText = Localize.CurrentLanguage.SettingsList_MessageLeave_Detail
			});
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesLeaveHistory,
				CurrentSwitchElemetn = SwitchElemetnName.MessagesLeaveHistory_1,
				CurrentOpenWindow = TypeWindowSettings.MessagesType,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageLeave_Oneday,
				DetailText = Localize.CurrentLanguage.SettingsList_MessageLeave_Detail
			});
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesLeaveHistory,
				CurrentSwitchElemetn = SwitchElemetnName.MessagesLeaveHistory_7,
				CurrentOpenWindow = TypeWindowSettings.MessagesType,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageLeave_After7days,
				DetailText = Localize.CurrentLanguage.SettingsList_MessageLeave_Detail
			});
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesLeaveHistory,
				CurrentSwitchElemetn = SwitchElemetnName.MessagesLeaveHistory_30,
				CurrentOpenWindow = TypeWindowSettings.MessagesType,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageLeave_After30days,
				DetailText = Localize.CurrentLanguage.SettingsList_MessageLeave_Detail
			});
			// The Disconnect option is the last radio, after the day-based ones, and takes its
			// label from SettingsList_MessageLeave_Unregister.
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.MessagesLeaveHistory,
				CurrentSwitchElemetn = SwitchElemetnName.MessagesLeaveHistory_Disconnect,
				CurrentOpenWindow = TypeWindowSettings.MessagesType,
				ElementText = Localize.CurrentLanguage.SettingsList_MessageLeave_Unregister,
				DetailText = Localize.CurrentLanguage.SettingsList_MessageLeave_Detail
			});
		}

		return list;

	}

	/// <summary>
	/// Location mode block: when expanded, two Radio rows always follow the description, and a
	/// third is added only when the registered service allows disabling location. An expanded block
	/// therefore has three or four rows.
	/// </summary>
	protected virtual List<TypeElementSettingsInfo> LocationMode()
	{

		var list = new List<TypeElementSettingsInfo>
		{

			new TypeElementSettingsInfo
			{
				// As in MessagesLeaveHistory, the description row carries the block's window
				// value, here LocationType, instead of None.
				CurrentElement = TypeElementInput.None,
				HeaderType = SwitchElemetnHeader.LocationMode,
				Header = false,
				Description = true,
				CurrentOpenWindow = TypeWindowSettings.LocationType,
				CurrentSwitchElemetn = SwitchElemetnName.None,
				ElementText = Localize.CurrentLanguage.SettingsList_LOCATIONMODE,
				DetailText = Localize.CurrentLanguage.SettingsList_LOCATIONMODEDETAIL
			}
		};

		if (!ActiveSettings.Contains(SwitchElemetnHeader.LocationMode))
			return list;


		
		 // The high-accuracy and power-saving rows are added whenever the block is expanded,
		 // whatever the service flags are.
		 list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.LocationMode,
				CurrentSwitchElemetn = SwitchElemetnName.LocationGPSWifiMobile,
				CurrentOpenWindow = TypeWindowSettings.LocationType,
				ElementText = Localize.CurrentLanguage.SettingsList_HighAccuracy,
				DetailText = Localize.CurrentLanguage.SettingsList_HighAccuracyDetail
			});
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.LocationMode,
				CurrentSwitchElemetn = SwitchElemetnName.LocationWifiMobile,
				CurrentOpenWindow = TypeWindowSettings.LocationType,
				ElementText = Localize.CurrentLanguage.SettingsList_PowerSaving,
				DetailText = Localize.CurrentLanguage.SettingsList_PowerSavingDetail
			});
		// AllowDisableLocation controls the LocationMobile option, labelled with
		// SettingsList_NOGPS. With the flag off, an expanded block is the description plus two
		// radios.
		if (AppData.CurrentRegisterService.AllowDisableLocation) { 
			list.Add(new TypeElementSettingsInfo
			{
				CurrentElement = TypeElementInput.Radio,
				HeaderType = SwitchElemetnHeader.LocationMode,
				CurrentSwitchElemetn = SwitchElemetnName.LocationMobile,
				CurrentOpenWindow = TypeWindowSettings.LocationType,
				ElementText = Localize.CurrentLanguage.SettingsList_NOGPS,
				DetailText = Localize.CurrentLanguage.SettingsList_NoGPSDetail
			});
			}




		return list;

	}


		/// <summary>
		/// Configuration section: a header row, plus Button rows when Configuration is expanded:
		/// show QR settings, scan QR settings when a camera exists, save, and load. It is public
		/// and virtual, unlike the protected builders, so code outside the class hierarchy can call
		/// it and derived classes can replace it.
		/// </summary>
		public virtual List <TypeElementSettingsInfo> ConfigsElements ()
		{
			var list = new List<TypeElementSettingsInfo>
			{

				new TypeElementSettingsInfo
				{
					// This is a true Header row, like the messages title. Its text is uppercased
					// with the current culture's rules and its DetailText is empty.
					Header = true,
					Description = false,
					HeaderType = SwitchElemetnHeader.Configuration,
					ElementText = Localize.CurrentLanguage.SettingsList_Configuration.ToUpper(),
					DetailText = "",
					CurrentOpenWindow = TypeWindowSettings.None,
					CurrentSwitchElemetn = SwitchElemetnName.None
				}
			};


			// The result is only the title when collapsed. When expanded it has 4 rows without a
			// camera and 5 with one.
			if (!ActiveSettings.Contains(SwitchElemetnHeader.Configuration))
				return list;

				// Every button uses CurrentOpenWindow Configuration and OffsetLevelType.Level_2,
				// and is told apart only by CurrentSwitchElemetn.
				list.Add(new TypeElementSettingsInfo
				{
					CurrentOpenWindow = TypeWindowSettings.Configuration,
					CurrentElement = TypeElementInput.Button,
					HeaderType = SwitchElemetnHeader.Configuration,
					CurrentSwitchElemetn = SwitchElemetnName.ShowQRSettings,
					ElementText = Localize.CurrentLanguage.Settings_ShowQRSettings.ToUpper(),
					DetailText = "",
					OffsetItem = OffsetLevelType.Level_2
				});

				// The scan button is added only when AppData.HasCamera is true. It sits between
				// show and save, so the order stays show, scan, save, load.
				if (AppData.HasCamera)
				{
					
					list.Add(new TypeElementSettingsInfo
					{
						CurrentOpenWindow = TypeWindowSettings.Configuration,
						CurrentElement = TypeElementInput.Button,
						HeaderType = SwitchElemetnHeader.Configuration,
						CurrentSwitchElemetn = SwitchElemetnName.ScanQRSettings,
						ElementText = Localize.CurrentLanguage.Settings_ScanQrSettings.ToUpper(),
						DetailText = "",
						OffsetItem = OffsetLevelType.Level_2
					});
				}




				list.Add(new TypeElementSettingsInfo
				{
					CurrentOpenWindow = TypeWindowSettings.Configuration,
					CurrentElement = TypeElementInput.Button,
					HeaderType = SwitchElemetnHeader.Configuration,
					CurrentSwitchElemetn = SwitchElemetnName.SaveSettings,
					ElementText = Localize.CurrentLanguage.Settings_SaveSettings.ToUpper(),
					DetailText = "",
					OffsetItem = OffsetLevelType.Level_2
				});

				list.Add(new TypeElementSettingsInfo
				{
					CurrentOpenWindow = TypeWindowSettings.Configuration,
					CurrentElement = TypeElementInput.Button,
					HeaderType = SwitchElemetnHeader.Configuration,
					CurrentSwitchElemetn = SwitchElemetnName.LoadSettings,
					ElementText = Localize.CurrentLanguage.Settings_LoadSettings.ToUpper(),
					DetailText = "",
					OffsetItem = OffsetLevelType.Level_2
				});
		
			return list;
}

}
