/*
 * Keeps a frame-rate readout alive across scene loads. It averages per-frame rates over each
 * updateInterval and draws the result near the top-left corner, with an optional build version
 * string from I18NManager below it.
 */
using System;
using UnityEngine;

public class GuiFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;

	private float accum;

	private float frames;

	private float timeleft;

	private string val = string.Empty;

	private string version;

	public bool isShowVer = true;

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.timeleft = this.updateInterval;
	}

	private void Start()
	{
		if (this.isShowVer)
		{
			this.version = I18NManager.Instance.GetProp("develop.build.version");
		}
	}

	private void Update()
	{
		this.timeleft -= Time.deltaTime;
		// Each frame adds its own rate, scaled by timeScale. At a steady 60 fps with timeScale 1,
		// a 0.5 s window gathers about 30 frames of 60 each, so val shows "60.00".
		this.accum += Time.timeScale / Time.deltaTime;
		this.frames += 1f;
		if (this.timeleft <= 0f)
		{
			this.val = string.Empty + (this.accum / this.frames).ToString("f2");
			this.timeleft = this.updateInterval;
			this.accum = 0f;
			this.frames = 0f;
		}
	}

	private void OnGUI()
	{
		int width = Screen.width;
		int height = Screen.height;
		GUI.Label(new Rect((float)width * 0.01f, (float)height * 0.1f, 2000f, 20f), this.val);
		if (this.isShowVer)
		{
			GUI.Label(new Rect((float)width * 0.01f, (float)height * 0.14f, 2000f, 20f), this.version);
		}
	}
}
