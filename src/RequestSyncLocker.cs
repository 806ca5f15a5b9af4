using System.Collections.Generic;

/// <summary>
/// Locks the screen behind the wait panel while synchronous requests are pending. NetClient fires
/// a lock for each request it sends with its locker id; the end of that request releases it. Other
/// code may hold a lock the same way (FireSync, then OnHttpEnd with the same id).
/// </summary>
public class RequestSyncLocker {
	private static RequestSyncLocker instance;

	public static RequestSyncLocker Instance {
		get {
			if (instance == null) {
				instance = new RequestSyncLocker();
			}
			return instance;
		}
	}

	/// <summary>
	/// The locker id of the latest FireSync.
	/// </summary>
	public int locker;

	// Pending synchronous locks: locker id to count.
	private Dictionary<int, int> pending = new Dictionary<int, int>();
	private int pendingCount;

	public void FireSync(int lk, bool sync){
		locker = lk;
		if (!sync) {
			return;
		}
		int n;
		pending.TryGetValue(lk, out n);
		pending[lk] = n + 1;
		pendingCount++;
		if (pendingCount == 1 && WaitPanelCtrl.Instance != null) {
			WaitPanelCtrl.Instance.ShowPanel();
		}
	}

	public void OnHttpEnd(int lk){
		int n;
		if (!pending.TryGetValue(lk, out n)) {
			return;
		}
		if (n > 1) {
			pending[lk] = n - 1;
		} else {
			pending.Remove(lk);
		}
		pendingCount--;
		if (pendingCount == 0 && WaitPanelCtrl.Instance != null) {
			WaitPanelCtrl.Instance.HidePanel();
		}
	}
}
