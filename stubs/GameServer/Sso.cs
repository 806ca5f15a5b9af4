// Stand-in for the account SSO server's calls (login, check ticket, register, modify password, bind).
// Texts that the game ciphers (WID, email, passwords) travel as hex of their UTF-8 bytes both ways.
// A login always asks for a ticket (resultType 0); the ticket check signs in the device's own account
// (login_type 0, made on first sight of a device) or the account of an e-mail and password.
using System;
using System.Collections.Specialized;
using System.Text;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		int ticket = 1;

		JsonData Sso(string call, NameValueCollection query) {
			string wid = Unhex(query["WID"]);
			switch (call) {
			case "mlogin":
				if (query["_eventId"] == null) {
					Account device = DeviceAccount(wid);
					return Obj("resultType", "0", "sessionId", "SSO" + ticket, "loginTicket", "LT-" + ticket++, "flowExecutionKey", "e1s1",
						"dranenexId", Hex(device.Id), "email", Hex(device.Email), "loginType", 0, "deviceId", Hex(device.Id), "spUsers", "");
				}
				return CheckTicket(query, wid);
			case "service/registerAccount": {
				string email = Unhex(query["email"]);
				if (State.AccountByEmail(email) != null) {
					return Refused("2001", "e-mail already registered");
				}
				Account account = DeviceAccount(wid);
				account.Email = email;
				account.Password = Unhex(query["password"]);
				account.Username = query["username"] ?? email;
				return Obj("resultType", "1");
			}
			case "service/updatePassword": {
				Account account = State.AccountByEmail(Unhex(query["email"]));
				if (account == null || account.Password != Unhex(query["old_password"])) {
					return Refused("1002", "wrong e-mail or password");
				}
				account.Password = Unhex(query["new_password"]);
				return Obj("resultType", "1");
			}
			case "service/weiboBindAccount": {
				Account account = DeviceAccount(wid);
				account.SpType = query["sp_type"];
				account.SpUserId = query["sp_userId"];
				account.SpUsername = query["sp_username"];
				return Obj("resultType", "1", "dranenexId", account.Id, "username", account.Username ?? "", "email", account.Email ?? "");
			}
			}
			return Refused("404", "unknown SSO call " + call);
		}

		JsonData CheckTicket(NameValueCollection query, string wid) {
			Account account;
			if (query["login_type"] == "0") {
				account = DeviceAccount(wid);
			} else {
				account = State.AccountByEmail(Unhex(query["email"]));
				if (account == null || account.Password != Unhex(query["password"])) {
					return Refused("1002", "wrong e-mail or password");
				}
			}
			return Obj("resultType", "1", "WST", "ST-" + ticket, "WTGT", "TGT-" + ticket++, "serverUrlPrefix", Url,
				"dranenexId", Hex(account.Id), "service", query["service"] ?? "", "username", account.Username ?? "",
				"email", Hex(account.Email), "loginType", int.Parse(query["login_type"] ?? "0"), "platform", query["platform"] ?? "",
				"deviceId", Hex(wid ?? account.Id), "spUsers", "");
		}

		/// <summary>The account of a device id; a device seen first gets a new account.</summary>
		Account DeviceAccount(string wid) {
			Account account = string.IsNullOrEmpty(wid) ? null : State.AccountById(wid);
			if (account == null) {
				account = new Account { Id = "W" + State.NextId() };
				State.Accounts.Add(account);
			}
			return account;
		}

		static JsonData Refused(string code, string message) {
			return Obj("resultType", "-1", "code", code, "message", message);
		}

		static string Hex(string text) {
			return string.IsNullOrEmpty(text) ? "" : Convert.ToHexStringLower(Encoding.UTF8.GetBytes(text));
		}

		static string Unhex(string hex) {
			return string.IsNullOrEmpty(hex) ? null : Encoding.UTF8.GetString(Convert.FromHexString(hex));
		}
	}
}
