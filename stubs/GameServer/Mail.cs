// Stand-in for the game server's messaging commands: the mailbox 1101 (pages of five, newest first;
// box 0 all, 1 system, 2 player), a mail's content 1102 (marks it read), send 1103 (to a commander by
// name on the sender's server), delete 1104, reply 1105, taking a mail's items 1106 (into the bag), the unread count
// 310 (funType 1 mails, 5 announcements), the user lookup 201, the announcements 3000 (list) and 3001
// (content; "unrea" counts the opened one with those still unread, however often it is opened: the game's badge
// and the panel show one less), and chat: a line 1904 goes
// into the queue of each commander it is for (world: all others of the server, league: the other
// members, private: the one addressed), and the poll 1905 hands over and empties the queue.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public class Mail {
		public long Id;
		public int Type;
		public string From;
		public long FromCityId;
		public string Subject;
		public string Content;
		public long Time;
		public bool Read;
		public readonly List<JsonData> Items = new List<JsonData>();
		public int SubClass;
		public string Params = "";
	}

	public class Notice {
		public long Id;
		public string Subject;
		public string Content;
		public long Time;
	}

	public partial class Commander {
		public readonly List<Mail> Mails = new List<Mail>();
		public readonly List<JsonData> ChatQueue = new List<JsonData>();
		public readonly HashSet<long> ReadNotices = new HashSet<long>();
	}

	public partial class State {
		public readonly List<Notice> Notices = new List<Notice>();

		/// <summary>Seed: welcome mails (one with items), a chat notice, two announcements; SunQuan writes to CaoCao.</summary>
		void SeedMail() {
			Commander cao = Commanders[0], sun = Commanders[1];
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			foreach (Commander c in new[] { cao, sun }) {
				Mail gift = AddMail(c, 1, "System", 0, "Welcome gift", "Take the items of this mail.", now - 7200);
				gift.Items.Add(Server.Obj("id", 1, "icon", 101, "count", 1, "itelevel", 1, "quali", 2, "name", "Iron sword", "class", 1, "subclass", 1, "attack", 10));
				for (int i = 1; i <= 4; i++) {
					AddMail(c, 1, "System", 0, "Daily report " + i, "Harvest of day " + i + ".", now - 86400 * i);
				}
				c.ChatQueue.Add(Server.Obj("cha", 4, "mtype", 3, "content", "Welcome to " + Servers[0].Name + ".", "stime", now, "fname", "", "tname", "", "fcid", 0, "tlid", 0, "tcid", 0));
			}
			AddMail(cao, 2, sun.Name, sun.CityId, "Alliance", "Shall we march together?", now - 3600);
			Notices.Add(new Notice { Id = 1, Subject = "Server opens", Content = "Luoyang is open.&Build your city.", Time = now - 86400 });
			Notices.Add(new Notice { Id = 2, Subject = "Maintenance", Content = "Maintenance on Friday.", Time = now - 3600 });
		}

		public Mail AddMail(Commander to, int type, string from, long fromCityId, string subject, string content, long time) {
			Mail mail = new Mail { Id = NextId(), Type = type, From = from, FromCityId = fromCityId, Subject = subject, Content = content, Time = time };
			to.Mails.Add(mail);
			return mail;
		}
	}

	public partial class Server {
		const int MailPage = 5;

		void MailCommands() {
			On(1101, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				int type = (int)p["type"];
				List<Mail> box = c.Mails.Where(m => type == 0 || m.Type == type).OrderByDescending(m => m.Time).ToList();
				int sum = (box.Count + MailPage - 1) / MailPage;
				int page = System.Math.Max(1, System.Math.Min((int)p["page"], sum));
				List<JsonData> list = new List<JsonData>();
				foreach (Mail m in box.Skip((page - 1) * MailPage).Take(MailPage)) {
					list.Add(Obj("id", m.Id, "frocit", m.From, "type", m.Type, "attachment", m.Items.Count > 0 ? 1 : 0, "emasub", m.Subject,
						"newsta", m.Read ? 2 : 1, "reasta", m.Read ? 2 : 1, "cretim", m.Time));
				}
				return Obj("state", 1, "sum", sum, "unrea", Unread(c), "page", sum == 0 ? 0 : page, "data", Arr(list));
			});
			On(1102, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				Mail m = MailOf(c, p["id"]);
				if (m == null) {
					return Obj("state", -1, "msg", "No such mail.");
				}
				m.Read = true;
				return Obj("state", 1, "type", m.Type, "unrea", Unread(c), "data", Obj("id", m.Id, "fronam", m.From, "frocit", m.FromCityId,
					"emasub", m.Subject, "emacon", m.Content, "cretim", m.Time, "subclass", m.SubClass, "params", m.Params, "items", Arr(m.Items)));
			});
			On(1103, (p, s) => {
				Commander from = State.CommanderByAid(s.AccountId);
				string name = (string)p["to"];
				Commander to = State.Commanders.Find(c => c.Name == name && c.ServerId == from.ServerId);
				if (to == null) {
					return Obj("state", -1, "msg", "No commander named " + name + ".");
				}
				State.AddMail(to, 2, from.Name, from.CityId, (string)p["sub"], (string)p["con"], Now());
				return Obj("state", 1, "msg", "Mail sent to " + name + ".");
			});
			On(1104, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				int removed = 0;
				for (int i = 0; i < p["data"].Count; i++) {
					removed += c.Mails.Remove(MailOf(c, p["data"][i])) ? 1 : 0;
				}
				return Obj("state", 1, "msg", removed + " mail(s) deleted.");
			});
			On(1105, (p, s) => {
				Mail m = MailOf(State.CommanderByAid(s.AccountId), p["id"]);
				return m == null ? Obj("state", -1, "msg", "No such mail.") : Obj("state", 1, "tonam", m.From, "emasub", "Re: " + m.Subject, "emacon", "");
			});
			On(1106, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				Mail m = MailOf(c, p["id"]);
				if (m == null || m.Items.Count == 0) {
					return Obj("state", -1, "msg", "Nothing to take.");
				}
				string names = string.Join(", ", m.Items.Select(i => (string)i["name"]));
				// Each item goes into the bag's first free slot.
				foreach (JsonData i in m.Items) {
					int slot = 1;
					while (c.Bag.Exists(x => x.Wearer == 0 && x.Slot == slot)) {
						slot++;
					}
					c.Bag.Add(new Item { Id = State.NextId(), Name = (string)i["name"], Type = (int)i["subclass"], Level = (int)i["itelevel"],
						Attack = i.ContainsKey("attack") ? (int)i["attack"] : 0, Slot = slot });
				}
				m.Items.Clear();
				return Obj("state", 1, "msg", "Taken: " + names + ".");
			});
			On(310, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				int type = (int)p["type"];
				int unread = c == null ? 0 : type == 1 ? Unread(c) : type == 5 ? State.Notices.Count(n => !c.ReadNotices.Contains(n.Id)) : 0;
				return Obj("state", 1, "type", type, "unread", unread);
			});
			On(201, (p, s) => {
				string name = p.ContainsKey("name") ? (string)p["name"] : "";
				Commander c = State.Commanders.Find(x => x.Name == name || name == "" && x.CityId.ToString() == p["cid"].ToString());
				if (c == null) {
					return Obj("state", -1, "sid", p["sid"], "msg", "No commander named " + name + ".");
				}
				return Obj("state", 1, "sid", p["sid"], "data", MemberData(c, 0));
			});
			On(3000, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				List<JsonData> list = new List<JsonData>();
				foreach (Notice n in State.Notices.OrderByDescending(n => n.Time)) {
					int state = c.ReadNotices.Contains(n.Id) ? 2 : 1;
					list.Add(Obj("cnid", n.Id, "nstate", state, "rstate", state, "ctime", n.Time, "subject", n.Subject));
				}
				return Obj("state", 1, "page", 1, "sum", 1, "data", Arr(list));
			});
			On(3001, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				Notice n = State.Notices.Find(x => x.Id.ToString() == p["cnid"].ToString());
				if (n == null) {
					return Obj("state", -1, "msg", "No such announcement.");
				}
				c.ReadNotices.Add(n.Id);
				int unread = State.Notices.Count(x => !c.ReadNotices.Contains(x.Id)) + 1;
				return Obj("state", 1, "unrea", unread, "data", Obj("nid", n.Id, "subject", n.Subject, "content", n.Content, "ctime", n.Time));
			});
			On(1904, (p, s) => {
				Commander from = State.CommanderByAid(s.AccountId);
				int channel = (int)p["cha"];
				foreach (Commander c in State.Commanders) {
					if (c != from && c.ServerId == from.ServerId && (channel == 1 || channel == 2 && c.League != null && c.League == from.League
						|| channel == 3 && c.CityId.ToString() == p["tcid"].ToString())) {
						c.ChatQueue.Add(p);
					}
				}
				return Obj("state", 1, "channel", channel);
			});
			On(1905, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				List<JsonData> lines = c == null ? new List<JsonData>() : c.ChatQueue.ToList();
				if (c != null) {
					c.ChatQueue.Clear();
				}
				return Obj("state", 1, "msgdata", Obj("world", Channel(lines, 1), "league", Channel(lines, 2), "private", Channel(lines, 3), "notice", Channel(lines, 4)));
			});
		}

		static JsonData Channel(List<JsonData> lines, int channel) {
			return Arr(lines.Where(l => (int)l["cha"] == channel));
		}

		static int Unread(Commander c) {
			return c.Mails.Count(m => !m.Read);
		}

		static Mail MailOf(Commander c, JsonData id) {
			return c.Mails.Find(m => m.Id.ToString() == id.ToString());
		}
	}
}
