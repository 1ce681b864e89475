/*
 * Holds the call permissions for radio voice, with each getter gated by
 * AppData.CurrentProtocolVersion. Below b_new_radio_states the getters ignore the stored values:
 * half-duplex and group calls read true and video calls read false. Full-duplex and phone calls
 * read false below a_new_protocol, and true from there up to b_new_radio_states. DisableAll only
 * clears the stored fields, so on older protocols the getters still report the forced values.
 */
using System;using System.Collections.Generic;using System.Linq;

public class RadioVoiceServices
{
	/*
Calls to groups
Calls to subscribers
Half-duplex calls
Full-duplex calls
Phone calls*/
	public void DisableAll()
    {
        PrivateHalfDuplexCalls = false;
        PrivateFullDuplexCalls = false;
        PrivateVideoCalls = false;
        PhoneCalls = false;
        GroupCalls = false;
    }
	/// <summary>
	/// Codes are joined with commas and only "gc" has no trailing comma, so half-duplex plus group
	/// calls gives "p,gc" and half-duplex alone gives "p,".
	/// </summary>
	public string GetAllStr()
    {
		string str = string.Empty;
        if (PrivateHalfDuplexCalls)
            str += "p,";
        if (PrivateFullDuplexCalls)
            str += "pd,";
        if (PrivateVideoCalls)
            str += "pv,";
        if (PhoneCalls)
            str += "pc,";
        if (GroupCalls)
            str += "gc";

        return str;
    }

    bool _privateHalfDuplexCalls = true;
    public bool PrivateHalfDuplexCalls
    {
        get
        {
            if (AppData.CurrentProtocolVersion < (long)SupportedProtocolVersion.b_new_radio_states)
                return true;
            return _privateHalfDuplexCalls;
        }
        set
        {
            _privateHalfDuplexCalls = value;
        }
    }
    bool _privateFullDuplexCalls = true;
    /// <summary>
    /// Checked in order: below a_new_protocol it reads false, below b_new_radio_states it reads
    /// true, and only after both checks does the stored value count.
    /// </summary>
    public bool PrivateFullDuplexCalls
    {
        get
        {
            if (AppData.CurrentProtocolVersion < (long)SupportedProtocolVersion.a_new_protocol)
                return false;
            if (AppData.CurrentProtocolVersion < (long)SupportedProtocolVersion.b_new_radio_states)
                return true;
            return _privateFullDuplexCalls;
        }
        set
        {
            _privateFullDuplexCalls = value;
        }
    }

    bool _privateVideoCalls = true;
    /// <summary>
    /// Video calls read false on any protocol below b_new_radio_states, whatever was stored.
    /// </summary>
    public bool PrivateVideoCalls
    {
        get
        {
            if (AppData.CurrentProtocolVersion < (long)SupportedProtocolVersion.b_new_radio_states)
                return false;
            return _privateVideoCalls;
        }
        set
        {
            _privateVideoCalls = value;
        }
    }

    bool _phoneCalls = true;
    public bool PhoneCalls
    {
        get
        {
            if (AppData.CurrentProtocolVersion < (long)SupportedProtocolVersion.a_new_protocol)
                return false;
            if (AppData.CurrentProtocolVersion < (long)SupportedProtocolVersion.b_new_radio_states)
                return true;
            return _phoneCalls;
        }
        set
        {
            _phoneCalls = value;
        }
    }

   bool _groupCalls = true;
    public bool GroupCalls
    {
        get
        {
            if (AppData.CurrentProtocolVersion < (long)SupportedProtocolVersion.b_new_radio_states)
                return true;
            return _groupCalls;
        }
        set
        {
            _groupCalls = value;
        }
    }
}
