/*
 * Turns the text payloads of incoming SIP-style messages into updates of shared application state
 * and EventManager notifications. InputMessage splits a raw message into lines, drops ringing,
 * trying and repeated messages (matched by CSeq and Call-ID), and checks the server version once.
 * It then copies the lines after "extention=" into the shared ListMessage buffer, and ActionParse
 * dispatches on the first of those lines through WordsEvents. Every handler reads ListMessage, so
 * it only works while InputMessage is filling it. Registration lines are staged in three
 * concurrent dictionaries and merged into AppData by UpdateUsersInfo. Most steps run inside
 * ActionTryCatch, which reports exceptions through EventManager.ParseAction instead of rethrowing
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

public static class ParseInfo
{
  /// <summary>
  /// Selects the branch taken in Changed. That switch has cases for Register, Alarm, CallAlert and
  /// ConfigChanged; any other value reaches its default branch.
  /// </summary>
  public enum ChangedType
  {
    Register = 1,
    Alarm = 2,
    RegisterJobStatus = 3,
    CallAlert = 4,
    ConfigChanged = 5
  }

  /// <summary>
  /// DataSession maps the text of a "mode=" line onto these values. Text that matches no case gives
  /// none, and DataSession raises no event for none.
  /// </summary>
  public enum SessionMode
  {
    open = 1,
    close = 2,
    upload = 3,
    finish = 4,
    none = 5,
    download = 6,
    cancel = 7,
    repeat = 8
  }

  /// <summary>
  /// Staging area for radio lines parsed by RegisterListParse, keyed by the raw first field of each
  /// line. UpdateUsersInfo merges it into AppData.RadioList and then clears it.
  /// </summary>
  public static ConcurrentDictionary<string, RadioType> RegisterRadiosList = new ConcurrentDictionary<string, RadioType>();
  /// <summary>
  /// Staging area for dispatcher lines, keyed by the raw first field. It is merged into
  /// AppData.DispatcherList and cleared by UpdateUsersInfo.
  /// </summary>
  public static ConcurrentDictionary<string, RadioType> RegisterDispatchersList = new ConcurrentDictionary<string, RadioType>();
  /// <summary>
  /// Staging area for group lines, keyed by CustomizeData.CreateGroupKey(id, target system), so the
  /// same id under two target systems gives two entries.
  /// </summary>
  public static ConcurrentDictionary<string, RadioType> RegisterGroupsList = new ConcurrentDictionary<string, RadioType>();
  /// <summary>
  /// Caller information per session id, filled by ParseInvite. AddMessageOrder keeps the highest
  /// message order seen for each session. This is a plain Dictionary, unlike the staging lists.
  /// </summary>
  public static Dictionary<long, SourseConnect> ListInviteInfo = new Dictionary<long, SourseConnect>();
  /// <summary>
  /// Lines of the payload currently being handled. InputMessage clears it on every call and refills
  /// it from the text after "extention=". Every handler reads it, and TextMessageNotify also
  /// removes lines from it.
  /// </summary>
  private static List<string> ListMessage = new List<string>();
  /// <summary>
  /// The whole raw message that carried the current payload. VoiceCall parses it again to find the
  /// server timestamp, and InputMessage searches it for "603".
  /// </summary>
  private static string _currentMessage = null;
  /// <summary>
  /// Session id of the message held in _currentMessage; VoiceCall passes it on to VoiceCallEvent.
  /// </summary>
  private static long _currentSessionId;

  /// <summary>
  /// A new dictionary is built on every read. All six keys lead to ActionParse, and InputMessage
  /// looks up only "extention=".
  /// </summary>
  private static Dictionary<string, Action> Words
  {
    get
    {
      return new Dictionary<string, Action>()
      {
        {"extention=", ActionParse},
        {"source=", ActionParse},
        {"subject=", ActionParse},
        {"text=",    ActionParse},
        {"attach=",  ActionParse},
        {"requestId=", ActionParse}
      };
    }
  }

  /// <summary>
  /// Maps the event name on the first payload line to its handler. The lookup is exact and
  /// case-sensitive, so "textMessage" and "textMessageAck" are separate entries. The dictionary is
  /// rebuilt on each access. LocationInfo, Check and CallAlertAck have empty bodies, so those
  /// events are accepted and ignored.
  /// </summary>
  private static Dictionary<string, Action> WordsEvents
  {
    get
    {
      return new Dictionary<string, Action>()
      {
        {"alarm",               AlarmChanged},
        {"callAlert",           CallAlert},
        {"register",            Register},
        {"textMessageNotify",   TextMessageNotify},
        {"registerJobStatus",   RegisterJobChanged},
        {"registerChanged",     RegisterChanged},
        {"configChanged",       ConfigChanged},
        {"unregister",          Unregister},
        {"locationInfo",        LocationInfo},
        {"locationChanged",     LocationChanged},
        {"textMessage",         TextMessage},
        {"textMessageAck",      TextMessageAck},
        {"check",               Check},
        {"callAlertAck",        CallAlertAck},
        {"voiceCall",           VoiceCall},
        {"monitor",             Monitor},
        {"dataSession",         DataSession}
      };
    }
  }

  /// <summary>
  /// These four wrappers pass the whole ListMessage with overrideData true. Changed starts reading
  /// at index 1, so the event-name line is skipped.
  /// </summary>
  private static void RegisterJobChanged()
  {
    Changed(ParseInfo.ChangedType.RegisterJobStatus, ListMessage, true);
  }
  private static void AlarmChanged()
  {
    Changed(ParseInfo.ChangedType.Alarm, ListMessage, true);
  }
  private static void RegisterChanged()
  {
    Changed(ParseInfo.ChangedType.Register, ListMessage, true);
  }
  private static void ConfigChanged()
  {
    Changed(ParseInfo.ChangedType.ConfigChanged, ListMessage, true);
  }

  private static void ActionParse()
  {
    ActionTryCatch(() =>
      {
        string messageState = ListMessage[0];

        if (string.IsNullOrEmpty(messageState))
          return;

        messageState = ClearSymbols(messageState);
        messageState = messageState.Trim();

        if (WordsEvents.ContainsKey(messageState))
        {
          WordsEvents[messageState]();
        }
      }
    );
  } //ActionParse

  /// <summary>
  /// Runs the action and catches every exception. The stack trace and message, prefixed with
  /// "(Parse Info) ", go to EventManager.ParseAction if it has a subscriber. Nothing is rethrown,
  /// so callers carry on with whatever values were set before the throw. Many conversions below
  /// rely on this and keep their defaults, for example 0, when parsing fails.
  /// </summary>
  public static void ActionTryCatch(Action action)
  {
    try
    {
      action();
    }
    catch (Exception ex)
    {
      string exMsg = ex.StackTrace + "\n" + ex.Message;
      EventManager.ParseAction?.Invoke("(Parse Info) " + exMsg);
    }
  }

  /// <summary>
  /// Returns the local time. If reading it throws, UTC is used instead, and if that throws too, the
  /// default DateTime is returned, so this getter never throws.
  /// </summary>
  public static DateTime DataTimeNow
  {
    get
    {
      DateTime? time = null;
      ActionTryCatch(() =>
        {
          time = DateTime.Now;
        }
      );
      if (time == null)
      {
        ActionTryCatch(() =>
          {
            time = DateTime.UtcNow;
          }
        );
        if (time == null)
        {
          time = new DateTime();
        }
      }

      return (DateTime)time;
    }
  }//DataTimeNow
  #region Register
  /// <summary>
  /// ParseRegisterInfo can return null when no protocol version is known, and subscribers then
  /// receive null.
  /// </summary>
  private static void Register()//
  {
    EventManager.RegisterEvent?.Invoke(ParseRegisterInfo());
  } //Register


  /// <summary>
  /// Builds registration settings from ListMessage. Keys and values are lower-cased. The defaults
  /// apply when a key is absent: 20 s for the indoor interval, 30 s for the location interval (both
  /// in milliseconds, as the parsed values are) and Location priority.
  /// </summary>
  public static RegisterServerType ParseRegisterInfo()
  {
    // Defaults for keys that are absent. ProtocolVersion starts from
    // MainControllersBase.CurrentProtocolVersion, so a message without a protocolversion line
    // gives null only when that current value is 0.
    var curentRegister = new RegisterServerType();
    curentRegister.currentLocationType = LocationTypePriority.Location;
    curentRegister.beaconCount = 0;
    curentRegister.indoorInterval = 20000;
    curentRegister.registerlocationInterval = 30000;
    curentRegister.ProtocolVersion = MainControllersBase.CurrentProtocolVersion;

    try
    {
      // Every line is scanned, including the event-name line. Lines without '=' are skipped, so
      // that line has no effect. When a key repeats, the later line overwrites the earlier one.
      foreach (string messageRecive in ListMessage)
      {
        if (string.IsNullOrEmpty(messageRecive))
        {
          continue;
        }

        var positionEqualSimbol = messageRecive.IndexOf("=");
        if (positionEqualSimbol == -1)
        {
          continue;
        }

        // The key and the value are both lower-cased and trimmed. For example, "DefaultTarget=
        // Main" gives key "defaulttarget" and value "main", so the case of stored strings such as
        // DefaultTarget is lost.
        string leftStr = messageRecive.Substring(0, positionEqualSimbol).ToLower().Trim();
        string valueStr = "";
        if (messageRecive.Length > positionEqualSimbol + 1)
        {
          valueStr = messageRecive.Substring(positionEqualSimbol + 1, messageRecive.Length - (positionEqualSimbol + 1)).ToLower().Trim();
        }
        switch (leftStr.ToLower())
        {
          case "protocolversion":
          {
            // A value that fails to parse leaves 0 here. The check at the end then returns null
            // for the whole result: "protocolversion=x" gives null.
            long protocolVersion = 0;
            ActionTryCatch(() =>
              {
                protocolVersion = Convert.ToInt32(valueStr.Trim());
              }
            );
            curentRegister.ProtocolVersion = protocolVersion;
            break;
          }
          case "defaulttarget":
          {
            curentRegister.DefaultTarget = valueStr.Trim();
            break;
          }
          case "defaulttargetsystem":
          {
            curentRegister.DefaultTargetSystem = valueStr.Trim();
            break;
          }
          case "registerservices":
          {
            curentRegister.registerServices = valueStr.Trim();
            break; 
          }
          case "locationinterval":
          {
            long registerlocationInterval = 0;
            ActionTryCatch(() =>
              {
                // The server sends seconds and the value is stored in milliseconds. For example,
                // "15" becomes 15000. A value that does not parse gives 0, not the default of 30000.
                registerlocationInterval = Convert.ToInt32(valueStr.Trim()) * 1000;
              }
            );
            curentRegister.registerlocationInterval = registerlocationInterval;
            break;
          }
          case "beaconcount":
          {
            // A beacon count that is not a number becomes 0.
            int beaconCount = 0;
            ActionTryCatch(() =>
              {
                beaconCount = Convert.ToInt32(valueStr.Trim());
              }
            );
            curentRegister.beaconCount = beaconCount;
            break;
          }
          case "indoorinterval":
          {
            long indoorInterval = 0;
            ActionTryCatch(() =>
              {
                // Seconds are converted to milliseconds as for locationinterval: "5" gives 5000. A
                // value that does not parse gives 0, not the default of 20000.
                indoorInterval = Convert.ToInt32(valueStr.Trim()) * 1000;
              }
            );
            curentRegister.indoorInterval = indoorInterval;
            break;
          }
          case "locationpriority":
          {
            // AppData.CurrentLocationType is reset to Location whatever the value says; the parsed
            // priority goes only into the returned object. The value is matched by substring.
            // "location" is tested first, and text with neither word leaves the Location default.
            AppData.CurrentLocationType = LocationTypePriority.Location;
            ActionTryCatch(() =>
              {
                if (valueStr.IndexOf("location") > -1)
                {
                  curentRegister.currentLocationType = LocationTypePriority.Location;
                }
                else if (valueStr.IndexOf("indoor") > -1)
                {
                  curentRegister.currentLocationType = LocationTypePriority.Indoor;
                }
              }
            );
            break;
          }
          default:
            break;
        }
      }
    }
    catch (Exception ex)
    {
      // An unexpected exception ends the loop early but keeps the fields parsed so far.
      var mess = ex.StackTrace;
    }

    // A zero protocol version makes the result null. Register, ConfigChanged and InputMessage all
    // pass that null on or test for it.
    if (curentRegister.ProtocolVersion == 0)
    {
      return null;
    } else
    {
      return curentRegister;
    }
  } //Register

  /// <summary>
  /// Returns an empty list for null or empty input; otherwise it returns the lines from
  /// MessageStrParse.
  /// </summary>
  public static List<string> RegisterDataParse(string input)
  {
    List<string> result = new List<string>();
    if (string.IsNullOrEmpty(input))
    {
      return result;
    }

    result.AddRange(MessageStrParse(input));
    return result;
  }

  /// <summary>
  /// For Register it parses each line from index 1 as one register entry and then calls
  /// UpdateUsersInfo to merge the staged lists. endFound does not depend on index: it is true when
  /// any element of datas is exactly "\r\n\r\n". When no such element exists, the loop runs until
  /// index reaches datas.Count. A list that holds only the event line makes datas[1] throw,
  /// ActionTryCatch reports it, and nothing is merged.
  /// </summary>
  public static void Changed(ParseInfo.ChangedType type, List<string> datas, bool overrideData = true)
  {
    ActionTryCatch(() =>
      {
        int index = 1;
        switch (type)
        {
          case ParseInfo.ChangedType.Register:
            {
              bool endFound;
              do
              {
                RegisterListParse(datas[index].Trim(), overrideData);
                endFound = datas.LastIndexOf("\r\n\r\n") != -1;
                if (!endFound)
                {
                  index++;
                }
              } while (!(index >= datas.Count | endFound));
              UpdateUsersInfo();
              break;
            }
          case ParseInfo.ChangedType.Alarm:
            AlarmAlert(datas, true);
            break;
          case ParseInfo.ChangedType.CallAlert:
            AlarmAlert(datas, false);
            break;
          // ConfigChanged ignores datas and parses ListMessage again through ParseRegisterInfo, so
          // subscribers can receive null.
          case ParseInfo.ChangedType.ConfigChanged:
            {
              RegisterServerType register = ParseRegisterInfo();
              EventManager.ConfigChanged?.Invoke(register);
              break;
            }
          default:
            break;
        }
      }
    );
  }

  /// <summary>
  /// Handles one "type=value" register line. The value is split into fields by ParseMesageInfo:
  /// fields are separated by spaces, and a double-quoted field keeps its spaces. For example,
  /// registerRadio=24 "Unit 7" Online gives type "registerRadio" and fields ["24", "Unit 7",
  /// "Online"]. Each type fills a RadioType, a beacon entry or a job status from those fields by
  /// position.
  /// </summary>
  public static void RegisterListParse(string message, bool overrideData)
  {
    if (string.IsNullOrEmpty(message))
    {
      return;
    }

    ActionTryCatch(() =>
      {
        string rootImage = "";
        // Entries are stamped with AppData.IndexOverrideData, plus one when overrideData is set.
        // Every event handler passes true, so new entries carry an index one above the current
        // one.
        long indexOverride = AppData.IndexOverrideData;
        if (overrideData)
        {
          indexOverride++;
        }
        RadioType radioTypeValue = new RadioType{IndexOverride = indexOverride};
        string statusName = "";
        string statusType = "";

        int positionSymbol = message.IndexOf('=');
        if (positionSymbol == -1)
        {
          return;
        }

        string typeRegister = message.Substring(0, positionSymbol);
        string valueRegister = message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1));
        List<string> messageInfoList = ParseMesageInfo(valueRegister);
        if (messageInfoList.Count < 1)
        {
          return;
        }

        string firstValue = messageInfoList[0];
        string key = firstValue;
        long id = 0;

        // Decides the result when the staging key already exists. The new value replaces the old
        // one when overrideData is set or the old entry's IndexOverride is below
        // AppData.IndexOverrideData. The new value takes the old IndexUpdate as it was before the
        // post-increment. Otherwise the staged entry stays as it was.
        Func<string, RadioType, RadioType> updateValue = (exKey, exVal) =>
          {
            if (overrideData || exVal.IndexOverride < AppData.IndexOverrideData)
            {
              radioTypeValue.IndexUpdate = exVal.IndexUpdate++;
              exVal = radioTypeValue;
            }
            return exVal;
          };

        // The type text is matched exactly, with case and without trimming; unknown types do
        // nothing.
        switch (typeRegister)
        {
          case "registerBeaconFilter":
            {
              // A filter UUID is added and announced only once; later duplicates are ignored.
              if (!AppData.BeaconsRegisterUUIDList.Contains(firstValue))
              {
                AppData.BeaconsRegisterUUIDList.Add(firstValue);
                EventManager.BeaconUIDEvent?.Invoke(firstValue, true);
              }
              break;
            }
          case "registerBeacon":
            {
              BeaconRegisterType beaconValue = new BeaconRegisterType();
              // System.Version needs at least "major.minor". For example, "100.5" gives Major 100
              // and Minor 5. Any other text throws, and ActionTryCatch drops the whole line.
              Version version = new Version(firstValue);
              beaconValue.Major = version.Major;
              beaconValue.Minor = version.Minor;
              if (messageInfoList.Count > 1)
              {
                beaconValue.Name = messageInfoList[1];
              }
              if (messageInfoList.Count > 2)
              {
                beaconValue.Location = messageInfoList[2];
              }

              // A known beacon keeps its Major, Minor and Radios; only Name and Location are
              // refreshed.
              if (AppData.BeaconRegisterList.ContainsKey(firstValue))
              {
                AppData.BeaconRegisterList[firstValue].Name = beaconValue.Name;
                AppData.BeaconRegisterList[firstValue].Location = beaconValue.Location;
              }
              else
              {
                AppData.BeaconRegisterList.Add(firstValue, beaconValue);
              }
              RefreshBeacon(firstValue, true);
              break;
            }
          case "registerRadio":
            {
              ActionTryCatch(() =>
                {
                  // If the id is not a number it stays 0, and the entry is still staged with SipId
                  // 0.
                  id = Convert.ToInt32(firstValue);
                }
              );
              radioTypeValue.SipId = id;
              if (messageInfoList.Count > 1)
              {
                radioTypeValue.UserName = messageInfoList[1];
              }
              if (messageInfoList.Count > 2)
              {
                // Only the exact text "Online", after trimming, counts as active. Anything else,
                // "online" included, gives Unregister.
                radioTypeValue.State = messageInfoList[2].Trim() == "Online" ? RadioState.Active : RadioState.Unregister;
              }
              if (messageInfoList.Count > 3)
              {
                radioTypeValue.MapInfo = messageInfoList[3];
              }
              if (messageInfoList.Count > 4)
              {
                // The icon path is built from field 4. For example, "car" gives
                // "table_Item_Icons/car.png".
                radioTypeValue.IcoPath = "table_Item_Icons/" + messageInfoList[4] + ".png";
              }
              if (messageInfoList.Count > 5)
              {
                radioTypeValue.BeaconId = LocationConvertor.GetBeaconID(messageInfoList[5]);
              }
              // Staged under the raw first field rather than the parsed id; AddRadio later re-keys
              // the entry by SipId.
              RegisterRadiosList.AddOrUpdate(key, radioTypeValue, updateValue);
              break;
            }
          case "registerGroup":
            {
              // Groups start as Active. Only the exact text "Offline" in field 4 turns one to
              // Unregister.
              radioTypeValue.State = RadioState.Active;
              ActionTryCatch(() =>
                {
                  id = Convert.ToInt32(firstValue);
                }
              );
              if (messageInfoList.Count > 1)
              {
                radioTypeValue.UserName = messageInfoList[1];
              }
              if (messageInfoList.Count > 2)
              {
                radioTypeValue.TargetSystem = messageInfoList[2];
              }
              if (messageInfoList.Count > 3)
              {
                radioTypeValue.ServerName = messageInfoList[3];
              }
              if (messageInfoList.Count > 4)
              {
                bool online = true;
                ActionTryCatch(() =>
                  {
                    online = !messageInfoList[4].Equals("Offline");
                  }
                );
                radioTypeValue.State = online ? RadioState.Active : RadioState.Unregister;
              }
              radioTypeValue.SipId = id;
              // The group key is built after TargetSystem is read, so a line without field 2 gets
              // a key with no target system.
              key = CustomizeData.CreateGroupKey(firstValue, radioTypeValue.TargetSystem);
              radioTypeValue.IcoPath = DataImageBase.GetIco(key, TypeSwich.Group, ref rootImage, false);
              RegisterGroupsList.AddOrUpdate(key, radioTypeValue, updateValue);
              break;
            }
          case "registerDispatcher":
            {
              ActionTryCatch(() =>
                {
                  id = Convert.ToInt32(firstValue);
                }
              );
              if (messageInfoList.Count > 1)
              {
                radioTypeValue.UserName = messageInfoList[1];
              }
              radioTypeValue.SipId = id;
              radioTypeValue.State = RadioState.Active;
              // Dispatchers keep the raw first field as their key, both for the icon lookup and
              // for staging.
              radioTypeValue.IcoPath = DataImageBase.GetIco(key, TypeSwich.Dispatcher, ref rootImage, false);
              RegisterDispatchersList.AddOrUpdate(key, radioTypeValue, updateValue);
              break;
            }
          case "unregisterBeaconFilter":
            {
              // Only raises BeaconUIDEvent with false for this UUID.
              EventManager.BeaconUIDEvent?.Invoke(firstValue, false);
              break;
            }
          case "unregisterBeacon":
            {
              if (AppData.BeaconRegisterList.ContainsKey(firstValue))
              {
                // The beacon is removed before RefreshBeacon runs. RefreshBeacon then finds no
                // radio ids for it and only raises UpdateBeacon.
                AppData.BeaconRegisterList.Remove(firstValue);
                RefreshBeacon(firstValue, false);
              }
              break;
            }
          case "unregisterRadio":
            {
              ActionTryCatch(() =>
                {
                  id = Convert.ToInt32(firstValue);
                }
              );
              // Field 2, the online state, is not read here, because the state is set to
              // Unregister below.
              if (messageInfoList.Count > 1)
              {
                radioTypeValue.UserName = messageInfoList[1];
              }
              if (messageInfoList.Count > 3)
              {
                radioTypeValue.MapInfo = messageInfoList[3];
              }
              if (messageInfoList.Count > 4)
              {
                radioTypeValue.IcoPath = "table_Item_Icons/" + messageInfoList[4] + ".png";
              }
              if (messageInfoList.Count > 5)
              {
                radioTypeValue.BeaconId = LocationConvertor.GetBeaconID(messageInfoList[5]);
              }
              radioTypeValue.State = RadioState.Unregister;
              radioTypeValue.SipId = id;
              RegisterRadiosList.AddOrUpdate(key, radioTypeValue, updateValue);
              break;
            }
          case "unregisterGroup":
            {
              ActionTryCatch(() =>
                {
                  id = Convert.ToInt32(firstValue);
                }
              );
              radioTypeValue.State = RadioState.Unregister;
              radioTypeValue.SipId = id;
              if (messageInfoList.Count > 1)
              {
                radioTypeValue.UserName = messageInfoList[1];
              }
              if (messageInfoList.Count > 2)
              {
                radioTypeValue.TargetSystem = messageInfoList[2];
              }
              if (messageInfoList.Count > 3)
              {
                radioTypeValue.ServerName = messageInfoList[3];
              }
              key = CustomizeData.CreateGroupKey(firstValue, radioTypeValue.TargetSystem);
              // If the removed group is the home group, AppData.SetHomeGroupState(false, ...) runs
              // before the entry is staged.
              if (AppData.HomeGroup == key)
              {
                AppData.SetHomeGroupState(false, AppData.HomeGroup);
              }
              radioTypeValue.IcoPath = DataImageBase.GetIco(key, TypeSwich.Group, ref rootImage, false);
              RegisterGroupsList.AddOrUpdate(key, radioTypeValue, updateValue);
              break;
            }
          case "unregisterDispatcher":
            {
              ActionTryCatch(() =>
                {
                  id = Convert.ToInt32(firstValue);
                }
              );
              if (messageInfoList.Count > 1)
              {
                radioTypeValue.UserName = messageInfoList[1];
              }
              radioTypeValue.State = RadioState.Unregister;
              radioTypeValue.SipId = id;
              radioTypeValue.IcoPath = DataImageBase.GetIco(key, TypeSwich.Dispatcher, ref rootImage, false);
              RegisterDispatchersList.AddOrUpdate(key, radioTypeValue, updateValue);
              break;
            }
          // Field 0 is the status type, mapped through GetStatusByName, and field 1 is the display
          // name. For example, registerJobStatus=inprogress "On site" appends "On site" to
          // TaskStatusList[InProgress]. Names are appended without a duplicate check, and a line
          // missing either field is ignored.
          case "registerJobStatus":
            {
              statusType = messageInfoList[0];
              if (messageInfoList.Count > 1)
              {
                statusName = messageInfoList[1];
              }
              if (string.IsNullOrEmpty(statusName) || string.IsNullOrEmpty(statusType))
              {
                return;
              }

              JobStateType jobState = GetStatusByName(statusType);
              if (AppData.TaskStatusList.ContainsKey(jobState))
              {
                AppData.TaskStatusList[jobState].Add(statusName);
              }
              else
              {
                AppData.TaskStatusList.Add(jobState, new List<string>{statusName});
              }
              EventManager.NewJobStatus?.Invoke();
              break;
            }
          case "unregisterJobStatus":
            {
              statusType = messageInfoList[0];
              if (messageInfoList.Count > 1)
              {
                statusName = messageInfoList[1];
              }
              if (string.IsNullOrEmpty(statusType) || string.IsNullOrEmpty(statusName))
              {
                return;
              }

              JobStateType jobState = GetStatusByName(statusType);
              if (AppData.TaskStatusList.ContainsKey(jobState))
              {
                // Removes only the first matching name and drops the state key once its list is
                // empty. NewJobStatus is raised only when a name was actually removed.
                for (int i = 0; i < AppData.TaskStatusList[jobState].Count; i++)
                {
                  if (AppData.TaskStatusList[jobState][i] == statusName)
                  {
                    AppData.TaskStatusList[jobState].RemoveAt(i);
                    if (AppData.TaskStatusList[jobState].Count == 0)
                    {
                      AppData.TaskStatusList.Remove(jobState);
                    }
                    EventManager.NewJobStatus?.Invoke();
                    return;
                  }
                }
              }
              break;
            }
          default:
            break;
        }
      }
    );
  }

  /// <summary>
  /// Matches the name case-insensitively. An unknown name maps to New.
  /// </summary>
  private static JobStateType GetStatusByName(string statusName)
  {
    switch (statusName.ToLower())
    {
      case "new":
        return JobStateType.New;
      case "cancelled":
        return JobStateType.Cancelled;
      case "assigned":
        return JobStateType.Assigned;
      case "completed":
        return JobStateType.Completed;
      case "inprogress":
        return JobStateType.InProgress;
      case "rejected":
        return JobStateType.Rejected;
      case "unassigned":
        return JobStateType.Unassigned;
      case "accepted":
        return JobStateType.Accepted;
      default:
        return JobStateType.New;
    }
  }
  #endregion

  private static void Unregister()//
  {
    EventManager.UnregisterAction?.Invoke();
  } //Unregister

  #region LocationChanged

  /// <summary>
  /// Scans the lines after the event name. A line containing "nmea" supplies map text, and a line
  /// containing "indoor" supplies a beacon id and moves the radio between beacons. Field 0 of each
  /// line gives the user key after its last '=': "nmea=24" gives "24". map and beaconId stay null
  /// unless such a line appears, and null leaves that field untouched in UpdateRadioLocationIndoor.
  /// A line with fewer than two fields returns at once, and the radio update is skipped.
  /// </summary>
  private static void LocationChanged()
  {
    string map = null;
    string          beaconId = null;
    string          userKey = string.Empty;
    ActionTryCatch(() =>
      {
        if (ListMessage.Count < 2)
        {
          return;
        }
        for (int i = 1; i < ListMessage.Count; i++)
        {
          string message = ListMessage[i];
          if (message.IndexOf("nmea") != -1)
          {
            map = string.Empty;
            List<string>    parseMessage = ParseMesageInfo(message);
            if (parseMessage.Count < 2)
            {
              return;
            }

            int positionSymbol = parseMessage[0].LastIndexOf('=');
            positionSymbol++;
            userKey = parseMessage[0].Substring(positionSymbol, parseMessage[0].Length - positionSymbol);

            map = ClearSymbols(parseMessage[1]);
          }
          if (message.IndexOf("indoor") != -1)
          {
            beaconId = string.Empty;
            List<string>    parseMessage = ParseMesageInfo(message);
            if (parseMessage.Count < 2)
            {
              return;
            }
            int         positionSymbol = parseMessage[0].LastIndexOf('=');
            positionSymbol++;
            userKey = parseMessage[0].Substring(positionSymbol, parseMessage[0].Length - positionSymbol);
            beaconId = LocationConvertor.GetBeaconID(ClearSymbols(parseMessage[1]));
            RefreshIndoorRadio(userKey, beaconId);
          }
        }

        // When several lines name users, the key from the last such line is used.
        UpdateRadioLocationIndoor(userKey, map, beaconId);
      }
    );
  }
  private static void LocationInfo()
  {

  }
  #endregion


  #region TextMessage
  /// <summary>
  /// Collects the fields of an incoming text message. A later line with the same key overwrites an
  /// earlier one, while attach lines add up. The time stamp is the time of receipt, not a value
  /// taken from the message.
  /// </summary>
  private static void TextMessage()
  {
    ActionTryCatch(() =>
      {
        string          mes = "";
        string          subject = "";

        string      targetSystemStr = "";
        TypeSwich   userType = TypeSwich.None;
        string      userId = "0";
        string      userName = "";

        TypeSwich   targetUserType = TypeSwich.None;
        string      targetUserId = "0";
        string      targetUserName = "";

        List<string>    attachs = new List<string>();

        string time = DataTimeNow.ToString("G", AppData.Culture);

        foreach (string message in ListMessage)
        {
          var positionSymbol = message.IndexOf("=");
          if (positionSymbol == -1)
          {
            continue;
          }

          var leftStr = message.Substring(0, positionSymbol).ToLower().Trim();
          switch (leftStr)
          {
            case "source":
              ParseSourse(message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1)), ref userId, ref userType, ref userName);
              break;
            case "subject":
              if (positionSymbol + 1 < message.Length)
              {
                subject = message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1));
              }
              break;
            case "text":
              if (positionSymbol + 1 < message.Length)
              {
                mes = message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1));
                mes = mes.Trim();
                mes = mes.TrimEnd('\r', '\n');
                mes = mes.TrimEnd('\r', '\n');
                mes = mes.TrimEnd('\r', '\n');
                mes = mes.TrimEnd('\r', '\n');
              }
              break;
            case "target":
              ParseSourse(message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1)), ref targetUserId, ref targetUserType, ref targetUserName);
              break;
            case "targetsystem":
              if (positionSymbol + 1 < message.Length)
              {
                targetSystemStr = message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1));
              }
              break;
            case "attach":
              if (positionSymbol + 1 < message.Length)
              {
                string attachFile = ClearSymbols(message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1)));
                attachs.Add(attachFile);
              }
              break;
            default:
              continue;
          }
        }
          
        // A subject containing "<JTS>" turns the message into a task instead of a chat entry. The
        // trimmed text after the tag is the task id: "Job <JTS> 42" gives "42".
        if (!string.IsNullOrEmpty(subject))
        {
          int taskPos = subject.IndexOf("<JTS>");
          if (taskPos != -1)
          {
            AddTask(subject.Substring(taskPos + 5, subject.Length - (taskPos + 5)).Trim(), mes, userId, userType, userName);
            return;
          }
        }

        // Without a targetSystem line the target is dropped, so AddTextMessage files the message
        // under the sender.
        if (string.IsNullOrEmpty(targetSystemStr))
        {
          targetUserType = TypeSwich.None;
          targetSystemStr = "";
          targetUserId = "";
        }

        AddTextMessage(mes, time, userId, userName, userType, targetSystemStr, targetUserType, targetUserId, attachs, targetUserName, false);
      }
    );
   }

  /// <summary>
  /// Builds or updates a task from a message body. The body may end with "&lt;Status:NAME&gt;" (the
  /// last occurrence is used) and then "[yyMMddHHmm]". NAME is cut out, leaving "&lt;Status:&gt;"
  /// in the text. The bracket part becomes the end time and is removed from the text. If the time
  /// does not parse, end stays empty.
  /// </summary>
  private static void AddTask(string taskId, string textMessage, string targetUserID, TypeSwich targetTypeUser, string targetUserName)
  {
    ActionTryCatch(() =>
      {
        string start = "";
        string end = "";

        int checkCorectInd = -1;
        int posOpenStateSymbol = -1;
        int posCloseStateSymbol = -1;
        string valueTime = "";

        textMessage = ClearSymbols(textMessage);

        string nameT = "<Status:";
        posOpenStateSymbol = textMessage.LastIndexOf(nameT);
        if (posOpenStateSymbol != -1)
        {
          posCloseStateSymbol = textMessage.IndexOf(">", posOpenStateSymbol);
        }

        int length = textMessage.Length;
        DateTime myDateEnd = DataTimeNow;
        DateTime myDateStart = DataTimeNow;

        string taskStatus = string.Empty;

        if (posOpenStateSymbol != -1 && posCloseStateSymbol != -1)
        {
          taskStatus = textMessage.Substring(posOpenStateSymbol + nameT.Length, posCloseStateSymbol - (posOpenStateSymbol + nameT.Length));
          textMessage = textMessage.Remove(posOpenStateSymbol + nameT.Length, posCloseStateSymbol - (posOpenStateSymbol + nameT.Length));
        }

        int posOpenBracket = textMessage.LastIndexOf('[');
        if (posOpenBracket != -1)
        {
          checkCorectInd = textMessage.LastIndexOf(']');
        }

        // The bracket is used only when ']' comes after '[' and is the last character of the text
        // as it was before the status name was removed. For example, "Check valve[...]" keeps
        // "Check valve" as the task text.
        if (checkCorectInd != -1 && checkCorectInd > posOpenBracket && checkCorectInd == length - 1)
        {
          valueTime = textMessage.Substring(posOpenBracket + 1, checkCorectInd - (posOpenBracket + 1));
          textMessage = textMessage.Substring(0, posOpenBracket);
          ActionTryCatch(() =>
            {
              myDateEnd = DateTime.ParseExact(valueTime, "yyMMddHHmm", AppData.Culture);
              end = myDateEnd.ToString("G", AppData.Culture);
            }
          );
        }


        start = myDateStart.ToString("G", AppData.Culture);

        bool endState = false;
        string lastStatusName = string.Empty;
        // GetStateByName gives the state and the status's position in that state's name list. A
        // Rejected, Cancelled or Completed status ends the task when it is at or beyond the last
        // name. With 3 names, Index 2 gives 3 <= 3 and ends the task, while Index 0 does not. If
        // TaskStatusList has no entry for the state, the indexer throws and nothing is stored.
        JobTypeByIndexType state = AppData.GetStateByName(taskStatus);
        if (state.CurrentState == JobStateType.Rejected || state.CurrentState == JobStateType.Cancelled || state.CurrentState == JobStateType.Completed)
        {
          int countJob = AppData.TaskStatusList[state.CurrentState].Count;
          if (countJob <= state.Index + 1)
          {
            endState = true;
            lastStatusName = AppData.TaskStatusList[state.CurrentState].Last();
            // A task that ends while still marked new lowers the new-task counter.
            if (AppData.Tasks.ContainsKey(taskId))
            {
              if (AppData.Tasks[taskId].State.New)
              {
                EventManager.RemoveCountNewTask?.Invoke();
              }
            }

          }
        }
          
        // The check reads the stored task's old State before it is overwritten. A task that was
        // not new and has not ended raises the counter again.
        if (AppData.Tasks.ContainsKey(taskId))
        {
          if (!AppData.Tasks[taskId].State.New && !endState)
          {
            EventManager.AddCountNewTask?.Invoke();
          }

          AppData.Tasks[taskId].State = state;
          AppData.Tasks[taskId].Completed = endState;
          AppData.Tasks[taskId].StatusNameLog = lastStatusName;
        }
        else
        {
          TaskType task = new TaskType();
          task.Message = textMessage;
          task.TimeStart = start;
          task.TimeEnd = end;
          task.TaskId = taskId;
          task.State = state;
          task.Completed = endState;
          task.StatusNameLog = lastStatusName;
          task.UserName = targetUserName;
          task.UserId = targetUserID;
          task.UserType = targetTypeUser;
          task.TaskName = taskId;
          AppData.Tasks.Add(taskId, task);
          if (!endState)
          {
            EventManager.AddCountNewTask?.Invoke();
          }
        }

        // Subscribers hear ChangedTask when a status name was present and NewTask otherwise; both
        // receive the task id.
        if (!string.IsNullOrEmpty(taskStatus))
        {
          EventManager.ChangedTask?.Invoke(taskId, taskStatus);
        }
        else
        {
          EventManager.NewTask?.Invoke(taskId, textMessage);
        }
      }
    );
  }

  /// <summary>
  /// Files an incoming message in a conversation. The conversation belongs to the target when
  /// targetTypeUser is not None and to the sender otherwise, and its key is CreateGroupKey(id,
  /// targetSystem). The message is stored as received and unread. NewMessage and
  /// NotificationShowMessage are raised, and then each attachment is added as a separate message.
  /// For groups, the server name comes from AppData.GroupList when the group is known.
  /// </summary>
  public static void AddTextMessage(string userMessage, string time, string userRadioID, string userRadioName, TypeSwich typeRadioUser, string targetSystem, TypeSwich targetTypeUser, string targetUserID, List<string> attachFiles, string targetUserName, bool alertAlarm)
  {
    ActionTryCatch(() =>
      {
        TypeSwich   resultType = TypeSwich.None;
        string      resultID = "";
        string      resultName = "";
        string      serverName = "";

        if (targetTypeUser == TypeSwich.None)
        {
          resultType = typeRadioUser;
          resultID = userRadioID;
          resultName = userRadioName;
        }
        else
        {
          resultType = targetTypeUser;
          resultID = targetUserID;
          resultName = targetUserName;
        }

        string uniqueKey = CustomizeData.CreateGroupKey(resultID, targetSystem);

        if (resultType == TypeSwich.None || resultType == TypeSwich.unknown)
        {
          resultName = "";
        }

        if (resultType == TypeSwich.Group)
        {
          if (AppData.GroupList.ContainsKey(uniqueKey))
            serverName = AppData.GroupList[uniqueKey].ServerName;
        }

        MessageKeyType messageKey = new MessageKeyType();
        messageKey.UniqueKey = uniqueKey;
        messageKey.TypeUser = resultType;
        messageKey.UserName = resultName; 
        string          messageKeyId = CustomizeData.GetMessageId(messageKey);
        Dictionary<string, OpenFileResultType>    attachments = new Dictionary<string, OpenFileResultType>();
        int             AttachCounter = 0;
        if (attachFiles != null)
        {
          foreach (string attach in attachFiles)
          {
            // Each attachment is "uuid:path" and only the first two parts are used, so a path
            // containing ':' is cut at that colon. An entry without ':' throws, and the whole
            // message is lost before it is stored. Attachments are keyed "0", "1" and so on, in
            // list order.
            string[] splitAttach = attach.Split(':');
            OpenFileResultType result = new OpenFileResultType();
            result.Path = splitAttach[1];
            result.UUID = splitAttach[0];
            attachments.Add(((AttachCounter).ToString()), result);
            AttachCounter++;

          }
        }

        MessageType message = new MessageType();
        message.MessageText = userMessage;
        message.Date = time;
        message.ISender = false;
        message.DontRead = true;
        message.State = MessageState.Read;
        message.UserRadioID = userRadioID;
        message.UserRadioName = userRadioName;
        message.UserRadioType = typeRadioUser;
        message.AlertAlarm = alertAlarm;
        message.AttachFile = "";
        message.CurrentFileType = OpenFileType.Text;
        message.Attachments = attachments;

        string userIcon = "";
        int indexGetMess = 0;
        string rootImage = "";

        userIcon = DataImageBase.GetIco(uniqueKey, resultType, ref rootImage, false);

        if (AppData.MessagesUsers.ContainsKey(messageKeyId))
        {

          if (!string.IsNullOrEmpty(serverName))
          {
            AppData.MessagesUsers[messageKeyId].ServerName = serverName;
          }
          AppData.MessagesUsers[messageKeyId].Messages.Add(message);
          AppData.MessagesUsers[messageKeyId].UserName = resultName;
          AppData.MessagesUsers[messageKeyId].UserIco = userIcon;
          // Every new message in an existing conversation resets its AttachesChatBoxHistory to an
          // empty dictionary.
          AppData.MessagesUsers[messageKeyId].AttachesChatBoxHistory = new Dictionary<string, OpenFileResultType>();

          indexGetMess = AppData.MessagesUsers[messageKeyId].Messages.Count - 1;
        }
        else
        {
          AppData.MessagesUsers.Add(messageKeyId, new MesagesUserType{
              ServerName = serverName,
              UserName = resultName,
              UserIco = userIcon,
              TargetSystem = targetSystem,
              Messages = new List<MessageType>{message}});
          indexGetMess = AppData.MessagesUsers[messageKeyId].Messages.Count - 1;
        }

        EventManager.NewMessage?.Invoke(messageKey, message, indexGetMess, false);

        EventManager.NotificationShowMessage?.Invoke(messageKey, message, resultName);

        AddAttachmentsMessage(attachments, messageKey, messageKeyId);
      }
    );
  }

  /// <summary>
  /// Appends one placeholder message per attachment to a conversation that already exists; nothing
  /// happens for an unknown id. The state is Processing when the protocol version is 11 or higher
  /// and NeedDownload otherwise. RequestId is -1. AppData.AddMessageAttachState links the UUID to
  /// the conversation so that later attach notifications can update it.
  /// </summary>
  public static void AddAttachmentsMessage(Dictionary<string, OpenFileResultType> attachments, MessageKeyType userKey, string id)
  {
    if (attachments == null || attachments.Count <= 0)
    {
      return;
    }

    DateTime time = DataTimeNow;
    string stringDate = time.ToString("G", AppData.Culture);
    if (AppData.MessagesUsers.ContainsKey(id))
    {
      foreach (var attach in attachments.Values)
      {
        long requestId = -1;
        MessageType message = new MessageType{
            MessageText = attach.Path,
            FileRealPath = "",
            FileSize = 0,
            Date = stringDate,
            DontRead = true,
            CurrentFileType = OpenFileType.NeedDownload,
            ISender = false,
            State = MainControllersBase.CurrentProtocolVersion >= 11 ? MessageState.Processing : MessageState.NeedDownload,
            UserRadioID = userKey.UniqueKey,
            UserRadioName = userKey.UserName,
            UserRadioType = userKey.TypeUser,
            RequestId = requestId,
            UUID = attach.UUID
        };

        AppData.AddMessageAttachState(attach.UUID, id);
        AppData.MessagesUsers[id].Messages.Add(message);
        int indexMessage = AppData.MessagesUsers[id].Messages.Count - 1;

        EventManager.NewMessage?.Invoke(userKey, message, indexMessage, true);
      }
    }
  }

  /// <summary>
  /// Applies a delivery acknowledgement. The source line identifies the conversation, and the
  /// newest message whose RequestId equals requestid is set to Read on success or NotDelivered
  /// otherwise. Only that one message is changed. Without a requestid line, messages with RequestId
  /// 0 are matched.
  /// </summary>
  private static void TextMessageAck()//
  {
    ActionTryCatch(() =>
      {
        string          valueMessage = "0";
        TypeSwich       valueTypeMessage = TypeSwich.None;
        string          valueName = "";
        long            requestId = 0;
        bool            success = false;
        string reason = "";

        foreach (string message in ListMessage)
        {
          var positionSymbol = message.IndexOf("=");
          if (positionSymbol == -1)
          {
            continue;
          }

          string leftStr = message.Substring(0, positionSymbol).ToLower().Trim();
          switch (leftStr)
          {
            case "source":
              {
                ParseSourse(message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1)), ref valueMessage, ref valueTypeMessage, ref valueName);
                break;
              }
            case "requestid":
            {
              if (positionSymbol + 1 < message.Length)
              {
                string value = message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1)).Trim();
                requestId = 0;
                ActionTryCatch(() =>
                  {
                    requestId = Convert.ToInt32(value);
                  }
                );
              }
              break;
            }
            case "success":
              {
                if (positionSymbol + 1 < message.Length)
                {
                  // Only the exact text "1" counts as success.
                  success = message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1)).Trim() == "1";
                }
                break;
              }
            case "reason":
            {
              if (positionSymbol + 1 < message.Length)
              {
                reason = message.Substring(positionSymbol + 1, message.Length - (positionSymbol + 1));
              }
              break;
            }
            default:
              break;
          }
        }

        MessageState messageState = success ? MessageState.Read : MessageState.NotDelivered;

        // The conversation key uses the raw source id, with no target-system part.
        MessageKeyType uniqueKey = new MessageKeyType();
        uniqueKey.UniqueKey = valueMessage;
        uniqueKey.TypeUser = valueTypeMessage;
        uniqueKey.UserName = valueName;
        string id = CustomizeData.GetMessageId(uniqueKey);
        if (AppData.MessagesUsers.ContainsKey(id))
        {
          for (int i = AppData.MessagesUsers[id].Messages.Count - 1; i >= 0; i--)
          {
            if (AppData.MessagesUsers[id].Messages[i].RequestId == requestId)
            {
              AppData.MessagesUsers[id].Messages[i].State = messageState;
              AppData.MessagesUsers[id].Messages[i].Reason = reason;

              EventManager.UpdateMessageInfo?.Invoke(uniqueKey);
              EventManager.SaveMessage?.Invoke(id, AppData.MessagesUsers[id].Messages[i], i, true);

              return;
            }
          }
        }
      }
    );
  } //TextMessageAck

  /// <summary>
  /// Reads a file-transfer session control message and raises one session event chosen by the mode.
  /// Keys are matched exactly and case-sensitively. Each line is parsed inside its own
  /// ActionTryCatch, so a bad "length" value leaves length at 0 while the other lines are still
  /// read.
  /// </summary>
  private static void DataSession()
  {
    ActionTryCatch(() =>
      {
        long length = 0;
        string path = "";
        string reason = "";
        string sessionId = "";
        string options = "";
        SessionMode sessionMode = SessionMode.none;
        List<LostDataType> lostDatas = new List<LostDataType>();
        foreach (string message in ListMessage)
        {
          string typeRegisters;
          string messageInfo;
          var positionSepar = message.IndexOf('=');
          if (positionSepar != -1)
          {
            typeRegisters = message.Substring(0, positionSepar);
            messageInfo = message.Substring(positionSepar + 1, message.Length - (positionSepar + 1)).Trim();
            ActionTryCatch(() =>
              {
                switch (typeRegisters)
                {
                  case "mode":
                    {
                      switch (messageInfo)
                      {
                        case "open":
                          {
                            sessionMode = SessionMode.open;
                            break;
                          }
                        case "close":
                          {
                            sessionMode = SessionMode.close;
                            break;
                          }
                        case "upload":
                          {
                            sessionMode = SessionMode.upload;
                            break;
                          }
                        case "finish":
                          {
                            sessionMode = SessionMode.finish;
                            break;
                          }
                        case "download":
                          {
                            sessionMode = SessionMode.download;
                            break;
                          }
                        case "cancel":
                          {
                            sessionMode = SessionMode.cancel;
                            break;
                          }
                        case "repeat":
                          {
                            sessionMode = SessionMode.repeat;
                            break;
                          }
                        default:
                          {
                            sessionMode = SessionMode.none;
                            break;
                          }
                      }
                      break;
                    }
                  case "sessionId":
                    {
                      sessionId = messageInfo;
                      break;
                    }
                  case "options":
                    {
                      options = messageInfo;
                      break;
                    }
                  case "path":
                    {
                      path = messageInfo;
                      break;
                    }
                  case "length":
                    {
                      length = Convert.ToInt32(messageInfo);
                      break;
                    }
                  case "reason":
                    {
                      reason = messageInfo;
                      break;
                    }
                  // A lost-data entry is "timestamp:length": "120:512" gives Timestamp 120 and
                  // Length 512. Without ':' the conversion of an empty string throws, and the
                  // entry is still added with default values.
                  case "lostData":
                    {
                      LostDataType lostData = new LostDataType();
                      int startLenghth = messageInfo.IndexOf(':');
                      if (startLenghth == -1)
                      {
                        startLenghth = 0;
                      }
                      ActionTryCatch(() =>
                        {
                          lostData.Timestamp = Convert.ToInt32(messageInfo.Substring(0, startLenghth));
                          lostData.Length = Convert.ToInt32(messageInfo.Substring(startLenghth + 1, messageInfo.Length - startLenghth - 1));
                        });
                      lostDatas.Add(lostData);
                      break;
                    }
                }
              }
            );
          }
        }

        // The last mode line decides which event is raised. Mode none raises nothing.
        switch (sessionMode)
        {
          case SessionMode.open:
            {
              EventManager.OpendSession?.Invoke(sessionId, path, options);
              break;
            }
          case SessionMode.close:
            {
              EventManager.CloseSession?.Invoke(sessionId);
              break;
            }
          case SessionMode.upload:
            {
              EventManager.UploadSession?.Invoke(sessionId);
              break;
            }
          case SessionMode.finish:
            {
              EventManager.FinishSession?.Invoke(sessionId, lostDatas, length);
              break;
            }
          case SessionMode.download:
            {
              EventManager.DownloadSession?.Invoke(sessionId, path, length);
              break;
            }
          case SessionMode.cancel:
            {
              EventManager.CanceledSession?.Invoke(sessionId, reason);
              break;
            }
          case SessionMode.repeat:
            {
              EventManager.RepeatSession?.Invoke(sessionId);
              break;
            }
        }
      }
    );
  }
  #endregion

  #region CallAlert
  private static void Check()//
  {

  }//Check


  /// <summary>
  /// Reads the source, target and targetSystem lines of an alarm or call alert. Keys are compared
  /// including '=' and with case, and a line that starts with '=' is ignored. Unparsed parts keep
  /// their defaults: a Radio sender, a Group target and empty ids. Both event kinds receive the
  /// same seven values.
  /// </summary>
  private static void AlarmAlert(List<string> datas, bool alarm)
  {
    if (datas == null || datas.Count <= 0)
    {
      return;
    }

    string targetSystemStr = "";

    string userId = "";
    string userName = "";
    TypeSwich userType = TypeSwich.Radio;

    string targetUserId = "";
    string targetUserName = "";
    TypeSwich targetUserType = TypeSwich.Group;
    for (int i = 0; i < datas.Count; i++)
    {
      string message = datas[i];
      ActionTryCatch(() =>
        {
          var positionEqualSymbol = message.IndexOf("=");
          if (positionEqualSymbol > 0)
          {
            string leftStr = message.Substring(0, positionEqualSymbol + 1);
            string valueMessage = message.Substring(positionEqualSymbol + 1, message.Length - (positionEqualSymbol + 1));

            switch (leftStr)
            {
              case "source=":
                ParseSourse(valueMessage, ref userId, ref userType, ref userName);
                break;
              case "target=":
                ParseSourse(valueMessage, ref targetUserId, ref targetUserType, ref targetUserName);
                break;
              case "targetSystem=":
                targetSystemStr = valueMessage;
                break;
              default:
                break;
            }
          }
        }
      );
    }

    if (alarm)
    {
      EventManager.AlarmAction?.Invoke(userId, userName, userType, targetUserId, targetUserName, targetUserType, targetSystemStr);
    }
    else
    {
      EventManager.CallAlertAction?.Invoke(userId, userName, userType, targetUserId, targetUserName, targetUserType, targetSystemStr);
    }
  }
  #endregion

  #region TextMessageNotify
  /// <summary>
  /// Handles server notifications about sent messages and attachments. The event-name line is
  /// removed first. Keys and values are lower-cased, so source names and attach entries arrive in
  /// lower case. A line without '=' ends the handler at once. The "notify" value then selects one
  /// of four attachment updates or a delivery outcome.
  /// </summary>
  private static void TextMessageNotify()
  {
    ActionTryCatch(() =>
      {
        ListMessage.RemoveAt(0);

        string          requestState = string.Empty;
        MessageKeyType          messageKey = new MessageKeyType();
        string          messageKeyId = string.Empty;
        string      userID = string.Empty;
        TypeSwich   typeUser = TypeSwich.None;
        string      userName = string.Empty;
        int         requestId = 0;

        List<string>    attaches = new List<string>();
        string          reason = string.Empty;



        if (ListMessage.Count > 0)
        {
          foreach (string message in ListMessage)
          {
            string messageValue = message;
            var positionSymbol = messageValue.IndexOf("=");
            if (positionSymbol == -1)
            {
              return;
            }
            var nameValue = messageValue.Substring(0, positionSymbol).ToLower().Trim();
            string valueMess = string.Empty;
            if (messageValue.Length > positionSymbol + 1)
            {
              valueMess = messageValue.Substring(positionSymbol + 1, messageValue.Length - (positionSymbol + 1)).ToLower().Trim();

              switch (nameValue)
              {
                case "reason":
                  {
                    reason = valueMess;
                    break;
                  }
                case "notify":
                  requestState = valueMess;
                  break;
                case "source":
                  {
                    ActionTryCatch(() =>
                      {
                        ParseSourse(valueMess, ref userID, ref typeUser, ref userName);
                        string key = string.Empty;
                        if (typeUser == TypeSwich.Group)
                        {
                          // For a group the key's second part is the name from the source field,
                          // not a target system.
                          key = CustomizeData.CreateGroupKey(userID, userName);
                        } else
                        {
                          key = CustomizeData.CreateGroupKey(userID, string.Empty);
                        }
                        messageKey = new MessageKeyType{UniqueKey = key, TypeUser = typeUser, UserName = userName };
                        messageKeyId = CustomizeData.GetMessageId(messageKey);
                      }
                    );
                    break;
                  }
                case "requestid":
                  {
                    requestId = 0;
                    ActionTryCatch(() =>
                      {
                        requestId = Convert.ToInt32(valueMess);
                      }
                    );
                    break;
                  }
                case "attach":
                  {
                    attaches.Add(valueMess);
                    break;
                  }
              }
            }
          }

          switch (requestState)
          {

              case "attachready":
                  // The line removed here no longer matters, because attaches was filled before
                  // this switch.
                  ListMessage.RemoveAt(0);
                  AttachEventVer11(MessageState.NeedDownload, attaches);
                  break;
              case "attachuploading":
                  ListMessage.RemoveAt(0);
                  AttachEventVer11(MessageState.UploadingBySender, attaches);
                  break;
              case "attachfailed":
                  ListMessage.RemoveAt(0);
                  AttachEventVer11(MessageState.NotExist, attaches);
                  break;
              case "attachstate":
                  ListMessage.RemoveAt(0);
                  AttachEventVer12(attaches);
                  break;


                // The newest message with the matching request id becomes Delivered. MessageAsk is
                // raised for it before SaveMessage.
                case "messagedelivered":
                {
                  if (AppData.MessagesUsers.ContainsKey(messageKeyId))
                  {
                    MesagesUserType userValue = AppData.MessagesUsers[messageKeyId];
                    for (int i = userValue.Messages.Count - 1; i >= 0; i--)
                    {
                      if (userValue.Messages[i].RequestId == requestId)
                      {
                        userValue.Messages[i].Reason = reason;
                        userValue.Messages[i].State = MessageState.Delivered;
                        EventManager.MessageAsk?.Invoke(userValue.Messages[i].RequestId, i);
                        EventManager.SaveMessage?.Invoke(messageKeyId, userValue.Messages[i], i, true);
                        break;
                      }
                    }
                  }
                  break;
                }
                // Walks from the newest message back to the match and raises SaveMessage and
                // MessageAsk for every message visited. The matching message is set to
                // NotDelivered, and both events are raised for it again.
                case "messagenotdelivered":
                {
                  if (AppData.MessagesUsers.ContainsKey(messageKeyId))
                  {
                    MesagesUserType userValue = AppData.MessagesUsers[messageKeyId];
                    for (int i = userValue.Messages.Count - 1; i >= 0; i--)
                    {
                      EventManager.SaveMessage?.Invoke(messageKeyId, userValue.Messages[i], i, true);
                      EventManager.MessageAsk?.Invoke(userValue.Messages[i].RequestId, i);
                      if (userValue.Messages[i].RequestId == requestId)
                      {
                        userValue.Messages[i].State = MessageState.NotDelivered;
                        userValue.Messages[i].Reason = reason;
                        EventManager.SaveMessage?.Invoke(messageKeyId, userValue.Messages[i], i, true);
                        EventManager.MessageAsk?.Invoke(userValue.Messages[i].RequestId, i);
                        break;
                      }
                    }
                  }
                  break;
                }
              }
            }
      }
    );//ActionTryCatch

    return;
  }//TextMessageNotify

  /// <summary>
  /// Each entry is "state!uuid:path", for example "exists!ab12:img.jpg", which sets uuid "ab12" to
  /// NeedDownload. An unknown state keeps Processing. SaveAttachesState is raised once after the
  /// loop, and only if some entry was exists or notexists.
  /// </summary>
  private static void AttachEventVer12(List<string> listAttach)
  {
      bool saveAttaches = false;
      foreach (string attachInfo in listAttach)
      {
          ActionTryCatch(() =>
          {
              string stateAttach = attachInfo.Split('!')[0];
              var positionSymbol = attachInfo.IndexOf("!");
              var attachInfoValue = attachInfo.Substring(positionSymbol + 1, attachInfo.Length - (positionSymbol + 1)).ToLower().Trim().Split(':');
              OpenFileResultType openResult = new OpenFileResultType();
              openResult.Path = attachInfoValue[1];
              openResult.UUID = attachInfoValue[0].ToLower().Trim();
              MessageState state = MessageState.Processing;
              switch (stateAttach.ToLower())
              {
                  case "exists":
                      saveAttaches = true;
                      state = MessageState.NeedDownload;
                      break;
                  case "waiting":
                      state = MessageState.Processing;
                      break;
                  case "uploading":
                      state = MessageState.UploadingBySender;
                      break;
                  case "notexists":
                      saveAttaches = true;
                      state = MessageState.NotExist;
                      break;
              }
              AppData.UpdateMessageAttachState(openResult.UUID, state);

          }
);
      }
      if (saveAttaches)
      {
          EventManager.SaveAttachesState?.Invoke();
      }
  }//AttachEventVer12

  /// <summary>
  /// Gives every "uuid:path" entry the same state. An entry without ':' throws out of this loop,
  /// which TextMessageNotify's ActionTryCatch catches, and the remaining entries are skipped.
  /// </summary>
  private static void AttachEventVer11(MessageState state, List<string> listAttaches)
  {
      foreach (string observed in listAttaches)
      {
          string[] splitAttach = observed.Split(':');
          OpenFileResultType openResult = new OpenFileResultType();
          openResult.Path = splitAttach[1];
          openResult.UUID = splitAttach[0].ToLower().Trim();
          AppData.UpdateMessageAttachState(openResult.UUID, state);
      }
  }//AttachEventVer11
  #endregion

  #region CallAlert
  /// <summary>
  /// Goes through Changed to AlarmAlert with alarm false, which raises CallAlertAction.
  /// </summary>
  private static void CallAlert()//
  {
    ActionTryCatch(() =>
      {
        Changed(ParseInfo.ChangedType.CallAlert, ListMessage);
      }
    );
  }//CallAlert



  private static void CallAlertAck()//
  {

  }//CallAlertAck

  /// <summary>
  /// Reads the PTT state and the source from the payload. Subscribers get true only for the exact
  /// text "ON", along with the session id of the current message and its server timestamp order.
  /// For a group found in AppData.GroupList under its raw id, the key includes that group's target
  /// system.
  /// </summary>
  private static void VoiceCall()
  {
    ActionTryCatch(() =>
      {
        if (ListMessage.Count > 0)
        {
          TypeSwich     valueTypeMessage = TypeSwich.None;
          string        valueMessage = "";
          string        valueName = "";
          string        pttState = "";

          for (int i = 0; i < ListMessage.Count; i++)
          {
            var posAck = ListMessage[i].IndexOf("pttState=");// pttState=ON
            if (posAck != -1)
            {
              posAck += "pttState=".Length;
              int counttReady = ListMessage[i].Length - posAck;
              if (counttReady > 0)
              {
                pttState = ListMessage[i].Substring(posAck, counttReady).Trim();
              }
            }
            else
            {
              posAck = ListMessage[i].IndexOf("source=");// source=radio24:24
              if (posAck != -1)
              {
                posAck += "source=".Length;
                int counttReady = ListMessage[i].Length - posAck;
                if (counttReady > 0)
                {
                  ParseSourse(ListMessage[i].Substring(posAck, counttReady).Trim(), ref valueMessage, ref valueTypeMessage, ref valueName);
                }
               }
            }
          }

          string uniqueKey = CustomizeData.CreateGroupKey(valueMessage, "");
          if (valueTypeMessage == TypeSwich.Group)
          {
            if (AppData.GroupList.ContainsKey(valueMessage))
              uniqueKey = CustomizeData.CreateGroupKey(valueMessage, AppData.GroupList[valueMessage].TargetSystem);
          }
          // ParseOrderMessage gives -1 when the stored raw message has no timestamp line.
          long orderMess = ParseOrderMessage(MessageStrParse(ParseInfo._currentMessage));
          MessageKeyType uniqueKey1 = new MessageKeyType(){UniqueKey = uniqueKey, TypeUser = valueTypeMessage, UserName = valueName};
          EventManager.VoiceCallEvent?.Invoke(pttState.Equals("ON"), uniqueKey1, ParseInfo._currentSessionId, orderMess);
        }//Count
      }//Try
    );
  }//VoiceCall
  #endregion

  /// <summary>
  /// Parses "type:id[:name]". For example, "radio:24:Unit 7" gives Radio, "24" and "Unit 7", and
  /// "group:5" sets only the type and the id. Text without ':' changes nothing. An unknown type
  /// gives None. The name is everything after the second colon, so "radio:24:a:b" gives "a:b".
  /// Outputs that are absent keep the values the caller passed in.
  /// </summary>
  public static void ParseSourse(string valueMessage, ref string userId, ref TypeSwich userType, ref string userName)
  {
    if (string.IsNullOrEmpty(valueMessage))
    {
      return;
    }

    int positionSymbol = valueMessage.IndexOf(":");
    if (positionSymbol == -1)
    {
      return;
    }

    try
    {
      switch (valueMessage.Substring(0, positionSymbol).ToLower().Trim())
      {
        case "unknown":
          userType = TypeSwich.unknown;
          break;
        case "radio":
          userType = TypeSwich.Radio;
          break;
        case "group":
          userType = TypeSwich.Group;
          break;
        case "dispatcher":
          userType = TypeSwich.Dispatcher;
          break;
        default:
          userType = TypeSwich.None;
          break;
      }

      valueMessage = valueMessage.Substring(positionSymbol + 1, valueMessage.Length - (positionSymbol + 1)).Trim();
      int positionName = valueMessage.IndexOf(":");
      if (positionName == -1)
      {
        if (valueMessage.Length > 0)
        {
          userId = valueMessage;
        }
        return;
      }

      userId = valueMessage.Substring(0, positionName).Trim();
      if (positionName + 1 < valueMessage.Length)
      {
        userName = valueMessage.Substring(positionName + 1, valueMessage.Length - (positionName + 1)).Trim();
      }
    }
    catch
    { }
  }//ParseSourse

  #region Monitor
  /// <summary>
  /// Only the first usable source line is read, and its raw id becomes the key passed to
  /// StartRemovedMonitor.
  /// </summary>
  private static void Monitor()//
  {
    ActionTryCatch(() =>
      {
        if (ListMessage.Count > 0)
        {
          TypeSwich       valueTypeMessage = TypeSwich.None;
          string          valueMessage = "";
          string          valueName = "";

          for (int i = 0; i < ListMessage.Count; i++)
          {
            var posAck = ListMessage[i].IndexOf("source=");// source=radio24:24
            if (posAck != -1)
            {
              posAck += "source=".Length;
              int counttReady = ListMessage[i].Length - posAck;
              if (counttReady > 0)
              {
                ParseSourse(ListMessage[i].Substring(posAck, counttReady).Trim(), ref valueMessage, ref valueTypeMessage, ref valueName);
                break;
              }
            }
          }

          var keyuser = new MessageKeyType();
          keyuser.UniqueKey = valueMessage;
          keyuser.TypeUser = valueTypeMessage;
          keyuser.UserName = valueName;
          EventManager.StartRemovedMonitor?.Invoke(keyuser);
        }//Count
      }//Try
    );
  }//Monitor
  #endregion

  /// <summary>
  /// Inspects outgoing messages. The first call after RegisterCallID is empty only stores the
  /// message's Call-ID. Later calls raise RefreshRegister when the CSeq names REGISTER after its
  /// number: "2 REGISTER" has the method at index 2, which is greater than 0. For the PTT session,
  /// the first MESSAGE CSeq is stored in PTTData.LastMessage.
  /// </summary>
  public static void OutPutMessage(string message, long sessionId)
  {
    if (string.IsNullOrEmpty(message) || sessionId == -1)
      return;

    ActionTryCatch(() =>
      {
        List<string> list;

        if (string.IsNullOrEmpty(AppData.RegisterCallID))
        {
          list = MessageStrParse(message);
          AppData.RegisterCallID = ClearSymbols(ParseCallInfo(list, "Call-ID"));
          return;
        }

        list = MessageStrParse(message);

        //Refresh after timeout register
        string cSeq = ClearSymbols(ParseCallInfo(list, "CSeq"));
        if (!string.IsNullOrEmpty(cSeq) && cSeq.IndexOf("REGISTER", StringComparison.CurrentCultureIgnoreCase) > 0)
        {
          EventManager.RefreshRegister?.Invoke();
        }

            if (AppData.PTTData.PTTSessionId == sessionId && string.IsNullOrEmpty(AppData.PTTData.LastMessage.CSeq))
            {
                if (cSeq.IndexOf("MESSAGE", StringComparison.CurrentCultureIgnoreCase) > 0)
                {
                    AppData.PTTData.LastMessage.CSeq = cSeq;
                }
            }
      }
    );
  }

  /// <summary>
  /// One remembered incoming message, identified by its CSeq, its Call-ID and the length of the
  /// Call-ID.
  /// </summary>
  public class CSEQMessageType
  {
    public string Cseq;
    public int Lenght;
    public string CallID;
  }

  /// <summary>
  /// History for CseqContains, capped at 50 entries; the oldest entry is dropped first.
  /// </summary>
  private static List<ParseInfo.CSEQMessageType> _cseqMessages = new List<ParseInfo.CSEQMessageType>();

  /// <summary>
  /// Entry point for incoming messages. It clears ListMessage, splits the message into lines,
  /// handles 180 Ringing as an invite, ignores 100 Trying and repeats, and checks the server
  /// version once. It then dispatches the extension payload and, before SIP registration, reports a
  /// register error when the message contains "603".
  /// </summary>
  public static void InputMessage(string message, long sessionId, ref bool resultReturn)
  {
    resultReturn = false;
    ActionTryCatch(() => 
      {
        // Cleared before any check, so handlers never see lines left from an earlier message, even
        // when this one is rejected.
        ListMessage.Clear();
      }
    );

    if (string.IsNullOrEmpty(message) || sessionId == -1)
    {
      return;
    }

    List<string>          list = new List<string>();
    try {

      list = MessageStrParse(message);
      if (list.Count == 0)
      {
        return;
      }

      if (list[0].Contains("180 Ringing"))
      {
        AppData.PttExtentionSourse.PTTInited = false;
        ParseInviteInput(message, sessionId);
        return;
      }

      if (list[0].Contains("100 Trying"))
      {
        return;
      }

      // A repeated CSeq and Call-ID pair ends processing here. Exceptions in this block are
      // swallowed, and processing continues with whatever list was parsed.
      var cSeq = ClearSymbols(ParseCallInfo(list, "CSeq"));
      var callId = ClearSymbols(ParseCallInfo(list, "Call-ID"));

      var containsResult = CseqContains(cSeq, callId);
      if (containsResult)
        return;
    } catch { }


    ActionTryCatch(() =>
      {
        // Runs only while no server version is stored and the warning event has a subscriber. A
        // version below the first threshold raises the warning; otherwise a version at or above
        // the second threshold enables AttachCheck. ServerVersion is stored before parsing. Text
        // that System.Version rejects throws, which also skips the extension step below for this
        // message, and later messages skip this block.
        if (string.IsNullOrEmpty(AppData.ServerVersion))
        {
          string serverVersion = ParseVersionInfo(list);
          if (!string.IsNullOrEmpty(serverVersion))
          {
            serverVersion = serverVersion.Trim();
            if (EventManager.WarningTrbo != null)
            {
              AppData.ServerVersion = serverVersion;
              var maxConvVersion = new Version("5.2.5.1");
              var serverConvVersion = new Version(serverVersion);
              var compareConvVersion = serverConvVersion.CompareTo(maxConvVersion);
              if (compareConvVersion < 0)
              {
                EventManager.WarningTrbo?.Invoke();
              }
              else
              {
                var minImgVersion = new Version("5.3.5.1889");
                var compareImgVersion = serverConvVersion.CompareTo(minImgVersion);
                if (compareImgVersion >= 0)
                {
                  AppData.AttachCheck = true;
                }
              }
            }
          }
        }//serverVersion

        // Everything after "extention=" is split into lines, and the first of them is the event
        // name, for example "registerChanged" followed by register lines. The raw message and
        // session are stored first so that handlers such as VoiceCall can use them.
        int extentionPos = message.IndexOf("extention=");
        if (extentionPos != -1)
        {
          int lenght = ("extention=").Length + extentionPos;
          _currentMessage = message;
          message = message.Substring(lenght, message.Length - lenght);
          ListMessage.AddRange(MessageStrParse(message));
          _currentSessionId = sessionId;
          Words["extention="]();
        }
      }
    );

    try {
      // Before SIP registration completes, a payload whose message contains "603" clears every
      // RegisterEvent subscriber and raises RegisterErrorEvent with the parsed settings, unless
      // they are null.
      if (!AppData.SIPRegisterData)
      {
        if (ListMessage.Count > 0)
        {
          if (_currentMessage.Contains("603"))
          {
            EventManager.RegisterEvent = null;
            RegisterServerType curentRegister = ParseRegisterInfo();
            if (curentRegister != null)
            {
              EventManager.RegisterErrorEvent?.Invoke(curentRegister);
              resultReturn = false;
            }
          }
        }
      }
    }
    catch
    { }    
  }//InputMessage

  /// <summary>
  /// The second parameter is the Call-ID. An empty CSeq is never treated as a repeat and is not
  /// recorded. A pair counts as a repeat only when both the CSeq and the Call-ID match an entry.
  /// New pairs are appended, so a repeat arriving after 50 newer pairs is processed again.
  /// </summary>
  private static bool CseqContains(string cseq, string message)
  {
    if (string.IsNullOrEmpty(cseq))
      return false;

    var result = false;
    var currentCseqItem = _cseqMessages.FirstOrDefault(item => item.Cseq.Equals(cseq)
                                                         && item.Lenght == message.Length
                                                         && item.CallID.Equals(message));
    if (currentCseqItem != null)
    {
      result = true;
    }
    else
    {
      _cseqMessages.Add(new CSEQMessageType()
        {
          Cseq = cseq,
          CallID = message,
          Lenght = message.Length,
        });

      if (_cseqMessages.Count > 50)
      {
        _cseqMessages.RemoveAt(0);
      }
    }

    return result;
  }


  /// <summary>
  /// Empties the staging lists, the invite info and the repeat history. ListMessage is left alone;
  /// ClearAll empties it as well.
  /// </summary>
  public static void ClearConnections()
  {
    ActionTryCatch(() =>
      {
        RegisterRadiosList.Clear();
        RegisterGroupsList.Clear();
        RegisterDispatchersList.Clear();
        ListInviteInfo.Clear();
        _cseqMessages.Clear();
      }
    );
  }

  /// <summary>
  /// Raises the stored order of a known session and returns true only when the new order is higher.
  /// For example, order 5 followed by 3 returns false the second time. Unknown sessions and
  /// negative values return false.
  /// </summary>
  public static bool AddMessageOrder(long session, long order)
  {
    if (session < 0 || order < 0)
    {
      return false;
    }

    if (ListInviteInfo.ContainsKey(session) && ListInviteInfo[session].MessageOrder < order)
    {
      ListInviteInfo[session].MessageOrder = order;
      return true;
    }

    return false;
  }

  public static void ClearAll()
  {
    ActionTryCatch(() =>
      {
        ClearConnections();
        ListMessage.Clear();
      }
    );
  }

  /// <summary>
  /// Reads the mobile-extention.source, .target and .targetSystem lines and the Call-ID from an
  /// invite, and records the caller for the session. When neither source nor target is present, or
  /// a target system comes without a target, it only records the Call-ID for a new session and
  /// returns an empty SourseConnect. Otherwise the source is preferred over the target. Any
  /// exception returns null.
  /// </summary>
  public static SourseConnect ParseInvite(string messages, long sessionId)
  {
    if (string.IsNullOrEmpty(messages) || sessionId == -1)
    {
      return null;
    }
    try 
    {
      string callId = string.Empty;
      string messageType = string.Empty;
      string valueMessage = string.Empty;
      string uniqueKey = string.Empty;
      string serverName = string.Empty;
      string userNameValue = "";
      TypeSwich typeUser = TypeSwich.None;
      string targetSystem = "";
      string userIdValue = "";
      SourseConnect result = new SourseConnect();

      List<string>    list = MessageStrParse(messages);
      messageType = ParseCallInfo(list, "mobile-extention.source");
      messageType = ClearSymbols(messageType);
      valueMessage = ParseCallInfo(list, "mobile-extention.target");
      valueMessage = ClearSymbols(valueMessage);
      targetSystem = ParseCallInfo(list, "mobile-extention.targetSystem");
      targetSystem = ClearSymbols(targetSystem);

      callId = ParseCallInfo(list, "Call-ID");
      callId = ClearSymbols(callId);
      // && binds tighter than ||, so this reads as (no source and no target) or (target system and
      // no target).
      if (string.IsNullOrEmpty(messageType) && string.IsNullOrEmpty(valueMessage) || !string.IsNullOrEmpty(targetSystem) && string.IsNullOrEmpty(valueMessage))
      {
        if (!ListInviteInfo.ContainsKey(sessionId) && !string.IsNullOrEmpty(callId))
        {
          SourseConnect sourse = new SourseConnect();
          sourse.CallId = callId;
          ListInviteInfo.Add(sessionId, sourse);
        }
      }
      else
      {
        if (!string.IsNullOrEmpty(messageType))
        {
          ParseSourse(messageType, ref userIdValue, ref typeUser, ref userNameValue);
        }
        else if (!string.IsNullOrEmpty(valueMessage))
        {
          ParseSourse(valueMessage, ref userIdValue, ref typeUser, ref userNameValue);
        }

        if (typeUser == TypeSwich.Group)
        {
          // A group's server name comes from the current PTT source when this is the open PTT
          // session; otherwise it comes from AppData.GroupList under the raw id.
          bool ptt = AppData.PTTData.PttOpened;
          if (ptt && AppData.PTTData.PTTSessionId == sessionId)
          {
            serverName = AppData.PttExtentionSourse.ServerName;
          }
          else
          {
            if (AppData.GroupList.ContainsKey(userIdValue))
            {
              serverName = AppData.GroupList[userIdValue].ServerName;
            }
          }
        }
        uniqueKey = CustomizeData.CreateGroupKey(userIdValue, targetSystem);
        result = new SourseConnect
        {
          CurrentType = typeUser,
          Name = userNameValue,
          UniqueKey = uniqueKey,
          ServerName = serverName,
          CallId = callId
        };
      
        // Replaces any earlier entry, including one that holds only a Call-ID from the branch
        // above.
        if(ListInviteInfo.ContainsKey(sessionId))
        {
          ListInviteInfo[sessionId] = result;
        }
        else
        {
          ListInviteInfo.Add(sessionId, result);
        }
      }
      return result;
    } catch
    {
      return null;
    }
  }//ParseInvite

  /// <summary>
  /// Handles a ringing invite for the PTT session only. It is ignored when the session is known but
  /// not open. A result without a Call-ID, which the only-Call-ID branch of ParseInvite returns, is
  /// ignored too. A null result throws inside ActionTryCatch. Otherwise the caller becomes
  /// PttExtentionSourse and OnInviteIncomingBool is set.
  /// </summary>
  public static void ParseInviteInput(string messages, long sessionId)
  {
    if (string.IsNullOrEmpty(messages) || sessionId == -1)
    {
      return;
    }

    ActionTryCatch(() =>
      {
        if (ListInviteInfo.ContainsKey(sessionId) && !ListInviteInfo[sessionId].SessionOpen)
        {
          return;
        }

        if (AppData.PTTData.PTTSessionId != sessionId)
        {
          return;
        }

        SourseConnect sourse = ParseInvite(messages, sessionId);
        if (string.IsNullOrEmpty(sourse.CallId))
        {
          return;
        }

        if (AppData.PTTData.PTTSessionId == sessionId)
        {
          AppData.PttExtentionSourse = sourse;
        }
        AppData.OnInviteIncomingBool = true;
      }
    );
  }//ParseInviteInput

  public static string ClearSymbols(string text)
  {
    string clearValue = text;
    ActionTryCatch(() =>
      {
        if (!string.IsNullOrEmpty(clearValue))
        {
          clearValue = clearValue.Replace("\r", "");
          clearValue = clearValue.Replace("\n", "");
          clearValue = clearValue.Replace("\t", "");
          clearValue = clearValue.Replace("\u0001", "");
          clearValue = clearValue.Trim();
        }
      }
    );
    return clearValue;
  }

  /// <summary>
  /// Returns the Server.Timestamp value as a number, -1 when none is found, or the last parsed
  /// value when several lines match. The value excludes the line's last character. For example,
  /// "Server.Timestamp: 12345\r" gives " 12345", which becomes 12345 after cleaning.
  /// </summary>
  public static long ParseOrderMessage(List<string> messages)
  {
    long orderMessage = -1;
    ActionTryCatch(() =>
      {
        foreach (string message in messages)
        {
          if (message.Length == 0)
          {
            continue;
          }

          var posColonSymbole = message.IndexOf("Server.Timestamp:");
          if (posColonSymbole > -1)
          {
            string valueStr =  message.Substring(posColonSymbole + ("Server.Timestamp:").Length, message.Length - (posColonSymbole + 1 + ("Server.Timestamp:").Length));
            if (string.IsNullOrEmpty(valueStr))
            {
              orderMessage = -1;
              break;
            }
            valueStr = ClearSymbols(valueStr);
            ActionTryCatch(() =>
              {
                orderMessage = Convert.ToInt64(valueStr);
              }
            );
          }
        }
      }
    );
    return orderMessage;
  }

  public static string ParseVersionInfo(List<string> messages)
  {
    string version = string.Empty;
    ActionTryCatch(() =>
      {
        foreach (string message in messages)
        {
          if (message.Length == 0)
          {
            continue;
          }

          int posStr = message.IndexOf("Server:");
          if (posStr > -1)
          {
            int posSpace = message.ToLower().LastIndexOf(" ");
            if (posSpace > -1)
            {
              string returnVersion =  message.Substring(posSpace, message.Length - posSpace);
              returnVersion = ClearSymbols(returnVersion);
              version = returnVersion;
              return;
            }

            posSpace = message.ToLower().IndexOf("TRBOnet Enterprise".ToLower());
            if (posSpace > -1)
            {
              string returnVersion = message.Substring(posSpace + "TRBOnet Enterprise".Length, message.Length - (posSpace + 1 + "TRBOnet Enterprise".Length));
              returnVersion = ClearSymbols(returnVersion);
              version = returnVersion;
              return;
            }

            posSpace = message.ToLower().IndexOf("TRBOnet Plus".ToLower());
            if (posSpace > -1)
            {
              string returnVersion = message.Substring(posSpace + "TRBOnet Plus".Length, message.Length - (posSpace + 1 + "TRBOnet Plus".Length));
              returnVersion = ClearSymbols(returnVersion);
              version = returnVersion;
              return;
            }
          }
        }
      }
    );
    return version;
  }

  /// <summary>
  /// Splits each line at its first ':' and compares the part before it with findKey exactly, case
  /// included. The cleaned value of the last match is returned. For example, "Call-ID: abc@host\r"
  /// gives "abc@host". Returns an empty string when the key is absent.
  /// </summary>
  public static string ParseCallInfo(List<string> messages, string findKey)
  {
    string callInfo = string.Empty;
    ActionTryCatch(() =>
      {
        foreach (string message in messages)
        {
          if (message.Length == 0)
          {
            continue;
          }

          int posColonSymbole = message.IndexOf(":");
          if (posColonSymbole != -1)
          {
            string keyName = message.Substring(0, posColonSymbole);
            string value = "";
            if (message.Length - (posColonSymbole + 1) > 0)
            {
              value = message.Substring(posColonSymbole + 1, message.Length - (posColonSymbole + 1));
            }

            if (keyName == findKey)
            {
              value = ClearSymbols(value);
              callInfo = value;
            }
          }
        }
      }
    );
    return callInfo;
  }

  /// <summary>
  /// Merges each staging list into AppData and then clears it. Each kind runs in its own
  /// ActionTryCatch, so a failure with radios does not stop groups or dispatchers.
  /// </summary>
  public static void UpdateUsersInfo()
  {
    ActionTryCatch(() =>
      {
        if (RegisterRadiosList.Count > 0)
        {
          AddRadio(RegisterRadiosList);
        }
      RegisterRadiosList.Clear();
      }
    );

    ActionTryCatch(() =>
      {
        if (RegisterGroupsList.Count > 0)
        {
          AddGroup(RegisterGroupsList);
        }
        RegisterGroupsList.Clear();
      }
    );

    ActionTryCatch(() =>
    {
        if (RegisterDispatchersList.Count > 0)
        {
          AddDispatcher(RegisterDispatchersList);
        }
        RegisterDispatchersList.Clear();
      }
    );
  } //UpdateRootInfo

  /// <summary>
  /// Splits a field list at spaces; a double-quoted field keeps its spaces and loses its quotes.
  /// Repeated spaces give empty fields. After a closing quote one more character is skipped,
  /// normally the separating space. An unclosed quote stops parsing and drops the rest. A null
  /// message makes this return null.
  /// </summary>
  private static List<string> ParseMesageInfo(string message)
  {
    try

    {
      char quotSymbol = '"';
      char spaceSymbol = ' ';

      int startIndex = 0;
      int indexQuotsStart = -1;
      int indexQuotsEnd = -1;
      int indexSpace = -1;

      List<string>        results = new List<string>();

      while (startIndex < message.Length)
      {
        indexQuotsStart = message.IndexOf(quotSymbol, startIndex);
        indexSpace = message.IndexOf(spaceSymbol, startIndex);

        if (indexQuotsStart != -1 && (indexSpace == -1 || indexQuotsStart < indexSpace))
        {
          startIndex = indexQuotsStart + 1;

          if (startIndex >= message.Length)
          {
            break;
          }

          indexQuotsStart = message.IndexOf(quotSymbol, startIndex);

          if (indexQuotsStart == -1)
          {
            break;
          }

          indexQuotsEnd = indexQuotsStart - startIndex;
          string getString = "";
          if (indexQuotsEnd != 0)
          {
            getString = message.Substring(startIndex, indexQuotsEnd);
          }

          startIndex = indexQuotsStart + 2;
          results.Add(getString);
        }
        // parse premessage with or without "space" element
        else if (indexSpace == -1)
        {
          string end = message.Substring(startIndex, message.Length - startIndex);
          if (!string.IsNullOrEmpty(end))
          {
            end = end.Trim();
          }
          if (!string.IsNullOrEmpty(end) && end.Length > 0)
          {
            results.Add(end);
          }
          break;
        }
        else 
        {
          int lenghtVal = message.IndexOf(" ", startIndex) - startIndex;
          string predGetString = "";
          if (lenghtVal != 0)
          {
            predGetString = message.Substring(startIndex, message.IndexOf(" ", startIndex) - startIndex);
          }
          startIndex = indexSpace + 1;


          results.Add(predGetString);
        }
      }

      return results;
    }
    catch
    {
      return null;
    }
  }// ParseMesageInfo

  /// <summary>
  /// Splits text at each run of CR and LF characters. Each piece keeps all of the run except its
  /// last character: "a\r\nb" gives ["a\r", "b"]. That is why callers pass lines through
  /// ClearSymbols. Text ending in a line break gives no empty last piece, empty text gives an empty
  /// list, and null gives null.
  /// </summary>
  public static List<string> MessageStrParse(string message)
  {
    try 
    {
      List<string>        results = new List<string>();
      var lastIndexStart = 0;
      int startIndex;
      do {
        startIndex = -1;
        for (int i = lastIndexStart; i < message.Length; i++)
        {
          if (message[i] == '\r' || message[i] == '\n')
          {
              startIndex = i;
              while((startIndex + 1 < message.Length) && (message[startIndex + 1] == '\r' || message[startIndex + 1] == '\n'))
              {
                  startIndex++;
              }

              var taskMessage = message.Substring(lastIndexStart, startIndex - lastIndexStart);
              results.Add(taskMessage);

              lastIndexStart = startIndex + 1;
              break;
          }
        }
        if (lastIndexStart >= message.Length)
        {
            return results;
        }
      } while (startIndex != -1);
    
      var ender = message.Substring(lastIndexStart, message.Length - lastIndexStart);
      results.Add(ender);
      return results;
    } catch
    {
        return null;
    }
  }
    
  /// <summary>
  /// Updates only radios already in AppData.RadioList. A null argument leaves its field unchanged,
  /// while an empty string overwrites it. Both the list event and the single-radio event are
  /// raised.
  /// </summary>
  private static void UpdateRadioLocationIndoor(string id, string mapInfo, string beaconId)
  {
    ActionTryCatch(() =>
      {
        if (AppData.RadioList.ContainsKey(id))
        {
          AppData.RadioList[id].IndexUpdate++;

          if (mapInfo != null)
          {
            AppData.RadioList[id].MapInfo = mapInfo;
          }
          if (beaconId != null)
          {
            AppData.RadioList[id].BeaconId = beaconId;
          }
          EventManager.AddRadioActionList?.Invoke(new List<string>{id});
          MessageKeyType messageKey = new MessageKeyType{UniqueKey = id, TypeUser = TypeSwich.Radio};
          EventManager.AddRadioAction?.Invoke(messageKey);
          return;
        }
      }
    );
  }
  /// <summary>
  /// Stores dispatchers under their SipId text rather than the staging key. An existing entry is
  /// changed, and its IndexUpdate bumped, only when its name, icon or state differs. One event is
  /// raised per dispatcher, then one list event with every id.
  /// </summary>
  private static void AddDispatcher(ConcurrentDictionary<string, RadioType> list)
  {
    ActionTryCatch(() =>
      {
        foreach (var item in list)
        {
          try
          {
            RadioType valueList = item.Value;
            var keyId = valueList.SipId.ToString();
            AppData.DispatcherList.AddOrUpdate(keyId, valueList, (exKey, valueDispatcher) =>
              {
                if (valueDispatcher.UserName == valueList.UserName && valueDispatcher.IcoPath == valueList.IcoPath && valueDispatcher.State == valueList.State)
                {
                  return valueDispatcher;
                }
                valueDispatcher.IndexUpdate++;
                valueDispatcher.UserName = valueList.UserName;
                valueDispatcher.IcoPath = valueList.IcoPath;
                valueDispatcher.State = valueList.State;
                valueDispatcher.SipId = valueList.SipId;
                return valueDispatcher;
              }
            );
            MessageKeyType messageKey = new MessageKeyType{UniqueKey = keyId, TypeUser = TypeSwich.Dispatcher};
            EventManager.AddDispatcherAction?.Invoke(messageKey);
          }
          catch (Exception ex)
          {
            EventManager.ParseAction?.Invoke("(Parse Info) AddDisp ERROR" + ex.Message + " " + ex.StackTrace);
          }
        }
        if (EventManager.AddDispatcherActionList != null)
        {
          List<string> keys = new List<string>();
          foreach (RadioType item in list.Values)
          {
            keys.Add(item.SipId.ToString());
          }
          EventManager.AddDispatcherActionList(keys);
        }
      }
    );
  }

  /// <summary>
  /// Stores groups under CreateGroupKey(SipId, TargetSystem). A known group that is no longer
  /// active triggers RemovedGroupAction but is still stored with its new state. IndexUpdate is
  /// bumped on every update, even when nothing changed. The list event carries every key processed.
  /// </summary>
  private static void AddGroup(ConcurrentDictionary<string, RadioType> list)
  {
    ActionTryCatch(() =>
      {
        List<string>  listGroupUpdated = new List<string>();

        foreach (var item in list)
        {
          try
          {
            RadioType valueList = item.Value;
            string key = "";
            key = CustomizeData.CreateGroupKey(valueList.SipId.ToString(), valueList.TargetSystem);
            listGroupUpdated.Add(key);

            if (valueList.State != RadioState.Active)
            {
              if (AppData.GroupList.ContainsKey(key))
              {
                var messageKey = new MessageKeyType();
                messageKey.UniqueKey = key;
                messageKey.UserName = valueList.UserName;
                messageKey.TypeUser = TypeSwich.Group;
                EventManager.RemovedGroupAction(messageKey);
              }
            }

            MessageKeyType valueKey = new MessageKeyType();
            valueKey.UniqueKey = key;
            valueKey.TypeUser = TypeSwich.Group;
            valueKey.UserName = valueList.UserName;
            AppData.GroupList.AddOrUpdate(key, valueList, (exKey, valueGroup) =>
              {
                valueGroup.IndexUpdate++;
                if (valueGroup.UserName == valueList.UserName && valueGroup.IcoPath == valueList.IcoPath && valueGroup.ServerName == valueList.ServerName && valueGroup.State == valueList.State)
                {
                  return valueGroup;
                }
                valueGroup.UserName = valueList.UserName;
                valueGroup.IcoPath = valueList.IcoPath;
                valueGroup.ServerName = valueList.ServerName;
                valueGroup.State = valueList.State;
                return valueGroup;
              }
            );
            EventManager.AddGroupAction?.Invoke(valueKey);

          }
          catch (Exception ex)
          {
            EventManager.ParseAction?.Invoke("(Parse Info) AddGroup ERROR" + ex.Message + " " + ex.StackTrace);
          }
        }
        if (EventManager.AddGroupActionList != null && listGroupUpdated.Count > 0)
        {
          EventManager.AddGroupActionList(listGroupUpdated);
        }
      }
    );
  }

  #region Beacon, Radio, Group, Dispatcher
  /// <summary>
  /// Adds a local alert message from the given source with localized text. AlertAlarm is true, and
  /// there is no target, target system or attachment, so it is filed under source.UniqueKey.
  /// </summary>
  public static void WriteAlertMessage(SourseConnect source)
  {
    ActionTryCatch(() =>
      {
        string message = Localize.CurrentLanguage.AlertTextMessage_TheSubscriberIsOnACallAtTheMoment;
        string time = DataTimeNow.ToString("G", AppData.Culture);

        AddTextMessage(message, time, source.UniqueKey, source.Name, source.CurrentType, "", TypeSwich.None, "", null, "", true);
      }
    );
  }

    /// <summary>
    /// Same as WriteAlertMessage, with the localized missed-call text.
    /// </summary>
    public static void WritePTTMissedMessage(SourseConnect source)
    {
        ActionTryCatch(() =>
          {
              string message = Localize.CurrentLanguage.TextMessage_CallMissed;//missed call
              string time = DataTimeNow.ToString("G", AppData.Culture);

              AddTextMessage(message, time, source.UniqueKey, source.Name, source.CurrentType, "", TypeSwich.None, "", null, "", true);
          }
        );
    }

    /// <summary>
    /// Same as WriteAlertMessage, with the localized alarm text.
    /// </summary>
    public static void WriteAlarmMessage(SourseConnect source)
  {
    ActionTryCatch(() =>
      {
        string message = Localize.CurrentLanguage.AlertTextMessage_TheSubscriberAlarm;
        string time = DataTimeNow.ToString("G", AppData.Culture);

        AddTextMessage(message, time, source.UniqueKey, source.Name, source.CurrentType, "", TypeSwich.None, "", null, "", true);
      }
    );
  }
  #endregion

  #region Beacon Info
  /// <summary>
  /// Each beacon is refreshed while still registered, so RefreshBeacon can find its radios and
  /// clear their BeaconId; the list is emptied afterwards.
  /// </summary>
  public static void ClearBeaconAndRefresh()
  {
    foreach (string key in AppData.BeaconRegisterList.Keys)
    {
      RefreshBeacon(key, false);
    }
    AppData.BeaconRegisterList.Clear();
  }

  /// <summary>
  /// Bumps IndexUpdate for every known radio on the beacon. When state is true, the radio list
  /// event is raised for those ids; when false, their BeaconId is cleared. UpdateBeacon is raised
  /// in both cases.
  /// </summary>
  private static void RefreshBeacon(string beaconId, bool state)
  {
    List<string>   idList = new List<string>();
    ActionTryCatch(() =>
      {
        if (AppData.BeaconRegisterList.ContainsKey(beaconId))
        {
          foreach (long id in AppData.BeaconRegisterList[beaconId].Radios)
          {
            string idString = id.ToString();
            idList.Add(idString);
          }          
        }

        foreach (var key in idList)
        {
          ActionTryCatch(() =>
            {
              if (AppData.RadioList.ContainsKey(key))
              {
                AppData.RadioList[key].IndexUpdate++;
              }
            }
          );
        }

        if (state)
        {
          if (idList.Count > 0)
          {
            EventManager.AddRadioActionList?.Invoke(idList);
          }
        }
        else
        {
          foreach (var key in idList)
          {
            ActionTryCatch(() =>
              {
                if (AppData.RadioList.ContainsKey(key))
                {
                  AppData.RadioList[key].BeaconId = string.Empty;
                }
              }
            );
          }
        }

        EventManager.UpdateBeacon?.Invoke(beaconId);
      }
    );
  }

  /// <summary>
  /// Bumps IndexUpdate for the radios of every beacon. Ids are listed for the event even when the
  /// radio is not in RadioList.
  /// </summary>
  public static void RefreshAllBeaconsRadio()
   {
    List<string>   radioIdList = new List<string>();

    foreach (var beaconItem in AppData.BeaconRegisterList.Values)
    {
      foreach (var radioId in beaconItem.Radios)
      {
        string key = radioId.ToString();
        if (AppData.RadioList.ContainsKey(key))
        {
          AppData.RadioList[key].IndexUpdate++;
        }
        radioIdList.Add(key);
      }
    }

    if (radioIdList.Count > 0)
    {
      EventManager.AddRadioActionList?.Invoke(radioIdList);
    }
  }

  /// <summary>
  /// The old beacon comes from RadioList. When both the old and new ids are empty, nothing happens.
  /// A user key that is not a number gives radio id 0.
  /// </summary>
  private static void RefreshIndoorRadio(string userKey, string newBeaconId)
  {
    string oldBeaconId = string.Empty;
    if (AppData.RadioList.ContainsKey(userKey))
    {
      oldBeaconId = AppData.RadioList[userKey].BeaconId;
    }
    if (string.IsNullOrEmpty(oldBeaconId) && string.IsNullOrEmpty(newBeaconId))
    {
      return;
    }

    long id = 0;
    ActionTryCatch(() =>
      {
        id = Convert.ToInt64(userKey);
      }
    );
    UpdateBeaconsRadios(id, oldBeaconId, newBeaconId);
  }

  /// <summary>
  /// Moves a radio id from one beacon's Radios list to another's. For example, radio 24 moving from
  /// "1.2" to "1.3" leaves "1.2" and joins "1.3", and UpdateBeacon is raised for both. An unknown
  /// new beacon is created on the spot; if its id is not a valid System.Version, Major and Minor
  /// stay at their defaults. Negative ids, equal ids, or two empty ids do nothing.
  /// </summary>
  public static void UpdateBeaconsRadios(long radioId, string oldBeaconId, string newBeaconId)
  {
    if (radioId < 0 || (string.IsNullOrEmpty(oldBeaconId) && string.IsNullOrEmpty(newBeaconId)) || oldBeaconId == newBeaconId)
    {
      return;
    }

    ActionTryCatch(() =>
      {
        if (!string.IsNullOrEmpty(oldBeaconId))
        {
          if (AppData.BeaconRegisterList.ContainsKey(oldBeaconId))
          {
            if (AppData.BeaconRegisterList[oldBeaconId].Radios.Contains(radioId))
            {
              AppData.BeaconRegisterList[oldBeaconId].Radios.Remove(radioId);
              EventManager.UpdateBeacon?.Invoke(oldBeaconId);
            }
          }
        }
        if (!string.IsNullOrEmpty(newBeaconId))
        {
          if (AppData.BeaconRegisterList.ContainsKey(newBeaconId))
          {
            if (!AppData.BeaconRegisterList[newBeaconId].Radios.Contains(radioId))
            {
              AppData.BeaconRegisterList[newBeaconId].Radios.Add(radioId);
            }
          }
          else
          {
            BeaconRegisterType beaconValue = new BeaconRegisterType();
            beaconValue.Location = string.Empty;
            beaconValue.Name = string.Empty;

            ActionTryCatch(() =>
              {
                Version version = new Version(newBeaconId);
                beaconValue.Major = version.Major;
                beaconValue.Minor = version.Minor;
              }
            );

            beaconValue.Radios = new List<long>{radioId};
            AppData.BeaconRegisterList.Add(newBeaconId, beaconValue);
          }
          EventManager.UpdateBeacon?.Invoke(newBeaconId);
        }
      }
    );
  }
  #endregion BeaconInfo

  /// <summary>
  /// Merges staged radios into AppData.RadioList under their SipId text, each from a fresh copy of
  /// the staged value. An existing radio keeps its data when the staged IndexOverride is older.
  /// Otherwise its IndexUpdate is bumped, and if any field differs, all fields are overwritten and
  /// beacon membership is moved. New radios are added to their beacon. The list event is raised
  /// only when something new arrived.
  /// </summary>
  private static void AddRadio(ConcurrentDictionary<string, RadioType> list)
  {
    try
    {
      bool newInfo = false;
      foreach (var item in list)
      {
        try
        {
          RadioType itemValue = item.Value;
          string key = itemValue.SipId.ToString();

          RadioType value = new RadioType();
          value.IcoPath = itemValue.IcoPath;
          value.UserName = itemValue.UserName;
          value.MapInfo = itemValue.MapInfo;
          value.SipId = itemValue.SipId;
          value.State = itemValue.State;
          value.BeaconId = itemValue.BeaconId;
          value.IndexOverride = itemValue.IndexOverride;

          RadioType exValue;
          bool exList = AppData.RadioList.TryGetValue(key, out exValue);

          AppData.RadioList.AddOrUpdate(key, value, (exKey, valueRadio) =>
            {
              if (itemValue.IndexOverride < valueRadio.IndexOverride)
              {
                return valueRadio;
              }

              AppData.RadioList[key].IndexUpdate++;
              if (valueRadio.IcoPath == itemValue.IcoPath && valueRadio.UserName == itemValue.UserName && valueRadio.MapInfo == itemValue.MapInfo && valueRadio.BeaconId == itemValue.BeaconId && valueRadio.State == itemValue.State)
              {
                AppData.RadioList[key].IndexOverride = itemValue.IndexOverride;
                return valueRadio;
              }
              string oldBeaconId = valueRadio.BeaconId;
              valueRadio.UserName = itemValue.UserName;
              valueRadio.IcoPath = itemValue.IcoPath;
              valueRadio.MapInfo = itemValue.MapInfo;
              valueRadio.SipId = itemValue.SipId;
              valueRadio.State = itemValue.State;
              valueRadio.BeaconId = itemValue.BeaconId;
              valueRadio.IndexOverride = itemValue.IndexOverride;

              newInfo = true;

              // The old BeaconId is kept from before the overwrite above, so the radio moves
              // between beacons when the id changed.
              UpdateBeaconsRadios(itemValue.SipId, oldBeaconId, itemValue.BeaconId);
              return valueRadio;
            }
          );

          // exList was read before AddOrUpdate, so only a radio that did not exist before gets its
          // beacon membership added here.
          if (!exList)
          {
            newInfo = true;
            UpdateBeaconsRadios(itemValue.SipId, string.Empty, itemValue.BeaconId);
          }

          MessageKeyType messageKey = new MessageKeyType();
          messageKey.UniqueKey = key;
          messageKey.TypeUser = TypeSwich.Radio;
          EventManager.AddRadioAction?.Invoke(messageKey);
          if (!string.IsNullOrEmpty(itemValue.BeaconId))
          {
            EventManager.UpdateBeacon?.Invoke(itemValue.BeaconId);
          }
        }
        catch (Exception ex)
        {
          EventManager.ParseAction?.Invoke("(Parse Info) AddRadio ERROR " + ex.Message + " " + ex.StackTrace);
        }
      }
      if (newInfo && EventManager.AddRadioActionList != null)
      {
        List<string>    keysList = new List<string>();
        foreach (var item in list.Values.ToList())
        {
          keysList.Add(item.SipId.ToString());
        }
        EventManager.AddRadioActionList?.Invoke(keysList);
      }

      // Radios in AppData.RegisterAlarmsList get Alarm set again after the merge, including radios
      // that this call has just added.
      foreach (var alarmRadio in AppData.RegisterAlarmsList)
      {
        if (AppData.RadioList.ContainsKey(alarmRadio.Key))
        {
          AppData.RadioList[alarmRadio.Key].Alarm = true;
          continue;
        }
      }
    }
    catch (Exception ex)
    {
      EventManager.ParseAction?.Invoke("(Parse Info) AddRadio Main ERROR " + ex.Message + " " + ex.StackTrace);
    }
  }
}//ParseInfo
