/*
 * Shows a full-screen GUITexture and moves on to the scene at build index 1. Awake loads that
 * scene straight away. PlatformLogo would instead pick a per-channel logo from the global config
 * and wait five seconds before loading, and md5 turns a string into a hex digest.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class DownloadObb : MonoBehaviour
{
	public GUITexture background;

	public TextAsset globalConfig;

	private int nextScene = 1;

	private void Awake()
	{
		Application.LoadLevel(this.nextScene);
	}

	private void Update()
	{
		// Anchors the texture's inset at the screen centre with zero size, recomputed every frame
		// so it follows resolution changes.
		this.background.pixelInset = new Rect(Screen.width / 2f, Screen.height / 2f, 0f, 0f);
	}

	private IEnumerator PlatformLogo()
	{
		Dictionary<string, string> globalProps = new Dictionary<string, string>();
		Util.ReadDictionary(this.globalConfig.text, globalProps);
		// For example, current_channel "abc" gives the Resources path "build/abc/logo".
		string logopath = "build/" + globalProps["current_channel"] + "/logo";
		Texture texture = Resources.Load(logopath) as Texture;
		this.background.guiTexture.texture = texture;
		yield return new WaitForSeconds(5f);
		Application.LoadLevel(this.nextScene);
		yield break;
	}

	public string md5(string str)
	{
		byte[] buffer = Encoding.UTF8.GetBytes(str);
		MD5 mD = MD5.Create();
		byte[] array = mD.ComputeHash(buffer);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < array.Length; i++)
		{
			// "x2" writes each byte as two lowercase hex digits, so the 16-byte hash becomes a
			// 32-character string.
			stringBuilder.Append(array[i].ToString("x2"));
		}
		return stringBuilder.ToString();
	}
}
