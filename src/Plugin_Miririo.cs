/*
 * Bridges the Unity game to an Android Java plugin and to the Umeng analytics SDK, holding the
 * shared state in public static fields that other game scripts read and set. Awake fetches the
 * Java object, stores the signature and carrier keys, registers the channel and raises
 * Server_Miririo.IsServerGoing. Update then polls Server_Miririo.ServerProgress and runs the
 * one-time game, carrier, channel and ad setup once it reaches 100. Purchases, redeem codes, ads,
 * sharing and Tencent login are sent to Java through _plugin.Call, and the public methods that
 * take a string record the results in the static fields.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections.Generic;

/// <summary>
/// One instance is expected in the scene; Instance finds it on demand, and all Java calls share the
/// static _plugin handle.
/// </summary>
public class Plugin_Miririo : MonoBehaviour
{
	//接口调用
	public static AndroidJavaObject _plugin;
	public static Plugin_Miririo pInstance;
	/// <summary>
	/// The enum values are coin = 0, tools = 1 and dimand = 2; LoadPid compares the parsed
	/// reward_type only against coin.
	/// </summary>
	private enum TypeOfCode
	{
		coin,
		tools,
		dimand
	}

	//——————Editor/Debug部分
	public static string channel = "0";
    public static string spread = "0";
    public static string startstate = "0";
    public static string ad = "0";
    public static string show_cp_value = string.Empty;
    public static string show_tt_value = string.Empty;
    public static string show_wt_value = string.Empty;
    public static string show_ts_value = string.Empty;
    
    //——————计费点部分
    public static string PidKey = string.Empty;
    public static string strProductId = string.Empty;
	public static string ydpid = string.Empty;
	/// <summary>
	/// Holds the item name passed to the last Buy call, so BuySuccess and BuyFail can tell which
	/// item the result belongs to.
	/// </summary>
	public static string WorkingPid = string.Empty;
	public static string ltpid = string.Empty;
	public static string dxpid = string.Empty;
	public static string channelpid = string.Empty;

	public static string desc = string.Empty;
	public static string price = string.Empty;
	/// <summary>
	/// Starts at 6 for the magic ball in Buy; it is replaced by the server price only when
	/// isSDKNeed is "1" and the game is online.
	/// </summary>
	public static float pricefloat = 0f;
	public static int testint = 0;

	//——————CP部分
	public static ArrayList Ktplaylist = new ArrayList();
	
	public static string TotalLeader="暂无数据，请连接网络";
	public static string CoinLeader="暂无数据，请连接网络";
	public static string ScoreLeader="暂无数据，请连接网络";
	public static string AcivLeader="暂未开放,即将到来";
	
	public static int totalstars=0;
	public static int totaltires=0;
	public static int totalpoints=0;
	public static bool KtLogin = false;
	
	public static int am=1;
	
	public static string savemytotalinfo="   暂无数据";
	public static string savemycoininfo="   暂无数据";
	public static string savemyscoreinfo="   暂无数据";
	public static string savemyachiinfo="   暂无数据";
	
	public static int costRMB = 0;
	public static bool isAddChar = true;
	
	//——————MD5部分
	public static bool isSigned = false;
	public static string yz = string.Empty;
	public static string fix = string.Empty;
	public static bool MD5March = false;
	public static bool isFirstSetting = true;
	public static bool OnceSuccessful = false;
	public static bool OnceFailed = false;
	public static bool OneExchange = false;
	/// <summary>
	/// Filled by SetSignedKey during Awake; GameInit compares it with the saved SecurityBuff
	/// string.
	/// </summary>
	public static string SaveAppMD5 = string.Empty;
	/// <summary>
	/// Carrier selector for Buy: "1" picks ydpid, "2" ltpid, "3" dxpid, and any other value falls
	/// back to ydpid. Awake sets it to "1".
	/// </summary>
	public static string SimKey = string.Empty;
	/// <summary>
	/// Prefix for PlayerPrefs keys; for example "PID24" reads "PID24paycode", "PID24pricefloat" and
	/// "PID24des".
	/// </summary>
	public static string pidcount = string.Empty;
	public static string userid = string.Empty;

	//——————广告部分
	public static bool isadneed = true;
	public static string ADPostion = string.Empty;
	public static string ADType = string.Empty;
	/// <summary>
	/// Read only by ShowFailed, where the value 3 shows the "no more ads today" message; it starts
	/// at -1.
	/// </summary>
	public static int curentevent = -1;
	public static bool isGftBuy = false;

	//——————sdk登陆部分
	public static bool iswechatlogin = false;
	public static bool isQQlogin = false;
	public static bool isdiffwechatlogin = false;
	public static bool isdiffQQlogin = false;

	//——————sdk部分
	public static string Prepared = string.Empty;
	public static string VideoAdReady = string.Empty;
	public static bool BannerOK = false;

	/// <summary>
	/// Looks the component up lazily and caches it; it returns null if no Plugin_Miririo exists in
	/// the loaded scene.
	/// </summary>
	public static Plugin_Miririo Instance
	{
		get
		{
			//检查引用性，如果为空则查找实例，保证当前只有一个实例在运行
			if(pInstance == null) pInstance = FindObjectOfType<Plugin_Miririo>();
			return pInstance;
		}
	}

	#region Unity主体
	/// <summary>
	/// The order matters: the Java handle must exist first, then the keys and channel are set, and
	/// only then is the server flagged to start, which lets Update's progress checks pass.
	/// </summary>
	void Awake ()
	{
		//检查插件是否获取。
		GetAndroidInstance ();
		//检查并向安卓端发送设置信号
		AndroidFunction();
		//检查服务器运行状态
		ServerStart ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		//首次启动数据
		if (Server_Miririo.ServerProgress == 100 && isFirstSetting) {
			// The flag is cleared before GameInit runs, so the security check happens once per
			// session even though ServerProgress stays at 100.
			isFirstSetting = false;
			GameInit();
		}
		// 检查是否下载成功SDK完成
		if (SplashScreenManager.isspalshfinished && Server_Miririo.ServerProgress == 100) {
			print(Server_Miririo.isSDKNeed+" "+Server_Miririo.SDKKey+" "+Server_Miririo.SDKValue);
			// Clearing the splash flag makes the carrier and channel setup run only once for each
			// time the splash screen reports it has finished. Carriers take live Server_Miririo
			// values, while the channel takes the copies saved in PlayerPrefs.
			SplashScreenManager.isspalshfinished=false;
			InitCarriers (Server_Miririo.isSDKNeed, Server_Miririo.SDKKey, Server_Miririo.SDKValue);
			InitChannel (PlayerPrefs.GetString ("isSDKNeed"), PlayerPrefs.GetString ("SDKKey"), PlayerPrefs.GetString ("SDKValue"));
		}

		// 检查是否接受AD下载成功
		if (PlayerPrefs.GetString (Server_Miririo.Instance.CurrentChannel + "ADPlatform") != string.Empty && isadneed && Server_Miririo.ServerProgress == 100) {
			// Latched off so InitAd runs once, as soon as the channel-specific "ADPlatform"
			// preference is not empty and the server is ready.
			isadneed = false;
			InitAd (PlayerPrefs.GetString (Server_Miririo.Instance.CurrentChannel + "ADPlatform"));
		}

		// Wipes all saved preferences, but only when F1 is pressed while Server_Miririo LogShow is
		// on.
		if (Input.GetKeyDown (KeyCode.F1) && Server_Miririo.Instance.LogShow) {
			PlayerPrefs.DeleteAll();
			PrintLocal("PlayerPrefs.DeleteAll()");
		}
	}
	#endregion

	#region Android端（0.0.0）
	
	#region 安卓端Unity根据设置初始化代码
	
	/// <summary>
	/// 获取ANDROID端实例
	/// </summary>
	public void GetAndroidInstance ()
	{
		//为主类赋值含有JAVA MAIN 方法的安卓端 JAR 资源。
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.dalbetra.unitygame.MainActivity")) {
			// Static getInstance on the Java class returns the object used by all later _plugin
			// calls. The AndroidJavaClass is disposed by the using block, but the returned object
			// stays valid.
			_plugin = jc.CallStatic<AndroidJavaObject> ("getInstance");
		}
	}

	/// <summary>
	/// 安卓端方法集合。
	/// </summary>
	public void AndroidFunction ()
	{
		//发送签名字符串
		SetSignedKey("3082038930820271a003020102020413ab6e32300d06092a864886f70d01010b05003074310e300c0603550406130568656c6c6f3112301006035504080c09e69c9de998b3e58cba310f300d06035504070c06e58c97e4baac31153013060355040a0c0ce4b89ce59381e8a5bfe5b09a31153013060355040b0c0ce4b89ce59381e8a5bfe5b09a310f300d06035504030c06e5a79ce68caf3020170d3132303731373031303835395a180f32303637303432303031303835395a3074310e300c0603550406130568656c6c6f3112301006035504080c09e69c9de998b3e58cba310f300d06035504070c06e58c97e4baac31153013060355040a0c0ce4b89ce59381e8a5bfe5b09a31153013060355040b0c0ce4b89ce59381e8a5bfe5b09a310f300d06035504030c06e5a79ce68caf30820122300d06092a864886f70d01010105000382010f003082010a02820101008cc3c941eee79c485165685a2bda1a4b744a313ba2deab2eebfbde39536c2d0b7184cc4b75b49ef13cef8b9adb62d00b32bf8010f59cf99ea35ac5b530ef6c3e3efe45ab34a377f67fcdb7bf351eee52c3cf30230f026a279b89a2aead9e3599cffdf44934df09d43b56a32293bf36feac8a4093573e585ad19c088115ed47a9c7bef2ce5d7b42fba6dc9419e5a7b61a65a16bc5165b02f516135b31be080805b4632395ed1d645d0b8e29c4331fe1d5fb8a9b0ec246ca4e909c64b617f4481688ef168c427689b4fa0d32d0951bea0ce514569a48cbedae89e109759396cf08811d4eaf9c3694b3ea892a57e55dd65621d2060598f2844203b0c5c93fb1c1150203010001a321301f301d0603551d0e04160414c94d954b5ec46e5dd8f88b54b55558a4444c8ee5300d06092a864886f70d01010b05000382010100856306850e5b491464e5608e6bccf133a7ece09c8e3427f57558400de5fbe08c8c353a912e20d58fe48b2ad9407997cf84149f1612e45a4b57f0098ac2db38bbce7bd5cb5d178e15f5906550e58ff711ba28ea2f58e000ee82fd8df62ff7f580465892631eb11837f3cfda295ae629dd68d77e92ec11cb672cfe4fe27e9b1282072faace9804eea2d94d6e78b64483c94e6476394ca5dd65f13a69d55e1c1a604356eb7dea738375600bbff0b456208ca27a174a5bd39f9bea6de25d509ca6922e1903f946abb74c3ce44dd27b021d1d82a5c02085c1810a0aeaca0c1a9e8d5cdf05fa8c029adeed40a5030366426fcc7ba7fbb8cbfad6f772c595f86c811888");
		//发送通讯商代码
		SetKey("1");
		//检测渠道名称并发送渠道，初始化应用ID
		GetAppKind(Server_Miririo.Instance.CurrentChannel);
	}
		
	/// <summary>
	/// 设置签名字符串MD5的KEY
	/// </summary>
	/// <param name="key">Key.</param>
	private void SetSignedKey(string key){
		// The key passed in only becomes meaningful later, when GameInit compares it with the
		// stored SecurityBuff value.
		SaveAppMD5 = key;
	}
		
	/// <summary>
	/// 设置通讯商代码
	/// </summary>
	/// <param name="carrierskey">Carrierskey.</param>
	private void SetKey(string carrierskey){
		SimKey = carrierskey;
	}
		
	/// <summary>
	/// 公布渠道
	/// </summary>
	/// <param name="channel_get">Channel_get.</param>
	private void GetAppKind(string channel_get){
		// Writes the channel back into Server_Miririo before starting Umeng, so the analytics
		// channel and the game's channel are the same string.
		Server_Miririo.Instance.CurrentChannel=channel_get;
		StartWithAppKeyAndChannelId ("YOUR_UMENG_APPKEY", channel_get);// 初始化友盟渠道和ID
		Debug.Log ("channel_get=" + channel_get);
	}
	
	/// <summary>
	/// 开始服务器运行
	/// </summary>
	public void ServerStart(){
		//通知服务器开启
		Server_Miririo.IsServerGoing = true;
	}
	#endregion

	/// <summary>
	/// 退出游戏。
	/// </summary>
	/// <param name="isChannelPid">If set to <c>true</c> is channel pid.</param>
	public void Exit (bool isChannelPid)
	{
		// The parameter is overwritten from the IsSDKChannel preference, so the caller's value is
		// ignored; the Java ExitGame call does not receive it.
		if (PlayerPrefs.GetString ("IsSDKChannel") != "1") {
			isChannelPid = false;
		} else {
			isChannelPid = true;
		}

		_plugin.Call("ExitGame");
	}
		
	/// <summary>
	/// 初始化运营商集合
	/// </summary>
	/// <param name="channellock">Channellock.</param>
	/// <param name="channelkey">Channelkey.</param>
	/// <param name="channelvalue">Channelvalue.</param>
	public static void InitCarriers (string channellock, string channelkey, string channelvalue)
	{
		// channellock is only logged here; unlike InitChannel, carriers are always sent to Java.
		Instance.PrintLocal ("InitCarriers_plugin ->channellock=" + channellock + " channelkey=" + channelkey + " channelvalue=" + channelvalue);

		// The wxInfo preference makes this offline-data notice appear only once per install or
		// PlayerPrefs wipe.
		if (PlayerPrefs.GetString ("wxInfo") != "1") {
			PlayerPrefs.SetString("wxInfo","1");
			Message("单机游戏，数据无法同步到其他设备；卸载游戏会导致数据丢失。");
		}
	
		_plugin.Call ("InitCarriers", channelkey, channelvalue);
	}
		
	/// <summary>
	/// 初始化渠道。
	/// </summary>
	/// <param name="channellock">Channellock.</param>
	/// <param name="channelkey">Channelkey.</param>
	/// <param name="channelvalue">Channelvalue.</param>
	public static void InitChannel (string channellock, string channelkey, string channelvalue)
	{
		// Channel setup is sent only when the lock string is "true" or "1", and never for the
		// "wxgame" channel.
		if (channellock == "true" || channellock == "1") {
			Debug.Log("InitChannel_1");
			if (Server_Miririo.Instance.CurrentChannel!="wxgame"){
				Debug.Log("InitChannel");
				Instance.PrintLocal ("InitChannel_plugin ->channellock=" + channellock + " channelkey=" + channelkey + " channelvalue=" + channelvalue);
			
				_plugin.Call ("InitChannel", channelkey, channelvalue);
			}
		}
	}
		
	/// <summary>
	/// 初始化广告。
	/// </summary>
	/// <param name="platform">Platform.</param>
	public static void InitAd (string platform)
	{
		// Runs once per session because Update clears isadneed before calling it.
		Instance.PrintLocal ("InitAd=" + platform);
		_plugin.Call ("InitAd", platform);
	}
		
	/// <summary>
	/// 当前通讯商是否需要
	/// </summary>
	/// <returns><c>true</c>, if carrier need was ised, <c>false</c> otherwise.</returns>
	/// <param name="channelname">Channelname.</param>
	public bool isCarrierNeed (string channelname)
	{
		// A null or unknown name falls to default, so only "xm" reports that no carrier is needed.
		switch (channelname) {
		case "xm":
			{
				return false;
			}
			
		default:
			{
				return true;
			}
		}
	}

	/// <summary>
	/// 打印本地消息
	/// </summary>
	/// <param name="msg">Message.</param>
	public void PrintLocal (string msg)
	{
		// Logging is on if either the inspector flag is set or the server-sent isLogControl equals
		// "1".
		if (Server_Miririo.Instance.LogShow || Server_Miririo.isLogControl=="1") {
			print (msg);
		}
	}
	
	/// <summary>
	/// 提交订单
	/// </summary>
	/// <param name="SavePid">Save pid.</param>
	/// <param name="isChannelPid">If set to <c>true</c> is channel pid.</param>
	public void Buy (string SavePid, bool isChannelPid)
	{
		// Channel billing is forced off unless IsSDKChannel is "1"; offline mode below can turn it
		// back on.
		if (PlayerPrefs.GetString ("IsSDKChannel") != "1") {
			isChannelPid = false;
		}

		//测试情况下的计费点-第三方断网
		if (Server_Miririo.Instance.OffLineMode) {
			// Offline mode forces channel billing and overwrites SDKPay with "0,1", which becomes
			// the last two fields of the product string.
			isChannelPid = true;
			PlayerPrefs.SetString("SDKPay","0,1");
		}

		// Saved before the switch so the result callbacks can match it. For an unknown name no
		// case runs, and the carrier ids, desc, price and pidcount keep their values from the
		// previous call.
		WorkingPid = SavePid;
		switch (SavePid) {
		case "魔 法 球":
			{
				ydpid = "008";
				ltpid = "008";
				dxpid = "TOOL8";
				desc = "魔法球";
				pricefloat = 6;
				pidcount = "PID24";
				break;
			}
		}
		// SimKey is "1" from Awake, so strProductId normally starts as ydpid, for example "008".
		switch (SimKey) {
		case "1":
			{
				strProductId = ydpid;
				break;
			}
		case "2":
			{
				strProductId = ltpid;
				break;
			}
		case "3":
			{
				strProductId = dxpid;
				break;
			}
		default:
			{
				strProductId = ydpid;
				break;
			}
		}
		PrintLocal (PlayerPrefs.GetString ("isSDKNeed"));

		// Online with isSDKNeed "1", the paycode, price and description come from preferences
		// keyed by pidcount. float.Parse throws if "PID24pricefloat" is empty or not a number.
		if (PlayerPrefs.GetString ("isSDKNeed") == "1" && !Server_Miririo.Instance.OffLineMode) {
			strProductId=strProductId+"," + PlayerPrefs.GetString (pidcount + "paycode");
			pricefloat=float.Parse(PlayerPrefs.GetString (pidcount + "pricefloat"));
			desc=PlayerPrefs.GetString (pidcount + "des");
		}

		// Offline example for the magic ball: "008", then ",<PID24paycode>", then ",0,1" from
		// SDKPay, with pricefloat left at 6.
		if (Server_Miririo.Instance.OffLineMode) {
			strProductId=strProductId+"," + PlayerPrefs.GetString (pidcount + "paycode");
		}
			
		//是否通过通讯商计费
		strProductId=strProductId+"," + PlayerPrefs.GetString ("SDKPay");

		// channelpid is only printed; nothing in this method assigns it.
		print ("[DEFAULT]->Buy()->channelpid=" + channelpid + "pricefloat=" + pricefloat + "desc=" + desc + " isChannelPid=" + isChannelPid);

		// Java receives the comma-joined product string, the description, the price and the
		// channel flag in that order.
		_plugin.Call ("purchaseProduct", strProductId, desc, pricefloat, isChannelPid);
	}
		
	/// <summary>
	/// IAP计费结果
	/// </summary>
	/// <param name="none">None.</param>
	private void BuySuccess (string none)
	{

		// Marks the player as paying before the item check, so it is set for any successful
		// result, even if WorkingPid is unknown.
		PlayerPrefs.SetInt ("PaiedUser", 1);
		PrintLocal ("[BuySuccess]->" + WorkingPid);
		// The item is granted by IAPpay.iPay.GetCharacter, and OnceSuccessful is raised for other
		// scripts to poll.
		switch (WorkingPid) {
		case "魔 法 球":
			{
				DebugCanvas.resultstring="成功购买魔法球";
				OnceSuccessful=true;
				IAPpay.iPay.GetCharacter();
				break;
			}
		}
	}
	
	/// <summary>
	/// 计费失败
	/// </summary>
	/// <param name="none">None.</param>
	private void BuyFail (string none)
	{
		// Only reports the failure text; WorkingPid is left unchanged.
		switch (WorkingPid) {
		case "魔 法 球":
			{
				DebugCanvas.resultstring="失败购买魔法球";
				break;
			}
		}

	}
		
	private void Gift (string code)
	{
	}
	#endregion
	
	#region 兑换码部分
	
	/// <summary>
	/// Asks the Java side to start the redeem flow; the code comes back later through
	/// ExchangeString.
	/// </summary>
	public static void Exchange(){
		
		_plugin.Call("Exchange");
	}
	
	public void ExchangeString(string pid){
		// A coroutine is needed because LoadPid yields until the web request finishes.
		StartCoroutine(LoadPid(pid));
	}
	
	private IEnumerator LoadPid(string code){
		// Reset to "-1" first, so a network error or a nonzero errorcode leaves it there and ends
		// in OnceFailed below.
		Server_Miririo.reward_type="-1";
		string url=Server_Miririo.Instance.exchange;
		WWWForm form = new WWWForm ();
		// The app id comes from the GameAccessNameBuff preference.
		form.AddField ("appid",PlayerPrefs.GetString("GameAccessNameBuff"));
		form.AddField ("accesstoken","YOUR_ACCESS_TOKEN");
		form.AddField ("code",code);
		
		WWW getData = new WWW (url, form);
		yield return getData;
		// A transport error sets OnceFailed, then still falls through to the reward_type check,
		// which sets it again because "-1" parses to -1.
		if(getData.error!=null){
			OnceFailed=true;
		}else{
			SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse (getData.text);
			string errorcodeString=N["errorcode"].Value;
			
			// Only errorcode "0" copies the reward type and amount into Server_Miririo.
			if (errorcodeString=="0"){
				Server_Miririo.reward_type=N["reward_type"].Value;
				Server_Miririo.reward_num=N["reward_num"].Value;
				PrintLocal("Server_Miririo.reward_type="+Server_Miririo.reward_type+" Server_Miririo.reward_num="+Server_Miririo.reward_num);
				
			}else{
				// Waits one frame and then continues to the type check with reward_type still
				// "-1".
				yield return null;
			}
		}
		
		
		// Only type 0 (coin) counts as success and raises OneExchange. Types 1, 2 and -1 set
		// OnceFailed, and a non-numeric reward_type makes int.Parse throw.
		if (int.Parse(Server_Miririo.reward_type)==(int)TypeOfCode.coin)
		{
			print("TypeOfCode.coin=" +(int)TypeOfCode.coin+" Server_Miririo.reward_type ="+Server_Miririo.reward_type);
			OneExchange=true;
		}else{
			OnceFailed=true;
		}
	}
	#endregion
	
	#region 公告
	
	public static void Message(string unitynews){
		_plugin.Call("Message",unitynews);
	}
	
	#endregion
	
	#region 安全部分
	public void GameInit(){
		// MD5March ends up true only if the saved SecurityBuff equals SaveAppMD5 and both the
		// global and the channel Md5Swtich preferences are "1".
		if (PlayerPrefs.GetString ("SecurityBuff") == SaveAppMD5) {
			MD5March=true;
			
		} 
		// Either switch not being "1" clears the match, so a matching key alone is not enough.
		if (PlayerPrefs.GetString ("Md5SwtichBuff") != "1" || PlayerPrefs.GetString (Server_Miririo.Instance.CurrentChannel + "Md5Swtich") != "1") {
			MD5March =false;
		}
		PrintLocal ("[Security]->" + MD5March);
	}
	
	#endregion

	#region 借口部分

	#region 广告部分
	public void ShowAd(int eventcode){
	}

	public void show_insert(){
		// The wxgame channel uses a separate Java ad call; every other channel uses show_insert.
		if (Server_Miririo.Instance.CurrentChannel == "wxgame") {
			_plugin.Call("ShowTencentAd");
		}else{
			_plugin.Call("show_insert");
		}
		
	}
	public void show_banner(){
		_plugin.Call("show_banner");
	}

	public void show_push(){
		_plugin.Call("show_push");
	}

	public void show_out(){
		_plugin.Call("show_out");
	}

	public void show_video(){
		_plugin.Call("show_video");
	}

	
	/// <summary>
	/// 广告奖励
	/// </summary>
	/// <returns>The ad.</returns>
	/// <param name="eventcode">Eventcode.</param>
	public string RewardAd(int eventcode){
		return "0";
	}

	/// <summary>
	/// 再次调用插屏广告
	/// </summary>
	/// <param name="url">URL.</param>
	public void Reshow_insert(string url){
		// The Umeng label is built from the current ADPostion, so it must be set before this
		// callback arrives.
		Announcement.Instance.ReShow (url);
		Event ("AD", ADPostion + "_Reshow_insert");
	}

	/// <summary>
	/// 点击上传
	/// </summary>
	public void UploadClick(){
		// The Umeng event is logged before Java is told about the click.
		Event ("AD", ADPostion + "_UploadClick");
		_plugin.Call("uploadclick");
	}
	
	/// <summary>
	/// 是否有广告匹配
	/// </summary>
	public void ShowFailed(){
		print("ShowFailed->false");

		Event ("AD", ADPostion + "_ShowFailed_"+ADType);
		
		// The daily-limit message is shown only when curentevent is 3; other values just log the
		// failure.
		if (curentevent==3) {
			Message("今天没有广告了，请明天再试");
		}
	}
	
	/// <summary>
	/// 试玩成功
	/// </summary>
	public void InstallAPPFinished(){
		// RewardAd returns "0", so the message shows 0 coins and reward_num is set to "0".
		print("InstallAPPFinished="+RewardAd(3));
		
		Message("安装成功，奖励"+RewardAd(3)+"金币");
		Event ("AD", ADPostion + "_InstallAPPFinished_"+ADType);
		OneExchange=true;
		Server_Miririo.reward_num=RewardAd(3);

	}
	/// <summary>
	/// 试玩奖励
	/// </summary>
	public void OpenAPPFinished(){
		Event ("AD", ADPostion + "_OpenAPPFinished_"+ADType);
	}

	#endregion

	#region  分享部分
	public void SharePNG(string imagePath, bool istimeline){
		_plugin.Call("SharePicture", imagePath, istimeline);
	}
	
	public void ShareResult(string result){
		switch (result) {
		case "0":{
				break;
			}
		case "1":{
				break;
			}
			
		}
	}

	#endregion


	#endregion
	#region Tencent部分
	
	/// <summary>
	/// 切换账号
	/// </summary>
	public void SwtichUser(){
		PrintLocal("[UNITY_EDITOR]->SwtichUser()");
		_plugin.Call ("swtichuser");
	}

	/// <summary>
	/// 腾腾登陆 (微信:1,qq:2)
	/// </summary>
	/// <param name="kind">Kind.</param>
	public void TencentLogin(int kind){
		_plugin.Call ("TencentLogin",kind);
	}
	
	/// <summary>
	/// 退出登陆
	/// </summary>
	public void TencentLoginOut(){
		// Setting progress to 0 stops Update's progress-gated steps until the server reaches 100
		// again. isFirstSetting stays false, so GameInit does not run a second time.
		Server_Miririo.ServerProgress = 0;
		DebugCanvas.tencentbuttonlock = true;	
		isQQlogin = false;
		iswechatlogin = false;
		_plugin.Call("TencentLoginOut");	
	}

	/// <summary>
	/// 腾腾登陆结果
	/// </summary>
	/// <param name="result">Result.</param>
	public void TencentResult(string result){

		DebugCanvas.isbuttonpress = false;
		DebugCanvas.tencentbuttonlock = true;
		DebugCanvas.isshowdiff = false;


		// Codes: 0 failed, 1 QQ, 2 WeChat, 3 visitor, 4 logged out, 5 and 6 a login with the other
		// account type, 7 differing login. Only 1 and 2 load scene 1.
		switch (result) {
			
		case "0":{
				print("TencentResult->Failed");
				break;
			}
		case "1":{
				print("TencentResult->QQ Login Successful");
				isQQlogin = true;
				iswechatlogin = false;
				// The QQ and WeChat flags are mutually exclusive; the chosen one is set before the
				// async scene load starts.
				Application.LoadLevelAsync(1);
				break;
			}
		case "2":{
				print("TencentResult->WeChat Login Successful");
				isQQlogin = false;
				iswechatlogin = true;
				Application.LoadLevelAsync(1);
				break;
			}
		case "3":{
				print("TencentResult->Vieitor Login Successful");
				break;
			}
		case "4":{
				print("TencentResult->LoginOut Successful");
				break;
			}
		case "5":{
				print("TencentResult->QQ->Login Wechat");
				// Code 5 marks a WeChat conflict and asks Java to show the different-login dialog;
				// code 6 does the same for QQ.
				isdiffwechatlogin = true;
				isdiffQQlogin = false;
				Instance.showDiffLogin();
				break;
			}
		case "6":{
				print("TencentResult->Wechat->Login QQ");
				isdiffwechatlogin = false;
				isdiffQQlogin = true;
				Instance.showDiffLogin();
				break;
			}
		case "7":{
				print("TencentResult->Diff login");
				isdiffwechatlogin = false;
				isdiffQQlogin = false;
				break;
			}
		default:{break;}
				
		}
	}
	
	/// <summary>
	/// 腾腾账户。
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void TencentAcount(string id){
		print("Plugin_Miririo.isQQlogin="+isQQlogin+" Plugin_Miririo.iswechatlogin="+iswechatlogin);
		print("Plugin_Miririo.isdiffQQlogin="+isdiffQQlogin+" Plugin_Miririo.isdiffwechatlogin="+isdiffwechatlogin);
		print("id="+id);
		// Kept both in memory and in the TencentUserID preference, so it can still be read after a
		// restart.
		userid=id;
		PlayerPrefs.SetString("TencentUserID", id);
	}


	public void showDiffLogin(){
		_plugin.Call("showDiffLogin");
	}

	public void showMessageDialog(){
		_plugin.Call("showMessageDialog");
	}
	
	public void Isbuttonpress(string s){
		DebugCanvas.isbuttonpress = false;
	}
	
	public void PayNeedLogin(){
		// Clears the user data and sets the splash flag, logs out (which resets ServerProgress),
		// then returns to scene 0.
		UserInfo.vcoter=string.Empty;
		ResultScript.splash = true;
		TencentLoginOut ();
		Application.LoadLevelAsync (0);
	}
	
	
	#endregion

	#region 其他

	/// <summary>
	/// 设置渠道ID
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="channel">Channel.</param>
	public static void StartWithAppKeyAndChannelId(string id, string channel)
	{
		Umeng.Analytics.StartWithAppKeyAndChannelId(id, channel);
	}

	/// <summary>
	/// 监控关卡的开始，结束，带价格
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="label">Label.</param>
	/// <param name="price">Price.</param>
	public static void Event(string eventId, string label, string price)
	{
		//友盟测程
		Dictionary<string, string> dic = new Dictionary<string, string>();
		// The dictionary holds a single entry, so Umeng records one label with its price string as
		// the value.
		dic[label] = price;
		
		//友盟事件
		Umeng.Analytics.Event(eventId, dic);
	}

	/// <summary>
	/// 监控金币的获取与消费
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="label">Label.</param>
	public static void Event(string eventId, string label)
	{
		//友盟测程
		Umeng.Analytics.Event(eventId, label);
	}

	public static void StartLevel(string level)
	{
		//友盟GA
		Umeng.GA.StartLevel(level);
	}

	public static void FinishLevel(string level)
	{
		//友盟GA
		Umeng.GA.FinishLevel(level);
	}

	public static void FailLevel(string level)
	{
		//友盟GA
		Umeng.GA.FailLevel(level);
	}

	public static void Event(string eventId)
	{
		//友盟事件
		Umeng.Analytics.Event(eventId);
	}

	public void Wx_destory(){
		Destroy(gameObject);
	}

	/// <summary>
	/// 第三方暂停计费
	/// </summary>
	/// <param name="s">S.</param>
	public void NotPay(string s){
		IAPpay.iPay.Not ();
	}
	
	/// <summary>
	/// 是否需要签名
	/// </summary>
	/// <param name="s">S.</param>
	public void ShowYi(string s){
		yz = s;
	}
		
	/// <summary>
	/// 是否修改
	/// </summary>
	/// <param name="s">S.</param>
	public void IfFix(string s){
		fix = s;
	}

	//测试
	public void ShowInter(){
		_plugin.Call ("ShowInter");
	}

	public void ShowVideo(){
		// Removes the banner first so it does not stay on screen during the video; destroyBanner
		// does nothing if no banner was created.
		destroyBanner ();
		_plugin.Call ("ShowVideo");
	}

	public void onAdsPrepared(string s){
		// Ad readiness is recorded only when the HW preference is "1"; otherwise the callback is
		// ignored.
		if (PlayerPrefs.GetString ("HW")=="1") {
			Prepared=s;
		}
	}

	public void onVideoAdReady(string s){
		if (PlayerPrefs.GetString ("HW")=="1") {
			VideoAdReady=s;
		}
	}

	public void InitBanner(){
		Debug.Log ("GDT");
		// BannerOK is set only after initBanner is called, which lets destroyBanner skip the Java
		// call when no banner exists.
		if (PlayerPrefs.GetString ("HW")=="1") {
			_plugin.Call ("initBanner");
			BannerOK = true;
		}
		
	}

	public void destroyBanner(){
		// Clearing BannerOK prevents a second destroyBanner call for the same banner.
		if (BannerOK) {
			_plugin.Call ("destroyBanner");
			BannerOK = false;
		}
		
	}

	public void Consume(string a,string b,string c,string d){
		_plugin.Call ("Consume",a,b,c,d);
	}

	public void LevelStart(){
		_plugin.Call ("LevelStart");
	}

	public void LevelEnd(){
		_plugin.Call ("LevelEnd");
	}

	public void GoStop(string s){
		// The string argument is ignored; the flag is set before the skip handler runs.
		SmallContinueScript._canShowContinue = true;
		SmallContinueScript.OnGameContinueSkipped ();
	}

	#endregion

}
