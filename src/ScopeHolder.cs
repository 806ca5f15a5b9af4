using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Values shared across scenes. attr holds the session state (session_id, http_svr_url,
/// req_auth_key, ...); globalAttr holds the build settings, filled by SelveLixManager from the
/// global_config text resource (current_stype, {stype}.gateUrl, debug, ...).
/// </summary>
public static class ScopeHolder {
	public static Hashtable attr = new Hashtable();

	public static Dictionary<string, string> globalAttr = new Dictionary<string, string>();
}
