/*
 * Splits a received command object into its code "c" and payload "p", and records any session id
 * or server URL in ScopeHolder attributes. It then dispatches an OnResponse event on the client
 * carrying both.
 */
using System.Collections;

using SelveLix;
using SelveLix.Data;
using LitJson;


using UnityEngine;


namespace SelveLix {
	class CommandHandler {

		private NetClient client;

		public CommandHandler(NetClient client){

			this.client = client;
		}

		/**
		 * 分析接收的命令
		 */ 
		public void Handle(UJObject param){
			int c = param.GetInt("c");
			UJObject p = param.GetUJObject("p");
			string jid = param.GetUtfString ("jid");
			string url = param.GetUtfString ("rdurl");

			// Empty or missing values leave the stored entries untouched, so earlier session and
			// URL values persist.
			if (!string.IsNullOrEmpty (jid)) {
				ScopeHolder.attr ["session_id"] = jid;
			}

			if (!string.IsNullOrEmpty (url)) {
				ScopeHolder.attr ["http_svr_url"] = url;
			}
				
			Hashtable table = Hashtable.Synchronized (new Hashtable());
			table.Add ("cmd", c);
			table.Add ("dataObj", p);
			Debug.LogWarning("result:==cmd = " + c + " data = " + p.Print());

			client.DispatchEvent (new SelveLixEvent ("OnResponse", table));
		}
	}
}
