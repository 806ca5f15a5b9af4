/*
 * When A is pressed, loads the i18n/message text resource and collects the trimmed key before the
 * first '=' on each line. It then writes each key as a "key = ---" line to a file whose path Start
 * sets under the data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class HelloAri : MonoBehaviour
{       
		public string  path;
		void Start()
		{
			// Start must run before Test, because Test writes to this path.
			path = Application.dataPath + "/Resources/i18n/message 1.txt";
		}

		public static void ReadDictionary(string text, ref List<string> props)
		{
				string[] lines = text.Split ('\n');

				foreach (string line in lines)
				{
						// Lines with no '=' are skipped. For "title = Hello" the key stored is
						// "title".
						int index = line.IndexOf ('=');
						if (index != -1)
						{
								string key = line.Substring (0, index);
								try
								{
										props.Add(key.Trim());
								}
								catch (ArgumentException ex)
								{
										Debug.LogWarning ("key : " + key + " ex : " + ex.ToString ());
								}
						}
				}
		}


		void Test()
		{
			//读取资源
			TextAsset text = Resources.Load ("i18n/message") as TextAsset;
			List<string> dict = new List<string> ();
			//添加到列表
			ReadDictionary (text.text, ref dict);


			string[] lines = new string[dict.Count];
			for (int i = 0; i < dict.Count; i++) 
			{
				lines [i] = dict [i] + " = ---";
			}
			//写入文件
			System.IO.File.WriteAllLines(path,lines);

		}
	void Update()
		{       if(Input.GetKeyDown(KeyCode.A)){
				Test();
			}



		}


}
