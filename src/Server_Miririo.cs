/*
 * Loads the game's startup configuration from a settings server, saves the results in PlayerPrefs,
 * and also handles gift-code redemption and score upload. Once Update sees the plugin values and
 * the channel are ready, it clears IsServerGoing and runs LoadXml once. LoadXml chains coroutines
 * in a fixed order: version check, local settings, images, SDK settings, channel settings, bulk
 * prefs, then server time. Each stage adds to the static ServerProgress and reports trouble
 * through LoadFailed, LoadFailedNumber and LoadFailedWord, so other scripts can poll these
 * statics. Most downloads run only when ReloadresouceNeed is set, which happens when the server's
 * UpdateCode differs from the stored one.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;
using SimpleJSON;

public class Server_Miririo : MonoBehaviour
{
    // ======================================================
    public bool OffLineMode;
    /// <summary>
    /// When true, LoadLocalAccess reloads settings even if the stored UpdateCode matches. It is
    /// also set to true by that method, and later stages read it to decide whether to download.
    /// </summary>
    public bool ReloadresouceNeed;
    /// <summary>
    /// Gates PrintLocal output only; direct print calls elsewhere ignore it.
    /// </summary>
    public bool LogShow;
    // ======================================================
    public string serverlocal = "http://203.0.113.15/setting/giveitup2";
    public string time = "http://203.0.113.15/datetime.php";
    public string exchange = "http://203.0.113.15//op/index.php/Api/Excode/verify";
    /// <summary>
    /// Ends in "?" so UploadSorceToServerWeb appends "mac=...&amp;score=..." directly.
    /// </summary>
    public string UpLoadSocreWeb = "http://192.168.1.8/demo.cgi?";

    /// <summary>
    /// Set by UploadSorceToServerWeb from the "rank" field; int.Parse is used, so the field must be
    /// numeric.
    /// </summary>
    static public int Rank;//排名
    static public int Parcent;//百分比
    static public string Ret;//0：无上传分数过度  1：上传成功

    /// <summary>
    /// Key used to index the top level of every settings JSON; a version with no entry counts as
    /// missing data.
    /// </summary>
    public string Version = string.Empty;
    /// <summary>
    /// Must be non-empty before Update starts loading; it names the per-channel SDK and channel
    /// files and prefixes the channel pref keys.
    /// </summary>
    public string CurrentChannel = string.Empty;//when combine second publish,we need to release all channel information.
    /// <summary>
    /// Set from the version file by IsReloadNeed; only the value "1" enables the matching stage in
    /// LoadXml.
    /// </summary>
    private string isWebAccess = string.Empty;
    private string isLocalAccess = string.Empty;

    //获取设备的mac地址
    private string MyMac = string.Empty;
    // =================================================================
    // SOCKET
    public Project.Net.TCPConnectionAsync mJFsocket;
    // =================================================================
    // While loading Game,we need to call datas some 
    // =================================================================
    public static ArrayList Pid_List = new ArrayList();
    public static ArrayList Pricefloat_List = new ArrayList();
    public static ArrayList Des_List = new ArrayList();
    // =================================================================
    // During Game,we need two setting at least
    // =================================================================
    public static string isUpdataNotice = string.Empty;
    public static string isLogControl = string.Empty;
    // =================================================================
    // For checking is need update record resouce
    // =================================================================
    static string GameLocalSetting = string.Empty;
    /// <summary>
    /// Read from the root of the local settings JSON rather than from the version entry, and
    /// mirrored to the "SecurityBuff" pref.
    /// </summary>
    public static string Security = string.Empty;
    public static string Md5Swtich = string.Empty;
    public static string GameAccessName = string.Empty;
    public static string GameAccessID = string.Empty;
    public static string isSDKNeed = string.Empty;
    public static string SDKKey = string.Empty;
    public static string SDKValue = string.Empty;
    public static string SDKPay = string.Empty;
    public static string LoadFailedWord = string.Empty;
    // =================================================================
    // Server Loading Progress && Failed
    // =================================================================
    public static int ServerProgress = 0;
    /// <summary>
    /// Stage that failed: 1 for the version check or LoadXml, 2 for local settings, 4 for SDK or
    /// channel settings; -1 until a failure is recorded.
    /// </summary>
    public static int LoadFailedNumber = -1;
    public static bool LoadFailed = false;
    // =================================================================
    // isOnline
    // =================================================================
    public static bool IsOnline = false;
    // =================================================================
    // isServerRun
    // =================================================================
    public static bool IsServerGoing = false;
    // =================================================================
    // isOnlineUpdate,is forced update action,Only if error not solved,it will be no use. 
    // =================================================================
    public static string Ad_palfrom = string.Empty;
    /// <summary>
    /// Set when a stage finds no server data for this Version and no usable cached copy.
    /// </summary>
    public static bool IsOnlineUpdate = false;
    // =================================================================
    // get prize type , num
    // =================================================================
    public static string reward_type = "-1";//赠送币1
    public static string reward_num = "-1";//赠送币2
    // =================================================================

    public static bool isOnlineTime = false;
    /// <summary>
    /// Set by LoadTime: istoday when the server and device dates match, isNewDay when today differs
    /// from the stored "TodayTime".
    /// </summary>
    public static bool istoday = false;
    public static bool isNewDay = false;
    // =================================================================
    static public string ADPlatform = string.Empty;
    // =================================================================
    static public string isUpDate = string.Empty;
    // =================================================================
    static Server_Miririo sInstance;
    /// <summary>
    /// Finds the component lazily and caches it; if none exists in the scene it returns null and
    /// searches again on the next access.
    /// </summary>
    static public Server_Miririo Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType<Server_Miririo>();
            }
            return sInstance;
        }
    }
    /// <summary>
    /// Offline mode skips the server entirely, so progress is reported complete at once.
    /// </summary>
    void Start()
    {
        if (OffLineMode)
        {
            ServerProgress = 100;
        }
    }
    /// <summary>
    /// Another script sets IsServerGoing; the flag is cleared here so LoadXml starts only once per
    /// request.
    /// </summary>
    void Update()
    {
        if (IsServerGoing)
        {
            // Waits frame by frame until the plugin's MD5 and key and the channel are all known,
            // because later stages build URLs and keys from them.
            if (Plugin_Miririo.SaveAppMD5 == string.Empty || CurrentChannel == string.Empty || Plugin_Miririo.SimKey == string.Empty) return;
            IsServerGoing = false;
            StartCoroutine(LoadXml());
        }
    }
    /// <summary>
    /// Runs the stages in sequence, each awaited before the next. Example of a full online run: 10
    /// after the version check, 10 for web access, 10 for local settings, 30 inside LoadAllPNG plus
    /// 10 after it, then 10 each for SDK, channel and prefs, for a total of 100.
    /// </summary>
    IEnumerator LoadXml()
    {
        if (!OffLineMode)
        {
            IsOnline = true;
            LoadFailed = false;
            // Sets isWebAccess, isLocalAccess and the notice and log settings that the branches
            // below depend on.
            yield return StartCoroutine(IsReloadNeed());
            ServerProgress += 10;
            if (isWebAccess == "1")
            {
                yield return StartCoroutine(LoadWebAccess());
                ServerProgress += 10;
            }
            else if (PlayerPrefs.GetString("UpdateCode") != string.Empty)
            {
                ServerProgress += 10;
            }
            else
            {
                IsOnline = false;
                LoadFailed = true;
                LoadFailedNumber = 1;
                LoadFailedWord = "1:Never Load Data,Load Failed";
                PrintLocal("[LoadXml:Failed]" + LoadFailedWord);
            }
            // The local stages must run in this order: LoadLocalAccess sets ReloadresouceNeed and
            // GameLocalSetting, which the later stages read.
            if (isLocalAccess == "1")
            {
                yield return StartCoroutine(LoadLocalAccess());
                ServerProgress += 10;
                yield return StartCoroutine(LoadAllPNG());
                ServerProgress += 10;

                yield return StartCoroutine(LoadSDKSetting());
                ServerProgress += 10;
                yield return StartCoroutine(LoadChannelSetting());//channel load must in front of this
                ServerProgress += 10;
                yield return StartCoroutine(LoadAllPlayerPrefs());
                ServerProgress += 10;
                yield return StartCoroutine(LoadTime());
                // Recording the UpdateCode only after every stage has run means the next launch
                // compares against the version that was fully loaded.
                PlayerPrefs.SetString("UpdateCode", isUpDate);
            }
            else if (PlayerPrefs.GetString("UpdateCode") != string.Empty)
            {
                // 80 equals what the skipped local stages would have added (10 + 30 + 10 + 10 + 10
                // + 10).
                ServerProgress += 80;
            }
            else
            {
                IsOnline = false;
                LoadFailed = true;
                LoadFailedNumber = 1;
                LoadFailedWord = "1:Never Load Data,Load Failed";
                PrintLocal("[LoadXml:Failed]" + LoadFailedWord);
            }
        }
        else
        {
            // Offline runs leave ServerProgress at the 100 set in Start.
            IsOnline = false;
        }
    }
    /// <summary>
    /// Downloads the version file and reads the Android access switches for this Version. A version
    /// with no entry, or any download error, sets failure code 1.
    /// </summary>
    IEnumerator IsReloadNeed()
    {
        string web = serverlocal + "/GameDataLoad.json";
        var w = new WWW(web);
        yield return w;
        if (w.isDone && w.error == null)
        {
            JSONNode N = JSON.Parse(w.text);
            // A Count of zero means the file has no entry for this Version.
            if (N[Version].Count != 0)
            {
                IsOnline = true;
                isWebAccess = N[Version]["Android"]["WebAccess"].Value;
                isLocalAccess = N[Version]["Android"]["LocalAccess"].Value;
                isUpdataNotice = N[Version]["Android"]["UpdataNotice"].Value;
                isLogControl = N[Version]["Android"]["LogControl"].Value;
                PrintLocal("[IsReloadNeed:Success]");
            }
            else
            {
                IsOnline = false;
                LoadFailed = true;
                LoadFailedNumber = 1;
                LoadFailedWord = "1:Don't Have The Setting Of Version:" + Version;
                PrintLocal("[IsReloadNeed:Failed]" + LoadFailedWord);
                // Clearing both switches sends LoadXml into its cached-data or failure branches.
                isWebAccess = string.Empty;
                isLocalAccess = string.Empty;
            }
        }
        else
        {
            IsOnline = false;
            LoadFailed = true;
            LoadFailedNumber = 1;
            LoadFailedWord = "1:" + web + " error \n2:StateAccess:" + w.isDone + "\n3:Error" + w.error;
            PrintLocal("[IsReloadNeed:Failed]" + LoadFailedWord);
        }
        // Runs on every outcome; after a failure it passes whatever isLogControl held before,
        // which starts out empty.
        Plugin_Miririo._plugin.Call("FunctionL", isLogControl);
    }
    /// <summary>
    /// Fetches the local settings JSON. It reloads when the stored UpdateCode differs, when
    /// ReloadresouceNeed is already set, or when no cached copy exists; otherwise the stored values
    /// stay.
    /// </summary>
    IEnumerator LoadLocalAccess()
    {
        string web = serverlocal + "/GameLocalSetting.json";
        var w = new WWW(web);
        yield return w;
        if (w.isDone && w.error == null)
        {
            JSONNode N = JSON.Parse(w.text);
            // Saved for LoadAllPlayerPrefs, which parses it again.
            GameLocalSetting = N.ToString();
            if (N[Version].Count != 0)
            {
                isUpDate = N[Version]["UpdateCode"].Value;
                // Example: if the stored "UpdateCode" is "3" and the server sends "4", this branch
                // sets ReloadresouceNeed, so the SDK, channel and prefs stages download again.
                if (PlayerPrefs.GetString("UpdateCode") != isUpDate || ReloadresouceNeed)
                {
                    ReloadresouceNeed = true;
                    GameAccessName = N[Version]["GameAccessName"].Value;
                    PlayerPrefs.SetString("GameAccessNameBuff", GameAccessName);
                    GameAccessID = N[Version]["GameAccessID"].Value;
                    PlayerPrefs.SetString("GameAccessIDBuff", GameAccessID);
                    // Each value is also saved under a "...Buff" key, which the empty-cache checks
                    // below use to tell whether any data was ever stored.
                    Security = N["Security"].Value;
                    PlayerPrefs.SetString("SecurityBuff", Security);
                    Md5Swtich = N[Version]["GameSetting"]["Channel"]["Md5Swtich"].Value;
                    PlayerPrefs.SetString("Md5SwtichBuff", Md5Swtich);
                    PrintLocal("[LoadLocalAccess:Success]");
                }
                else if (PlayerPrefs.GetString("GameAccessNameBuff") == string.Empty && PlayerPrefs.GetString("SecurityBuff") == string.Empty)
                {
                    // This branch is reached when the codes match but nothing is cached, so the
                    // code is stored here and a full reload is forced.
                    ReloadresouceNeed = true;
                    PlayerPrefs.SetString("UpdateCode", isUpDate);
                    ReloadresouceNeed = true;
                    GameAccessName = N[Version]["GameAccessName"].Value;
                    PlayerPrefs.SetString("GameAccessNameBuff", GameAccessName);
                    GameAccessID = N[Version]["GameAccessID"].Value;
                    PlayerPrefs.SetString("GameAccessIDBuff", GameAccessID);

                    Security = N["Security"].Value;
                    PlayerPrefs.SetString("SecurityBuff", Security);
                    Md5Swtich = N[Version]["GameSetting"]["Channel"]["Md5Swtich"].Value;
                    PlayerPrefs.SetString("Md5SwtichBuff", Md5Swtich);
                    PrintLocal("[LoadLocalAccess:Reload->Success]");
                }
                else
                {
                    PrintLocal("[LoadLocalAccess]:Using Defalt,Courrent Verison " + isUpDate);
                }
            }
            else if (PlayerPrefs.GetString("GameAccessNameBuff") == string.Empty && PlayerPrefs.GetString("SecurityBuff") == string.Empty)
            {
                // No entry for this Version and nothing cached: flags a forced update and removes
                // 10 from the progress that LoadXml will add.
                IsOnlineUpdate = true;
                LoadFailed = true;
                LoadFailedNumber = 2;
                ServerProgress -= 10;
                PrintLocal(LoadFailedNumber + ":[LoadLocalAccessError]:No Data Setting,And You Hadn't Any Data With Version " + Version);
            }
            else
            {
                PrintLocal("[LoadLocalAccess]:No Data Setting,Keep Defalt");
            }
        }
        else
        {
            IsOnline = false;
            LoadFailed = true;
            LoadFailedNumber = 2;
            LoadFailedWord = "1:" + web + " error \n2:StateAccess:" + w.isDone + "\n3:Error" + w.error;
            PrintLocal("[LoadLocalAccess:Failed]" + LoadFailedWord);
        }
    }
    /// <summary>
    /// Adds 30 to progress in both branches; in reload mode it also yields one frame.
    /// </summary>
    IEnumerator LoadAllPNG()
    {
        if (ReloadresouceNeed)
        {
            int TotalNumber = 6;
            ServerProgress += 10;
            ServerProgress += 10;
            ServerProgress += 10;
            yield return null;
        }
        else
        {
            ServerProgress += 10;
            ServerProgress += 10;
            ServerProgress += 10;
        }
    }
    /// <summary>
    /// Only runs on reload. It downloads the channel's SDK file and saves the SDK switch, its keys,
    /// and a numbered list of products to prefs.
    /// </summary>
    IEnumerator LoadSDKSetting()
    {
        if (ReloadresouceNeed)
        {
            string web = serverlocal + "/SDKSetting/" + CurrentChannel + ".json";
            var w = new WWW(web);
            PrintLocal("[LoadSDKSetting]:web=" + web);
            yield return w;
            if (w.isDone && w.error == null)
            {
                JSONNode N = JSON.Parse(w.text);
                if (N[Version].Count != 0)
                {
                    // Marks the channel as having SDK data for this version, whether or not the
                    // SDK is enabled.
                    PlayerPrefs.SetString("IsSDKChannel", "1");
                    isSDKNeed = N[Version]["SDKNeed"].Value;
                    yield return StartCoroutine(SavePlayerPrefs("isSDKNeed", isSDKNeed));
                    if (isSDKNeed == "1")
                    {
                        SDKKey = N[Version]["SDKKey"].Value;
                        SDKValue = N[Version]["SDKValue"].Value;
                        SDKPay = N[Version]["SDKPay"].Value;
                        yield return StartCoroutine(SavePlayerPrefs("SDKKey", SDKKey));
                        yield return StartCoroutine(SavePlayerPrefs("SDKValue", SDKValue));
                        yield return StartCoroutine(SavePlayerPrefs("SDKPay", SDKPay));
                        // Reads PID1, PID2 and so on until an index whose paycode is empty.
                        // Example: with PID1 and PID2 defined, it saves PID1paycode,
                        // PID1pricefloat, PID1des, then the same three for PID2, and stops at
                        // PID3.
                        int countPID = 1;
                        while (true)
                        {
                            string paycode = N[Version]["PID" + countPID]["paycode"].Value;
                            if (paycode == string.Empty) break;
                            string pricefloat = N[Version]["PID" + countPID]["pricefloat"].Value;
                            string des = N[Version]["PID" + countPID]["des"].Value;
                            yield return StartCoroutine(SavePlayerPrefs("PID" + countPID + "paycode", paycode));
                            yield return StartCoroutine(SavePlayerPrefs("PID" + countPID + "pricefloat", pricefloat));
                            yield return StartCoroutine(SavePlayerPrefs("PID" + countPID + "des", des));
                            countPID += 1;
                        }
                        PrintLocal("[LoadSDKSetting:Success]");
                    }
                }
                else if (PlayerPrefs.GetString("isSDKNeed") == "1")
                {
                    // No data for this Version while an earlier run enabled the SDK, so a forced
                    // update is flagged.
                    LoadFailedNumber = 4;
                    ServerProgress -= 10;
                    IsOnlineUpdate = true;
                    PrintLocal("[LoadSDKSettingError:Never Have Data Setting Of Version " + Version + "]");
                }
                else
                {
                    PrintLocal("[LoadSDKSetting:No Data Setting Of Version " + Version + ",Keep Defalt]");
                }
            }
            else
            {
                // A download error here only sets code 4; LoadFailed and progress are left as they
                // are.
                LoadFailedNumber = 4;
                PrintLocal("[LoadSDKSetting:Failed]" + "->Don't have such SDK channel->" + CurrentChannel);
            }
        }
    }
    /// <summary>
    /// Only runs on reload. It downloads the per-channel settings file and saves each value under a
    /// key prefixed with the channel name.
    /// </summary>
    IEnumerator LoadChannelSetting()
    {
        if (ReloadresouceNeed)
        {
            string web = serverlocal + "/ChannelSetting/" + CurrentChannel + ".json";
            var w = new WWW(web);
            yield return w;
            if (w.isDone && w.error == null)
            {
                JSONNode N = JSON.Parse(w.text);
                if (N[Version].Count != 0)
                {
                    string CMd5Swtich = N[Version]["Md5Swtich"].Value;
                    string WechatShareSwitch = N[Version]["WechatShareSwitch"].Value;
                    string WechatLogo = N[Version]["WechatLogo"].Value;
                    // This local variable is only saved to prefs; the static field of the same
                    // name is not assigned here.
                    string ADPlatform = N[Version]["ADPlatform"].Value;
                    string UpdatePNG = N[Version]["UpdatePNG"].Value;
                    string UpdatePNGLink = N[Version]["UpdatePNGLink"].Value;
                    if (UpdatePNG != string.Empty)
                    {
                    }
                    // Example: for channel "abc" the key becomes "abcMd5Swtich", so each channel's
                    // values stay separate from the unprefixed keys that LoadAllPlayerPrefs
                    // writes.
                    yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "Md5Swtich", CMd5Swtich));
                    yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "WechatShareSwitch", WechatShareSwitch));
                    yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "WechatLogo", WechatLogo));
                    yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "ADPlatform", ADPlatform));
                    yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "UpdatePNG", UpdatePNG));
                    yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "UpdatePNGLink", UpdatePNGLink));
                    PrintLocal("[LoadChannelSetting:Success]");
                }
                else if (PlayerPrefs.GetString("Md5Swtich") != string.Empty)
                {
                    PrintLocal("[LoadChannelSetting:No Data Setting Of Version " + Version + ",Keep Defalt]");
                }
                else
                {
                    // No data for this Version and no "Md5Swtich" pref from an earlier
                    // LoadAllPlayerPrefs run, so the load counts as offline and needs an update.
                    ServerProgress -= 10;
                    IsOnline = false;
                    LoadFailedNumber = 4;
                    PrintLocal("[LoadChannelSettingError:Never Have Data Setting Of Version " + Version + "]");
                    IsOnlineUpdate = true;
                }
            }
            else
            {
                ServerProgress -= 10;
                IsOnline = false;
                LoadFailedNumber = 4;
                LoadFailedWord = "LoadChannelSetting:" + web + " error \n2:StateAccess:" + w.isDone + "\n3:Error" + w.error;
                PrintLocal("[LoadChannelSetting:Failed]" + LoadFailedWord);
            }
        }
    }
    /// <summary>
    /// On reload, parses the cached local settings again and copies the role range and per-channel
    /// switches into prefs under unprefixed keys.
    /// </summary>
    IEnumerator LoadAllPlayerPrefs()
    {
        if (ReloadresouceNeed)
        {
            // Depends on GameLocalSetting having been filled earlier in the same run by
            // LoadLocalAccess.
            JSONNode N = JSON.Parse(GameLocalSetting);
            //=============================
            string keyword = N[Version]["GameSetting"]["RoleList"]["Min"].Value;
            yield return StartCoroutine(SavePlayerPrefs("Min", keyword));
            keyword = N[Version]["GameSetting"]["RoleList"]["Max"].Value;
            yield return StartCoroutine(SavePlayerPrefs("Max", keyword));
            //=============================So far defalt setting in gamesetting

            //============================
            keyword = N[Version]["GameSetting"]["Channel"]["Md5Swtich"].Value;
            // These unprefixed keys act as defaults; LoadChannelSetting also checks "Md5Swtich" to
            // see whether defaults were ever stored.
            yield return StartCoroutine(SavePlayerPrefs("Md5Swtich", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["WechatShareSwitch"].Value;
            yield return StartCoroutine(SavePlayerPrefs("WechatShareSwitch", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["HW"].Value;
            yield return StartCoroutine(SavePlayerPrefs("HW", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["XM"].Value;
            yield return StartCoroutine(SavePlayerPrefs("XM", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["MZ"].Value;
            yield return StartCoroutine(SavePlayerPrefs("MZ", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["360"].Value;
            yield return StartCoroutine(SavePlayerPrefs("360", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["4399"].Value;
            yield return StartCoroutine(SavePlayerPrefs("4399", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["BAIDU"].Value;
            yield return StartCoroutine(SavePlayerPrefs("BAIDU", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["VIVO"].Value;
            yield return StartCoroutine(SavePlayerPrefs("VIVO", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["YYB"].Value;
            yield return StartCoroutine(SavePlayerPrefs("YYB", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["ANZHI"].Value;
            yield return StartCoroutine(SavePlayerPrefs("ANZHI", keyword));
            keyword = N[Version]["GameSetting"]["Channel"]["LS"].Value;
            yield return StartCoroutine(SavePlayerPrefs("LS", keyword));
            //============================So far defalt setting in gamesetting
        }
    }
    /// <summary>
    /// Yields a single frame and returns.
    /// </summary>
    IEnumerator LoadWebAccess()
    {
        yield return null;
    }
    /// <summary>
    /// On reload with a non-empty URL, downloads an image, encodes it as PNG into
    /// persistentDataPath under the keyword, and records the file path in prefs.
    /// </summary>
    IEnumerator LoadPNG(string postion, string keyword)
    {
        if (ReloadresouceNeed)
        {
            if (postion != string.Empty)
            {
                // Any existing file for this keyword is removed before the download begins.
                if (File.Exists(Application.persistentDataPath + "/" + keyword + ".qinsorce"))
                {
                    File.Delete(Application.persistentDataPath + "/" + keyword + ".qinsorce");
                }
                string keyw = postion;
                var pngwww = new WWW(postion);
                yield return pngwww;
                if (pngwww.isDone && pngwww.error == null && pngwww.texture != null)
                {
                    // Encoding the downloaded texture writes PNG bytes whatever format the server
                    // sent.
                    byte[] byt = pngwww.texture.EncodeToPNG();
                    File.WriteAllBytes(Application.persistentDataPath + "/" + keyword + ".qinsorce", byt);
                    // Stores the full path under "LoadPNG" + keyword, so readers find the file
                    // through prefs.
                    PlayerPrefs.SetString("LoadPNG" + keyword, Application.persistentDataPath + "/" + keyword + ".qinsorce");
                    PrintLocal("[LoadPNG]->LoadPNG" + keyword);
                }
            }
        }
    }
    /////////////////////////////////////////////////////////
    /// SAVE
    /////////////////////////////////////////////////////////
    IEnumerator SavePlayerPrefs(string keyword, string keyvalue)
    {
        // Each save is followed by one frame's wait, so a chain of saves spreads across frames
        // instead of stalling a single frame.
        PlayerPrefs.SetString(keyword, keyvalue);
        yield return null;
    }
    /// <summary>
    /// Gets the server's date and compares it with the device date to decide whether today is a new
    /// day for the daily sign-in and popup flags.
    /// </summary>
    IEnumerator LoadTime()
    {
        var w = new WWW(time);
        yield return w;
        if (w.isDone && w.error == null)
        {
            DateTime serverDT = Convert.ToDateTime(w.text);
            // Day difference of server date minus device date; 0 means same calendar day, 1 means
            // the server is a day ahead.
            int ts = (serverDT.Date - System.DateTime.Now.Date).Days;


            if (ts == 0)
            {
                istoday = true;
            }
            else
            {
                istoday = false;
            }
            if (istoday == true)
            {
                // The daily logic runs only when the dates agree, so a device whose clock is on
                // another day gets no new-day flags.
                if (PlayerPrefs.GetString("TodayTime") == string.Empty)
                {
                    PlayerPrefs.SetString("TodayTime", serverDT.Date.ToString("yyyy-MM-dd"));
                    isNewDay = true;
                }
                else if (DateTime.Now.ToString("yyyy-MM-dd") != PlayerPrefs.GetString("TodayTime"))
                {
                    // Stores the server date in the same yyyy-MM-dd format that the comparison
                    // above uses.
                    PlayerPrefs.SetString("TodayTime", serverDT.Date.ToString("yyyy-MM-dd"));
                    isNewDay = true;
                }
                else
                {
                    isNewDay = false;
                }

                if (isNewDay == true)
                {
                    // On a new day, the sign-in flag and the daily popup flag are set for other
                    // scripts to read.
                    PlayerPrefs.SetString("Signed", "1");
                    PlayerPrefs.SetInt("DailyPopShow",1);
                }
            }


            // A successful time fetch marks the whole load as online, even after an earlier stage
            // failed.
            isOnlineTime = true;
            IsOnline = true;//means sucessful
        }
        else
        {
            isOnlineTime = false;//means failed
            IsOnline = false;//means failed
        }

    }
    //兑换礼品码
    public IEnumerator Gift_GetPid(string code)
    {
        // Callers can poll reward_type; it stays "-1" unless the server answers with errorcode
        // "0".
        reward_type = "-1";
        string url = exchange;

        var form = new WWWForm();
        form.AddField("appid", GameAccessName);
        form.AddField("accesstoken", reward_num);
        form.AddField("code", code);

        // Posts appid, accesstoken and code as form fields to the exchange endpoint.
        WWW getData = new WWW(url, form);
        yield return getData;
        if (getData.error != null)
        {
            yield return null;
        }
        else
        {
            JSONNode N = JSON.Parse(getData.text);
            string errorcodeString = N["errorcode"].Value;
            // Any non-zero or missing errorcode leaves both reward fields as they were, with
            // reward_type still "-1".
            if (errorcodeString == "0")
            {
                reward_type = N["reward_type"].Value;
                reward_num = N["reward_num"].Value;
                print("valueString=" + reward_type + "errmsgString=" + reward_num);
            }
            else
            {
                yield return null;
            }
        }
        yield return null;
    }
    /// <summary>
    /// Routes diagnostic messages through the LogShow switch.
    /// </summary>
    public void PrintLocal(string msg)
    {
        if (LogShow)
        {
            print(msg);
        }
    }
    /// <summary>
    /// Builds an identifier and sends a score through the socket network instance, then listens for
    /// the reply.
    /// </summary>
    public void UploadSorceToServer(int MyScore)
    {
        //获取
        System.Net.NetworkInformation.NetworkInterface[] fNetworkInterface = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
        //遍历
        foreach (System.Net.NetworkInformation.NetworkInterface n in fNetworkInterface)
        {
            // Overwritten on each pass, so the final value comes from the last interface in the
            // list, plus the stored user ID.
            MyMac = n.GetPhysicalAddress().ToString() + PlayerPrefs.GetString("TencentUserID");
            print("Mac = " + n.GetPhysicalAddress().ToString());
        }

        int sessionId = 1;
        pelvavio.game.MessageUploadScoreReq body = new pelvavio.game.MessageUploadScoreReq()
        {
            mac = MyMac,
            newscore = MyScore
        };
        Project.Net.NetworkInstance.instance.SendProtocol(sessionId, body);
        // Removing before adding keeps a single subscription when scores are uploaded repeatedly.
        Project.Net.NetworkInstance.instance.receiveHandler -= Receive;
        Project.Net.NetworkInstance.instance.receiveHandler += Receive;
    }
    /// <summary>
    /// Responds only to upload-score notices; any other message type casts to null and is ignored.
    /// </summary>
    private void Receive(object ob, EventArgs ar)
    {
        pelvavio.game.MessageUploadScoreNoti N = ob as pelvavio.game.MessageUploadScoreNoti;
        if (N != null)
        {
            PrintLocal("percent->" + N.percent + " rank->" + N.rank);
        }
    }
    /// <summary>
    /// HTTP upload of a score: it sends the device identifier plus stored user ID and the score,
    /// then reads ret, percent and rank.
    /// </summary>
    IEnumerator UploadSorceToServerWeb(int MyScore)
    {
        MyMac = SystemInfo.deviceUniqueIdentifier.ToString() + PlayerPrefs.GetString("TencentUserID");
        print("Mac = " + MyMac);

        // The identifier and score are added as query parameters without escaping.
        string web = UpLoadSocreWeb + "mac=" + MyMac + "&score=" + MyScore;



        var w = new WWW(web);
        yield return w;
        if (w.isDone && w.error == null)
        {
            JSONNode N = JSON.Parse(w.text);

            string Bank_ret = N["ret"].Value;
            string Bank_percent = N["percent"].Value;
            string Bank_rank = N["rank"].Value;

            Ret = Bank_ret;
            // int.Parse throws on an empty or non-numeric value, which would end the coroutine
            // before RankShow starts.
            Rank = int.Parse(Bank_rank);
            Parcent = int.Parse(Bank_percent);

            print("Ret=" + Ret);
            print("Parcent=" + Parcent);
            print("Rank=" + Rank);


            // The rank display starts only after Ret, Rank and Parcent have been set.
            StartCoroutine(EndGameScript.egs.RankShow());

        }
    }
    /// <summary>
    /// Public entry for the HTTP upload; it starts the coroutine on this component.
    /// </summary>
    public void UploadSorce(int MyScore)
    {
        StartCoroutine(UploadSorceToServerWeb(MyScore));

    }
}
