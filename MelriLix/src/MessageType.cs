/*
 * Holds one chat message as stored by MesagesUserType. UUID starts as a fresh lowercase GUID until
 * OverrideMessageID replaces it with a numeric id. Until then IntUUID reports -1. DateFormat
 * caches its parse keyed on the Date string.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

public class MessageType
{
	public OpenFileResultType Attachment;
	public string UUID = Guid.NewGuid().ToString("D").ToLowerInvariant();
	public string ReplyUUID = string.Empty;
	public MessageItemType CurrentType = MessageItemType.Message;
	public MessageState MessageState;
	public bool ISender;
	public string UserRadioName = string.Empty;
	public string UserRadioID = string.Empty;
	public TypeSwich UserRadioType;
	public string Date = string.Empty;
	public string _date = string.Empty;
	public DateTime? _dateFormat;
	public bool Sended;
	public double HeightBubble;
	public string MessageText = string.Empty;
	public bool OldAttch;
	public bool OldMessage;
	public long RequestId;
	public bool AlertAlarm;
	public string Reason = string.Empty;
	public string CurrentCSeq = string.Empty;

	public bool _actualInfo;
	/// <summary>
	/// Once true, the flag stays latched until set false. Outgoing messages latch on Read state,
	/// and text-less messages without an attachment report true without latching. Incoming messages
	/// latch when there is no attachment or it is downloaded or marked NeedDownload.
	/// </summary>
	public bool ActualInfo
	{
		get
		{
			if (!_actualInfo)
			{
				if (ISender)
				{
					if (Attachment == null && string.IsNullOrEmpty(MessageText))
						return true;
					if (MessageState == MessageState.Read)
						_actualInfo = true;
				}
				else if (Attachment == null
					|| Attachment.State == FileStateType.Downloaded
					|| Attachment.State == FileStateType.NeedDownload)
					_actualInfo = true;
			}
			return _actualInfo;
		}
		set { _actualInfo = value; }
	}

	public DateTime? DateFormat
	{
		get
		{
			if (string.IsNullOrEmpty(Date))
				return null;
			// The cache is reused only while Date equals the string last parsed. Editing Date
			// triggers a fresh DateTime.Parse with AppData.Culture.
			if (_date.Equals(Date))
				return _dateFormat;
			_date = Date;
			_dateFormat = DateTime.Parse(Date, AppData.Culture);
			return _dateFormat;
		}
	}

	public int IntUUID
	{
		get
		{
			int value = -1;
			try
			{
				value = Convert.ToInt32(UUID);
			}
			catch { }
			return value;
		}
	}
}

public class BeaconRegisterType
{
    public string Name;
    public int Major, Minor;
    public string Location;
    public List<string> Radios = new List<string>();
}
