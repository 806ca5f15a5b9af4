/*
 * Holds one account session's identity, ticket, device and third-party binding data, and persists
 * part of it in three stores: PlayerPrefs keys, a plain JSON cache file, and an Android SD-card
 * file that is either a plain-text layout or bytes produced by the native Encode_Text routine. The
 * constructor runs Clear, so a new instance holds no null strings and an empty spUsers list.
 * parseSpUser rebuilds spUsers from server JSON, and getSpUserByType then finds an entry by its
 * numeric type text. The load methods return null when nothing usable is stored, and they delete a
 * file that is empty or fails to parse. The login form uses VerifyEmail and VerifyPasswold before
 * it requests a ticket.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class DranenexUser
{
    public string _dranenex_id; //P114通行证平台的appid
    public string _dranenex_WTGT;    //门票,有效期
    public string _dranenex_uuid;  //用户手机UUID
    public string _dranenex_macid;   //用户设备ID 或 IMEI
    public string _dranenex_lang;    //用户设备语言
    public string _dranenex_platform;    //用户手机操作系统平台
    public string _dranenex_device_model; //设备
    public string _dranenex_appid;   //合作商应用appid
    public string _dranenex_app_secret; //合作平台应用密匙
    public string _dranenex_service;
    /// <summary>
    /// WSAccInfoUI treats the value 1 as a bound account and shows the email layout; any other
    /// value gets the temporary-name layout.
    /// </summary>
    public byte _dranenex_isbind;
    /// <summary>
    /// The login form sets this to 1 or 0 from WSAccMgr.SelfAccount() after a successful ticket
    /// check.
    /// </summary>
    public byte _dranenex_SelfAccount; //0 normal, 1 self
    public string _dranenex_wsmail; //P114邮件
    public string _dranenex_wsPassword;//P114密码
    public string _dranenex_username; //用户名称
    public string _loginTicket;
    public string _loginCommand;
    public string _serverUrlPrefix;
    public string _WST;
    /// <summary>
    /// Clear resets this to -1, so an instance that has not been filled holds -1 here, not 0.
    /// </summary>
    public int _dranenex_login_type;
    public string _dranenex_promptData;//HTML数据

    public string _dranenex_version; //sdk版本
    public string _dranenex_source_area; //来源区域
    public string _dranenex_source; //来源推广媒体


    public byte bindAccount; //0 normal, 1 isbund third account
    public string sp_type; //thrid part type
    public string sp_userId; //thrid part account id
    public string sp_username; //third part account name
    public string sp_email;
    /// <summary>
    /// parseSpUser replaces this list as a whole and getSpUserByType searches it; AddSPUser
    /// recreates it if it has been set to null.
    /// </summary>
    public List<DranenexSPUser> spUsers;

    public string _dranenex_registerPlatform; //用户注册平台

    public string _dranenex_device_id; //包含了OpenUdid，IMEI，mac，androidid
    public string _dranenex_open_udid; // openUdid，
    public string _dranenex_advertising_id; // advertisingIdentifier，
    public string _dranenex_for_vendor_id; // identifierForVendor，
    public string _dranenex_androidID; // androidid
    public string _dranenex_IMEI; // IMEI
    public string _dranenex_SimSerialNumber; //SIM卡号

    /// <summary>
    /// Writes the encoded form of strText into arrBuff; callers pass the buffer capacity in
    /// nBuffSize, treat a return of 1 as success, and then read nBuffSize back as the number of
    /// bytes written.
    /// </summary>
    [DllImport("wsplugin")] static extern int Encode_Text(string strText, string strDeviceInfo, string strKey, byte[] arrBuff, ref int nBuffSize); //加密字符串
    /// <summary>
    /// Decodes nBuffSize bytes of arrBuff into arrText; callers pass the capacity of arrText in
    /// nTextSize and, when the return is 1, read it back as the decoded length.
    /// </summary>
    [DllImport("wsplugin")] static extern int Decode_Text(byte[] arrBuff, int nBuffSize, string strDeviceInfo, string strKey, byte[] arrText, ref int nTextSize); //解密字符串成字符串

    public DranenexUser()
    {
        Clear();
    }

    /// <summary>
    /// Besides blank strings, the version and source area get fixed non-empty values and spUsers
    /// gets a fresh list, so any earlier SP entries are dropped.
    /// </summary>
    public void Clear()
    {
        _dranenex_id = String.Empty;
        _dranenex_WTGT = String.Empty;
        _dranenex_isbind = (byte)0x0;
        _dranenex_SelfAccount = (byte)0x0;
        _dranenex_wsmail = String.Empty;
        _dranenex_username = String.Empty;
        _dranenex_uuid = String.Empty;
        _dranenex_macid = String.Empty;
        _dranenex_lang = String.Empty;
        _dranenex_platform = String.Empty;
        _dranenex_device_model = String.Empty;
        _dranenex_appid = String.Empty;
        _dranenex_app_secret = String.Empty;
        _dranenex_service = String.Empty;
        _loginTicket = String.Empty;
        _loginCommand = String.Empty;
        _serverUrlPrefix = String.Empty;
        
        _dranenex_wsPassword = String.Empty;
        _WST = String.Empty;
        _dranenex_login_type = -1;
        _dranenex_promptData = String.Empty;

        bindAccount = (byte)0x0;
        sp_type = String.Empty;
        sp_userId = String.Empty;
        sp_username = String.Empty;
        sp_email = String.Empty;

        _dranenex_version = "1.0.2";

        _dranenex_source_area = "China";
        _dranenex_source = String.Empty;

        _dranenex_registerPlatform = String.Empty;

        _dranenex_open_udid = String.Empty;
        _dranenex_advertising_id = String.Empty;
        _dranenex_for_vendor_id = String.Empty;
        _dranenex_device_id = String.Empty;
        _dranenex_androidID = String.Empty;
        _dranenex_IMEI = String.Empty;
        _dranenex_SimSerialNumber = String.Empty;

        spUsers = new List<DranenexSPUser>();
    }

    /// <summary>
    /// Builds a multi-line dump of the session and third-party fields, then appends each SP user's
    /// own ToString; a null list is skipped. The device-identifier fields such as the IMEI are not
    /// included.
    /// </summary>
    public override string ToString()
    {
        string desc = String.Empty;

        desc += "\n _dranenex_id = " + _dranenex_id;
        desc += "\n _dranenex_WTGT = " + _dranenex_WTGT;
        desc += "\n _dranenex_isbind = " + _dranenex_isbind;
        desc += "\n _dranenex_SelfAccount = " + _dranenex_SelfAccount;
        desc += "\n _dranenex_wsmail = " + _dranenex_wsmail;
        desc += "\n _dranenex_username = " + _dranenex_username;
        desc += "\n _dranenex_uuid = " + _dranenex_uuid;
        desc += "\n _dranenex_macid = " + _dranenex_macid;
        desc += "\n _dranenex_lang = " + _dranenex_lang;
        desc += "\n _dranenex_platform = " + _dranenex_platform;
        desc += "\n _dranenex_device_model = " + _dranenex_device_model;
        desc += "\n _dranenex_appid = " + _dranenex_appid;
        desc += "\n _dranenex_app_secret = " + _dranenex_app_secret;
        desc += "\n _dranenex_service = " + _dranenex_service;
        desc += "\n _loginTicket = " + _loginTicket;
        desc += "\n _loginCommand = " + _loginCommand;
        desc += "\n _serverUrlPrefix = " + _serverUrlPrefix;
        desc += "\n _WST = " + _WST;
        desc += "\n _dranenex_login_type = " + _dranenex_login_type;
        desc += "\n _dranenex_promptData = " + _dranenex_promptData;

        desc += "\n _dranenex_version = " + _dranenex_version;
        desc += "\n _dranenex_source_area = " + _dranenex_source_area;
        desc += "\n _dranenex_source = " + _dranenex_source;

        desc += "\n bindAccount =" + bindAccount;
        desc += "\n sp_type = " + sp_type;
        desc += "\n sp_userId = " + sp_userId;
        desc += "\n sp_username = " + sp_username;
        desc += "\n sp_email = " + sp_email;

        if(spUsers!=null)
        {
            foreach(DranenexSPUser spu1 in spUsers)
            {
                desc+=spu1.ToString();
            }
        }

        return desc;
    }

    /// <summary>
    /// A linear search that returns the first entry whose sp_type equals type, or null when the
    /// list is null, empty or has no match. parseSpUser stores types as decimal text, so a server
    /// type 3 must be looked up as "3".
    /// </summary>
    public DranenexSPUser getSpUserByType(string type)
    {
        Debug.Log("getSpUserByType " + type);
        if(spUsers!=null)
        {
            foreach(DranenexSPUser spu in spUsers)
            {
                Debug.Log("getSpUserByType sss " + type + "/" + spu);
                if(spu.sp_type.Equals(type))
                {
                    return spu;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Appends without checking for an entry of the same type; duplicates are kept, and
    /// getSpUserByType returns only the first of them.
    /// </summary>
    public void AddSPUser(DranenexSPUser spu)
    {
        if (spUsers == null)
        {
            spUsers = new List<DranenexSPUser>();
        }
        spUsers.Add(spu);
    }

    /// <summary>
    /// Accepts either a JSON array of SP users or a JSON string value that holds such an array as
    /// serialized text.
    /// </summary>
    public void parseSpUser(JsonData data)
    {
        JsonData spUsersJson = data;
        // An empty serialized form means nothing was sent, and the existing spUsers list is left
        // untouched.
        if (!string.IsNullOrEmpty(spUsersJson.ToString()))
        {
            Debug.Log("///////rcv sp user data: " + data.ToString());

            // When the array arrives as a quoted string, ToJson wraps it in quotes with escaped
            // inner quotes. Stripping the outer characters and every backslash turns
            // "[{\"spUserType\":1}]" into [{"spUserType":1}], which can then be parsed again.
            if (!spUsersJson.IsArray)
            {
                string json = spUsersJson.ToJson();
                if (json.StartsWith("\"") || json.StartsWith("'"))
                {
                    json = json.Substring(1);
                    json = json.Substring(0, json.Length - 1);
                }
                json = json.Replace(@"\", string.Empty);

                Debug.Log("parsed spUser json:\n " + json);

                spUsersJson = JsonMapper.ToObject(json);
            }

            Debug.Log("spUsers IsArray " + spUsersJson.IsArray);
            if (spUsersJson.IsArray)
            {
                // The old list is discarded before any element is read, so an exception partway
                // through leaves only the entries parsed up to that point.
                spUsers = new List<DranenexSPUser>();
                for (int i = 0; i < spUsersJson.Count; i++)
                {
                    DranenexSPUser spu = new DranenexSPUser();
                    // spUserType is read as a JSON integer and stored as its decimal text; for
                    // example, 2 becomes "2".
                    spu.sp_type = Convert.ToString((int)spUsersJson[i]["spUserType"]);
                    spu.sp_userId = (string)spUsersJson[i]["spUserId"];
                    spu.sp_username = (string)spUsersJson[i]["spUserName"];
                    Debug.Log("///spu " + spu);

                    AddSPUser(spu);
                }
            }
            else
            {
                // Input that is still not an array after the unwrap keeps the previous spUsers
                // list.
                Debug.LogWarning("spUsers can not parsed");
            }
        }
    }
    //验证E-mail格式
    public static bool VerifyEmail(string Text)
    {
        RegexOptions options = RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace |
                                         RegexOptions.IgnoreCase;
        string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                          @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                          @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
        Regex re = new Regex(strRegex, options);
        if (re.IsMatch(Text))
            return (true);
        else
            return (false);
    }
    //验证密码简单规则:6-18位合法字符
    public static bool VerifyPasswold(string pwd)
    {
        RegexOptions options = RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace |
                                         RegexOptions.IgnoreCase;
        // The password must be 6 to 18 characters, each a letter, a digit or one of @ ! # $ % ^ &
        // * . ~ _. For example, "abc123" passes, "abc12" is too short, and "abc 123" fails on the
        // space.
        string strRegex = @"^[\@A-Za-z0-9\!\#\$\%\^\&\*\.\~_]{6,18}$";
        Regex re = new Regex(strRegex, options);
        if (re.IsMatch(pwd))
            return (true);
        else
            return (false);
    }

    //Android平台手机SDCard存储身份认证验证器
    public static bool ExistsAndroidDranenexId()
    {
        // Each Android method here joins the SD-card root, the directory and the file name from
        // WSAccMgr the same way, so they all address one file.
        string fileName = WSAccMgr.androidSDCardPath + WSAccMgr.androidDranenexPath + "/" + WSAccMgr.androidFileName;
        return File.Exists(fileName);
    }

    //判断Android平台SDCard存储身份认证验证器是否为Old版本
    public static bool isOldEditionAndroidDranenexId()
    {
        // Returns false for a missing file and for any read error, which is only logged.
        string fileName = WSAccMgr.androidSDCardPath + WSAccMgr.androidDranenexPath + "/" + WSAccMgr.androidFileName;
        try
        {
            if (File.Exists(fileName))
            {
                //开启文件读取流
                StreamReader sr = new StreamReader(fileName);
                // 读出数据
                char[] cbyte = new char[13];
                // Only the first 13 characters are read. A shorter file leaves the remaining slots
                // as '\0', so the comparison below fails and the method returns false.
                sr.Read(cbyte, 0, cbyte.Length);

                //关闭文件读取流
                sr.Close();
                sr.Dispose();

                // A match of this fixed ten-character name at offsets 2 to 11 marks the plain-text
                // layout; any other content, including the encoded layout, gives false.
                if (cbyte[2] == 'w' &&
                    cbyte[3] == 'i' &&
                    cbyte[4] == 's' &&
                    cbyte[5] == 't' &&
                    cbyte[6] == 'o' &&
                    cbyte[7] == 'n' &&
                    cbyte[8] == 'e' &&
                    cbyte[9] == '_' &&
                    cbyte[10] == 'i' &&
                    cbyte[11] == 'd')
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }catch(Exception e)
        {
            Debug.Log(e.ToString());
        }
        return false;
    }

    //Android平台手机SDCard存储身份认证验证器
    public static DranenexUser LoadAndroidDranenexId(string macAddress)
    {
        string fileName = WSAccMgr.androidSDCardPath + WSAccMgr.androidDranenexPath + "/" + WSAccMgr.androidFileName;

        try {
            if (File.Exists(fileName))
            {
                // The plain-text layout is parsed directly as JSON; otherwise the raw bytes go
                // through Decode_Text first.
                if (isOldEditionAndroidDranenexId ())
                {
                    //开启文件读取流
                    StreamReader sr = new StreamReader(fileName);
                    //读出数据
                    string json = sr.ReadToEnd();

                    //关闭文件读取流
                    sr.Close();
                    sr.Dispose();

                    //判断内容是否为空
                    if (json == null || json == string.Empty)
                    {
                        // An empty file is deleted, so later ExistsAndroidDranenexId checks report
                        // no stored id.
                        File.Delete(fileName);
                        return null;
                    }

                    //解析JSON
                    JsonData jsonData = JsonMapper.ToObject(json);
                    DranenexUser itemData = new DranenexUser();
                    // Only the id and the email are restored; every other field keeps its Clear
                    // default.
                    itemData._dranenex_id = (string)jsonData["dranenex_id"];
                    itemData._dranenex_wsmail = (string)jsonData["dranenex_wsmail"];

                    Debug.Log("LoadAndroidDranenexId" + fileName);
                    return itemData;
                }
                else
                {
                    FileStream fs = new FileStream(fileName, FileMode.Open);
                    byte[] cryptBuff = new byte[fs.Length];

                    fs.Read(cryptBuff, 0, cryptBuff.Length);
                    fs.Close();
                    fs.Dispose();

                    // The decoded output must fit in 2048 bytes; buffSize goes in as that capacity
                    // and is read back as the decoded length.
                    byte[] buff = new byte[2048];
                    int buffSize = 2048;

                    int ret = Decode_Text(cryptBuff, cryptBuff.Length, string.Empty, string.Empty, buff, ref buffSize);
                    // A failed decode returns null without deleting the file, unlike the
                    // empty-content and exception cases.
                    if (ret != 1)
                        return null;

                    byte[] buff1 = new byte[buffSize];
                    Array.Copy(buff, buff1, buffSize);

                    //解析JSON
                    string json = Encoding.UTF8.GetString(buff, 0, buffSize);
                    //判断内容是否为空
                    if (json == null || json == string.Empty)
                    {
                        File.Delete(fileName);
                        return null;
                    }
                    JsonData jsonData = JsonMapper.ToObject(json);
                    DranenexUser itemData = new DranenexUser();
                    itemData._dranenex_id = (string)jsonData["dranenex_id"];
                    itemData._dranenex_wsmail = (string)jsonData["dranenex_wsmail"];

                    Debug.Log("LoadAndroidDranenexId" + fileName);
                    return itemData;
                }
            }
        }
        catch (Exception e)
        {
            // Any exception, such as JSON that cannot be parsed, deletes the file so that a later
            // save can write a fresh one.
            DeleteDranenexUserXX(fileName);
            Debug.Log(e.ToString());
        }

        return null;
    }

    public static bool SaveAndroidDranenexId(DranenexUser item, string macAddress)
    {
        // fileName holds only the directory, which is created on demand; fileNameEx is the file
        // itself.
        string fileName = WSAccMgr.androidSDCardPath + WSAccMgr.androidDranenexPath;
        string fileNameEx = WSAccMgr.androidSDCardPath + WSAccMgr.androidDranenexPath + "/" + WSAccMgr.androidFileName;

        try
        {
            //生成JSON
            JsonData jsonData = new JsonData();
            // Only the id and the email are persisted, which matches what LoadAndroidDranenexId
            // restores.
            jsonData["dranenex_id"] = item._dranenex_id;
            jsonData["dranenex_wsmail"] = item._dranenex_wsmail;

            if (!Directory.Exists(fileName))
            {
                Directory.CreateDirectory(fileName);
            }

            string json = jsonData.ToJson();

            byte[] buff = new byte[2048];
            int buffSize = 2048;
            // The encoded bytes must fit in 2048. Only the first buffSize bytes reported back are
            // written, and FileMode.Create replaces any existing file, including one in the
            // plain-text layout.
            int ret = Encode_Text(json, string.Empty, string.Empty, buff, ref buffSize);
            if (ret == 1)
            {
                using (FileStream outStream = new FileStream(fileNameEx, FileMode.Create))
                {
                    byte[] buff1 = new byte[buffSize];

                    Array.Copy(buff, buff1, buffSize);

                    outStream.Write(buff1, 0, buff1.Length);
                    outStream.Close();
                    outStream.Dispose();

                    Debug.Log("SaveAndroidDranenexId" + fileNameEx);
                    return true;
                }
            }
            else
            {
                // When encoding fails, the method returns false and leaves any existing file as it
                // was.
                return false;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }

        return false;
    }

    //Other平台验证器数据缓存
    public static DranenexUser LoadDranenexUserXX(string filePath)
    {
        // Restores the id, WTGT, password and promptData from the plain JSON cache written by
        // SaveDranenexUserXX. An empty file is deleted and yields null, and a file that fails to
        // parse is deleted as well.
        try
        {
            if (File.Exists(filePath))
            {
                //开启文件读取流
                StreamReader sr = new StreamReader(filePath);
                //读出数据
                string json = sr.ReadToEnd();

                //关闭文件读取流
                sr.Close();
                sr.Dispose();

                //判断内容是否为空
                if (json == null || json == string.Empty)
                {
                    File.Delete(filePath);
                    return null;
                }

                //解析JSON
                JsonData jsonData = JsonMapper.ToObject(json);
                DranenexUser itemData = new DranenexUser();
                itemData._dranenex_id = (string)jsonData["dranenex_id"];
                itemData._dranenex_WTGT = (string)jsonData["dranenex_WTGT"];
                itemData._dranenex_wsPassword = (string)jsonData["dranenex_wsPassword"];
                itemData._dranenex_promptData = (string)jsonData["dranenex_promptData"];

                Debug.Log("load WsitoneUser finsh!!" + filePath);

                return itemData;
            }
        }
        catch (Exception e)
        {
            DeleteDranenexUserXX(filePath);
            Debug.Log(e.ToString());
        }

        return null;
    }

    /// <summary>
    /// Writes the id, WTGT, promptData and password as one JSON line, and File.CreateText replaces
    /// any file already at filePath.
    /// </summary>
    public static bool SaveDranenexUserXX(string filePath, DranenexUser item)
    {
        try
        {
            //生成JSON
            JsonData jsonData = new JsonData();
            jsonData["dranenex_id"] = item._dranenex_id;
            jsonData["dranenex_id"].SetJsonType(JsonType.String);
            jsonData["dranenex_WTGT"] = item._dranenex_WTGT;

            jsonData["dranenex_promptData"] = item._dranenex_promptData;
            jsonData["dranenex_wsPassword"] = item._dranenex_wsPassword;

            StreamWriter sr = File.CreateText(filePath);

            if (sr == null)
            {
                return false;
            }

            sr.WriteLine(jsonData.ToJson());
            sr.Close();
            sr.Dispose();

            Debug.Log("Save WsitoneUser finsh!!");

        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }

        return true;
    }

    /// <summary>
    /// A missing file counts as success; the method returns false only when the delete throws.
    /// </summary>
    public static bool DeleteDranenexUserXX(string filePath)
    {
        try
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }

        return true;
    }

    //平台验证器数据缓存
    public static DranenexUser LoadDranenexUserFormPlayerPrefs()
    {
        // The id key alone decides whether a stored user exists; missing WTGT or password keys
        // leave those fields empty from Clear.
        if(PlayerPrefs.HasKey("dranenex_id"))
        {
            DranenexUser itemData = new DranenexUser();
            itemData._dranenex_id = PlayerPrefs.GetString("dranenex_id");
            if(PlayerPrefs.HasKey("dranenex_WTGT"))
            {
                itemData._dranenex_WTGT = PlayerPrefs.GetString("dranenex_WTGT");
            }
            
            if(PlayerPrefs.HasKey("dranenex_wsPassword"))
            {
                itemData._dranenex_wsPassword = PlayerPrefs.GetString("dranenex_wsPassword");
            }
            return itemData;
        }
        return null;
    }

    /// <summary>
    /// Writes the same three keys that LoadDranenexUserFormPlayerPrefs reads back.
    /// </summary>
    public static bool SaveDranenexUserToPlayerPrefs(DranenexUser item)
    {
        PlayerPrefs.SetString("dranenex_id", item._dranenex_id);
        PlayerPrefs.SetString("dranenex_WTGT", item._dranenex_WTGT);
        PlayerPrefs.SetString("dranenex_wsPassword", item._dranenex_wsPassword);
        
        return true;
    }

    /// <summary>
    /// Removes each of the three keys that is present, so a later LoadDranenexUserFormPlayerPrefs
    /// returns null.
    /// </summary>
    public static bool DeleteDranenexUserFormPlayerPrefs()
    {
        if(PlayerPrefs.HasKey("dranenex_id"))
        {
            PlayerPrefs.DeleteKey("dranenex_id");
        }
        if(PlayerPrefs.HasKey("dranenex_WTGT"))
        {
            PlayerPrefs.DeleteKey("dranenex_WTGT");
        }
        
        if(PlayerPrefs.HasKey("dranenex_wsPassword"))
        {
            PlayerPrefs.DeleteKey("dranenex_wsPassword");
        }

        return true;
    }
}
