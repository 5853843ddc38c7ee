/*
 * GameDebug records every Unity log message through the log callback and draws a draggable window.
 * The window has an FPS-coloured toggle, a two-step clear, and switches for the log list and stack
 * traces. UpdateTick measures FPS over each second of wall-clock time and feeds the button labels.
 * GameDebugData is a separate lazy singleton that holds keyed text values and named callback
 * buttons. Its ShowGUI draws them when called from a GUI pass.
 */
using UnityEngine;
using System.Collections.Generic;

class LogData{
	private string output = string.Empty;
	private string stack = string.Empty;

	public static LogData Init(string output,string stack) {
		LogData l = new LogData ();
		l.output = output;
		l.stack = stack;
		return l;
	}

	/// <summary>
	/// Stack traces are drawn only when the window's detail switch is on.
	/// </summary>
	public void Show(bool showstack){
		GUILayout.Label (output);
		if (showstack) {
			GUILayout.Label (stack);
		}
	}		
}
public class GameDebug : MonoBehaviour {
	public GUIStyle style = new GUIStyle ();//字体颜色格式
	public bool SetFPS = false;
	public int TargetFps = 60;//目标FPS
	public bool ShowButton = false;//是否显示右上角现实按钮

	public Rect windowRect = new Rect (20, 20, 120, 50);//UI窗口位置大小
	private Vector2 scrollPosition;//UI滑动区域

	private List<LogData> logdatas = new List<LogData>();//日记

	private bool showstack = false;//是否显示详细
	private bool ShowDebug = false;//是否显示日记
	private bool ReadyToClear = false;//准备清理日记
	private bool Showing = false;//显示UI

	private static GameDebug instance = null;
	/// <summary>
	/// 获取GameDebug实例（自动生成GameObject）
	/// </summary>
	public static GameDebug getInstance () {
		if (instance == null) {
			instance = new GameObject ("GameDebug").AddComponent<GameDebug> ();
			DontDestroyOnLoad (instance);
		}
		return instance;
	}
	/// <summary>
	/// Button size scales with the screen. At 1920x1080 it is 153.6 by 21.6 pixels.
	/// </summary>
	private float btnw {
		get{ return Screen.width*0.08f; }
	}
	private float btnh{
		get{ return Screen.height*0.02f; }
	}

	void Start () {	
		// SetFPS and TargetFps are read only here, so changing them after Start has no effect.
		if (SetFPS) {
			Application.targetFrameRate = TargetFps;	
		}

	}
	void OnEnable(){
		// AddComponent runs OnEnable before instance is set, so getInstance's object survives; other
		// enabled copies are destroyed.
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		// Unity keeps one log callback; registering replaces any earlier one, and OnDisable clears
		// it, save on a copy being destroyed.
		Application.RegisterLogCallback(HandleLog);
		DontDestroyOnLoad(gameObject);
	}
	/// <summary>
	/// Only the singleton, or a copy while none is set, clears the callback, so destroying a
	/// duplicate keeps the singleton's logging.
	/// </summary>
	void OnDisable(){
		if (instance == null || instance == this) {
			Application.RegisterLogCallback (null);
		}
	}
	/// <summary>
	/// Every message type is appended, and nothing trims the list except the clear button.
	/// </summary>
	void HandleLog(string logString, string stackTrace, LogType type)
	{
		logdatas.Add (LogData.Init(logString,stackTrace));
	}
	void OnGUI () {
		// The window uses id 0, and the returned rect is stored so that dragging persists between
		// frames.
		windowRect = GUILayout.Window(0, windowRect ,DoMyWindow,"My Window");
	}

	void Update() {
		UpdateTick();
	}

	void DoMyWindow (int windowID) {
		try{
		// mLastFps / 30 is integer division, and Lerp clamps t to 0..1. So 29 fps gives 0 (red),
		// and 30 fps or more gives 1 (green).
		Color c = Color.Lerp(Color.red, Color.green, mLastFps / 30);
		GUI.color = c;

		// Expanding sizes the window to 40% of the screen width and 90% of the height. Collapsing
		// shrinks it to 5% by 10%.
		if (!Showing && GUILayout.Button ("显示fps:"+mLastFps, GUILayout.Height(btnh), GUILayout.Width(btnw))) {
			windowRect.height = Screen.height*0.9f;
			windowRect.width = Screen.width*0.4f;

			Showing = true;
		}
		if (Showing && GUILayout.Button ("隐藏fps:"+mLastFps, GUILayout.Height(btnh), GUILayout.Width(btnw))) {
			windowRect.height = Screen.height*0.1f;
			windowRect.width = Screen.width*0.05f;

			Showing = false;
		}


		GUI.color = Color.white;
		if (Showing) {
		

			GUILayout.BeginHorizontal ("box");

				if (GUILayout.Button ("Clear!!!", GUILayout.Height(btnh), GUILayout.Width(btnw))) {
					// The first click only reveals the confirm button, so clearing takes two
					// clicks.
					ReadyToClear = !ReadyToClear;
				}
				if (ReadyToClear) {
					if (GUILayout.Button ("清理" , GUILayout.Height(btnh), GUILayout.Width(btnw))) {
						logdatas = new List<LogData> ();
						ReadyToClear = false;
					}
				}
				if (GUILayout.Button ("显示详细:"+showstack , GUILayout.Height(btnh), GUILayout.Width(btnw))) {
					showstack = !showstack;
				}	
				if (GUILayout.Button ("显示日记:"+ShowDebug , GUILayout.Height(btnh), GUILayout.Width(btnw))) {
					ShowDebug = !ShowDebug;
				}	
		
			GUILayout.EndHorizontal ();


			// Entries are drawn in arrival order inside one scroll view.
			if (ShowDebug) {
				scrollPosition = GUILayout.BeginScrollView (scrollPosition);
				for (int i = 0; i < logdatas.Count; i ++) {
					logdatas [i].Show (showstack);
				}
				GUILayout.EndScrollView ();
			}
		}

		// With no argument, the whole window acts as the drag handle.
		GUI.DragWindow();
		}catch{
		}
	}

	/// <summary>
	/// This field is static, so the value is shared by every GameDebug and read by the window
	/// labels.
	/// </summary>
	public static long mLastFps = 0;

	private long mFrameCount = 0;
	private long mLastFrameTime = 0;
	/// <summary>
	/// The first call sets the start time. Once 1000 ms or more have passed, fps = frames / elapsed
	/// seconds, truncated, and the count restarts. For example, 75 frames in 1250 ms gives 60.
	/// </summary>
	void UpdateTick()
	{
		++mFrameCount;

		long time = TickToMilliSec(System.DateTime.Now.Ticks);
		if (mLastFrameTime == 0)
			mLastFrameTime = TickToMilliSec(System.DateTime.Now.Ticks);

		if (time - mLastFrameTime >= 1000)
		{
			float fps = (mFrameCount * 1.0f / ((time - mLastFrameTime) / 1000.0f));	
			mLastFps = (long)fps;
			mFrameCount = 0;
			mLastFrameTime = time;
		}
	}

	/// <summary>
	/// A DateTime tick is 100 ns, so 10,000 ticks make 1 ms. For example, 25,000,000 ticks give
	/// 2500 ms.
	/// </summary>
	public static long TickToMilliSec(long tick)
	{
		return tick / 10000;
	}

}

public class GameDebugData {
	//global tools
	public delegate void callback();
	public Dictionary<string,string>   logs = new Dictionary<string, string>();
	public Dictionary<string,callback> onbutton = new Dictionary<string, callback>();

	private static GameDebugData sd;
	public static GameDebugData GetSD(){
		if (sd == null) {
			sd = new GameDebugData ();
		}
		return sd;
	}
	/// <summary>
	/// The first callback registered for a key is kept, and later calls with the same key are
	/// ignored.
	/// </summary>
	public static void AddButton(string key ,callback cb){
		GameDebugData.GetSD ().addButton (key,cb);
	}

	/// <summary>
	/// Each overload turns the value into a string and overwrites any earlier value for the key.
	/// </summary>
	public static void Log(string key,int log){
		GameDebugData.GetSD ().SetLog (key,log.ToString());
	}
	public static void Log(string key,float log){
		GameDebugData.GetSD ().SetLog (key,log.ToString());
	}
	public static void Log(string key,string log){
		GameDebugData.GetSD ().SetLog (key,log);
	}
	public void RemoveButton(string key){
		if (onbutton.ContainsKey(key)) {
			onbutton.Remove (key);
		}
	}
	public void addButton(string key ,callback cb){
		if (onbutton.ContainsKey(key)) {
			return;
		}
		onbutton.Add (key,cb);
	}
	public void SetLog(string key,string log){
		if (logs.ContainsKey (key)) {
			logs [key] = log;
		} else {
			logs.Add (key,log);
		}
	}

	/// <summary>
	/// This uses GUILayout, so it must run inside OnGUI. Values are shown as "key:value". A
	/// callback that changes the button dictionary ends the loop, because the enumerator throws and
	/// the catch swallows it.
	/// </summary>
	public void ShowGUI(){
		try{
			if(logs != null)
			foreach (KeyValuePair<string,string> kvp in logs) {
				GUILayout.Label (kvp.Key+":"+kvp.Value);
			}
			if(onbutton != null)
			foreach (KeyValuePair<string,callback> kvp in onbutton) {
				if (GUILayout.Button (kvp.Key)) {
					kvp.Value ();
				}
			}
		}catch{
		}
	}
}
