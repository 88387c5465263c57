using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using UnityEngine;
#if !UNITY_EDITOR && UNITY_IOS
using System.Runtime.InteropServices;
using Kooky.EmailComposer;
#endif


namespace RecordLog
{
    public static class LogAnalysis
    {

        private class CMessage
        {
            public enum EType
            {
                Log = 0,
                Warning,
                Erorr,
            }

            private class Data : BaseDisposable
            {
                public string time;
                public EType type;
                public string message;
            }

            static List<Data> data = new List<Data>();
            public static void DataRemove()
            {
                for (int i = data.Count - 1; i >= 0; --i)
                {
                    data[i].Dispose();
                    data.RemoveAt(i);
                }
            }
            public static void Message(EType _type, string _msg)
            {
                data.Add(new Data()
                {
                    time = DateTime.Now.ToString(),
                    type = _type,
                    message = _msg,
                });
            }

        }

        #region Value
        static bool _isRecord = false;
        public static bool isRecord { get { return _isRecord; } }

        static bool _isSendEmail = true;
        public static bool isSendEmail { get { return _isSendEmail; } }

        static string lastLogPath = string.Empty;

        #endregion


        #region FuncInGame Process
        /////////////////////////////////////////////////////////////////////////
        public static void InGameStart()
        {
            _isRecord = true;
            _isSendEmail = false;
            lastLogPath = string.Empty;
            CInGameInfo.Reset();
        }

        public static void InGameEnd()
        {
            _isRecord = false;
        }
        #endregion

        #region Network Process

        static IEnumerator SendLogProcess(string path, uint uid, Action<string> callback)
        {
            LogTcpClient network = new LogTcpClient(path, uid);
            while(network.CurrentState != LogTcpClient.NetworkState.Complete)
            {
                if(network.CurrentState == LogTcpClient.NetworkState.Error)
                {
                    Debug.LogError("Network Error : " + network.error);
                    string error = network.error;
                    network.Dispose();
                    network = null;

                    if(callback != null)
                    {
                        _isSendEmail = false;
                        if (callback != null)
                            callback(error);
                    }
                    yield break;
                }
                yield return null;
            }

            network.Dispose();

            if (callback != null)
                callback(string.Empty);
        }

        static IEnumerator SendLogStackProcess(string text, uint uid, Action callback)
        {

            LogTcpClient network = new LogTcpClient(text, uid, string.Empty);
            
            while (network.CurrentState != LogTcpClient.NetworkState.Complete)
            {
                if (network.CurrentState == LogTcpClient.NetworkState.Error)
                {
                    Debug.LogError("Network Error : " + network.error);
                    network.Dispose();
                    network = null;

                    if (callback != null && callback != null)
                        callback();

                    yield break;
                }
                yield return null;
            }

            network.Dispose();

            if (callback != null)
                callback();
        }

        #endregion

        #region Log Exporting

        #region Data
        public static class CClientInfo
        {
            #region Option
            [Flags]
            public enum EOption
            {
                None = 0,       ///< 옵션 없음
                Background = 1 << 0,      ///< 인게임 효과
                Effect = 1 << 1,      ///< 이펙트 ON/OFF
                Camera = 1 << 2,      ///< 카메라 모션 블러
                Shader = 1 << 3,      ///< 쉐이터 변경
                CharacterOnOff = 1 << 4,      ///< 캐릭터 온오프

            }
            #endregion
        }

        public static class CInGameInfo
        {
            public static float net_StartPing = 0.0f;
            public static float serverTimePing = 0.0f;

            public static GAMEMODE gameMode = GAMEMODE.NONE;
            public static GAMEMODE_TYPE gameType = GAMEMODE_TYPE.NONE;
            public static string keynoteName = string.Empty;

            public static string title = string.Empty;
            public static float bgmLanth = 0;
            public static eLevelOfDifficulty Difficulty = eLevelOfDifficulty.Easy;
            public static int stageId = 0;

            public static string startingServerTime = string.Empty;
            public static string startingClientTime = string.Empty;
            public static float startingSystemSecond = 0.0f;
            public static float startingAudioSecond = 0.0f;

            public static float endTime = 0.0f;
            public static int currentNoteIndex = 0;

            static List<int[]> _characterPartsInfo = new List<int[]>();
            public static List<int[]> characterPartsInfo { get { return _characterPartsInfo; } }

            public class CNoteInfo : BaseDisposable
            {
                public eKeyNoteKind keynoteType;
                public float dataShowTime;
                public float dataTouchTime;
                public float clientShowTime;
                public float touchTime;
                public float touchErrorTiem;
                public float touchFPS;
                public float touchSystemSecond;
                public float touchAudioSecond;
                public float touchRemainingTime;
                public float touchRingScale;
                public float touchRingTime;
                public float touchDeltaTime;
                public bool isDiff;
                public eInGameJudgeType touchJudge;
            }
            static List<CNoteInfo> _nodeInfoData = new List<CNoteInfo>();
            public static List<CNoteInfo> nodeInfoData { get { return _nodeInfoData; } }

            public class CNetworkInfo : BaseDisposable
            {
                public PacketType packetType;
                public int currentNoteIndex;
                public float recvProcessingTime;
                public float systemSecond;
                public float audioSecond;
                public float remainingTime;
            }
            static List<CNetworkInfo> _networkState = new List<CNetworkInfo>();
            public static List<CNetworkInfo> networkState { get { return _networkState; } }

            public class CApplicationPauseInfo : BaseDisposable
            {
                public float restartSystemSecond;
                public float restartAudioSecond;
                public float restartRemainingTime;
                public float pauseSecond;

                public CApplicationPauseInfo()
                {
                    restartRemainingTime = endTime - Time.realtimeSinceStartup;
                }
            }
            static List<CApplicationPauseInfo> _applicationState = new List<CApplicationPauseInfo>();
            public static List<CApplicationPauseInfo> applicationState { get { return _applicationState; } }

            public static void Reset()
            {
                FramesPerSecond.Reset();

                characterPartsInfo.Clear();

                for (int i = nodeInfoData.Count - 1; i >= 0; --i)
                {
                    nodeInfoData[i].Dispose();
                    nodeInfoData.RemoveAt(i);
                }
                for (int i = networkState.Count - 1; i >= 0; --i)
                {
                    networkState[i].Dispose();
                    networkState.RemoveAt(i);
                }
                for (int i = applicationState.Count - 1; i >= 0; --i)
                {
                    applicationState[i].Dispose();
                    applicationState.RemoveAt(i);
                }
                _isRecord = true;
            }

            #region FamesPerSecond
            public static class FramesPerSecond
            {
                const float intervalTime = 1f;
                static float deltaTime = 0.0f;
                static float system_deltaTime = 0.0f;
                static float system_prevTime = 0.0f;

                static float checkTime = 0;
                static uint sum = 0;
                static uint count = 0;

                static bool init = false;

                static FramesPerSecond()
                {
                }

                public static float lowFPS
                {
                    get;
                    private set;
                }

                public static float lowDeltaTime
                {
                    get;
                    private set;
                }

                public static float lowPlaySystemSecond
                {
                    get;
                    private set;
                }

                public static float lowPlayAudioSecond
                {
                    get;
                    private set;
                }

                public static float lowRemainingTime
                {
                    get;
                    private set;
                }

                public static float lowTouchFPS
                {
                    get;
                    set;
                }

                public static float lowTouchFPS_KeynoteIndex
                {
                    get;
                    set;
                }

                public static float averageFPS { get { return sum / count; } }
                public static float averageDeltaTime
                {
                    get { return 1f / averageFPS; }
                }

                public static float systemTime_lowFPS
                {
                    get;
                    private set;
                }

                public static float systemTime_lowDeltaTime
                {
                    get;
                    private set;
                }

                public static float systemTime_lowPlaySystemSecond
                {
                    get;
                    private set;
                }

                public static float systemTime_lowPlayAudioSecond
                {
                    get;
                    private set;
                }

                public static float systemTime_lowRemainingTime
                {
                    get;
                    private set;
                }

                static void AverageCheck(float fps)
                {
                    sum += (uint)fps;
                    count++;
                }

                public static void Reset()
                {
                    lowTouchFPS = float.MaxValue;
                    lowTouchFPS_KeynoteIndex = 0f;
                    lowFPS = float.MaxValue;
                    systemTime_lowFPS = float.MaxValue;
                    checkTime = 0;
                    sum = 0;
                    count = 0;
                    deltaTime = 0;
                    system_deltaTime = 0;
                    system_prevTime = 0;
                    init = false;
                }

                public static float GetFPS()
                {
                    deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
                    return 1f / deltaTime;
                }

                public static float GetFPS_System()
                {
                    system_deltaTime += ((Time.realtimeSinceStartup - system_prevTime) - system_deltaTime) * 0.1f;
                    return 1f / system_deltaTime;
                }

                public static void Update()
                {
                    if (init == false)
                    {
                        deltaTime = Time.deltaTime;
                        system_deltaTime = system_prevTime = Time.realtimeSinceStartup - Time.deltaTime;
                        init = true;
                    }

                    float fps = GetFPS();
                    
                    if (lowFPS > fps && fps > 0 && checkTime != 0)
                    {
                        if (BubbleManager.Inst != null)
                        {
                            lowFPS = fps;
                            lowDeltaTime = deltaTime;
                            lowRemainingTime = endTime - Time.realtimeSinceStartup;
                            lowPlaySystemSecond = gameType == GAMEMODE_TYPE.BUBBLE ? (float)BubbleManager.Inst.CurrentTime : 0.0f;
                            lowPlayAudioSecond = SoundManager.Inst.PlayTime;
                        }
                        AverageCheck(fps);
                    }
                    
                    float system_fps = GetFPS_System();
                    
                    if (systemTime_lowFPS > system_fps && system_fps > 0 && checkTime != 0)
                    {
                        if (BubbleManager.Inst != null)
                        {
                            systemTime_lowFPS = fps;
                            systemTime_lowDeltaTime = deltaTime;
                            systemTime_lowRemainingTime = endTime - Time.realtimeSinceStartup;
                            systemTime_lowPlaySystemSecond = gameType == GAMEMODE_TYPE.BUBBLE ? (float)BubbleManager.Inst.CurrentTime : 0.0f;
                            systemTime_lowPlayAudioSecond = SoundManager.Inst.PlayTime;                            
                        }
                    }
                    
                    system_prevTime = Time.realtimeSinceStartup;

                    if (Time.realtimeSinceStartup > checkTime)
                    {
                        AverageCheck(fps);
                        checkTime = Time.realtimeSinceStartup + intervalTime;
                    }
                }

            }
            #endregion
        }
        #endregion

        public static void SendLog(MonoBehaviour targetCoroutine, Action<string> callback = null)
        {
            if (_isSendEmail == true)
                return;

            _isSendEmail = true;

            if (lastLogPath == string.Empty)
                lastLogPath = ExportData();

            targetCoroutine.StartCoroutine(SendLogProcess(lastLogPath, PlayerInfo.Inst.m_UID, callback));
        }

        public static void SendLogStack(MonoBehaviour targetCoroutine, string text, Action callback = null)
        {
            targetCoroutine.StartCoroutine(SendLogStackProcess(text, PlayerInfo.Inst.m_UID, callback));
        }
        static string ExportData()
        {
            string exportPath = Application.persistentDataPath + "/LogAnalysis/";
            
            if (Directory.Exists(exportPath) == false)
                Directory.CreateDirectory(exportPath);
            else
            {
                string[] files =Directory.GetFiles(exportPath);

                if(files.Length > 5)
                {
                    System.IO.File.Delete(files[0]);
                }
            }

            #region ClientInfo
            CClientInfo.EOption clientOption = CClientInfo.EOption.None;
            if (PlayerInfo.Inst.m_OnBackground == true)
                clientOption |= CClientInfo.EOption.Background;
            if (PlayerInfo.Inst.m_OnEffect == true)
                clientOption |= CClientInfo.EOption.Effect;
            if (PlayerInfo.Inst.m_OnCamera == true)
                clientOption |= CClientInfo.EOption.Camera;
            if (PlayerInfo.Inst.m_OnShader == true)
                clientOption |= CClientInfo.EOption.Shader;
            if (PlayerInfo.Inst.m_OnCharacterOnOff == true)
                clientOption |= CClientInfo.EOption.CharacterOnOff;

            float sound_delay = (PlayerPrefs.HasKey("DeviceSoundDelay") ? PlayerPrefs.GetInt("DeviceSoundDelay") : (SyncManager.DefaultDelay)) * 0.01f;

            #endregion

            #region Cal_Text
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("디바이스 정보 ================================================");
            sb.AppendLine("\r\n 디바이스 이름 : " + SystemInfo.deviceName);
            sb.AppendLine("\r\n 디바이스 모델 : " + SystemInfo.deviceModel);
            sb.AppendLine("\r\n 운영체제 : " + SystemInfo.operatingSystem);
            sb.AppendLine("\r\n 언어 : " + Application.systemLanguage.ToString());
            sb.AppendLine("\r\n 인터넷 종류 : " + (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork ? "LTE" : "Wifi"));
            sb.AppendLine("\r\n 시스템 메모리 : " + SystemInfo.systemMemorySize);
            sb.AppendLine("\r\n 밧데리 잔여량 : " + GetBatteryLevel().ToString("#.0") + "%");
            sb.AppendLine("\r\n");

            sb.AppendLine("\r\n클라이언트 정보 ================================================");
            sb.AppendLine("\r\n 버전 : " + Version.m_Version);
            sb.AppendLine("\r\n 번들 코드 : " + Version.NowBundleCode);
            sb.AppendLine("\r\n 유저 UID : " + PlayerInfo.Inst.m_UID);
            sb.AppendLine("\r\n 옵션 설정 : " + clientOption.ToString());
            sb.AppendLine("\r\n 키노트 싱크 : " + sound_delay);
            sb.AppendLine("\r\n");

            sb.AppendLine("\r\n인게임 정보 ================================================");
            sb.AppendLine("\r\n 게임모드 : " + LogAnalysis.CInGameInfo.gameMode.ToString());
            sb.AppendLine("\r\n 게임타입 : " + LogAnalysis.CInGameInfo.gameType.ToString());
            sb.AppendLine("\r\n 키노트 파일 : " + LogAnalysis.CInGameInfo.keynoteName);
            sb.AppendLine("\r\n 난이도 : " + LogAnalysis.CInGameInfo.Difficulty.ToString());
            sb.AppendLine("\r\n 스테이지 ID : " + LogAnalysis.CInGameInfo.stageId);
            sb.AppendLine("\r\n 노래제목 : " + LogAnalysis.CInGameInfo.title);
            sb.AppendLine("\r\n 노래시간 : " + string.Format("{0}:{1}", (int)(LogAnalysis.CInGameInfo.bgmLanth / 60f), (int)(LogAnalysis.CInGameInfo.bgmLanth) % 60));
            sb.AppendLine("\r\n 시작시 서버 시간 : " + LogAnalysis.CInGameInfo.startingServerTime);
            sb.AppendLine("\r\n 시작시 클라 시간 : " + LogAnalysis.CInGameInfo.startingClientTime);
            sb.AppendLine("\r\n 시작시 시스템 초 : " + LogAnalysis.CInGameInfo.startingSystemSecond);
            sb.AppendLine("\r\n 시작시 오디오 초 : " + LogAnalysis.CInGameInfo.startingAudioSecond);
            sb.AppendLine("\r\n 시작시 네트워크 핑 : " + LogAnalysis.CInGameInfo.net_StartPing);
            sb.AppendLine("\r\n 서버타임 얻어올때 핑 : " + LogAnalysis.CInGameInfo.serverTimePing);
            sb.AppendLine("\r\n 평균 FPS : " + string.Format("{0} sec , {1:0.} fps", LogAnalysis.CInGameInfo.FramesPerSecond.averageDeltaTime, LogAnalysis.CInGameInfo.FramesPerSecond.averageFPS));
            if (LogAnalysis.CInGameInfo.FramesPerSecond.lowTouchFPS != 0)
            {
                sb.AppendLine("\r\n 터치시 가장 낮은 FPS : " + string.Format("{0} sec , {1:0.} fps", 1f / LogAnalysis.CInGameInfo.FramesPerSecond.lowTouchFPS, LogAnalysis.CInGameInfo.FramesPerSecond.lowTouchFPS));
            }
            else
            {
                sb.AppendLine("\r\n 터치시 가장 낮은 FPS : " + string.Format("0 sec , 0 fps"));
            }
            sb.AppendLine("\r\n 플레이중 가장 낮은 FPS : " + string.Format("{0} sec , {1:0.} fps", LogAnalysis.CInGameInfo.FramesPerSecond.lowDeltaTime, LogAnalysis.CInGameInfo.FramesPerSecond.lowFPS));
            sb.AppendLine("\r\n 낮은 FPS시 시스템 시간 : " + LogAnalysis.CInGameInfo.FramesPerSecond.lowPlaySystemSecond);
            sb.AppendLine("\r\n 낮은 FPS시 오디오 시간 : " + LogAnalysis.CInGameInfo.FramesPerSecond.lowPlayAudioSecond);
            sb.AppendLine("\r\n 낮은 FPS시  남은 시간 : " + string.Format("{0}:{1:00}", (int)(LogAnalysis.CInGameInfo.FramesPerSecond.lowRemainingTime / 60), (int)(LogAnalysis.CInGameInfo.FramesPerSecond.lowRemainingTime) % 60));
            sb.AppendLine("\r\n 플레이중 가장 낮은 시스템 FPS : " + string.Format("{0} sec , {1:0.} fps", LogAnalysis.CInGameInfo.FramesPerSecond.systemTime_lowDeltaTime, LogAnalysis.CInGameInfo.FramesPerSecond.systemTime_lowFPS));
            sb.AppendLine("\r\n 낮은 시스템 FPS시 시스템 시간 : " + LogAnalysis.CInGameInfo.FramesPerSecond.systemTime_lowPlaySystemSecond);
            sb.AppendLine("\r\n 낮은 시스템 FPS시 오디오 시간 : " + LogAnalysis.CInGameInfo.FramesPerSecond.systemTime_lowPlayAudioSecond);
            sb.AppendLine("\r\n 낮은 시스템 FPS시  남은 시간 : " + string.Format("{0}:{1:00}", (int)(LogAnalysis.CInGameInfo.FramesPerSecond.systemTime_lowRemainingTime / 60), (int)(LogAnalysis.CInGameInfo.FramesPerSecond.systemTime_lowRemainingTime) % 60));
            sb.AppendLine("\r\n");
            sb.AppendLine("\r\n캐릭터당 파츠정보 ------------------------------------------");
            sb.AppendLine("\r\n  총 캐릭터 수 : " + LogAnalysis.CInGameInfo.characterPartsInfo.Count);
            sb.AppendLine("\r\n-------------------------------------------------");

            for (int i = 0; i < LogAnalysis.CInGameInfo.characterPartsInfo.Count; ++i)
            {
                string partsValue = string.Empty;
                for (int j = 0; j < LogAnalysis.CInGameInfo.characterPartsInfo[i].Length; ++j)
                {
                    if (j != 0)
                        partsValue += ", ";

                    partsValue += LogAnalysis.CInGameInfo.characterPartsInfo[i][j];
                }

                sb.AppendLine(string.Format("\r\n  캐릭터{0}", i + 1) + " 파츠 ID : " + partsValue);
            }

            sb.AppendLine("\r\n-------------------------------------------------");
            sb.AppendLine("\r\n 키노트 ------------------------------------------");
            sb.AppendLine("\r\n  총키노트 수 : " + LogAnalysis.CInGameInfo.nodeInfoData.Count);
            sb.AppendLine("\r\n-------------------------------------------------");
            for (int i = 0; i < LogAnalysis.CInGameInfo.nodeInfoData.Count; ++i)
            {
                CInGameInfo.CNoteInfo data = LogAnalysis.CInGameInfo.nodeInfoData[i];
                sb.AppendLine("\r\n  인덱스 : " + (i));
                sb.AppendLine("\r\n  노트타입 : " + data.keynoteType.ToString());
                sb.AppendLine("\r\n  데이터상 노출시간 : " + data.dataShowTime);
                sb.AppendLine("\r\n  데이터상 터치시간 : " + data.dataTouchTime);
                sb.AppendLine("\r\n  클라 노출시간  : " + data.clientShowTime);
                sb.AppendLine("\r\n  터치 시간 : " + data.touchTime);
                sb.AppendLine("\r\n  터치시 FPS : " + data.touchFPS);
                sb.AppendLine("\r\n  터치시 시스템 타임 시간 : " + data.touchSystemSecond);
                sb.AppendLine("\r\n  터치시 오디오 타임 시간 : " + data.touchAudioSecond);
                sb.AppendLine("\r\n  터치시 남은 시간 : " + string.Format("{0}:{1:00}", (int)(data.touchRemainingTime / 60), (int)(data.touchRemainingTime) % 60));
                sb.AppendLine("\r\n  터치시 링 크기 : " + data.touchRingScale);
                sb.AppendLine("\r\n  터치시 링 시간 : " + data.touchRingTime);
                sb.AppendLine("\r\n  터치시 델타타임 : " + data.touchDeltaTime);
                sb.AppendLine("\r\n  터치시 보정 상태 : " + data.isDiff);
                sb.AppendLine("\r\n  터치시 판정 : " + data.touchJudge.ToString());
                sb.AppendLine("\r\n-------------------------------------------------");
            }

            sb.AppendLine("\r\n 네트워크 상태 ------------------------------------------");
            sb.AppendLine("\r\n  총 통신횟수 : " + LogAnalysis.CInGameInfo.networkState.Count);
            sb.AppendLine("\r\n-------------------------------------------------");
            for (int i = 0; i < LogAnalysis.CInGameInfo.networkState.Count; ++i)
            {
                CInGameInfo.CNetworkInfo data = LogAnalysis.CInGameInfo.networkState[i];
                sb.AppendLine("\r\n  인덱스 : " + (i));
                sb.AppendLine("\r\n  패킷 타입 : " + data.packetType.ToString());
                sb.AppendLine("\r\n  리시브 후 함수처리 시간 : " + data.recvProcessingTime);
                sb.AppendLine("\r\n  시스템 시간 : " + data.systemSecond);
                sb.AppendLine("\r\n  오디오 시간 : " + data.audioSecond);
                sb.AppendLine("\r\n  남은 시간 : " + string.Format("{0}:{1:00}", (int)(data.remainingTime / 60), (int)(data.remainingTime) % 60));
                sb.AppendLine("\r\n-------------------------------------------------");
            }

            sb.AppendLine("\r\n 앱 상태 ------------------------------------------");
            sb.AppendLine("\r\n  앱이 총 내려진 횟수 : " + LogAnalysis.CInGameInfo.applicationState.Count);
            sb.AppendLine("\r\n-------------------------------------------------");
            for (int i = 0; i < LogAnalysis.CInGameInfo.applicationState.Count; ++i)
            {
                CInGameInfo.CApplicationPauseInfo data = LogAnalysis.CInGameInfo.applicationState[i];
                sb.AppendLine("\r\n  인덱스 : " + (i));
                sb.AppendLine("\r\n  다시 구동시 시스템 초 : " + data.restartSystemSecond);
                sb.AppendLine("\r\n  다시 구동시 오디오 초 : " + data.restartAudioSecond);
                sb.AppendLine("\r\n  다시 구동시 남은 시간 : " + data.restartRemainingTime);
                sb.AppendLine("\r\n  앱이 멈춘 시간 (초) : " + data.pauseSecond);
                sb.AppendLine("\r\n-------------------------------------------------");
            }

            #endregion

            #region Exporting
            string filePath = string.Format("{0}{1}_{2}.txt", exportPath, LogAnalysis.CInGameInfo.title, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-tt"));
            using (StreamWriter outputFile = File.CreateText(filePath))
                outputFile.Write(sb.ToString());

            return filePath;
            #endregion
        }

        static float GetBatteryLevel()
        {
            float batteryLevel = 0.0f;
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        using (
                            AndroidJavaObject currentactivityObject =
                                unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            using (
                                AndroidJavaObject intentFilter = new AndroidJavaObject("android.content.IntentFilter", "android.intent.action.BATTERY_CHANGED"))
                            {
                                using (AndroidJavaObject intent = currentactivityObject.Call<AndroidJavaObject>("registerReceiver", null, intentFilter))
                                {
                                    int level = intent.Call<int>("getIntExtra", "level", -1);
                                    int scale = intent.Call<int>("getIntExtra", "scale", -1);

                                    if (level == -1 || scale == -1)
                                    {
                                        return 50f;
                                    }

                                    batteryLevel = (((float)level / (float)scale) * 100.0f);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return batteryLevel;
        }

        #endregion



        public static void SendLog(string text, Action function)
        {

        }
    }
}
