/*
 * Keeps a static registry of SIP server profiles and decides which server of the active profile to
 * connect to. Each profile is an ordered server list, where a lower index means higher priority
 * and "first" means the first server with Used set. StartTimerWaiteOptions starts a probe round:
 * every server is marked offline, SendAllOptions is raised and repeated on 5-second timers, and
 * after 15 seconds TimerOptionCompleted connects to the first server marked Online. ReceiveOptions
 * records each answer and ends the round early when the first Used server reports online. When the
 * connection rests on a lower-priority server, StartWaitePriority waits 60 seconds and starts a
 * new round. Connecting, reconnecting and saving are requested through EventManager events; the
 * other members read and edit profiles, servers and credentials in the shared dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public class RedundancyConnection
{
    /// <summary>
    /// Keyed by profile name. Each value holds the server list in priority order plus the
    /// profile-wide credentials used by servers with UseDefaultCredentials. Most accessors index it
    /// directly, so an unknown profile name makes the dictionary indexer throw KeyNotFoundException
    /// inside the wrapped action.
    /// </summary>
    static private Dictionary<string, RedundancyConnectionType> Ips = new Dictionary<string, RedundancyConnectionType>();
    /// <summary>
    /// One-shot 5-second timer that raises SendAllOptions again; each firing creates its own
    /// successor.
    /// </summary>
    static Timer _timerSendOptions;
    /// <summary>
    /// Incremented on every resend; the chain re-arms only while the value after incrementing is
    /// below 3.
    /// </summary>
    private static int _indexSendOptions = 0;
    /// <summary>
    /// One-shot 60-second timer armed by StartWaitePriority; while it is non-null, further
    /// StartWaitePriority calls do nothing.
    /// </summary>
    static Timer _timerPriority;
    /// <summary>
    /// One-shot 15-second timer that ends a probe round by calling TimerOptionCompleted.
    /// </summary>
    static Timer _timerOptions;
    /// <summary>
    /// Public backing field. The ActiveProfileName setter validates values, but RenameProfileName
    /// writes this field directly.
    /// </summary>
    public static string _activeProfileName;


    static void StopTimerSendOptions()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_timerSendOptions != null)
            {
                // Change(-1, -1) sets both due time and period to Timeout.Infinite, so no further
                // callback is scheduled before Dispose.
                _timerSendOptions.Change(-1, -1);
                _timerSendOptions.Dispose();
            }
        });
        // Cleared outside the guarded block, so the next TimerSendOptions or StopTimers call
        // starts from null.
        _timerSendOptions = null;
    }

    /// <summary>
    /// Arms a single 5-second resend. With the counter at 0, the callback runs three times at
    /// 5-second spacing: values 1 and 2 re-arm the chain and 3 does not.
    /// </summary>
    static void TimerSendOptions()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Disposing any previous timer first keeps at most one resend timer alive, including
            // when this runs from inside that timer's own callback.
            StopTimerSendOptions();
            _timerSendOptions = new Timer((object obj) =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    _indexSendOptions++;
                    EventManager.SendAllOptions?.Invoke();
                    if (_indexSendOptions < 3)
                    {
                        TimerSendOptions();
                    }
                });
            }, null, 5000, -1);
        });
    }

    /// <summary>
    /// Если связь установлена через сервер с меньшим приорритетом, то подключемся по новой к более приоритетному серверу
    /// </summary>
    static public void StartWaitePriority()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // A pending wait makes repeated calls do nothing, so the 60-second countdown is not
            // restarted.
            if (_timerPriority == null)
            {
                // Any ongoing probe round is stopped, both through the event and through the local
                // timers, before deciding whether to wait.
                EventManager.StopAllOptionsAction?.Invoke();
                StopTimers();
                // Waits only when the current server is not the first Used one. For example, with
                // the first Used server at 0, IndexServer 2 arms the timer, while IndexServer 0
                // leaves everything stopped.
                if (GetFirstIndex != IndexServer)
                {
                    // After 60 000 ms a full probe round starts through StartTimerWaiteOptions,
                    // and it can move the connection to a higher-priority server.
                    _timerPriority = new Timer((object obj) =>
                    {
                        StartTimerWaiteOptions();
                    }, null, 60000 * 1, -1);
                }
            }
        });
    }

    static public void StopTimerPriority()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_timerPriority != null)
            {
                _timerPriority.Change(-1, -1);
                _timerPriority.Dispose();
            }
        });
        _timerPriority = null;
    }

    /// <summary>
    /// Starts one probe round: clears all status flags, raises SendAllOptions once, schedules
    /// TimerOptionCompleted at 15 s and starts the 5-second resend chain. ReceiveOptions can end
    /// the round early by calling StopTimers.
    /// </summary>
    static public void StartTimerWaiteOptions()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimers();
            // Runs before SendAllOptions so that Online flags left over from an earlier round
            // cannot be mistaken for fresh answers.
            SetAllOffline();
            EventManager.SendAllOptions?.Invoke();
            _timerOptions = new Timer(TimerOptionCompleted, null, 15000, -1);
            TimerSendOptions();
        });
    }

    /// <summary>
    /// Stops all three timers. It is called at the start of each state change so no callback from
    /// an earlier round fires later.
    /// </summary>
    static public void StopTimers()
    {
        StopTimerSendOptions();
        StopTimerPriority();
        StopTimerWaiteOptions();
    }

    static public void StopTimerWaiteOptions()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_timerOptions != null)
            {
                _timerOptions.Change(-1, -1);
                _timerOptions.Dispose();
            }
        });
        _timerOptions = null;
    }

    static public void SetAllOffline()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // With no active profile nothing is reset; a non-empty name must exist in Ips or the
            // indexer throws.
            if (string.IsNullOrEmpty(ActiveProfileName))
            {
                return;
            }
            for (int i = 0; i < Ips[ActiveProfileName].Servers.Count; i++)
            {
                Ips[ActiveProfileName].Servers[i].Online = false;
                Ips[ActiveProfileName].Servers[i].WaiteAnswer = false;
            }
        });
    }

    /// <summary>
    /// Marks a server, found by name, as awaiting a reply; ReceiveOptions and SetAllOffline clear
    /// the flag. An unknown name or no active profile changes nothing, because GetIndexByName
    /// returns -1.
    /// </summary>
    static public void SetWaiteAnswerState(string name)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            int value = GetIndexByName(name, ActiveProfileName);
            if (value >= 0)
            {
                Ips[ActiveProfileName].Servers[value].WaiteAnswer = true;
            }
        });
    }

    /// <summary>
    /// Runs when the 15-second round ends and chooses a server from the Online flags gathered by
    /// ReceiveOptions.
    /// </summary>
    static void TimerOptionCompleted(object timerState)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimers();
            int bestValue = -1;
            // Takes the lowest index whose Online flag is set, without checking Used. For example,
            // Online flags [false, true, true] give bestValue 1.
            for (int i = 0; i < Ips[ActiveProfileName].Servers.Count; i++)
            {
                if (Ips[ActiveProfileName].Servers[i].Online)
                {
                    bestValue = i;
                    break;
                }
            }
            // No server answered online: ConnectToServer is raised with an empty address and no
            // timer is armed again.
            if (bestValue == -1)
            {
                EventManager.ConnectToServer?.Invoke(string.Empty);
                return;
            }

            // When already registered, only a strictly higher-priority server triggers a
            // reconnect. Connected at 2 with bestValue 0, the client switches to 0; with bestValue
            // 2 or 3 it keeps the connection and re-arms the priority wait.
            if (AppData.SIPRegistered)
            {
                // Уже подключен, производим коррекцию чтобы улучшить настройки подключения. Иначе - переподключим
                // К более приоритетному серверу без потери регистрации

                if (bestValue < IndexServer)
                {
                    // Set before raising the event, so any getter based on IndexServer already
                    // reports the new server.
                    IndexServer = bestValue;
                    EventManager.ReconnectToServerAction?.Invoke();
                }
                else
                {
                    // StartWaitePriority arms its timer only when the current server is not the
                    // first Used one, so a connection already on the top server leaves no timer
                    // running.
                    StopTimers();
                    StartWaitePriority();
                    return;
                }
            }
            else
            {
                // Еще не подключен к серверу. Подключаемся тому, что сейчас пришоел First Option.
                IndexServer = bestValue;
                // Not registered yet, so the chosen server's IP is connected directly.
                EventManager.ConnectToServer?.Invoke(Ips[ActiveProfileName].Servers[bestValue].IP);
            }
        });
    }

    /// <summary>
    /// Validates the raw _indexServer on each read. It returns -1 without an active profile or with
    /// an empty list, the stored index when that server is Used, and otherwise the first Used
    /// server (or -1 if there is none). For example, _indexServer 1 with Used [true, false, true]
    /// yields 0. The setter stores any value unchecked.
    /// </summary>
    static public int IndexServer
    {
        get
        {
            // Stays -1 on every path that does not assign it, including the early return for an
            // empty profile name.
            int index = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(ActiveProfileName))
                {
                    return;
                }
                if (Ips[ActiveProfileName].Servers.Count == 0)
                {
                    index = -1;
                }
                else if (Ips[ActiveProfileName].Servers[_indexServer].Used)
                {
                    index = _indexServer;
                }
                else
                {
                    index = GetFirstIndex;
                }

            });
            return index;
        }

        set
        {
            _indexServer = value;
        }
    }
    /// <summary>
    /// Raw selected index; it is public and unvalidated, so read it through IndexServer.
    /// </summary>
    static public int _indexServer = 0;

    /// <summary>
    /// Delegates to GetProfileIndex, so it is -1 when no profile is active.
    /// </summary>
    static public int ProfileIndex
    {
        get
        {
            return GetProfileIndex(ActiveProfileName);
        }
    }

    static public string ActiveProfileName
    {
        get
        {
            return _activeProfileName;
        }

        set
        {
            // Accepts a name only when its profile exists and has at least one Used server, or
            // when it is empty, which clears the selection. Any other value is ignored silently
            // and no event fires.
            if ((GetFirstIndexByProfile(value) >= 0) || string.IsNullOrEmpty(value))
            {
                _activeProfileName = value;
                // Raised on every accepted assignment, even when the name is unchanged.
                EventManager.ProfileNameChanged?.Invoke(_activeProfileName);
            }
        }
    }


    /// <summary>
    /// Получаем список профилей серверов
    /// </summary>
    /// <returns>Список имен профилей. Если профилей нет - пустой список</returns>
    static public List<string> GetAllServersProfile()
    {
        // Builds a new list, so callers can modify it without affecting Ips.
        List<string> list = new List<string>();
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var element in Ips.Keys)
            {
                list.Add(element);
            }
        });
        return list;
    }

    /// <summary>
    /// Получает список имен серверов в заданном профиле
    /// </summary>
    /// <param name="profileName">Имя профиля</param>
    /// <returns>Список имен серверов в профиле или пустой список</returns>
    static public List<string> GetAllServersName(string profileName)
    {
        List<string> list = new List<string>();
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            // A non-empty name that is not in Ips makes the indexer throw before anything is
            // added.
            foreach (var element in Ips[profileName].Servers)
            {
                list.Add(element.Name);
            }
        });
        return list;
    }

    /// <summary>
    /// Handles one answer to a probe. val must start with the server's 1-based position, followed
    /// by a space or the end of the string; for example, "2 …" maps to index 1.
    /// </summary>
    static public void ReceiveOptions(string val, bool state, bool? tls)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.SIPInitialized)
            {
                return;
            }
            // Convert.ToInt32 throws on a non-numeric first token, which ends the handler without
            // any change.
            int position = Convert.ToInt32(val.Split(' ')[0]);
            position--;
            string profile = ActiveProfileName;
            // A position past the end of the list skips the status update but still reaches the
            // first-server check below.
            if (position < Ips[profile].Servers.Count)
            {
                Ips[profile].Servers[position].Online = state;
                Ips[profile].Servers[position].WaiteAnswer = false;

                // A non-null tls updates the server's TLS flag and raises SavePtofile with the
                // profile, index and value.
                if (tls != null)
                {
                    Ips[profile].Servers[position].TLS = (bool)tls;
                    EventManager.SavePtofile?.Invoke(profile, position, (bool)tls);
                }
            }
            // An online answer from the first Used server ends the round at once instead of
            // waiting for the 15-second timer. That server becomes current; a registered client
            // reconnects, an unregistered one connects to its IP, and then every timer stops.
            if (GetFirstIndex == position && state)
            {
                IndexServer = position;
                if (AppData.SIPRegistered)
                {
                    EventManager.ReconnectToServerAction?.Invoke();
                }
                else
                {
                    EventManager.ConnectToServer?.Invoke(Ips[profile].Servers[position].IP);
                }
                StopTimers();
                return;
            }
        });
    }

    /// <summary>
    /// Returns the servers from index 0 through the current one, which are the current server and
    /// all higher-priority ones. With 4 servers, registered on index 2 and the first Used server at
    /// 0, it returns indexes 0 to 2. While unregistered, or when already on the first Used server,
    /// it returns the whole list.
    /// </summary>
    static public List<IpsType> GetOptionList()
    {
        List<IpsType> List = new List<IpsType>();
        TryCatchMethod.ActionTryCatch(() =>
        {
            int finish = IndexServer;
                                      // пректта надо иметь ввиду, что пока не прошли опции для преконфигурированного сервера, мы можем подключиться 
                                      // к серверу с меньшим приоритетом, поэтому на время коннекта нужно показывать все сервера
            if ((IndexServer == GetFirstIndex) || (!AppData.SIPRegistered))
            {
                finish = Ips[ActiveProfileName].Servers.Count - 1;
            }

            for (int i = 0; i <= finish; i++)
            {
                List.Add(Ips[ActiveProfileName].Servers[i]);
            }
        });
        return List;
    }

    /// <summary>
    /// True when at least one profile exists, even if every profile's server list is empty.
    /// </summary>
    static public bool HasServers
    {
        get
        {
            bool val = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                val = (Ips.Count > 0);
            });
            return val;
        }
    }

    /// <summary>
    /// Counts servers with Used set; the result is 0 for an empty or unknown profile name.
    /// </summary>
    static public int EnabledServersCount(string profileName)
    {
        int count = 0;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            if (!Ips.ContainsKey(profileName))
            {
                return;
            }
            foreach (var element in Ips[profileName].Servers)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (element.Used)
                    {
                        count++;
                    }
                });
            }
        });
        return count;
    }

    static public int GetEnabledServers
    {
        get
        {
            return EnabledServersCount(ActiveProfileName);
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so changes made by the caller alter the profile
    /// directly. An empty name returns a new empty list.
    /// </summary>
    static public List<IpsType> GetAllServers(string profileName)
    {
        List<IpsType> List = new List<IpsType>();
        if (string.IsNullOrEmpty(profileName))
        {
            return List;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            List = Ips[profileName].Servers;
        });
        return List;
    }

    /// <summary>
    /// Positions outside the list are ignored. Used is what IndexServer, GetFirstIndexByProfile and
    /// the ActiveProfileName setter test, so clearing it can change the current server the next
    /// time IndexServer is read.
    /// </summary>
    static public void SetUsed(int pos, bool state, string profileName)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            if ((Ips[profileName].Servers.Count > pos) && (pos >= 0))
            {
                Ips[profileName].Servers[pos].Used = state;
            }
        });
    }

    static public string GetName(int pos, string profileName)
    {
        string value = string.Empty;
        if (string.IsNullOrEmpty(profileName))
        {
            return value;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            if ((Ips[profileName].Servers.Count > pos) && (pos >= 0))
            {
                value = Ips[profileName].Servers[pos].Name;
            }
        });
        return value;
    }

    /// <summary>
    /// Moves a server one slot toward index 0 (up) or toward the end, clamped to the list bounds,
    /// which changes its priority.
    /// </summary>
    static public bool SetSorting(int index, bool up, string profileName)
    {
        bool value = false;
        if (string.IsNullOrEmpty(profileName))
        {
            return value;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            // A negative index returns false without touching the list.
            if (index >= 0)
            {
                int newIndex = index;
                if (up)
                {
                    newIndex--;
                    if (newIndex < 0)
                    {
                        newIndex = 0;
                    }
                }
                else
                {
                    newIndex++;
                    if (newIndex >= Ips[profileName].Servers.Count)
                    {
                        newIndex = Ips[profileName].Servers.Count - 1;
                    }
                }
                if (newIndex == index)
                {
                    value = false;
                }
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // При таймауте он не выдает исключение даже при вызове break в цикле.. решил сделать через перемещение элемента
                    IpsType temp = Ips[profileName].Servers[index];
                    // RemoveAt followed by Insert performs the move. For index 1 moving down in
                    // four items, newIndex is 2: after removal the former index 2 shifts to 1, and
                    // the item is inserted behind it. At an edge, newIndex equals index and the
                    // item is put back where it was.
                    Ips[profileName].Servers.RemoveAt(index);
                    Ips[profileName].Servers.Insert(newIndex, temp);
                });
                value = true;
            }
        });
        return value;
    }

    /// <summary>
    /// Returns the stored object, so setting its fields changes the profile directly; it is null
    /// when the name is not found.
    /// </summary>
    static public IpsType GetServerInfoByName(string serverName, string profileName)
    {
        IpsType server = null;
        if (string.IsNullOrEmpty(profileName))
        {
            return server;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            int val = GetIndexByName(serverName, profileName);
            if (val >= 0)
            {
                server = Ips[profileName].Servers[val];
            }
        });
        return server;
    }

    /// <summary>
    /// Удаляет профиль по заданному имени. Если имя пустое или отсутствует, то ничего не делает.
    /// </summary>
    /// <param name="profileName">Имя профиля</param>
    static public void RemoveProfile(string profileName)
    {
        // The active profile name is not changed here; ValidateActiveServer clears or replaces it
        // once the profile is gone.
        if (string.IsNullOrEmpty(profileName))
        {
            return;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (Ips.ContainsKey(profileName))
            {
                Ips.Remove(profileName);
            }
        });
    }

    /// <summary>
    /// Устанавливает ТЛС для заданного профиля и сервера
    /// </summary>
    /// <param name="profileName">Имя профиля</param>
    /// <param name="serverName">Имя сервера</param>
    /// <param name="tls">Состояние</param>
    /// <returns>True при успехе, False при ошибке</returns>
    static public bool SetConnectionType(string profileName, string serverName, bool tls)
    {
        bool result = false;
        if (string.IsNullOrEmpty(profileName))
        {
            return result;
        }
        // An empty server name falls back to the server at position 0, whether or not it is Used.
        // With an empty list, GetName returns an empty string, the lookup fails and the result is
        // false.
        if (string.IsNullOrEmpty(serverName))
        {
            serverName = GetName(0, profileName);
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            int value = GetIndexByName(serverName, profileName);
            if (value >= 0)
            {
                Ips[profileName].Servers[value].TLS = tls;
                result = true;
            }
        });
        return result;
    }

    /// <summary>
    /// Удаляет сервер по имени в заданном профиле. Если имя профиля пустое, ничего не удаляет
    /// </summary>
    /// <param name="name">Имя сервера</param>
    /// <param name="profileName">Имя профиля</param>
    /// <returns>Индекс (или -1) удаленного объекта</returns>
    static public int RemoveServer(string name, string profileName)
    {
        // Later servers shift down by one after removal, so a stored index such as _indexServer
        // can then refer to a different server.
        int index = -1;
        if (string.IsNullOrEmpty(profileName))
        {
            return index;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            index = GetIndexByName(name, profileName);
            if (index >= 0)
            {
                Ips[profileName].Servers.RemoveAt(index);
            }
        });
        return index;
    }

    /// <summary>
    /// Adds a server at a given position, creating the profile if needed. An existing profile takes
    /// the server's SipId and Password when the server does not use default credentials and the
    /// profile has neither value yet. A new profile is created without copying credentials, and the
    /// server is appended regardless of index.
    /// </summary>
    static public void InsertValue(IpsType ip, int index, string profileName)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            int number = 1;
            if (Ips.ContainsKey(profileName))
            {
                if ((!ip.UseDefaultCredentials) && (string.IsNullOrEmpty(Ips[profileName].SipId)) && (string.IsNullOrEmpty(Ips[profileName].Password)))
                {
                    Ips[profileName].SipId = ip.SipId;
                    Ips[profileName].Password = ip.Password;
                }
                // Проверяем, нет ли такого имени в списке
                // Делаем так в любом случае, поскольку если добавляют с одинаковым именем, то оно
                // корректируется в парсере QR кодов.
                int foundIndex = GetIndexByName(ip.Name, profileName);
                if (foundIndex >= 0)
                {
                    // The same name with an identical IP and SipId counts as the same server. It
                    // is replaced in place through AddOrUpdate, and the index argument is then
                    // ignored.
                    if ((ip.IP == Ips[profileName].Servers[foundIndex].IP) && (ip.SipId == Ips[profileName].Servers[foundIndex].SipId))
                    {
                        // Идентичные сервер - статусы обновим
                        AddOrUpdate(ip, profileName);
                        return;
                    }
                    else
                    {
                        // Имя занято - подбираем новое
                        while (true)
                        {
                            // Suffixes start at (2). With "Main" and "Main (2)" already taken, the
                            // loop tries "Main (2)" and then settles on "Main (3)".
                            number++;
                            string name = string.Format("{0} ({1})", ip.Name, number);
                            int chk = GetIndexByName(name, profileName);
                            if (chk < 0)
                            {
                                ip.Name = name;
                                break;
                            }
                        }
                    }
                }
                // Если индекс выходит за границы, то добавляем в конец списка
                if ((index >= 0) && (Ips[profileName].Servers.Count > index))
                {
                    // Only an index inside the current list inserts there; a negative index or one
                    // at or past Count falls through to Add. For example, index 5 with 3 servers
                    // appends the server as the fourth.
                    Ips[profileName].Servers.Insert(index, ip);
                    return;
                }
            }
            else
            {
                Ips.Add(profileName, new RedundancyConnectionType());
            }
            Ips[profileName].Servers.Add(ip);
        });
    }

    // Добавление профиля без сервера. Если сервер определен, то добавляет и сервер.
    static public void AddOrUpdateProfile(IpsType ip, string profileName, string sipID, string password)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            // An existing profile has both credentials overwritten, even with empty strings.
            if (Ips.ContainsKey(profileName))
            {
                Ips[profileName].Password = password;
                Ips[profileName].SipId = sipID;
            }
            else
            {
                Ips.Add(profileName, new RedundancyConnectionType()
                {
                    SipId = sipID,
                    Password = password
                });
            }
            // The server is appended as is, without the name check that InsertValue and
            // AddOrUpdate perform.
            if (ip != null)
            {
                Ips[profileName].Servers.Add(ip);
            }
        });
    }

    /// <summary>
    /// Функция добавляет новый сервер к списку или обновляет старый, если его имя уже присутствует в списке.
    /// </summary>
    /// <param name="ip">Описание сервера, точек и прочего</param>
    static public void AddOrUpdate(IpsType ip, string profileName)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            if (Ips.ContainsKey(profileName))
            {
                if ((!ip.UseDefaultCredentials) && (string.IsNullOrEmpty(Ips[profileName].SipId)) && (string.IsNullOrEmpty(Ips[profileName].Password)))
                {
                    Ips[profileName].SipId = ip.SipId;
                    Ips[profileName].Password = ip.Password;
                }
                // Проверяем, нет ли такого имени в списке
                int foundIndex = GetIndexByName(ip.Name, profileName);
                // Matching is by exact name only. A match is replaced by the new object at the
                // same position, keeping its priority; otherwise the server goes to the end with
                // the lowest priority.
                if (foundIndex >= 0)
                {
                    Ips[profileName].Servers[foundIndex] = ip;
                }
                else
                {
                    Ips[profileName].Servers.Add(ip);
                }
            }
            else
            {
                // A new profile starts with empty credentials, so servers that rely on
                // UseDefaultCredentials get empty profile values until those values are set.
                Ips.Add(profileName, new RedundancyConnectionType());
                Ips[profileName].Servers.Add(ip);
            }
        });
    }

    /// <summary>
    /// Переименовывает профиль, созданный ранее и меняет SIP-Эккаунт с паролем
    /// </summary>
    /// <param name="oldName">Имя старого профиля</param>
    /// <param name="newName">Имя нового профиля</param>
    /// <param name="sipId">Идентификатор SIP скоторым можно подключиться к серверу</param>
    /// <param name="password">Пароль для sip-сервера</param>
    static public void RenameProfileName(string oldName, string newName, string sipId, string password)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // An unknown oldName does nothing, including the credential update.
            if (Ips.ContainsKey(oldName))
            {
                Ips[oldName].Password = password;
                Ips[oldName].SipId = sipId;
                // Equals is case-sensitive, so a change of letter case alone counts as a rename.
                if (!oldName.Equals(newName))
                {
                    var temp = Ips[oldName];
                    // GetProfileName runs while oldName is still present and adds a suffix if
                    // newName is taken; an empty newName becomes the localized default profile
                    // name.
                    newName = GetProfileName(newName);
                    RemoveProfile(oldName);
                    // The same RedundancyConnectionType object moves to the new key, so its
                    // servers and credentials carry over. Its position in key enumeration, which
                    // ProfileIndex uses, can change.
                    Ips.Add(newName, temp);
                    // The active selection follows the rename by writing the backing field
                    // directly, which skips the setter's Used check, and then raising
                    // ProfileNameChanged.
                    if (oldName.Equals(_activeProfileName))
                    {
                        _activeProfileName = newName;
                        EventManager.ProfileNameChanged?.Invoke(_activeProfileName);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Returns the 1-based rank of a server among the Used servers, or -1 if it is not Used. With
    /// Used [true, false, true], index 0 gives 1, index 1 gives -1 and index 2 gives 2.
    /// </summary>
    static public int GetIndexOfList(int index, string profileName)
    {
        int Value = -1;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            if (Ips[profileName].Servers.Count < index)
            {
                return;
            }
            if (!Ips[profileName].Servers[index].Used)
            {
                return;
            }
            Value = 0;
            for (int i = 0; i <= index; i++)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (Ips[profileName].Servers[i].Used)
                    {
                        Value++;
                    }
                });
            }
        });
        return Value;
    }

    /// <summary>
    /// Возвращает имя первого сервера в профиле
    /// </summary>
    /// <param name="profileName">Имя профиля</param>
    /// <returns>Имя сервера в профиле, если нет - то пустая строка</returns>
    static public string GetFirstServerNameByProfile(string profileName)
    {
        string value = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            int index = GetFirstIndexByProfile(profileName);
            if (index < 0)
            {
                return;
            }
            value = Ips[profileName].Servers[index].Name;
        });
        return value;
    }

    ///Получает состояние блокировки активного профиля - Профиль создан по QR или нет
    ///
    static public bool GetLockProfile(string profileName)
    {
        string nameServer = string.Empty;
        bool lockProfile = false;
        TryCatchMethod.ActionTryCatch(() =>
        {

            // The profile counts as locked as soon as any server has ByQr set; an empty list gives
            // false.
            foreach (var element in Ips[profileName].Servers)
            {
                if (element.ByQr)
                {
                    lockProfile = true;
                    break;
                }
            }
        });
        return lockProfile;
    }

    /// <summary>
    /// Compares with string ==, which is ordinal and case-sensitive, and the first match wins. It
    /// returns -1 for no match, an empty profile name or an unknown profile, and callers test for
    /// that value.
    /// </summary>
    static public int GetIndexByName(string name, string profileName)
    {
        int Value = -1;
        if (string.IsNullOrEmpty(profileName))
        {
            return Value;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!Ips.ContainsKey(profileName))
            {
                return;
            }
            for (int i = 0; i < Ips[profileName].Servers.Count; i++)
            {
                if (Ips[profileName].Servers[i].Name == name)
                {
                    Value = i;
                    break;
                }
            }
        });
        return Value;
    }

    /// <summary>
    /// Если передается имя, отличное от пустого, то будет проверка на его наличие в
    /// существующих. Если есть, то имя дорабатывается. Если передается пустое, то создается
    /// имя для пустого списка или для дефолтного профиля.
    /// </summary>
    /// <param name="name">Имя для проверки и корректировки или пустое для корректной работы</param>
    /// <returns>Возвращает корректное имя профиля</returns>
    static public string GetProfileName(string name = "")
    {
        if (string.IsNullOrEmpty(name))
        {
            name = Localize.CurrentLanguage.ServersProfile;
        }
        // Suffix numbering starts at (2). With "Office" and "Office (2)" taken, the result is
        // "Office (3)"; a free name is returned unchanged.
        if (Ips.ContainsKey(name))
        {
            int number = 1;
            string newName;
            do
            {
                number++;
                newName = string.Format("{0} ({1})", name, number);
            }
            while (Ips.ContainsKey(newName));
            name = newName;
        }
        return name;
    }

    static public string IpAdressValue
    {
        get
        {
            // Returns an empty string when there is no active profile or no usable server;
            // otherwise the IP of the server chosen by IndexServer.
            if ((GetFirstIndex < 0) || string.IsNullOrEmpty(ActiveProfileName) || (IndexServer < 0))
            {
                return string.Empty;
            }
            return Ips[ActiveProfileName].Servers[IndexServer].IP;
        }
    }

    static public string SipValue
    {
        get
        {
            string value = string.Empty;
            // Servers with UseDefaultCredentials take the profile-wide SipId and others use their
            // own; PasswordValue applies the same rule to passwords.
            if ((IndexServer >= 0) && (!string.IsNullOrEmpty(ActiveProfileName)))
            {
                if (Ips[ActiveProfileName].Servers[IndexServer].UseDefaultCredentials)
                {
                    value = UserProfile(ActiveProfileName);
                }
                else
                {
                    value = Ips[ActiveProfileName].Servers[IndexServer].SipId;
                }
            }
            return value;
        }
    }

    static public string ServerName
    {
        get
        {
            if ((GetFirstIndex < 0) || string.IsNullOrEmpty(ActiveProfileName) || (IndexServer < 0))
            {
                return string.Empty;
            }
            return Ips[ActiveProfileName].Servers[IndexServer].Name;
        }
    }

    /// <summary>
    /// Checks every bound itself, so any invalid input returns an empty string instead of throwing.
    /// </summary>
    static public string GetServerNameById(string profile, int index)
    {
        if ((index < 0) || string.IsNullOrEmpty(profile) || (!Ips.ContainsKey(profile)) || (Ips[profile].Servers.Count <= index))
        {
            return string.Empty;
        }
        return Ips[profile].Servers[index].Name;
    }

    static public bool TLSState
    {
        get
        {
            // An empty ServerName stands for "no current server"; a server whose Name is empty
            // also yields false.
            if (string.IsNullOrEmpty(ServerName))
            {
                return false;
            }
            return Ips[ActiveProfileName].Servers[IndexServer].TLS;
        }
    }

    /// <summary>
    /// Write-only. It writes to the same place SipValue reads: the server's own SipId, or the
    /// profile's SipId when the server uses default credentials.
    /// </summary>
    static public string SetSip
    {
        set
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(ActiveProfileName))
                {
                    return;
                }
                if (IndexServer >= 0)
                {
                    // Если в найденном сервере нет данных, то проверим данные для профиля в целом
                    if (!Ips[ActiveProfileName].Servers[IndexServer].UseDefaultCredentials)
                    {
                        Ips[ActiveProfileName].Servers[IndexServer].SipId = value;
                    }
                    else
                    {
                        SetUserProfile(ActiveProfileName, value);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Mirrors SetSip for the password, so later reads through PasswordValue see the new value.
    /// </summary>
    static public string SetPassword
    {
        set
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(ActiveProfileName))
                {
                    return;
                }
                if (IndexServer >= 0)
                {
                    // Если в найденном сервере нет данных, то проверим данные для профиля в целом
                    if (!Ips[ActiveProfileName].Servers[IndexServer].UseDefaultCredentials)
                    {
                        Ips[ActiveProfileName].Servers[IndexServer].Password = value;
                    }
                    else
                    {
                        SetPasswordProfile(ActiveProfileName, value);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Returns an empty string for an empty or unknown profile name; UserProfile follows the same
    /// rule for SipId.
    /// </summary>
    static public string PasswordProfile(string profileName)
    {
        string value = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            if (Ips.ContainsKey(profileName))
            {
                value = Ips[profileName].Password;
            }
        });
        return value;
    }

    static public string UserProfile(string profileName)
    {
        string value = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            if (Ips.ContainsKey(profileName))
            {
                value = Ips[profileName].SipId;
            }
        });
        return value;
    }

    // Устанавливаем пароль в профиле

    static public void SetPasswordProfile(string profileName, string password)
    {
        string value = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            if (Ips.ContainsKey(profileName))
            {
                Ips[profileName].Password = password;
            }
        });
    }

    // Устанавливаем пользователя в профиле

    static public void SetUserProfile(string profileName, string sipId)
    {
        string value = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(profileName))
            {
                return;
            }
            if (Ips.ContainsKey(profileName))
            {
                Ips[profileName].SipId = sipId;
            }
        });
    }

    /// <summary>
    /// Returns an empty string when no server is selected or no profile is active.
    /// </summary>
    static public string PasswordValue
    {
        get
        {
            string passwordValue = string.Empty;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((IndexServer >= 0) && (!string.IsNullOrEmpty(ActiveProfileName))) // Номер найденного сервера в списке
                {
                    // Если в найденном сервере нет данных, то проверим данные для профиля в целом
                    if (Ips[ActiveProfileName].Servers[IndexServer].UseDefaultCredentials)
                    {
                        passwordValue = PasswordProfile(ActiveProfileName);
                    }
                    else
                    {
                        passwordValue = Ips[ActiveProfileName].Servers[IndexServer].Password;
                    }
                }
            });
            return passwordValue;
        }
    }

    static public int PortValue
    {
        get
        {
            if ((GetFirstIndex < 0) || string.IsNullOrEmpty(ActiveProfileName) || (IndexServer < 0))
            {
                // Falls back to 5060, the standard SIP port, when no server is selected.
                return 5060;
            }
            return Ips[ActiveProfileName].Servers[IndexServer].Port;
        }
    }

    /// <summary>
    /// Если по вызову в активном профиле нет доступных серверов (Используется для тестов или при неправильном построении экрана)
    /// Производит поиск первого профиля с используемыми серверами и делает его активным.
    /// Если и это не помогло - сбрасывает активный профиль
    /// Используется, если вдрух очищают список серверов или удалили профиль
    /// </summary>
    static public void ValidateActiveServer()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Clears the selection when the active profile no longer exists or has no Used server.
            // An empty name also matches this test, so the setter runs again and raises
            // ProfileNameChanged.
            if (((!string.IsNullOrEmpty(ActiveProfileName)) && (!Ips.ContainsKey(ActiveProfileName))) || (GetFirstIndexByProfile(ActiveProfileName) == -1))
            {
                ActiveProfileName = string.Empty;
            }
            if (string.IsNullOrEmpty(ActiveProfileName))
            {
                // Picks the first profile, in key enumeration order, that has a Used server; the
                // setter accepts it because the same check passes. If no profile qualifies, the
                // name stays empty.
                foreach (var element in Ips)
                {
                    if (GetFirstIndexByProfile(element.Key) >= 0)
                    {
                        ActiveProfileName = element.Key;
                        break;
                    }
                }
            }
        });
    }

    /// <summary>
    /// Linear position in the Ips.Keys enumeration. Dictionary decides this order, and Remove
    /// followed by Add can change it, so the value is not a stable identifier.
    /// </summary>
    static public int GetProfileIndex(string profileName)
    {
        if (string.IsNullOrEmpty(profileName) || (!Ips.ContainsKey(profileName)))
        {
            return -1;
        }
        int Count = 0;
        foreach (var element in Ips.Keys)
        {
            if (element == profileName)
            {
                return Count;
            }
            Count++;
        }
        return -1;
    }

    /// <summary>
    /// Priority follows list order, so the first Used server is the most preferred. Returns -1 for
    /// an empty name, an unknown profile or a profile with no Used server.
    /// </summary>
    static public int GetFirstIndexByProfile(string profileName)
    {

        if (string.IsNullOrEmpty(profileName) || (!Ips.ContainsKey(profileName)))
        {
            return -1;
        }
        for (int i = 0; i < Ips[profileName].Servers.Count; i++)
        {
            if (Ips[profileName].Servers[i].Used)
            {
                return i;
            }
        }
        return -1;
    }

    static public int GetFirstIndex
    {
        get
        {
            return GetFirstIndexByProfile(ActiveProfileName);
        }
    }
}

/// <summary>
/// One profile: Servers in priority order, with index 0 first, and the SipId and Password shared by
/// servers whose UseDefaultCredentials is set.
/// </summary>
public class RedundancyConnectionType
{
    public List<IpsType> Servers = new List<IpsType>();
    /// <summary>
    /// Filled by InsertValue or AddOrUpdate from a server that does not use default credentials,
    /// but only when both SipId and Password are still empty.
    /// </summary>
    public string SipId = string.Empty;
    public string Password = string.Empty;
}
