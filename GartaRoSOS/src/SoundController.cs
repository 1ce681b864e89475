/*
 * Plays the app's sound cues, alarm and call-alert sequences and recorded-audio playlists, and
 * drives vibration pulses and short torch flashes. Short cues go either through cached MediaPlayer
 * fields, which PlayInitAudio creates once and rewinds after that, or through a SoundPool whose
 * loaded ids are kept in Sounds. The alarm and ringtone alerts use their own players, and a single
 * _timerNext holds whichever replay is scheduled next. Recorded files play through _audioSound,
 * with _records and _currentIndex acting as a playlist that each completion moves forward. Most
 * entry points first check AppData.SilentMode and settings read from MainController.
 */
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using AndroidBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using Stream = Android.Media.Stream;


namespace GartaRo
{
    public partial class SoundController
    {
        /// <summary>
        /// _timerVibrate repeats vibration and flash ticks, and _timerFlashing turns the torch off
        /// after a flash. _timerNext holds the one pending replay, whether an alarm round or a
        /// call-alert round, so scheduling a new one replaces the reference to the old one.
        /// </summary>
        private Timer _timerVibrate, _timerFlashing, _timerNext;

        #region SoundPlayer
        /// <summary>
        /// Each cue keeps its own player. A null field means the player is built the next time the
        /// cue plays, which is why PlayInitAudio receives these fields by ref and sets them back to
        /// null when it fails.
        /// </summary>
        protected MediaPlayer _playerAlarm, _playerAlert;
        protected MediaPlayer _playerInput, _playerTalk;
        protected MediaPlayer _playerError, _playerListener, _playerEnd;
        protected MediaPlayer _playerCancelTalk; 
        /// <summary>
        /// These are asset file names inside the "Sounds/" folder. PlayInitAudio and LoadSond add
        /// that folder prefix themselves.
        /// </summary>
        private const string Talk = "talk.wav";
        private const string Listener = "listen.wav";
        private const string Error = "error.wav";
        private const string End = "end.wav";
        private const string CancelTalk = "canceltalk.wav";
        private const string MessageDelivery = "moto_message_delivery.wav";
        private const string MessageIncoming = "moto_incoming_message.wav";
        private const string ConnectionProblem = "Connection_problem_01.mp3";
        private const string StartRecord = "video_start_recording.mp3";
        private const string StopRecord = "video_stop_recording.mp3";
        private const string Photo = "photo.mp3";

        /// <summary>
        /// DND is static, so every instance sees the same value. While it is true, IsMute reports
        /// muted, VibrateSounds pulses are skipped and flashes other than the fail-detect ones are
        /// skipped.
        /// </summary>
        public static bool DND;
        /// <summary>
        /// Guards InitSound so that its preloading runs once for each instance.
        /// </summary>
        bool _initedSound = false;

        AudioAttributes _atCallAlert = null;
        AudioAttributes _atAlarm = null;
        AudioAttributes _atTalk = null;

        /// <summary>
        /// Preloads five cue players by calling each Play method with play set to false.
        /// PlayInitAudio then creates and prepares those players without starting them. The flag is
        /// set before the calls, so a failed preload still counts as done. Each Play method still
        /// applies its SilentMode and settings checks, so a player skipped here is built on its
        /// first real play. PlayTalk and PlayIncomingTalk call Vibrate before they look at play, so
        /// preloading can give 60 ms pulses when the vibration settings allow them.
        /// </summary>
        public void InitSound()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_initedSound)
                    return;
                _initedSound = true;
                PlayTalk(false);
                PlayIncomingTalk(false);
                PlayEnd(false);
                PlayCancelTalk(false);
                PlayErrorPTT(false);
            });
        }

        /// <summary>
        /// True while DND is set. On API 23 and above it is also true when either the ring stream
        /// or the notification stream is muted. On older versions, or when any of these calls
        /// throws, it is false.
        /// </summary>
        public bool IsMute
        {
            get
            {
                try
                {
                    if (DND) //do not disturbe
                        return true;

                    // IsStreamMute exists only from API 23, so older devices fall through to
                    // false.
                    if ((int)global::Android.OS.Build.VERSION.SdkInt >= 23)
                    {
                        var am = AudioSessionReceiver.SystemAudioService;
                        bool ring = am.IsStreamMute(Stream.Ring);
                        bool notification = am.IsStreamMute(Stream.Notification);
                        return ring || notification;
                    }
                }
                catch
                {

                }

                return false;
            }
        }

        /// <summary>
        /// Built lazily on first read and cached. Assigning null forces a rebuild on the next read.
        /// On API 21 and above it maps to the ring stream, otherwise to the voice-call stream.
        /// StartPlayerAlert and PlayInputMessage use it.
        /// </summary>
        AudioAttributes AtCallAlert
        {
            get
            {
                if (_atCallAlert == null)
                {
                    var builder = new AudioAttributes.Builder()
                    .SetUsage(AudioUsageKind.VoiceCommunication)
                    .SetContentType(AudioContentType.Sonification);

                    if ((int)global::Android.OS.Build.VERSION.SdkInt >= 21)
                        builder.SetLegacyStreamType(Stream.Ring);
                    else
                        builder.SetLegacyStreamType(Stream.VoiceCall);

                    _atCallAlert = builder.Build();
                }

                return _atCallAlert;
            }
            set
            {
                _atCallAlert = value;
            }
        }

        /// <summary>
        /// Lazy and cached like AtCallAlert, but on API 21 and above it maps to the alarm stream.
        /// StopPlayerAlarm and StopCallAlert set it to null, so each alarm round builds fresh
        /// attributes.
        /// </summary>
        AudioAttributes AtAlarm
        {
            get
            {
                if (_atAlarm == null)
                {
                    var builder = new AudioAttributes.Builder()
                    .SetUsage(AudioUsageKind.VoiceCommunication)
                    .SetContentType(AudioContentType.Sonification);

                    if ((int)global::Android.OS.Build.VERSION.SdkInt >= 21)
                        builder.SetLegacyStreamType(Stream.Alarm);
                    else
                        builder.SetLegacyStreamType(Stream.VoiceCall);

                    _atAlarm = builder.Build();
                }

                return _atAlarm;
            }
            set
            {
                _atAlarm = value;
            }
        }

        /// <summary>
        /// Voice-communication attributes on the voice-call stream. PlayInitAudio and
        /// StartPlayerTalk apply them on API 21 and above, in place of the legacy stream type they
        /// set on older versions.
        /// </summary>
        public AudioAttributes AtTalk
        {
            get
            {
                if (_atTalk == null)
                {
                    _atTalk = new AudioAttributes.Builder().SetUsage(AudioUsageKind.VoiceCommunication).
                        SetLegacyStreamType(Stream.VoiceCall).
                        SetContentType(AudioContentType.Sonification).
                        Build();
                }
                return _atTalk;
            }
            set
            {
                _atTalk = value;
            }
        }

        /// <summary>
        /// Plays one cue asset through a cached player. On the first call it builds the player,
        /// sets its source, attributes and volume, and prepares it. On later calls with play set to
        /// true it only resets the volume and seeks to the start. useMute mutes the microphone for
        /// the length of the sound, and the Completion handler clears that mute again. A wired or
        /// Bluetooth headset turns off useMute and lowers the volume to 0.3. With play set to false
        /// and an existing player, nothing happens.
        /// </summary>
        public void PlayInitAudio(ref MediaPlayer mediaPlayer, string sound, bool useMute, bool play = true)
        {
            try
            {
                string fileName = "Sounds/" + sound;
                bool headset = MainController.Instance.SessionVoice.Headset;
                // With a headset the microphone is never muted for a cue.
                if (useMute && headset)
                    useMute = false;

                if (mediaPlayer == null)
                {
                    if (headset)
                        useMute = false;

                    // When this play will mute the microphone, a mute that is already on is
                    // cleared before the player is built, so setup does not start with the
                    // microphone muted.
                    if (useMute && !AppData.EnableOptimize)
                        if (AudioSessionReceiver.SystemAudioService.MicrophoneMute)
                            AudioSessionReceiver.SystemAudioService.MicrophoneMute = false;

                    mediaPlayer = new MediaPlayer();
                    AssetFileDescriptor afd = NavigationUi.Instance.CurrentContext.Assets.OpenFd(fileName);
                    mediaPlayer.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);

                    // Below API 21 only the legacy stream type is available. From 21 on, the
                    // shared AtTalk attributes are used instead.
                    if ((int)global::Android.OS.Build.VERSION.SdkInt < 21)
                        mediaPlayer.SetAudioStreamType(Stream.VoiceCall);
                    else
                        mediaPlayer.SetAudioAttributes(AtTalk);

                    // The same volume choice runs again on each rewind below, so the volume
                    // follows the headset state at the time of each play, not the state when the
                    // player was created.
                    if (headset)
                        mediaPlayer.SetVolume(0.3f, 0.3f);
                    else
                        mediaPlayer.SetVolume(1.0f, 1.0f);

                    mediaPlayer.Looping = false;
                    // Prepare is synchronous, so the Start call further down can follow at once on
                    // the same call.
                    mediaPlayer.Prepare();
                    // The Completion handler is attached only when the player is first created,
                    // and it unmutes the microphone after every later play, whatever useMute
                    // that play uses.
                    if (!AppData.EnableOptimize)
                        mediaPlayer.Completion += (c, e) =>
                        {
                            if (AudioSessionReceiver.SystemAudioService.MicrophoneMute)
                                AudioSessionReceiver.SystemAudioService.MicrophoneMute = false;
                        };
                }
                else if (play)
                {
                    if (headset)
                        mediaPlayer.SetVolume(0.3f, 0.3f);
                    else
                        mediaPlayer.SetVolume(1.0f, 1.0f);
                    // SeekTo(0) restarts the cue from the beginning, whether the last play
                    // finished or is still running.
                    mediaPlayer.SeekTo(0);
                }

                if (play)
                {
                    // The mute is cleared first and then set again only when useMute holds. A play
                    // with useMute false therefore always leaves the microphone unmuted. With
                    // AppData.EnableOptimize set, the microphone state is not touched at all.
                    if (!AppData.EnableOptimize)
                    {
                        AudioSessionReceiver.SystemAudioService.MicrophoneMute = false;
                        if (useMute)
                            AudioSessionReceiver.SystemAudioService.MicrophoneMute = true;
                    }
                    mediaPlayer.Start();
                }
            }
            catch (System.Exception ex)
            {
                // Setting the ref back to null makes the next call rebuild the player from
                // scratch. The stack trace, not the message, is what gets logged.
                mediaPlayer = null;
                string msg = ex.StackTrace;
                EventManager.AddLog?.Invoke(msg, LogsState.Error);
            }
        }

        /// <summary>
        /// A fixed talk.wav version of PlayInitAudio. It always mutes the microphone while playing,
        /// ignoring the headset and EnableOptimize, and its Completion handler unmutes it. It
        /// writes the same _playerTalk field that PlayTalk passes to PlayInitAudio, so whichever
        /// call creates that player first decides which setup and handler it gets.
        /// </summary>
        public void StartPlayerTalk()
        {
            try
            {
                string mediaPath = "Sounds/talk.wav";
                AudioSessionReceiver.SystemAudioService.MicrophoneMute = false;
                if (_playerTalk == null)
                {
                    var plugManager = AudioSessionReceiver.SystemAudioService;

                    _playerTalk = new MediaPlayer();
                    AssetFileDescriptor afd = NavigationUi.Instance.CurrentContext.Assets.OpenFd(mediaPath);
                    _playerTalk.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);

                    if ((int)global::Android.OS.Build.VERSION.SdkInt < 21)
                        _playerTalk.SetAudioStreamType(Stream.VoiceCall);
                    else
                        _playerTalk.SetAudioAttributes(AtTalk);

                    _playerTalk.Looping = false;
                    _playerTalk.Prepare();
                    _playerTalk.Completion += (c, e) =>
                    {
                        AudioSessionReceiver.SystemAudioService.MicrophoneMute = false;
                    };
                }
                else
                    _playerTalk.SeekTo(0);
                // The mute is set after preparing and just before Start, so the microphone stays
                // live while the asset loads.
                AudioSessionReceiver.SystemAudioService.MicrophoneMute = true;
                _playerTalk.Start();
            }
            catch (System.Exception ex)
            {
                _playerTalk = null;
                string msg = ex.StackTrace;
                EventManager.AddLog?.Invoke(msg, LogsState.Error);
            }
        }

        /// <summary>
        /// Rings the device's default ringtone in a loop for interval milliseconds, and then
        /// FinishCallAlert takes over. StopCallAlert runs first and sets _playerAlert to null
        /// through StopRingtone, so a new player is built on every call. It also cancels any
        /// pending _timerNext before a new one is created here.
        /// </summary>
        public void StartPlayerAlert(int interval)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopCallAlert();
                if (_playerAlert == null)
                {
                    try
                    {
                        // The running service's application context is preferred, so the ringtone
                        // source can be set even when no screen is in front. Otherwise the current
                        // UI context is used.
                        var context = TRBOSOSService.Instance != null ? TRBOSOSService.Instance.ApplicationContext : NavigationUi.Instance.CurrentContext;
                        var audioManager = AudioSessionReceiver.SystemAudioService;

                        var alert = RingtoneManager.GetDefaultUri(RingtoneType.Ringtone);
                        _playerAlert = new MediaPlayer();
                        _playerAlert.SetDataSource(context, alert);
                        // Attributes, looping and Prepare are applied only when the voice-call
                        // stream volume is not zero.
                        if (audioManager.GetStreamVolume(Stream.VoiceCall) != 0)
                        {
                            if ((int)global::Android.OS.Build.VERSION.SdkInt < 21)
                                _playerAlert.SetAudioStreamType(Stream.VoiceCall);
                            else
                                _playerAlert.SetAudioAttributes(AtCallAlert);

                            _playerAlert.Looping = true;
                            _playerAlert.Prepare();
                        }
                    }
                    catch { }
                }

                // The timer is one-shot and fires on a timer thread, so FinishCallAlert is passed
                // to MainThread.Work instead of being called directly.
                _timerNext = new Timer(interval);
                _timerNext.Elapsed += (sender, e) =>
                {
                    MainThread.Work(FinishCallAlert);
                };
                _timerNext.AutoReset = false;
                _timerNext.Start();
                // The timer has already started, so the ring and pause cycle keeps running even
                // when the device is muted or in silent mode. In that case only the vibration and
                // flash from PlayCallAlert are noticeable.
                if (!IsMute && !AppData.SilentMode)
                    _playerAlert.Start();
            });
        }

        /// <summary>
        /// Plays alarm.mp3 once per call and chains itself through Completion while
        /// _loopsAlarmCount stays above 0. Each call decrements the count first. With a count of
        /// 11, the plays run at counts 10 down to 0, which gives 11 plays, and then FinishPlayAlarm
        /// runs. With a count of 0, it drops to -1, one play happens, and then FinishPlayAlarm
        /// follows. StopPlayerAlarm at the top sets _playerAlarm to null, so every play builds a
        /// new player.
        /// </summary>
        public void StartPlayerAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPlayerAlarm();
                string mediaPath = "Sounds/alarm.mp3";
                if (_playerAlarm == null)
                {
                    _playerAlarm = new MediaPlayer();
                    // The handler is attached before the data source is set, so it is in place for
                    // the single play this player makes.
                    _playerAlarm.Completion += (sender, e) =>
                    {
                        if (_loopsAlarmCount > 0)
                            StartPlayerAlarm();
                        else
                            FinishPlayAlarm();
                    };

                    AssetFileDescriptor afd = NavigationUi.Instance.CurrentContext.Assets.OpenFd(mediaPath);
                    _playerAlarm.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);
                    // The descriptor is closed once SetDataSource has returned, because the player
                    // no longer reads from it.
                    afd.Close();

                    if ((int)global::Android.OS.Build.VERSION.SdkInt < 21)
                        _playerAlarm.SetAudioStreamType(Stream.VoiceCall);
                    else
                        _playerAlarm.SetAudioAttributes(AtAlarm);

                    _playerAlarm.Prepare();
                }

                _loopsAlarmCount--;
                // When the device is muted or in silent mode, Start is skipped. No Completion then
                // arrives, so neither the next loop nor FinishPlayAlarm runs from this player.
                if (!IsMute && !AppData.SilentMode)
                    _playerAlarm.Start();
            });
        }
        SoundPool mPlayer, mPlayerSco;

        /// <summary>
        /// On first access it builds both pools on API 21 and above, each with 20 streams: mPlayer
        /// on the notification stream and mPlayerSco on the voice-call stream. Below 21 a single
        /// 5-stream pool on the voice-call stream serves as both. The pool it returns depends on
        /// SessionVoice.StartSco at the moment of each access, which is why ids loaded during SCO
        /// are stored under separate keys.
        /// </summary>
        SoundPool Player
        {
            get
            {
                if (mPlayer == null)
                {
                    if ((int)global::Android.OS.Build.VERSION.SdkInt >= 21)
                    {
                        mPlayer = new SoundPool.Builder().SetMaxStreams(20).SetAudioAttributes(
                        new AudioAttributes.Builder().
                        SetUsage(AudioUsageKind.VoiceCommunication).
                        SetLegacyStreamType(Stream.Notification).
                        SetContentType(AudioContentType.Sonification).
                        Build()).Build();

                        mPlayerSco = new SoundPool.Builder().SetMaxStreams(20).SetAudioAttributes(
                               new AudioAttributes.Builder().
                               SetUsage(AudioUsageKind.VoiceCommunication).
                               SetLegacyStreamType(Stream.VoiceCall).
                               SetContentType(AudioContentType.Sonification).
                               Build()).Build();
                    }
                    else
                    {
                        mPlayer = new SoundPool(5, Stream.VoiceCall, 0);
                        mPlayerSco = mPlayer;
                    }
                }
                if (MainController.Instance.SessionVoice.StartSco)
                    return mPlayerSco;
                return mPlayer;
            }
        }

        /// <summary>
        /// Maps a cue file name, with "_sco" added while SCO is active, to the sound id returned by
        /// the pool that was current when the file was loaded. An id from one pool has no meaning
        /// in the other.
        /// </summary>
        Dictionary<string, int> Sounds = new Dictionary<string, int>();
        /// <summary>
        /// On the first call for a key it only loads the file into the current pool and stores the
        /// id. It attaches a SoundPoolListener when play is true, or removes the listener when it
        /// is false, and only does so after the load has been awaited. Each later call for the same
        /// key plays the cached id. Because it is async void, the caller does not wait for it, and
        /// the outer catch stops exceptions from reaching the caller.
        /// </summary>
        async void LoadSond(string file, bool play)
        {
            string fileSco;
            try
            {
                fileSco = file;
                // The suffix keeps SCO and non-SCO ids apart. For example, "talk.wav" loaded while
                // SCO is on is stored as "talk.wav_sco".
                if (MainController.Instance.SessionVoice.StartSco)
                    fileSco += "_sco";
                if (!Sounds.ContainsKey(fileSco))
                {
                    string fileName = "Sounds/" + file;
                    AssetFileDescriptor afd = NavigationUi.Instance.CurrentContext.Assets.OpenFd(fileName);
                    int sound = await Player.LoadAsync(afd.FileDescriptor, afd.StartOffset, afd.Length, 1);
                    if (play)
                        Player.SetOnLoadCompleteListener(new SoundPoolListener());
                    else
                        Player.SetOnLoadCompleteListener(null);

                    // The key is checked a second time because the await lets another call for the
                    // same file add it in the meantime. Assigning to the entry in that case avoids
                    // the exception Add would throw on a duplicate key.
                    if (!Sounds.ContainsKey(fileSco))
                        Sounds.Add(fileSco, sound);
                    else
                        Sounds[fileSco] = sound;
                }
                else
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        var dd = 1.0f;
                        try
                        {
                            // Under SCO both channels play at 0.3. Otherwise they play at full
                            // volume.
                            dd = MainController.Instance.SessionVoice.StartSco ? 0.3f : 1;
                        }
                        catch { }
                        // Arguments: left and right volume, priority 100, loop 0 (play once) and
                        // rate 1 (normal speed).
                        Player.Play(Sounds[fileSco], dd, dd, 100, 0, 1);
                    });
                }
            }
            catch { }
        }

        /// <summary>
        /// Drops the request when the device is muted or in silent mode. Otherwise it loads the
        /// file on first use, or plays it on later calls, through LoadSond.
        /// </summary>
        public void StartPlayerSound(string fileName)
        {
            if (IsMute || AppData.SilentMode)
                return;

            LoadSond(fileName, true);
        }

        /// <summary>
        /// The player for recorded files. PlayerAudio replaces it for every file, and
        /// StopPlayerAudio releases it and sets it to null.
        /// </summary>
        MediaPlayer _audioSound;

        /// <summary>
        /// SetNextSpeed steps through these values in the cycle x1, x1_5, x1_75, x2 and back to x1.
        /// </summary>
        public enum SpeedSound
        {
            x1, x1_5, x1_75, x2
        }

        SpeedSound _speedSound;

        /// <summary>
        /// Applies the current speed to _audioSound and returns its label. With next set to true it
        /// first moves one step along the cycle. For example, at x1_75 it moves to x2, applies 2.0
        /// and returns "2x". Speed and pitch are set to the same value, so faster playback also
        /// sounds higher. Applying the parameters is followed by Start, so this call also resumes a
        /// paused player and restarts the progress timer.
        /// </summary>
        public string SetNextSpeed(bool next = false)
        {
            string speed = "1x";
            TryCatchMethod.ActionTryCatch(() =>
            {
                var parameters = new PlaybackParams();
                float sp = 1.0f;

                if (next)
                {
                    switch (_speedSound)
                    {
                        case SpeedSound.x1: _speedSound = SpeedSound.x1_5; break;
                        case SpeedSound.x1_5: _speedSound = SpeedSound.x1_75; break;
                        case SpeedSound.x1_75: _speedSound = SpeedSound.x2; break;
                        case SpeedSound.x2: _speedSound = SpeedSound.x1; break;
                    }
                    EventManager.PlayerPlayState?.Invoke(true, _filePath);
                }

                switch (_speedSound)
                {
                    case SpeedSound.x1:
                        sp = 1;
                        speed = "1x";
                        break;
                    case SpeedSound.x1_5:
                        sp = 1.50f;
                        speed = "1.5x";
                        break;
                    case SpeedSound.x2:
                        sp = 2;
                        speed = "2x";
                        break;
                    case SpeedSound.x1_75:
                        sp = 1.75f;
                        speed = "1.75x";
                        break;
                }

                // Moves an unstarted list index from -1 to 0. After that, PauseStartPlayerAudio no
                // longer treats the list as not yet started.
                if (_currentIndex == -1)
                    _currentIndex = 0;

                parameters.SetSpeed(sp);
                parameters.SetPitch(sp);
                if (_audioSound != null)
                {
                    _audioSound.PlaybackParams = parameters;
                    _audioSound.Start();
                }
                MediaProgress();
            });
            return speed;
        }

        public void PrevPlayerAudio()
        {
            if (HasPrev)
                PlayPrew();
        }

        public void NextPlayerAudio()
        {
            if (HasNext)
                PlayNext();
        }
        /// <summary>
        /// Toggles pause and resume for the current file. StopPlayAudioEvent fires a "stopped"
        /// event with the old path and clears _filePath, so the path is saved and put back around
        /// it. With stopOnly set, it can only pause. If a list is loaded but not yet started (index
        /// -1), resuming starts its first record through PlayNext instead. In the other cases, the
        /// final event reports the player's real playing state.
        /// </summary>
        public void PauseStartPlayerAudio(bool stopOnly = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string p = _filePath;
                StopPlayAudioEvent();
                _filePath = p;
                if (_audioSound == null)
                    return;

                if (_audioSound.IsPlaying)
                {
                    _audioSound.Pause();
                    MediaProgressStop();
                }
                else if (!stopOnly)
                {
                    if (_currentIndex == -1)
                        if (_records.Count >= 1)
                        {
                            PlayNext();
                            return;
                        }
                    _audioSound.Start();
                    MediaProgress();
                }
                EventManager.PlayerPlayState?.Invoke(_audioSound.IsPlaying, _filePath);
            });
        }
        /// <summary>
        /// Raises the "stopped" event, then stops and releases the player. Setting the field to
        /// null runs as its own step after the Stop and Release block, so a new player is always
        /// created afterwards.
        /// </summary>
        public void StopPlayerAudio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPlayAudioEvent();
                if (_audioSound != null)
                {
                    _audioSound.Stop();
                    _audioSound.Release();
                }
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                _audioSound = null;
            });
        }
        /// <summary>
        /// Stops and drops the progress timer. MediaProgress calls it first, so only one progress
        /// timer runs at a time.
        /// </summary>
        private void MediaProgressStop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_progressMedia != null)
                    _progressMedia.Stop();
                _progressMedia = null;
            });
        }
        int _progressVal;
        int _duration;
        /// <summary>
        /// Restarts a 100 ms repeating timer that adds elapsed playback time, scaled by the current
        /// speed, to _progressVal. Pausing stops the timer but keeps _progressVal. PlayerAudio and
        /// AudioCompleted reset it to 0.
        /// </summary>
        private void MediaProgress()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MediaProgressStop();
                if (_audioSound == null)
                    return;

                int time = 100;
                _progressMedia = new Timer(time);

                _progressMedia.Elapsed += (sender, e) =>
                {
                    MainThread.Work(() =>
                    {

                        if (_audioSound != null && _audioSound.PlaybackParams != null)
                            _progressVal += (int)(time * _audioSound.PlaybackParams.Speed);
                        if (_duration > 0)
                        {
                            var progress = (_progressVal * 100) / _duration;
                        }

                        MainThread.Work(() =>
                        {
                        });
                    });
                };

                _progressMedia.AutoReset = true;
                _progressMedia.Start();
            });
        }

        /// <summary>
        /// Starts list mode. It keeps only records whose files exist, resets the speed to x1 and
        /// sets the index to -1 so that PlayNext begins at record 0. An empty input returns before
        /// anything changes. If every file is missing, the list is left empty and nothing plays.
        /// </summary>
        public void StartPlayerAudioList(List<RecordType> records)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (records.Count == 0)
                    return;

                _recent = true;
                _currentIndex = -1;
                _records.Clear();
                foreach (var item in records)
                {
                    if (File.Exists(item.PathRecord))
                        _records.Add(item);
                }
                _speedSound = SpeedSound.x1;

                if (_records.Count == 0)
                    return;

                PlayNext();
            });
        }
        /// <summary>
        /// Needs at least two records. With three records it is true at index -1, 0 or 1, and false
        /// at index 2.
        /// </summary>
        public bool HasNext
        {
            get
            {

                if (_records.Count <= 1)
                    return false;
                else
                    return _currentIndex < _records.Count - 1;
            }
        }
        /// <summary>
        /// Needs at least two records and an index above 0, so it is false on the first record and
        /// before the list starts.
        /// </summary>
        public bool HasPrev
        {
            get
            {
                if (_records.Count <= 1)
                    return false;
                else
                    return _currentIndex > 0;
            }
        }

        /// <summary>
        /// The index is decremented before the bounds check, so a call at index 0 leaves the index
        /// at -1 and plays nothing.
        /// </summary>
        public void PlayPrew()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _currentIndex--;
                if (_records == null || _records.Count == 0 || _currentIndex < 0)
                    return;

                var rec = _records[_currentIndex];
                var from = GetRecordName(rec);
                PlayerAudio(rec.PathRecord, from, rec.FileName);
            });
        }

        /// <summary>
        /// Builds a label such as "Name:", or the localized "Me:" for the user's own records. When
        /// the list holds more than one record it adds a position prefix based on the index. For
        /// example, index 1 of 3 gives "(2/3) Name:".
        /// </summary>
        string GetRecordName(RecordType record)
        {
            string from = record.User.TypeUser == TypeSwich.Me ? Localize.CurrentLanguage.Text_Me + ":" : record.User.UserName + ":";
            if (_records.Count > 1)
            {
                int v = _currentIndex + 1;
                from = "(" + v.ToString() + "/" + _records.Count.ToString() + ") " + from;
            }
            return from;
        }

        /// <summary>
        /// Moves to the next record and plays it. After the last record it resets the index to -1
        /// and clears the player state. It is also the Completion handler of every _audioSound, so
        /// a list plays through in order and then stops. A single file, whose list is empty, just
        /// ends by setting PlayerState to false.
        /// </summary>
        public void PlayNext()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _currentIndex++;
                if (_records == null || _records.Count == 0)
                {
                    MainController.Instance.SessionVoice.PlayerState = false;
                    return;
                }

                if (_currentIndex >= _records.Count)
                {
                    _currentIndex = 0;
                    var rec = _records[_currentIndex];
                    GetRecordName(rec);
                    // With -1, the next PlayNext or resume starts again from the first record.
                    _currentIndex = -1;
                    StopPlayAudioEvent();
                    MainController.Instance.SessionVoice.PlayerState = false;
                }
                else
                {
                    var rec = _records[_currentIndex];
                    var from = GetRecordName(rec);
                    PlayerAudio(rec.PathRecord, from, rec.FileName);
                }
            });
        }

        /// <summary>
        /// GetCurrentFile is empty unless something is playing. A paused file with the same path
        /// therefore goes to StartPlayerAudio and starts again from the beginning, and only a file
        /// that is playing right now is paused.
        /// </summary>
        public void StartPausePlayer(string filepath, string from, string fileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!filepath.Equals(GetCurrentFile))
                    StartPlayerAudio(filepath, from, fileName);
                else
                    PauseStartPlayerAudio();
            });
        }

        /// <summary>
        /// Single-file mode. It clears the list, resets the index and speed, and clears _recent
        /// before playing.
        /// </summary>
        public void StartPlayerAudio(string filepath, string from, string fileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _records.Clear();
                _currentIndex = -1;
                _speedSound = SpeedSound.x1;
                _recent = false;
                PlayerAudio(filepath, from, fileName);
            });
        }

        /// <summary>
        /// Returns the path only while _audioSound exists and is playing. Otherwise it returns an
        /// empty string.
        /// </summary>
        public string GetCurrentFile
        {
            get
            {
                if (string.IsNullOrEmpty(_filePath) || _audioSound == null || !_audioSound.IsPlaying)
                    return string.Empty;

                return _filePath;
            }
        }

        private void SetText(string filepath, string from)
        {
            string person;
            var name = Path.GetFileNameWithoutExtension(filepath);
            if (_recent)
                person = from;
            else
                person = "<" + name + ">";
        }

        /// <summary>
        /// -1 means no list record has started yet. _recent is true in list mode
        /// (StartPlayerAudioList) and false in single-file mode.
        /// </summary>
        int _currentIndex = -1;
        List<RecordType> _records = new List<RecordType>();
        string _filePath;
        bool _recent;
        /// <summary>
        /// Plays one file through a new _audioSound. Listeners get a "stopped" event for the
        /// previous file, PlayerState is set to true, and the old player is released before the new
        /// one is made. The data source is tried in several ways. On success it applies the speed,
        /// attaches Completion (which clears progress and then moves to the next record), starts
        /// playback, records the path and duration, and reports the playing state.
        /// </summary>
        private void PlayerAudio(string filepath, string from, string fileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPlayAudioEvent();
                _duration = 0;
                MainController.Instance.SessionVoice.PlayerState = true;
                string name = string.IsNullOrEmpty(fileName) ? filepath : fileName;
                SetText(name, from);
                StopPlayerAudio();
                _audioSound = new MediaPlayer();

                // From API 24 the player gets media usage attributes. Earlier versions use the
                // legacy music stream type.
                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 24)
                    _audioSound.SetAudioAttributes(new AudioAttributes.Builder()
                        .SetUsage(AudioUsageKind.Media)
                        .SetContentType(AudioContentType.Music)
                        .Build());
                else
                    _audioSound.SetAudioStreamType(Stream.Music);

                TryCatchMethod.ActionTryCatch(() =>
                {
                    try
                    {
                        // The first attempt parses the path as a URI string.
                        try
                        {
                            _audioSound.SetDataSource(NavigationUi.Instance.CurrentContext, Android.Net.Uri.Parse(filepath));
                            _audioSound.Looping = false;
                            _audioSound.Prepare();
                        }
                        catch
                        {
                            try
                            {
                                // The second attempt passes the path directly as a file path.
                                _audioSound.SetDataSource(filepath);
                                _audioSound.Looping = false;
                                _audioSound.Prepare();
                            }
                            catch
                            {
                                // The last attempt builds a URI from the file through
                                // AndroidFileManager, and uses a plain file URI if that fails.
                                var file = new Java.IO.File(filepath);
                                Android.Net.Uri uri = null;
                                try
                                {
                                    uri = AndroidFileManager.GetUriForFile(NavigationUi.Instance.CurrentContext, file);
                                }
                                catch
                                {
                                    try
                                    {
                                        uri = Android.Net.Uri.FromFile(file);
                                    }
                                    catch
                                    {
                                    }
                                }
                                _audioSound.SetDataSource(NavigationUi.Instance.CurrentContext, uri);
                                _audioSound.Looping = false;
                                _audioSound.Prepare();
                            }
                        }

                    }
                    catch
                    {
                        // If every attempt fails, this return leaves only the inner lambda. The
                        // lines from 815 on still reset the progress value and start the progress
                        // timer.
                        return;
                    }
                    // SetNextSpeed with next false reapplies the current speed and calls Start
                    // itself. It runs once before and once after the explicit Start, so the speed
                    // is applied in both places.
                    SetNextSpeed();
                    _audioSound.Completion += (sender, e) => { AudioCompleted(); PlayNext(); };
                    _audioSound.Start();
                    SetNextSpeed();
                    _filePath = filepath;
                    EventManager.PlayerPlayState?.Invoke(_audioSound.IsPlaying, _filePath);
                    // The duration is read in milliseconds after the start and kept for the
                    // progress calculation.
                    _duration = _audioSound.Duration;
                });
                _progressVal = 0;
                MediaProgress();
            });
        }

        /// <summary>
        /// Reads two bytes at offset 22, four at 24, two at 34 and four at 40, and also the file
        /// length. The bytes are converted with BitConverter in machine byte order. Then it divides
        /// the file length in bits by the product of the first two values using long integer
        /// division, so any fraction is dropped, and scales the result by 1000 over the third
        /// value. For example, 16,000 bytes with values 2, 8,000 and 16 gives 128,000 / 16,000 = 8,
        /// and then 1000 × 8 / 16 = 500.
        /// </summary>
        public int CalculateDuration(string strPathAndFilename)
        {
            //Creating an instance of the FileStream class to open the file that is being passed in the method argument
            int nDurationInMillis = 0;
            // The result starts at 0 and keeps that value if the lambda stops before its last
            // assignment.
            TryCatchMethod.ActionTryCatch(() =>
            {
                byte[] chann = new byte[2];
                byte[] srate = new byte[2];
                byte[] bpsec = new byte[4];
                byte[] bytDataSize = new byte[4];
                int nBitsPerSample;
                int nSampleRate;
                long lBytesPerSecond;
                double dFileSizeinBits;
                long lFileLength;
                using (FileStream fs = File.OpenRead(strPathAndFilename))
                {
                    fs.Seek(22, SeekOrigin.Begin);
                    fs.Read(chann, 0, 2);

                    fs.Seek(24, SeekOrigin.Begin);
                    fs.Read(bpsec, 0, 4);

                    fs.Seek(34, SeekOrigin.Begin);
                    fs.Read(srate, 0, 2);

                    fs.Seek(40, SeekOrigin.Begin);
                    fs.Read(bytDataSize, 0, 4);
                    lFileLength = fs.Length;
                }

                nBitsPerSample = BitConverter.ToInt16(chann, 0);
                lBytesPerSecond = BitConverter.ToInt32(bpsec, 0);
                nSampleRate = BitConverter.ToInt16(srate, 0);
                BitConverter.ToInt32(bytDataSize, 0);

                // A zero product makes this long division throw DivideByZeroException.
                dFileSizeinBits = lFileLength * 8 / (nBitsPerSample * lBytesPerSecond);
                nDurationInMillis = Convert.ToInt32(1000 * Convert.ToSingle(dFileSizeinBits) / Convert.ToSingle(nSampleRate));
            });

            return nDurationInMillis;
        }
        /// <summary>
        /// Returns a file's length in milliseconds, read from media metadata. It first tries the
        /// AndroidFileManager URI, then a plain file URI. A missing duration string converts to 0,
        /// because Convert.ToInt32 returns 0 for null.
        /// </summary>
        public int GetDuration(string filepath)
        {
            int millSecond = 0;
            TryCatchMethod.ActionTryCatch(() =>
            {
                global::Android.Net.Uri u = null;
                var file = new Java.IO.File(filepath);
                try
                {
                    u = AndroidBase.AndroidFileManager.GetUriForFile(AndroidBase.BaseContextApp.AppContext, file);
                }
                catch
                {
                    try
                    {
                        u = global::Android.Net.Uri.FromFile(file);
                    }
                    catch
                    {
                        // This return leaves only the lambda, so the method returns 0.
                        return;
                    }
                }
                global::Android.Media.MediaMetadataRetriever mmr = new global::Android.Media.MediaMetadataRetriever();
                mmr.SetDataSource(AndroidBase.BaseContextApp.AppContext, u);
                string durationStr = mmr.ExtractMetadata(global::Android.Media.MetadataKey.Duration);
                millSecond = Convert.ToInt32(durationStr);
            });
            return millSecond;
        }
        /// <summary>
        /// The path is cleared before the event is raised, so handlers already see _filePath as
        /// empty while they receive the old path as the argument.
        /// </summary>
        private void StopPlayAudioEvent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string f = _filePath;
                _filePath = string.Empty;
                EventManager.PlayerPlayState?.Invoke(false, f);
            });
        }
        /// <summary>
        /// Runs from _audioSound's Completion before PlayNext. It clears the path and progress so
        /// that the next record starts from zero.
        /// </summary>
        private void AudioCompleted()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPlayAudioEvent();
                MediaProgressStop();
                _progressVal = 0;
                _filePath = string.Empty;
            });
        }

        /// <summary>
        /// Stop and Reset are followed by setting the field to null, so the next StartPlayerAlert
        /// builds a new player and ringtone source.
        /// </summary>
        public void StopRingtone()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_playerAlert != null)
                {
                    _playerAlert.Stop();
                    _playerAlert.Reset();
                }
                _playerAlert = null;
            });
        }

        /// <summary>
        /// Also clears AtAlarm, so the next alarm player gets newly built attributes.
        /// </summary>
        public void StopPlayerAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_playerAlarm != null)
                {
                    _playerAlarm.Stop();
                    _playerAlarm.Reset();
                }

                _playerAlarm = null;
                AtAlarm = null;
            });
        }

        /// <summary>
        /// The key must match the way it is stored in Sounds, including any "_sco" suffix. The call
        /// always goes to mPlayer, whatever the current SCO state.
        /// </summary>
        public void StopPlayerSound(string name)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Sounds.ContainsKey(name))
                    mPlayer.Stop(Sounds[name]);
            });
        }

        /// <summary>
        /// Runs after the last play of an alarm chain. It stops the vibration timer and schedules
        /// PlayAlarm(0) in 30 s. That round plays once and then ends here again, so the alarm
        /// repeats about every 30 s until AlarmStop or another alert cancels _timerNext.
        /// </summary>
        private void FinishPlayAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopVibrate();
                // A replay still pending from an earlier alarm is stopped, so AlarmStop holds the only one.
                _timerNext?.Stop();
                _timerNext = new Timer(30000);
                _timerNext.Elapsed += (sender, e) =>
                {
                    MainThread.Work(() =>
                    {
                        PlayAlarm(0);
                    });
                };
                _timerNext.AutoReset = false;
                _timerNext.Start();
            });
        }

        /// <summary>
        /// Runs when the ring period ends. It stops the ringtone and the vibration, then rings
        /// again for 30 s after a 90 s pause through PlayCallAlert. This gives a cycle of ringing
        /// and 90 s pauses until StopCallAlert or AlarmStop clears _timerNext.
        /// </summary>
        private void FinishCallAlert()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopVibrate();
                _playerAlert.Stop();
                _timerNext = new Timer(90000);
                _timerNext.Elapsed += (sender, e) =>
                {
                    MainThread.Work(() =>
                    {
                        PlayCallAlert(30000);
                    });
                };
                _timerNext.AutoReset = false;
                _timerNext.Start();
            });
        }

        /// <summary>
        /// Plays the talk cue through the SoundPool, unless the device is in silent mode or the
        /// PlaySounds setting reads true.
        /// </summary>
        public void PlayVoiceMessage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                StartPlayerSound(Talk);
            });
        }

        /// <summary>
        /// Plays the error cue through the SoundPool, with the same silent-mode and PlaySounds
        /// checks as PlayVoiceMessage.
        /// </summary>
        public void PlayErrorNotify()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                StartPlayerSound(Error);
            });
        }

        public void PlayTalk()
        {
            PlayTalk(true);
        }

        /// <summary>
        /// In silent mode it does nothing. Otherwise it first tries a 60 ms pulse, which Vibrate
        /// filters by its own settings. A true PlaySounds setting then suppresses the sound, and
        /// ChatTalkPlay must be on for it to play. The microphone is muted for the length of the
        /// cue.
        /// </summary>
        public void PlayTalk(bool play)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                Vibrate(60, SwitchElemetnName.VibrateSounds);
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ChatTalkPlay))
                    PlayInitAudio(ref _playerTalk, Talk, true, play);
            });
        }

        public void PlayErrorPTT()
        {
            PlayErrorPTT(true);
        }

        /// <summary>
        /// Gated like PlayTalk but without the vibration. It plays the error cue through a
        /// dedicated player and mutes the microphone for its length.
        /// </summary>
        public void PlayErrorPTT(bool play)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ChatTalkPlay))
                    PlayInitAudio(ref _playerError, Error, true, play);
            });
        }

        public void PlayEnd()
        {
            PlayEnd(true);
        }

        /// <summary>
        /// Gated like PlayErrorPTT, and plays the end cue with the microphone muted.
        /// </summary>
        public void PlayEnd(bool play)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ChatTalkPlay))
                    PlayInitAudio(ref _playerEnd, End, true, play);
            });
        }

        public void PlayIncomingTalk()
        {
            PlayIncomingTalk(true);
        }

        /// <summary>
        /// Vibrates like PlayTalk, but the sound depends on ChatListenPlay and leaves the
        /// microphone unmuted.
        /// </summary>
        public void PlayIncomingTalk(bool play)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                Vibrate(60, SwitchElemetnName.VibrateSounds);
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ChatListenPlay))
                    PlayInitAudio(ref _playerListener, Listener, false, play);
            });
        }

        public void PlayCancelTalk()
        {
            PlayCancelTalk(true);
        }

        /// <summary>
        /// Gated like PlayErrorPTT, and depends on ChatStopTalkPlay. The microphone is muted during
        /// the cue.
        /// </summary>
        public void PlayCancelTalk(bool play)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ChatStopTalkPlay))
                    PlayInitAudio(ref _playerCancelTalk, CancelTalk, true, play);
            });
        }

        /// <summary>
        /// Stops any running alarm, ringtone and vibration, and then, unless the device is in
        /// silent mode, starts the fail-detect alarm. The default 11 gives 11 plays, as traced in
        /// StartPlayerAlarm. The sound plays only with FailDetectSound on, while the pulse and
        /// flash repeats follow the fail-detect vibrate and flash settings.
        /// </summary>
        public void PlayAlarmFailDetect(int numberOfLoops = 11)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPlayerAlarm();
                StopRingtone();
                StopVibrate();
                if (AppData.SilentMode)
                    return;
                _loopsAlarmCount = numberOfLoops;
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.FailDetectSound))
                    StartPlayerAlarm();
                VibrateFlashRepeat(SwitchElemetnName.FailDetectVibrate);
            });
        }

        /// <summary>
        /// The number of alarm plays still to come. StartPlayerAlarm decrements it, and its
        /// Completion handler reads it.
        /// </summary>
        private int _loopsAlarmCount;

        /// <summary>
        /// Like PlayAlarmFailDetect, but no setting controls the sound and the repeats follow the
        /// ordinary VibrateSounds and VibrateFlashing settings. IsMute and silent mode are still
        /// checked inside StartPlayerAlarm.
        /// </summary>
        public void PlayAlarm(int numberOfLoops = 11)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPlayerAlarm();
                StopRingtone();
                StopVibrate();
                if (AppData.SilentMode)
                    return;
                _loopsAlarmCount = numberOfLoops;
                StartPlayerAlarm();
                VibrateFlashRepeat();
            });
        }

        /// <summary>
        /// Clears any running alert, then rings for interval milliseconds with repeating vibration
        /// and flash. FinishCallAlert continues the cycle after that.
        /// </summary>
        public void PlayCallAlert(int interval)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPlayerAlarm();
                StopRingtone();
                StopVibrate();
                if (AppData.SilentMode)
                    return;

                StartPlayerAlert(interval);
                VibrateFlashRepeat();
            });
        }

        Vibrator _vibro;
        VibrationEffect _effect;
        /// <summary>
        /// Looked up once from the current UI context and cached. A failed lookup is logged and
        /// returns null.
        /// </summary>
        public Vibrator Vibro
        {
            get
            {
                try
                {
                    if (_vibro == null)
                        _vibro = (Vibrator)NavigationUi.Instance.CurrentContext.GetSystemService("vibrator");
                    return _vibro;
                }
                catch (Exception ex)
                {
                    string msg = ex.StackTrace;
                    EventManager.AddLog?.Invoke(msg, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// Vibrates once for the given milliseconds when the device reports a vibrator
        /// (HasVibrate). API 26 and above use a one-shot effect with amplitude -1, the platform's
        /// default amplitude value.
        /// </summary>
        private void VibrateSystem(long miliseconds = 100)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!MainController.Instance.Settings.HasVibrate)
                    return;
                if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
                    Vibro.Vibrate(VibrationEffect.CreateOneShot(miliseconds, -1));
                else
                    Vibro.Vibrate(miliseconds);
            });
        }
        /// <summary>
        /// Filters a pulse by its setting name. VibrateSounds needs its setting on and neither
        /// silent mode nor DND. FailDetectVibrate needs only its own setting. Any other name goes
        /// straight to VibrateSystem.
        /// </summary>
        public void Vibrate(long miliseconds = 100, SwitchElemetnName elemetnName = SwitchElemetnName.VibrateSounds)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (elemetnName)
                {
                    case SwitchElemetnName.VibrateSounds:
                        //sound
                        if (!MainController.Instance.Settings.ValueSetting(elemetnName) || AppData.SilentMode || DND)
                            return;
                        break;
                    case SwitchElemetnName.FailDetectVibrate:
                        //warning
                        if (!MainController.Instance.Settings.ValueSetting(elemetnName))
                            return;
                        break;
                }
                VibrateSystem(miliseconds);
            });
        }

        /// <summary>
        /// Stops the repeat timer but keeps the object, which VibrateFlashRepeat reuses later.
        /// </summary>
        private void StopVibrate()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerVibrate != null)
                    _timerVibrate.Stop();
            });
        }

        /// <summary>
        /// The static field remembers the delegate currently attached to EventManager.Vibrate. The
        /// setter detaches the previous one before attaching the new one, so only one is attached
        /// at a time. Because the field is static, each new SoundController replaces the handler of
        /// the one before it.
        /// </summary>
        protected static Action _vibrate;
        protected static Action VibrateAction
        {
            set
            {
                if (_vibrate != null)
                    EventManager.Vibrate -= _vibrate;
                if (value != null)
                    EventManager.Vibrate += value;
                _vibrate = value;
            }
        }

        /// <summary>
        /// Read by the repeat timer on every tick, so a later VibrateFlashRepeat call changes which
        /// settings the existing timer follows.
        /// </summary>
        SwitchElemetnName _repeatElemetnName;
        /// <summary>
        /// Gives one pulse right away, then every 1.4 s a vibration and a 50 ms torch flash. The
        /// timer is created only once; each call sets the setting name that its ticks follow.
        /// </summary>
        private void VibrateFlashRepeat(SwitchElemetnName elemetnName = SwitchElemetnName.VibrateSounds)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopVibrate();
                _repeatElemetnName = elemetnName;
                Vibrate(100, elemetnName);
                if (_timerVibrate == null)
                {
                    _timerVibrate = new Timer(1400);
                    _timerVibrate.Elapsed += (sender, e) =>
                    {
                        MainThread.Work(() =>
                        {
                            Vibrate(100, _repeatElemetnName);
                            // Fail-detect repeats flash under the FailDetectFlashing setting. All
                            // other repeats use VibrateFlashing.
                            FlashingOn(_repeatElemetnName == SwitchElemetnName.FailDetectVibrate ? SwitchElemetnName.FailDetectFlashing : SwitchElemetnName.VibrateFlashing);
                        });
                    };
                    _timerVibrate.AutoReset = true;
                }
                _timerVibrate.Stop();
                _timerVibrate.Start();
            });
        }

        /// <summary>
        /// Turns the torch on and starts a 50 ms one-shot timer that turns it off on the main
        /// thread. The fail-detect flash checks only its own setting and ignores DND. Other flashes
        /// also need DND to be off. The single timer is restarted on each flash, so overlapping
        /// flashes end 50 ms after the latest one.
        /// </summary>
        private void FlashingOn(SwitchElemetnName elemetnName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (elemetnName == SwitchElemetnName.FailDetectFlashing)
                {
                    if (!MainController.Instance.Settings.ValueSetting(elemetnName))
                        return;
                }
                else
                {
                    if (DND)
                        return;
                    if (!MainController.Instance.Settings.ValueSetting(elemetnName))
                        return;
                }

                MainController.Instance.Flash.TurnOn();
                if (_timerFlashing == null)
                {
                    _timerFlashing = new Timer(50);
                    _timerFlashing.Elapsed += (sender, e) =>
                    {
                        MainThread.Work(FlashingOff);
                    };
                    _timerFlashing.AutoReset = false;
                }
                _timerFlashing.Stop();
                _timerFlashing.Start();
            });
        }

        public void FlashingOff()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Flash.TurnOff();
            });
        }

        /// <summary>
        /// Ends every alert sequence. It stops both players, cancels and drops any pending replay
        /// so that FinishPlayAlarm and FinishCallAlert cycles stop, and halts the vibration
        /// repeats.
        /// </summary>
        public void AlarmStop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPlayerAlarm();
                StopRingtone();
                if (_timerNext != null)
                {
                    _timerNext.Stop();
                    _timerNext = null;
                }
                StopVibrate();
            });
        }

        /// <summary>
        /// Does the same as AlarmStop and also sets AtAlarm to null. StartPlayerAlert calls it
        /// before each ring.
        /// </summary>
        public void StopCallAlert()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPlayerAlarm();
                StopRingtone();
                if (_timerNext != null)
                {
                    _timerNext.Stop();
                    _timerNext = null;
                }
                AtAlarm = null;
                StopVibrate();
            });
        }

        /// <summary>
        /// The progress timer created by MediaProgress and removed by MediaProgressStop.
        /// </summary>
        private Timer _progressMedia;
        /// <summary>
        /// Plays the delivery cue at most once per DurationLocked (0.5 s). The timestamp is taken
        /// only after the silent-mode and PlaySounds checks pass, so suppressed calls do not start
        /// a new lock period.
        /// </summary>
        public void PlayOutMessage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                var timeNow = AppData.DataTimeNow;
                if ((timeNow - timeOutMessage).TotalSeconds < DurationLocked)
                    return;

                timeOutMessage = timeNow;
                StartPlayerSound(MessageDelivery);
            });
        }

        /// <summary>
        /// Starts at AppData.Epoch, so the first call passes as long as the current time is at
        /// least 0.5 s later than that.
        /// </summary>
        DateTime timeConnectionProblem = AppData.Epoch;
        /// <summary>
        /// The timestamp and the 100 ms pulse come before the sound checks, so calls are throttled
        /// even while silent. For example, calls at 0.0 s and 0.3 s give one pulse, and a call at
        /// 0.6 s passes again. The sound also needs OfflineSound on and PlaySounds reading false.
        /// </summary>
        public void PlayConnectionProblem()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var timeNow = AppData.DataTimeNow;
                if ((timeNow - timeConnectionProblem).TotalSeconds < DurationLocked)
                    return;

                timeConnectionProblem = timeNow;
                Vibrate(100, SwitchElemetnName.VibrateSounds);

                if (AppData.SilentMode || !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.OfflineSound) ||
                     MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                StartPlayerSound(ConnectionProblem);
            });
        }

        /// <summary>
        /// Plays the photo cue through the SoundPool, unless the device is in silent mode or
        /// PlaySounds reads true.
        /// </summary>
        public void PlayPhoto()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                StartPlayerSound(Photo);
            });
        } 

        /// <summary>
        /// Plays the stop-recording cue, with the same checks as PlayPhoto.
        /// </summary>
        public void PlayStopRecording()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                StartPlayerSound(StopRecord);
            });
        }

        /// <summary>
        /// Plays the start-recording cue, with the same checks as PlayPhoto.
        /// </summary>
        public void PlayStartRecording()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                StartPlayerSound(StartRecord);
            });
        }

        DateTime timeInputMessage = AppData.Epoch;
        /// <summary>
        /// Throttled to one call per DurationLockedMessage (3 s), with the timestamp set before the
        /// vibration and sound checks. Each accepted call builds a new player for the default
        /// notification sound with AtCallAlert attributes. That player is prepared only while the
        /// voice-call volume is above zero, and it starts only when the device is neither muted nor
        /// in silent mode.
        /// </summary>
        public void PlayInputMessage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SilentMode)
                    return;

                var timeNow = AppData.DataTimeNow;
                if ((timeNow - timeInputMessage).TotalSeconds < DurationLockedMessage)
                    return;

                timeInputMessage = timeNow;
                Vibrate(100, SwitchElemetnName.VibrateSounds);

                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PlaySounds))
                    return;

                var context = TRBOSOSService.Instance != null ? TRBOSOSService.Instance.ApplicationContext : NavigationUi.Instance.CurrentContext;
                var audioManager = AudioSessionReceiver.SystemAudioService;

                var alarm = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                // The field is overwritten on every accepted call rather than reused.
                _playerInput = new MediaPlayer();
                _playerInput.SetDataSource(context, alarm);
                if (audioManager.GetStreamVolume(Stream.VoiceCall) != 0)
                {
                    if ((int)global::Android.OS.Build.VERSION.SdkInt < 21)
                        _playerInput.SetAudioStreamType(Stream.VoiceCall);
                    else
                        _playerInput.SetAudioAttributes(AtCallAlert);

                    _playerInput.Looping = false;
                    _playerInput.Prepare();
                }
                if (!IsMute && !AppData.SilentMode)
                    _playerInput.Start();
            });
        } 
        #endregion
        #region Vollume

        /// <summary>
        /// Maps a slider position to a volume from 30 to 1000, with the slider's middle mapping to
        /// 150. On a 0 to 100 slider, middlePoint is 50. Position 25 gives (0.2 + 0.8 × 0.5) × 150
        /// = 90. Position 75 gives 150 + 25/50 × 850 = 575. Positions 0 and 100 give 30 and 1000.
        /// The result is cut to an int.
        /// </summary>
        public int GetVolumeSession(float sliderValue, float sliderMin, float sliderMax)
        {
            float defaultScale = 150.0f;
            // 150 is the starting value, which is returned if the lambda does not assign a new
            // one.
            int volume = (int)defaultScale;
            TryCatchMethod.ActionTryCatch(() =>
            {
                float max = 1000.0f;
                float middlePoint = (sliderMax - sliderMin) / 2;

                //Linear ramp
                volume = (int)(sliderValue <= middlePoint ? ((0.2f + 0.8f * (sliderValue / middlePoint)) * defaultScale) :
                    (defaultScale + (sliderValue - middlePoint) / (sliderMax - middlePoint) * (max - defaultScale)));
            });
            return volume;
        }

        /// <summary>
        /// The reverse of GetVolumeSession. At or below 150 the result runs from 0 up to
        /// middlePoint. Above 150 it runs from middlePoint up to sliderMax. Example with a slider
        /// from 0 to 100: 30 gives 0, 150 gives 50, 575 gives 75 and 1000 gives 100. Results below
        /// 0 are clamped to 0.
        /// </summary>
        public float GetVolumeSlider(float volumeValue, float sliderMin, float sliderMax)
        {
            float defaultScale = 150.0f;
            // minvol is 0.2 × 150 = 30, the value GetVolumeSession gives at the bottom of the
            // slider, which is why it maps back to 0 here.
            float minvol = defaultScale * 0.2f;
            float val = defaultScale;
            TryCatchMethod.ActionTryCatch(() =>
            {
                float max = 1000;
                float min = max / 2;
                float middlePoint = (sliderMax - sliderMin) / 2;

                //Linear ramp
                val = volumeValue <= defaultScale ?
                    (((volumeValue - minvol) / (defaultScale - minvol)) * middlePoint) :
                    middlePoint + (volumeValue - defaultScale) / (max - defaultScale) * middlePoint;
                if (val < 0)
                    val = 0;
            });
            return val;
        }
        #endregion
        long[] DEFAULT_VIBRATE_PATTERN = new long[] { 0, 250, 250, 250 };
        long[] pattern = new long[] { 1500, 800, 800, 800 };

        /// <summary>
        /// Registers a default 100 ms VibrateSystem pulse as this instance's EventManager.Vibrate
        /// handler. That pulse skips Vibrate's setting and DND checks but still requires
        /// HasVibrate.
        /// </summary>
        public SoundController()
        {
            VibrateAction = () =>
            {
                VibrateSystem();
            };
        }


        /// <summary>
        /// timeOutMessage is the last accepted outgoing-message play. DurationLocked (0.5 s) is
        /// shared by PlayOutMessage and PlayConnectionProblem, each with its own timestamp, and
        /// DurationLockedMessage (3 s) applies to PlayInputMessage.
        /// </summary>
        DateTime timeOutMessage = AppData.Epoch;
        float DurationLocked = 0.5f;
        float DurationLockedMessage = 3.0f;
    }
}
