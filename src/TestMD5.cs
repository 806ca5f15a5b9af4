/*
 * On start, reads JSON from a fixed file path and logs each spUsers entry. If that field holds an
 * escaped JSON string instead of an array, it is reparsed first. md5 is an independent hex-digest
 * helper.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;

public class TestMD5 : MonoBehaviour 
{
	void Start()
	{
		string jsonStr = File.ReadAllText("/Users/mac/Desktop/json.txt");
		JsonData jsonData = JsonMapper.ToObject(jsonStr);
		parseSpUser(jsonData["spUsers"]);
	}

	public void parseSpUser(JsonData data){

		JsonData datas = data;

		if (!string.IsNullOrEmpty(datas.ToString())){

			if(!datas.IsArray){

				string json = datas.ToJson();
				
				// A string value serializes with quotes, e.g. "[{\"a\":1}]"; trimming both ends
				// and then removing backslashes yields [{"a":1}].
				if(json.StartsWith("\"") || json.StartsWith("'")){
					json = json.Substring(1);
					json = json.Substring(0, json.Length - 1);
				}

				json = json.Replace(@"\", string.Empty);

				Debug.Log("parsed spUser json:\n " + json);

				datas = JsonMapper.ToObject(json);
				

			}

			Debug.Log("spUsers IsArray " + datas.IsArray);

			if(datas.IsArray){

				foreach (JsonData item in datas) {
					Debug.Log("///item " + Convert.ToString((int)item["spUserType"]) + "/" + (string)item["spUserId"] + "/" + (string)item["spUserName"]);
				}
					

	        }else{
				Debug.LogWarning("spUsers can not parsed");
			}


		}
			
		
	}
		
	public string md5(string str)
	{
		byte[] data = Encoding.UTF8.GetBytes(str);

		MD5 md5 = MD5.Create();
		byte[] hash = md5.ComputeHash(data);

		StringBuilder sb = new StringBuilder();

		for (int i = 0; i < hash.Length; i++)
		{
			// Two lowercase hex digits per byte, so a 16-byte hash gives 32 characters.
			sb.Append(hash[i].ToString("x2"));
		}

		return sb.ToString();
	}
		
}
