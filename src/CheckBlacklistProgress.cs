/*
 * Persistent object that asks the Android plugin to check for blacklisted processes, first one
 * second after Awake and then at least 30 seconds apart. The answer comes back in SetCheckResult,
 * and a true result shows a tip whose callback quits the application.
 */
using UnityEngine;

public class CheckBlacklistProgress : MonoBehaviour
{
	private float nextCheckTime;
	
	private bool checking;
	private float interval = 30;
	
	//any Awake function
	void Awake ()
	{
		// The plugin answers by GameObject name and method name, so this name must match the first
		// argument in DoCheck.
		name = "CheckBlacklist";
		DontDestroyOnLoad(this);
		nextCheckTime = Time.time + 1;
	}
	
	
	//any Update function
	void Update ()
	{
		if(!checking && Time.time > nextCheckTime)
		{
			DoCheck();
		}
	}
	
	#region method
	private void DoCheck()
	{
		Debug.Log(" do check");
		checking = true;
		nextCheckTime = Time.time + interval;
		string filterType="";
		if(!ScopeHolder.globalAttr.TryGetValue("blacklist.progress.filter",out filterType)) {//判断有没有配置过滤,没配置过滤默认为空
			filterType=string.Empty;
        }
		RalvotraAndroidPlugin.CheckBlacklistProgress("CheckBlacklist", "SetCheckResult", filterType);
	}
	
	private void SetCheckResult(string result)
	{
		Debug.Log(" get check result " + result);
		try
		{
			bool found = bool.Parse(result);
			if(found)
			{
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("blacklist.check.invalidProgress"), callback, null, ChangeUIEventArgs.Empty);
			}
			else
			{
				// checking stays true after a positive result, so no further checks are started.
				checking = false;
			}
		}
		catch(System.Exception)
		{
			// A result that bool.Parse rejects counts as not found.
			checking = false;
		}
	}
        private void callback(object sender,ChangeUIEventArgs args)
        {
                Debug.Log("---------------------------------->>>quit game CheckBlacklistProgress line 53<<<-----------------------------");
                Application.Quit();
        }
	#endregion
}
