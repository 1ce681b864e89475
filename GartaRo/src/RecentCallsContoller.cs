/*
 * Records SIP calls to audio files and replays recent recordings, building on a shared
 * recent-calls base class. StartRecord and StopRecord share the Paths dictionary, which maps each
 * session id to its output file, so a session must be started here before it can be stopped and
 * post-processed. Stopping a recording also prunes the record directory. PlayBackRecords checks
 * the app state, then PlayLastRecent gathers matching files and hands them to the sound
 * controller. The data-loading overrides let the base class build the rows and then update the
 * recent-calls table and menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Media;
using AndroidBase;

namespace GartaRo
{
    public class RecentCallsContoller : RecentCallsControllerBase
    {
        /// <summary>
        /// Sessions whose date is more than this many hours before the newest file in the record
        /// directory are skipped during playback.
        /// </summary>
        public const int MaxSessionH = 6;

        public RecentCallsContoller()
        {
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // The night-mode callback is hooked only while the view is shown and is cleared again
            // in ViewWillDisappear.
            TryCatchMethod.ActionTryCatch(() => { base.UpdateNightModeAction = (NightModeAction); });
        }

        void NightModeAction()
        {
            TryCatchMethod.ActionTryCatch(() => { TableRecentCalls.NewInstance.UpdateAll(); });
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            base.UpdateNightModeAction = null;
        }

        public bool PlayBackRecords(bool force = false)
        {
            var valRes = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Playback is refused with an error sound when voice recording is off, a PTT
                // session is active (id other than -1), or the alarm-call window is in front.
                if ((!AppData.CurrentRegisterService.VoiceRecorder || AppData.PTTData.PTTSessionId != -1) ||
                    AppActivity.CurrentWindow == nameof(AlarmCallAlertActivity))
                {
                    MainController.Instance.SoundControl.PlayErrorPTT();
                    return;
                }

                var a = PlayLastRecent(force);
                if (!a) MainController.Instance.SoundControl.PlayErrorPTT();

                // True here only means playback was attempted; a failed PlayLastRecent still gives
                // true after the error sound.
                valRes = true;
            });
            return valRes;
        }

        protected bool PlayLastRecent(bool force)
        {
            var valRes = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Acts as a toggle: if the player is already running and force is false, playback
                // is stopped and the call counts as handled.
                if (!force && MainController.Instance.SoundControl.PlayerState)
                {
                    MainController.Instance.SoundControl.PlayStopRecording();
                    if (NavigationUi.Instance.AppActivityMain != null)
                        NavigationUi.Instance.AppActivityMain.StopPlayerAudio();
                    else
                        MainController.Instance.SoundControl.PlayStopRecording();

                    MainController.Instance.SoundControl.PlayEnd();
                    valRes = true;
                    return;
                }

                if (!AppData.CurrentRegisterService.VoiceRecorder) return;

                var interval = (int)MainController.Instance.Settings.GetSetPlayBackRecordInterval;
                var keys = MainController.Instance.RecentCalls.GetAllData(false);
                var indexes = new List<int>();
                var res = new Dictionary<string, RecordType>();
                var dir = AndroidFileManager.RalrenexDirRecord;
                if (!Directory.Exists(dir)) return;
                var directory = new System.IO.DirectoryInfo(dir);
                var fileDate = directory.LastWriteTimeUtc;
                // The newest file's write time becomes the reference point for both the
                // session-age check and the per-record interval check.
                var file = directory.GetFiles().OrderByDescending(f => f.LastWriteTime).First();
                fileDate = file.LastWriteTimeUtc;
                // Sessions are walked from newest to oldest, and records within each session from
                // last to first.
                for (var i = keys.Count - 1; i >= 0; i--)
                {
                    if (History[i].Records.Count <= 0) continue;
                    if ((fileDate - History[i].Date).TotalHours > MaxSessionH) continue;
                    for (var j = History[i].Records.Count - 1; j >= 0; j--)
                    {
                        var rc = History[i].Records[j];
                        var fileName = rc.PathRecord;
                        if (!File.Exists(fileName)) continue;
                        var fileInfo = new System.IO.FileInfo(fileName);
                        var writeDateQt = fileInfo.LastWriteTimeUtc;
                        var timeOff = fileDate - writeDateQt;
                        // Records are checked newest first, so the first one older than the
                        // interval ends the scan of that session.
                        if (!(timeOff.TotalSeconds <= interval)) break;
                        var records = TimeSpan.FromMilliseconds(MainController.Instance.SoundControl
                            .GetDuration(rc.PathRecord));
                        var off = timeOff.TotalSeconds;
                        rc.OffsetStart = 0;
                        // Live mode plays only the part of a record inside the interval. Example:
                        // interval 30 s, record written 10 s before the newest file, duration 50 s
                        // gives checkOff 20, so OffsetStart is 50000 - 20000 = 30000 ms and the
                        // last 20 s play.
                        if (MainController.Instance.Settings.GetSetPlayBackRecord == PlayBackRecordType.LiveMode)
                        {
                            var checkOff = interval - off;
                            if (checkOff < records.TotalSeconds)
                                rc.OffsetStart = records.TotalMilliseconds - (checkOff) * 1000;
                        }

                        rc.Duration = records.TotalMilliseconds;
                        res.Add(fileName, rc);
                    }
                }

                if (res.Count > 0)
                {
                    var recordsList = new List<RecordType>();
                    // Inserting each entry at the front reverses the newest-first collection
                    // order.
                    foreach (var r in res) recordsList.Insert(0, r.Value);

                    MainController.Instance.SoundControl.PlayTalk();
                    MainController.Instance.SoundControl.StartPlayerAudioList(recordsList);
                    valRes = true;
                }
            });
            return valRes;
        }

        protected override string StartRecord(long sessionId, bool recv, CallMode callMode)
        {
            // An empty path means nothing is recorded: negative session id, a session already
            // recording, or recording turned off.
            if (sessionId < 0 || Paths.ContainsKey(sessionId) || !AppData.CurrentRegisterService.VoiceRecorder)
                return string.Empty;
            var dir = AndroidFileManager.RalrenexDirRecord;
            var timeStamp = GetTimeStamp;
            var file = new Java.IO.File(dir, timeStamp);
            PortSIP.RECORDING_FILEFORMAT recFormat = PortSIP.RECORDING_FILEFORMAT.RECORDING_FILEFORMAT_MP3;
            int ret;
            switch (callMode)
            {
                // Single calls are never recorded.
                case CallMode.SingleCall:
                    return String.Empty;
                // Conference calls record the mixed audio. Other calls record only the incoming or
                // outgoing side, chosen by recv.
                case CallMode.ConferenceCall:
                    ret = TRBOnetMobileService.Instance.Sip.PortSIPSDK.startRecord(
                        sessionId, dir,
                        timeStamp, false, 1, recFormat, PortSIP.RECORD_MODE.RECORD_MODE_MIXED, PortSIP.RECORD_MODE.RECORD_MODE_NONE);
                    break;
                default:
                    ret = TRBOnetMobileService.Instance.Sip.PortSIPSDK.startRecord(
                        sessionId, dir,
                        timeStamp, false, 1, recFormat,
                        recv ? PortSIP.RECORD_MODE.RECORD_MODE_IN_ONLY :
                        PortSIP.RECORD_MODE.RECORD_MODE_OUT_ONLY, PortSIP.RECORD_MODE.RECORD_MODE_NONE);
                    break;
            }

            // The Java file only joins the directory and timestamp; the extension is added here to
            // match the chosen format, which is MP3 as set above.
            var path = file.Path + ".wav";
            switch (recFormat)
            {
                case PortSIP.RECORDING_FILEFORMAT.RECORDING_FILEFORMAT_MP3:
                    path = file.Path + ".mp3";
                    break;
                case PortSIP.RECORDING_FILEFORMAT.RECORDING_FILEFORMAT_AMR:
                    path = file.Path + ".amr";
                    break;
                case PortSIP.RECORDING_FILEFORMAT.RECORDING_FILEFORMAT_WAV:
                    path = file.Path + ".wav";
                    break;
            }

            // The stored path lets StopRecord find this session's file later.
            Paths.Add(sessionId, path);
            return path;
        }

        protected override void StopRecord(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (sessionId < 0 || !Paths.ContainsKey(sessionId)) return;
                var res = TRBOnetMobileService.Instance.Sip.PortSIPSDK.stopRecord(sessionId);

                // Rewriting runs in its own try block, so the session is still removed from Paths
                // and the directory still pruned if the rewrite fails.
                TryCatchMethod.ActionTryCatch(() => { MainController.Instance.SoundControl.RewriteWav(Paths[sessionId]); });
                Paths.Remove(sessionId);
                ClearRecords();
            });
        }

        public override void ClearRecords()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The setting either wipes the whole record directory or trims it by the
                // configured record-session size.
                if (AppData.CurrentRegisterService.ClearRecords)
                {
                    DataValues.DeleteDirectory(AndroidFileManager.RalrenexDirRecord);
                }
                else
                {
                    DataValues.DeleteFilesBySize(AndroidFileManager.RalrenexDirRecord,
                        (int)MainController.Instance.Settings.GetSetRecordSession);
                }
            });
        }

        public override void RemoveFile(List<RecordType> records)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (records == null) return;
                foreach (var record in records)
                {
                    // Each deletion is guarded on its own, so one failing file does not stop the
                    // rest from being deleted.
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (File.Exists(record.PathRecord))
                        {
                            File.Delete(record.PathRecord);
                        }
                    });
                }
            });
        }

        protected void ConvertAudio()
        {
        }

        public override void SaveRecent(string sipValue = "")
        {
            TryCatchMethod.ActionTryCatch(() => { MessageParser.Instance.SaveRecent(History, sipValue); });
        }

        public override int AddItem(int item, ref int position, bool withEvent = true)
        {
            var res = base.AddItem(item, ref position, withEvent);
            // -1 from the base means no item was added; otherwise the new row is shown at the top
            // of the table.
            if (res != -1)
            {
                TableRecentCalls.NewInstance.AddItem(res, 0);
            }

            return res;
        }

        protected override void ClearTable()
        {
            TryCatchMethod.ActionTryCatch(() => { TableRecentCalls.NewInstance.ClearRange(TypeSwich.RECENT); });
        }

        public override void UpdateTable(string id = "") => TryCatchMethod.ActionTryCatch(() =>
        {
            // The table is refreshed only while the recent-calls window is current.
            if (AppActivity.CurrentWindow == nameof(RecentCallsActivity))
            {
                TableRecentCalls.NewInstance.Update(id);
            }
        });


        public override List<int> AddAllData()
        {
            // The base builds the rows first; UI errors while showing them do not change the
            // returned list.
            var res = base.AddAllData();
            TryCatchMethod.ActionTryCatch(() =>
            {
                TableRecentCalls.NewInstance.AddRange(res);
                RecentCallsActivity.NewInstance().UpdateMenu();
            });
            return res;
        }

        public override List<int> AddRecordsData(int position)
        {
            // Same pattern as AddAllData, for the records of the item at this position.
            var res = base.AddRecordsData(position);
            TryCatchMethod.ActionTryCatch(() =>
            {
                TableRecentCalls.NewInstance.AddRange(res);
                RecentCallsActivity.NewInstance().UpdateMenu();
            });
            return res;
        }

        public override List<int> AddDetailData(string key)
        {
            // Same pattern as AddAllData, for the detail rows of the given key.
            var res = base.AddDetailData(key);
            TryCatchMethod.ActionTryCatch(() =>
            {
                TableRecentCalls.NewInstance.AddRange(res);
                RecentCallsActivity.NewInstance().UpdateMenu();
            });
            return res;
        }
    }
}
