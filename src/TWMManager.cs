/*
 * Keeps the TWM user's account ids and saves them as JSON in Application.persistentDataPath,
 * guarded by an MD5 check value. Init loads the saved user when none is held. Logout deletes the
 * file and clears the user. OnSwitchAcc and OnRegister store the new bind id, save it and load
 * scene 1. TWMUser writes id, bindId and uuid with a seckey hash, and rejects a file whose hash
 * does not match.
 */
using UnityEngine;
using System;
using System.IO;

public class TWMManager : MonoBehaviour
{
	[HideInInspector]
	public TWMUser user;
	public Action<bool,string> loginCallback;

	private bool isLogin;

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	private void loginDel(string result)
	{
		System.Collections.Generic.Dictionary<string, string> dic = Util.Str2Dic(result);
		// Login counts as successful when state is "true" or "1"; any other state leaves isLogin
		// unchanged. A missing "state" or "gid" key throws KeyNotFoundException.
		if (dic["state"].Equals("true") || dic["state"].Equals("1"))
		{
			isLogin = true;
			Debug.Log("//loginDel " + isLogin);
			if (loginCallback != null)
			{
				loginCallback(true,dic["gid"]);		
			}
		}
	}
	public void Init()
	{
		LoadWID();
	}
	
	public void OpenLogin()
	{
		OpenLogin(true);
	}
	public void OpenLogin(bool back)
	{
	}
	public void OpenRegister()
	{
		OpenRegister(true);
	}
	public void OpenRegister(bool back)
	{
	}
	public void Logout()
	{
		TWMUser.DeleteTWMUser(GetLoginDataPath());
		user.Clear();
		isLogin = false;

	}
	public bool IsLogined()
	{
		return isLogin;
	}
	public string GetLoginDataPath()
	{
		string fileName = null;
		fileName = Application.persistentDataPath + "/twm_login.dat";
		Debug.Log("////account file : "+fileName + "/"+Application.persistentDataPath+"/"+Application.dataPath);
		return fileName;
	}
	private void LoadWID()
	{
		string path = GetLoginDataPath();
		// The file is read only when there is no user or the user's id is empty. The fields are
		// copied into a fresh TWMUser, and selfAcc and isbind start out false.
		if (user == null || string.IsNullOrEmpty(user.id))
		{
			user = new TWMUser();
			TWMUser u = TWMUser.LoadTWMUser(path);
			if (u != null)
			{
				user.id = u.id;
				user.bindId = u.bindId;
				user.uuid = u.uuid;
			}
		}
	}
	public void OnSwitchAcc(bool success, string gid)
	{
		if (success)
		{
			// Clear runs before bindId is set, so id and uuid are saved empty. An empty gid leaves
			// isbind false.
			user.Clear();
			user.bindId = gid;
			user.isbind = !string.IsNullOrEmpty(gid);
			TWMUser.SaveTWMUser(GetLoginDataPath(), user);

			StartCoroutine(Util.LoadScene(1));
		}
	}
	public void OnRegister(bool success, string gid)
	{
		if (success)
		{
			// Unlike OnSwitchAcc, id and uuid are kept here, and only the bind fields change
			// before the save.
			user.bindId = gid;
			user.isbind = !string.IsNullOrEmpty(gid);
			TWMUser.SaveTWMUser(GetLoginDataPath(), user);

            CityInfoTWMItemCtrl accCtrl = (CityInfoTWMItemCtrl)FindObjectOfType(typeof(CityInfoTWMItemCtrl));
            if (accCtrl != null)
            {
                accCtrl.InitItem(null, null);
            }

			StartCoroutine(Util.LoadScene(1));
		}
	}
}

public class TWMUser
{
	/// <summary>
	/// The check value is the MD5 of this pattern filled with id, bindId and uuid. id "a", bindId
	/// "b" and uuid "c" hash "SK)(*&amp;abc".
	/// </summary>
	private const string keyFormat = "SK)(*&{0}{1}{2}";
	/// <summary>
	/// selfAcc and isbind are not written to the file, so both come back false after a load.
	/// </summary>
	public bool selfAcc;
	public bool isbind;
	
	public string id;
	public string bindId;
	public string uuid;
	
	public TWMUser()
	{
		
	}
	public void Clear()
	{
		id = string.Empty;
		bindId = string.Empty;
		uuid = string.Empty;
		selfAcc = false;
		isbind = false;
	}
	public override string ToString()
	{
		return string.Format("id={0},bindId={1},uuid={2},self={3},bind={4}",id,bindId,uuid,selfAcc,isbind);
	}
	
	public static TWMUser LoadTWMUser(string filePath)
	{
		try
		{
			if (File.Exists(filePath))
			{
				StreamReader sr = new StreamReader(filePath);
				string dataAsJson = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();
				// An empty file is deleted and treated as no saved user.
				if (dataAsJson == null || dataAsJson == string.Empty)
				{
					File.Delete(filePath);
					return null;
				}
				LitJson.JsonData item = LitJson.JsonMapper.ToObject(dataAsJson);
				TWMUser u = new TWMUser();
				u.id = (string)item["id"];
				u.bindId = (string)item["bid"];
				u.uuid = (string)item["uuid"];
                // A missing or mismatched seckey deletes the file and returns null, so an edited
                // file is dropped instead of loaded.
                if (!item.ContainsKey("seckey") || !Util.MD5Hex( string.Format(keyFormat, u.id, u.bindId, u.uuid)).Equals( (string)item["seckey"] ))
                {
                    File.Delete(filePath);
                    Debug.Log("invalid seckey, delete it " + filePath);
                    return null;
                }
				Debug.Log("load TWMUser finsh!!" + filePath );
				return u;
			}
		} catch (Exception e)
		{
            // A read or parse error also deletes the file, so the next load starts with no saved
            // user.
            DeleteTWMUser(filePath);
			Debug.Log(e.ToString());
		}
		return null;
	}
	
	public static bool SaveTWMUser(string filePath, TWMUser item)
	{
		try
		{
			LitJson.JsonData json = new LitJson.JsonData();
			json["id"] = item.id;
			json["bid"] = item.bindId;
			json["uuid"] = item.uuid;
            // The hash is computed from the same fields and the same pattern that LoadTWMUser
            // checks against.
            json["seckey"] = Util.MD5Hex(string.Format(keyFormat, item.id, item.bindId, item.uuid));
			StreamWriter sr = File.CreateText(filePath);
			if (sr == null)
			{
				return false;
			}
			sr.WriteLine(json.ToJson());	
			sr.Close();
			sr.Dispose();
			Debug.Log("Save TWMUser finsh!!");
		} catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
		return true;
	}
	
	public static bool DeleteTWMUser(string filePath)
	{
		try
		{
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
		} catch (Exception e)
		{
			Debug.Log(e.ToString());
			return false;
		}
		return true;
	}
}
