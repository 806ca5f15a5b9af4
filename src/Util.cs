public static class Util {
	public delegate void ChangeUIEventCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destroyCallBack, out bool closePanel, ChangeUIEventArgs attribute);

	public delegate void UIEventHandler(object sender, ChangeUIEventArgs args);
}
