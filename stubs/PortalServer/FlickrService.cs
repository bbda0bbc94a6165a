// Stand-in for the lost server of 007_comyahoogo: the photo service (api "flickr", FlickrManager)
// and the two plain endpoints the photo screens use beside it.
//   flickr: the queries of FlickrManager (CodepageFlickr), answered from data/photos*.txt: photo
//     pages (the user's stream, a member's stream, a set, contacts' recent photos, the latest, the
//     most commented and marked, the user's favourites, a search by words or tags), a photo's
//     details and comments, the sets, the contacts, the activity on the user's photos and on the
//     photos the user commented, the user's account (a client that sends cookies is signed in as
//     the first member when its portal ID is the one that member names or it has none; another
//     portal ID has no member until its sign-up, where a name taken is a usage error). Its commands
//     (favourite, comment, remove a comment, add an uploaded photo, delete photos, the sign-up)
//     change that data while the stand-in runs. Images are blank placeholders of
//     the data's sizes; an uploaded photo keeps its bytes.
//   /dgw/filestore/<device>/<upload id>: the uploads, in pieces ("Content-Range: bytes a-b/total",
//     b = a + the piece's length); "headersonly" asks how much has arrived (x-content-length); the
//     last piece gets the stored file's id (<BinaryID>).
//   /dgw/fwd/?url=...&x=&y=: a photo's image fitted into x by y; /flickr/photos/<id>.jpg: the image.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using F = com.yahoo.go.app.protocol.CodepageFlickr;

namespace PortalServer
{
	public static class FlickrService
	{
		private class Member { public string Id, Name, RealName, Friend, Family; }
		private class Set { public string Id, Owner, Name, Description; }
		private class Photo
		{
			public string Id, Owner, Title, Tags, Description;
			public List<string> Sets = new List<string>();
			public long Uploaded;
			public int Width, Height;
			public bool Public = true;
			public byte[] Data;
		}
		private class Comment { public string Id, Photo, Author, Text; public long Written; }
		private class Favourite { public string Photo, Member; public long Marked; }

		private static readonly object s_lock = new object();
		private static List<Member> s_members;
		private static List<Set> s_sets;
		private static List<Photo> s_photos;
		private static List<Comment> s_comments;
		private static List<Favourite> s_favourites;
		private static int s_next = 1;
		// uploads by device and upload id; finished ones by the id the store gave them
		private static Dictionary<string, MemoryStream> s_uploads = new Dictionary<string, MemoryStream>();
		private static Dictionary<string, string> s_uploadIds = new Dictionary<string, string>();
		private static Dictionary<string, byte[]> s_binaries = new Dictionary<string, byte[]>();

		private static long now()
		{
			return (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		}

		private static void load()
		{
			if (s_members != null)
			{
				return;
			}
			long start = now();
			s_members = new List<Member>();
			foreach (string[] r in Data.records("photos_members.txt"))
			{
				s_members.Add(new Member { Id = r[0], Name = r[1], RealName = r[2], Friend = r[3], Family = r[4] });
			}
			s_sets = new List<Set>();
			foreach (string[] r in Data.records("photos_sets.txt"))
			{
				s_sets.Add(new Set { Id = r[0], Owner = r[1], Name = r[2], Description = r[3] });
			}
			s_photos = new List<Photo>();
			foreach (string[] r in Data.records("photos.txt"))
			{
				string[] size = r[6].Split('x');
				Photo p = new Photo { Id = r[0], Owner = r[1], Title = r[2], Tags = r[3], Uploaded = start - long.Parse(r[5]) * 3600, Width = int.Parse(size[0]), Height = int.Parse(size[1]), Description = r[7] };
				p.Sets.AddRange(r[4].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
				s_photos.Add(p);
			}
			s_comments = new List<Comment>();
			foreach (string[] r in Data.records("photos_comments.txt"))
			{
				s_comments.Add(new Comment { Id = r[0], Photo = r[1], Author = r[2], Written = start - long.Parse(r[3]) * 3600, Text = r[4] });
			}
			s_favourites = new List<Favourite>();
			foreach (string[] r in Data.records("photos_favourites.txt"))
			{
				s_favourites.Add(new Favourite { Photo = r[0], Member = r[1], Marked = start - long.Parse(r[2]) * 3600 });
			}
		}

		// the member of the account whose call is answered (set under s_lock; none: the device's user)
		private static Member s_me;

		private static Member me()
		{
			return s_me ?? s_members[0];
		}

		private static Member member(string id)
		{
			return s_members.Find(m => m.Id == id || m.Name == id) ?? new List<Member>(s_signedUp.Values).Find(m => m.Id == id || m.Name == id);
		}

		private static Photo photo(string id)
		{
			return s_photos.Find(p => p.Id == id);
		}

		private static bool favourite(Photo p, string memberId)
		{
			return s_favourites.Exists(f => f.Photo == p.Id && f.Member == memberId);
		}

		[Api("flickr")]
		public static byte[] flickr(ServiceCall call)
		{
			// the query, or (legacy request, the centre's poll) the queries of the request; an empty
			// request (the manager gave up writing it) gets an empty answer
			WbxmlNode request = WbxmlNode.read(call.Content ?? new byte[0]);
			List<WbxmlNode> queries = new List<WbxmlNode>();
			if (request != null)
			{
				if (request.Tag == F.T_FLICKR_QUERY)
				{
					queries.Add(request);
				}
				queries.AddRange(request.all(F.T_FLICKR_QUERY));
			}
			string cookie;
			bool signedIn = call.Meta.TryGetValue(com.yahoo.go.net.YHttp.META_TYPE_COOKIE, out cookie) && cookie.Length > 0
				|| call.Request.header("X-Cookie") != null;
			string host = call.Request.header("Host") ?? call.Request.Host;
			lock (s_lock)
			{
				load();
				string account = Accounts.portalId(call);
				s_me = accountMember(account);
				return Wbxml.document(s =>
				{
					s.startTag(CodepageAll.T_ALL_RESPONSE);
					foreach (WbxmlNode q in queries)
					{
						int query = q.token(F.AN_FLICKR_TYPE);
						s.startTag(F.T_FLICKR_RESULT);
						s.attribute(F.AN_FLICKR_TYPE, query);
						if (q.attr(F.AN_FLICKR_ID) != null)
						{
							s.attribute(F.AN_FLICKR_ID, q.attr(F.AN_FLICKR_ID));
						}
						try
						{
							answer(s, q, query, signedIn, host, account);
						}
						catch (Failure f)
						{
							s.startTag(CodepageAll.T_ALL_ERROR);
							s.attribute(CodepageAll.AN_ALL_CODE, f.Type);
							s.text(f.Message);
							s.endTag();
						}
						s.endTag();
					}
					s.endTag();
				});
			}
		}

		/// <summary>What cannot be done: something asked for is not there, or not the user's to change.</summary>
		private class Failure : Exception
		{
			public int Type;
			public Failure(string text, bool notAllowed) : base(text)
			{
				Type = notAllowed ? CodepageAll.AV_ALL_USAGE : CodepageAll.AV_ALL_PERMANENT;
			}
		}

		/// <summary>Writes the answer of one query; account is the portal ID the device is signed in with, if any.</summary>
		private static void answer(WbxmlSerializer s, WbxmlNode q, int type, bool signedIn, string host, string account)
		{
			WbxmlNode resolution = q.child(F.T_FLICKR_RESOLUTION);
			int w = resolution == null ? 0 : resolution.number(F.T_FLICKR_X, 0);
			int h = resolution == null ? 0 : resolution.number(F.T_FLICKR_Y, 0);
			bool inline = "1".Equals(q.text(F.T_FLICKR_INLINEIMAGES));
			int perPage = q.number(F.T_FLICKR_PERPAGE, 0);
			int pageNumber = q.number(F.T_FLICKR_PAGENUMBER, 1);
			string owner = q.text(F.T_FLICKR_OWNER_ID);
			string checksum = q.text(F.T_FLICKR_CHECKSUM);
			// the interval of contacts' photos; the activity's comes as its filter
			long since = now() - interval(q.text(type == F.AV_FLICKR_GET_CONTACTS_PHOTOS ? F.T_FLICKR_DATE_UPLOAD : F.T_FLICKR_FILTER));
			Page page = new Page { S = s, Host = host, Inline = inline, W = w, H = h, PerPage = perPage, Number = pageNumber, Checksum = checksum };
			switch (type)
			{
				case F.AV_FLICKR_GET_PHOTOS:
					string words = q.text(F.T_FLICKR_SEARCHTEXT);
					string tags = q.text(F.T_FLICKR_TAGS);
					if (!string.IsNullOrEmpty(words) || !string.IsNullOrEmpty(tags))
					{
						page.photos(s_photos.FindAll(p => p.Public && matches(p, words, tags)));
					}
					else
					{
						Member m = owner == null || owner == FlickrMe ? me() : member(owner);
						if (m == null)
						{
							throw new Failure("No member " + owner, false);
						}
						page.photos(s_photos.FindAll(p => p.Owner == m.Id));
					}
					return;
				case F.AV_FLICKR_GET_ALBUMS_PHOTOS:
					string aid = q.text(F.T_FLICKR_AID);
					if (!s_sets.Exists(x => x.Id == aid))
					{
						throw new Failure("No set " + aid, false);
					}
					page.photos(s_photos.FindAll(p => p.Sets.Contains(aid)));
					return;
				case F.AV_FLICKR_GET_CONTACTS_PHOTOS:
					// contacts' photos of the interval; the filter names contacts left out ("a,b,")
					List<string> left = new List<string>((q.text(F.T_FLICKR_FILTER) ?? "").Split(','));
					page.Recent = since;
					page.photos(s_photos.FindAll(p => contact(p.Owner) && p.Uploaded >= since && !left.Contains(member(p.Owner).Name)));
					return;
				case F.AV_FLICKR_GET_RECENT_PHOTOS:
					page.photos(s_photos.FindAll(p => p.Public));
					return;
				case F.AV_FLICKR_GET_INTERESTINGNESS_PHOTOS:
					List<Photo> all = s_photos.FindAll(p => p.Public);
					all.Sort((a, b) => interest(b).CompareTo(interest(a)));
					page.Sorted = true;
					page.photos(all);
					return;
				case F.AV_FLICKR_GET_FAVORITE_PHOTOS:
					page.photos(s_photos.FindAll(p => favourite(p, me().Id)));
					return;
				case F.AV_FLICKR_GET_PHOTO_DETAILS:
					WbxmlNode list = q.child(F.T_FLICKR_LIST);
					Photo d = list == null ? null : photo(list.text(F.T_FLICKR_PID));
					if (d == null)
					{
						throw new Failure("No such photo", false);
					}
					page.photo(d);
					return;
				case F.AV_FLICKR_GET_COMMENTS:
					Photo c = photo(q.text(F.T_FLICKR_PID));
					if (c == null)
					{
						throw new Failure("No such photo", false);
					}
					foreach (Comment comment in s_comments.FindAll(x => x.Photo == c.Id))
					{
						writeComment(s, comment);
					}
					return;
				case F.AV_FLICKR_LIST_ALBUMS:
					Member o = owner == null ? me() : member(owner);
					if (o == null)
					{
						throw new Failure("No member " + owner, false);
					}
					sets(s, o, checksum);
					return;
				case F.AV_FLICKR_LIST_CONTACTS:
					contacts(s, checksum);
					return;
				case F.AV_FLICKR_FIND_USER:
					string name = q.text(F.T_FLICKR_USERNAME);
					Member mine = accountMember(account);
					s.startTag(F.T_FLICKR_LIST);
					if (name != null)
					{
						// a free name is offered as it is; two free names with numbers after it are the
						// suggestions (the client shows them when the name it signs up with is taken)
						s.attribute(F.AN_FLICKR_TYPE, "suggestions");
						s.startTag(F.T_FLICKR_USERNAME);
						s.attribute(F.AN_FLICKR_TYPE, "username");
						s.text(taken(name) ? "" : name);
						s.endTag();
						for (int i = 1, n = 0; n < 2; i++)
						{
							if (!taken(name + i))
							{
								s.stringTag(F.T_FLICKR_USERNAME, name + i);
								n++;
							}
						}
					}
					else if (signedIn && mine != null)
					{
						// the account's member: none for an account without one (the client offers the sign-up)
						s.startTag(F.T_FLICKR_CONTACT);
						s.attribute(F.AN_FLICKR_CID, mine.Id);
						s.stringTag(F.T_FLICKR_USERNAME, mine.Name);
						s.endTag();
					}
					s.endTag();
					return;
				case F.AV_FLICKR_GET_PHOTOS_RECENT_ACTIVITY:
				case F.AV_FLICKR_GET_COMMENTED_PHOTOS_RECENT_ACTIVITY:
					activity(page, type == F.AV_FLICKR_GET_PHOTOS_RECENT_ACTIVITY, since);
					return;
				case F.AV_FLICKR_COMMANDS:
					foreach (WbxmlNode command in q.child(F.T_FLICKR_COMMANDS).all(F.T_FLICKR_COMMAND))
					{
						if (command.token(F.AN_FLICKR_TYPE) != F.AV_FLICKR_ACCOUNT_ENABLED)
						{
							run(command);
							continue;
						}
						// the sign-up: the account's member under the name asked, unless that name is taken
						string wanted = command.text(F.T_FLICKR_USERNAME);
						if (string.IsNullOrEmpty(wanted) || taken(wanted))
						{
							throw new Failure("The name " + wanted + " is taken", true);
						}
						s_signedUp[account ?? ""] = new Member { Id = "m" + (300 + s_next++), Name = wanted, RealName = account ?? wanted, Friend = "0", Family = "0" };
					}
					return;
				default:
					throw new Failure("Unknown query " + type, false);
			}
		}

		private const string FlickrMe = com.yahoo.go.app.FlickrManager.DYNAMIC_ALBUM_PHOTOSTREAM_ID;

		// the members made by a sign-up, by account (no one's contacts)
		private static Dictionary<string, Member> s_signedUp = new Dictionary<string, Member>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Whether the member is a contact of the user: the data's other members are the first one's; a sign-up's member has none.</summary>
		private static bool contact(string id)
		{
			return me() == s_members[0] && s_members.FindIndex(m => m.Id == id) > 0;
		}

		/// <summary>Whether a member has that name, or a sign-up took it.</summary>
		private static bool taken(string name)
		{
			return member(name) != null || new List<Member>(s_signedUp.Values).Exists(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The member of an account: the one its sign-up made, or the one the data names for it; a
		/// device signed in with no portal ID is the data's first member (the device's user).
		/// </summary>
		private static Member accountMember(string account)
		{
			Member signedUp;
			if (account == null)
			{
				return s_members[0];
			}
			if (s_signedUp.TryGetValue(account, out signedUp))
			{
				return signedUp;
			}
			string[] named = Data.records("photos_members.txt").Find(r => r.Length > 5 && r[5].Equals(account, StringComparison.OrdinalIgnoreCase));
			return named == null ? null : member(named[0]);
		}

		/// <summary>Seconds of an interval such as "1h", "8h", "7d", "30d"; none or another: 30 days.</summary>
		private static long interval(string text)
		{
			int n;
			if (text != null && text.Length > 1 && int.TryParse(text.Substring(0, text.Length - 1), out n))
			{
				if (text.EndsWith("h"))
				{
					return n * 3600L;
				}
				if (text.EndsWith("d"))
				{
					return n * 86400L;
				}
			}
			return 30 * 86400L;
		}

		/// <summary>Every word is in the title, description or tags; every tag asked is one of the photo's.</summary>
		private static bool matches(Photo p, string words, string tags)
		{
			string text = (p.Title + " " + p.Description + " " + p.Tags).ToLowerInvariant();
			foreach (string word in (words ?? "").ToLowerInvariant().Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!text.Contains(word))
				{
					return false;
				}
			}
			List<string> own = new List<string>(p.Tags.ToLowerInvariant().Split(','));
			foreach (string tag in (tags ?? "").ToLowerInvariant().Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!own.Contains(tag))
				{
					return false;
				}
			}
			return true;
		}

		private static int interest(Photo p)
		{
			return s_comments.FindAll(c => c.Photo == p.Id).Count + s_favourites.FindAll(f => f.Photo == p.Id).Count;
		}

		/// <summary>One page of a photo list as FlickrManager's parsers read it.</summary>
		private class Page
		{
			public WbxmlSerializer S;
			public string Host, Checksum;
			public bool Inline, Sorted;
			public int W, H, PerPage, Number;
			public long Recent = -1;

			/// <summary>The list (newest first unless sorted) or, when the client's checksum is still the list's, nothing.</summary>
			public void photos(List<Photo> all)
			{
				if (!Sorted)
				{
					all.Sort((a, b) => b.Uploaded.CompareTo(a.Uploaded));
				}
				StringBuilder state = new StringBuilder();
				foreach (Photo p in all)
				{
					state.Append(p.Id).Append(p.Title).Append(interest(p)).Append(favourite(p, me().Id));
				}
				string sum = checksum(state.ToString());
				if (sum == Checksum)
				{
					return;
				}
				int first = PerPage > 0 ? (Math.Max(Number, 1) - 1) * PerPage : 0;
				List<Photo> shown = all.GetRange(Math.Min(first, all.Count), Math.Max(0, Math.Min(PerPage > 0 ? PerPage : all.Count, all.Count - first)));
				S.startTag(F.T_FLICKR_LIST);
				S.attribute(F.AN_FLICKR_TOTAL, all.Count.ToString());
				S.attribute(F.AN_FLICKR_COUNT, shown.Count.ToString());
				S.stringTag(F.T_FLICKR_CHECKSUM, sum);
				foreach (Photo p in shown)
				{
					photo(p);
				}
				S.endTag();
			}

			public void photo(Photo p)
			{
				Member owner = member(p.Owner);
				S.startTag(F.T_FLICKR_PHOTO);
				S.attribute(F.AN_FLICKR_PID, p.Id);
				S.attribute(F.AN_FLICKR_FAVORITE, favourite(p, me().Id) ? "1" : "0");
				S.stringTag(F.T_FLICKR_NAME, p.Title);
				S.stringTag(F.T_FLICKR_DATE_UPLOAD, p.Uploaded.ToString());
				if (!string.IsNullOrEmpty(p.Description))
				{
					S.stringTag(F.T_FLICKR_DESCRIPTION, p.Description);
				}
				if (!string.IsNullOrEmpty(p.Tags))
				{
					S.stringTag(F.T_FLICKR_TAGS, p.Tags);
				}
				S.startTag(F.T_FLICKR_IS_PUBLIC);
				// comments allowed unless the photo's line in photos.txt says "no" in its last column
				string[] line = Data.records("photos.txt").Find(r => r[0] == p.Id);
				S.attribute(F.AN_FLICKR_CAN_COMMENT, line != null && line.Length > 8 && line[8] == "no" ? "0" : "1");
				S.text(p.Public ? "1" : "0");
				S.endTag();
				S.stringTag(F.T_FLICKR_COMMENTS, s_comments.FindAll(c => c.Photo == p.Id).Count.ToString());
				S.startTag(F.T_FLICKR_OWNER);
				S.attribute(F.AN_FLICKR_ID, owner.Id);
				S.stringTag(F.T_FLICKR_USERNAME, owner.Name);
				if (Recent >= 0)
				{
					S.stringTag(F.T_FLICKR_COUNT, s_photos.FindAll(x => x.Owner == owner.Id && x.Uploaded >= Recent).Count.ToString());
				}
				S.endTag();
				image(p);
				S.endTag();
			}

			public void image(Photo p)
			{
				S.startTag(F.T_FLICKR_IMAGE);
				S.attribute(F.AN_FLICKR_ID, p.Id);
				S.attribute(F.AN_FLICKR_SIGNATURE, p.Id + "." + p.Uploaded);
				S.text(url(Host, p));
				if (Inline && W > 0 && H > 0)
				{
					S.bytes(picture(p, W, H, true));
				}
				S.endTag();
			}
		}

		private static string checksum(string text)
		{
			long h = 17;
			foreach (char c in text)
			{
				h = (h * 31 + c) & 0x7FFFFFFFFFFFL;
			}
			return (h == 0 ? 1 : h).ToString("x");
		}

		private static string url(string host, Photo p)
		{
			return "http://" + host + PHOTOS + p.Id + ".jpg";
		}

		private static void writeComment(WbxmlSerializer s, Comment c)
		{
			Member author = member(c.Author);
			s.startTag(F.T_FLICKR_COMMENT);
			s.attribute(F.AN_FLICKR_ID, c.Id);
			s.attribute(F.AN_FLICKR_AUTHOR, author.Id);
			s.attribute(F.AN_FLICKR_AUTHORNAME, author.Name);
			s.attribute(F.AN_FLICKR_DATE_CREATE, c.Written.ToString());
			s.text(c.Text);
			s.endTag();
		}

		private static void sets(WbxmlSerializer s, Member owner, string asked)
		{
			List<Set> own = s_sets.FindAll(x => x.Owner == owner.Id);
			StringBuilder state = new StringBuilder();
			foreach (Set x in own)
			{
				state.Append(x.Id).Append(x.Name).Append(s_photos.FindAll(p => p.Sets.Contains(x.Id)).Count);
			}
			string sum = checksum(state.ToString());
			if (sum == asked)
			{
				return;
			}
			s.startTag(F.T_FLICKR_LIST);
			s.stringTag(F.T_FLICKR_CHECKSUM, sum);
			foreach (Set x in own)
			{
				s.startTag(F.T_FLICKR_ALBUM);
				s.attribute(F.AN_FLICKR_AID, x.Id);
				s.stringTag(F.T_FLICKR_NAME, x.Name);
				s.stringTag(F.T_FLICKR_DESCRIPTION, x.Description);
				s.stringTag(F.T_FLICKR_COUNT, s_photos.FindAll(p => p.Sets.Contains(x.Id)).Count.ToString());
				s.stringTag(F.T_FLICKR_OWNER_ID, x.Owner);
				s.endTag();
			}
			s.endTag();
		}

		private static void contacts(WbxmlSerializer s, string asked)
		{
			List<Member> contacts = s_members.FindAll(m => contact(m.Id));
			StringBuilder state = new StringBuilder();
			foreach (Member m in contacts)
			{
				state.Append(m.Id).Append(m.Name);
			}
			string sum = checksum(state.ToString());
			if (sum == asked)
			{
				return;
			}
			s.startTag(F.T_FLICKR_LIST);
			s.stringTag(F.T_FLICKR_CHECKSUM, sum);
			foreach (Member m in contacts)
			{
				s.startTag(F.T_FLICKR_CONTACT);
				s.attribute(F.AN_FLICKR_CID, m.Id);
				s.stringTag(F.T_FLICKR_USERNAME, m.Name);
				s.stringTag(F.T_FLICKR_REALNAME, m.RealName);
				s.stringTag(F.T_FLICKR_IS_FRIEND, m.Friend);
				s.stringTag(F.T_FLICKR_IS_FAMILY, m.Family);
				s.endTag();
			}
			s.endTag();
		}

		/// <summary>
		/// The user's photos that others commented on or marked since the time given (ownPhotos),
		/// or the photos of others the user commented on; the latest activity first.
		/// </summary>
		private static void activity(Page page, bool ownPhotos, long since)
		{
			string my = me().Id;
			List<Photo> found = s_photos.FindAll(p => ownPhotos
				? p.Owner == my && (s_comments.Exists(c => c.Photo == p.Id && c.Author != my && c.Written >= since) || s_favourites.Exists(f => f.Photo == p.Id && f.Member != my && f.Marked >= since))
				: p.Owner != my && s_comments.Exists(c => c.Photo == p.Id && c.Author == my));
			Func<Photo, long> latest = p =>
			{
				long t = 0;
				s_comments.FindAll(c => c.Photo == p.Id && c.Author != my).ForEach(c => t = Math.Max(t, c.Written));
				s_favourites.FindAll(f => f.Photo == p.Id && f.Member != my).ForEach(f => t = Math.Max(t, f.Marked));
				return t;
			};
			found.Sort((a, b) => latest(b).CompareTo(latest(a)));
			StringBuilder state = new StringBuilder();
			foreach (Photo p in found)
			{
				state.Append(p.Id).Append(latest(p));
			}
			string sum = checksum(state.ToString());
			if (sum == page.Checksum)
			{
				return;
			}
			int first = page.PerPage > 0 ? (Math.Max(page.Number, 1) - 1) * page.PerPage : 0;
			List<Photo> shown = found.GetRange(Math.Min(first, found.Count), Math.Max(0, Math.Min(page.PerPage > 0 ? page.PerPage : found.Count, found.Count - first)));
			WbxmlSerializer s = page.S;
			s.startTag(F.T_FLICKR_LIST);
			s.attribute(F.AN_FLICKR_TOTAL, found.Count.ToString());
			s.attribute(F.AN_FLICKR_COUNT, shown.Count.ToString());
			s.stringTag(F.T_FLICKR_CHECKSUM, sum);
			foreach (Photo p in shown)
			{
				s.startTag(F.T_FLICKR_PHOTO);
				s.attribute(F.AN_FLICKR_PID, p.Id);
				s.stringTag(F.T_FLICKR_NAME, p.Title);
				s.startTag(F.T_FLICKR_OWNER);
				s.attribute(F.AN_FLICKR_ID, p.Owner);
				s.endTag();
				page.image(p);
				List<Comment> comments = s_comments.FindAll(c => c.Photo == p.Id);
				comments.Sort((a, b) => b.Written.CompareTo(a.Written));
				s.startTag(F.T_FLICKR_COMMENTS);
				s.startTag(F.T_FLICKR_LIST);
				s.attribute(F.AN_FLICKR_COUNT, comments.Count.ToString());
				comments.ForEach(c => writeComment(s, c));
				s.endTag();
				s.endTag();
				List<Favourite> marks = s_favourites.FindAll(f => f.Photo == p.Id && f.Member != my);
				s.startTag(F.T_FLICKR_CONTACTS);
				s.startTag(F.T_FLICKR_LIST);
				s.attribute(F.AN_FLICKR_COUNT, marks.Count.ToString());
				foreach (Favourite f in marks)
				{
					s.startTag(F.T_FLICKR_CONTACT);
					s.attribute(F.AN_FLICKR_CID, f.Member);
					s.stringTag(F.T_FLICKR_USERNAME, member(f.Member).Name);
					s.endTag();
				}
				s.endTag();
				s.endTag();
				s.endTag();
			}
			s.endTag();
		}

		/// <summary>Runs one command of the user.</summary>
		private static void run(WbxmlNode command)
		{
			string my = me().Id;
			string pid = command.text(F.T_FLICKR_PID);
			Photo p = pid == null ? null : photo(pid);
			switch (command.token(F.AN_FLICKR_TYPE))
			{
				case F.AV_FLICKR_FAVORITE_ADDED:
					if (p == null)
					{
						throw new Failure("No such photo", false);
					}
					if (!favourite(p, my))
					{
						s_favourites.Add(new Favourite { Photo = p.Id, Member = my, Marked = now() });
					}
					return;
				case F.AV_FLICKR_COMMENTADDED:
					if (p == null)
					{
						throw new Failure("No such photo", false);
					}
					s_comments.Add(new Comment { Id = "c" + (1000 + s_next++), Photo = p.Id, Author = my, Written = now(), Text = command.text(F.T_FLICKR_COMMENT) });
					return;
				case F.AV_FLICKR_COMMENTREMOVED:
					Comment c = s_comments.Find(x => x.Id == command.text(F.T_FLICKR_ID));
					if (c == null || c.Author != my && photo(c.Photo).Owner != my)
					{
						throw new Failure("This comment cannot be removed", true);
					}
					s_comments.Remove(c);
					return;
				case F.AV_FLICKR_DELETED:
					if (p == null || p.Owner != my)
					{
						throw new Failure("Only your own photos can be deleted", true);
					}
					s_photos.Remove(p);
					s_comments.RemoveAll(x => x.Photo == p.Id);
					s_favourites.RemoveAll(x => x.Photo == p.Id);
					return;
				case F.AV_FLICKR_INSERTED:
					// the id is the one the file store gave the upload
					byte[] data;
					if (pid == null || !s_binaries.TryGetValue(pid, out data))
					{
						throw new Failure("No uploaded file " + pid, false);
					}
					s_binaries.Remove(pid);
					Photo added = new Photo { Id = "p" + (5000 + s_next++), Owner = my, Title = command.text(F.T_FLICKR_NAME), Tags = (command.text(F.T_FLICKR_TAGS) ?? "").Trim(), Description = command.text(F.T_FLICKR_DESCRIPTION), Uploaded = now(), Data = data };
					added.Public = !"0".Equals(command.text(F.T_FLICKR_IS_PUBLIC));
					string set = command.text(F.T_FLICKR_AID);
					if (s_sets.Exists(x => x.Id == set && x.Owner == my))
					{
						added.Sets.Add(set);
					}
					try
					{
						using (Image image = Image.FromStream(new MemoryStream(data)))
						{
							added.Width = image.Width;
							added.Height = image.Height;
						}
					}
					catch (ArgumentException)
					{
						throw new Failure("The uploaded file is no picture", false);
					}
					s_photos.Add(added);
					return;
				default:
					return;
			}
		}

		private const string PHOTOS = "/flickr/photos/";

		/// <summary>A photo's picture: fitted into w by h, or (thumbnail) filling w by h, cut at the middle.</summary>
		private static byte[] picture(Photo p, int w, int h, bool thumbnail)
		{
			int pw = p.Width, ph = p.Height;
			double scale = thumbnail ? Math.Max((double) w / pw, (double) h / ph) : Math.Min(1.0, Math.Min((double) w / pw, (double) h / ph));
			int sw = Math.Max(1, (int) (pw * scale)), sh = Math.Max(1, (int) (ph * scale));
			int cw = thumbnail ? w : sw, ch = thumbnail ? h : sh;
			if (p.Data == null)
			{
				return Images.blank(cw, ch);
			}
			using (Image source = Image.FromStream(new MemoryStream(p.Data)))
			using (Bitmap target = new Bitmap(cw, ch))
			using (Graphics g = Graphics.FromImage(target))
			using (MemoryStream os = new MemoryStream())
			{
				g.DrawImage(source, (cw - sw) / 2, (ch - sh) / 2, sw, sh);
				target.Save(os, ImageFormat.Jpeg);
				return os.ToArray();
			}
		}

		private static Photo photoOfUrl(string url)
		{
			int at = url == null ? -1 : url.IndexOf(PHOTOS);
			if (at < 0 || !url.EndsWith(".jpg"))
			{
				return null;
			}
			return photo(url.Substring(at + PHOTOS.Length, url.Length - at - PHOTOS.Length - 4));
		}

		/// <summary>The photo at url filling w by h (an icon the util service is asked for), or null when url is no photo's.</summary>
		public static byte[] thumbnail(string url, int w, int h)
		{
			lock (s_lock)
			{
				load();
				Photo p = photoOfUrl(url);
				return p == null ? null : picture(p, w, h, true);
			}
		}

		private static Reply image(byte[] data)
		{
			Reply reply = new Reply(200, data);
			reply.ContentType = data.Length > 1 && data[0] == 0x89 ? "image/png" : "image/jpeg";
			return reply;
		}

		[Path(PHOTOS)]
		public static Reply original(Request request)
		{
			lock (s_lock)
			{
				load();
				Photo p = photoOfUrl(request.Path);
				return p == null ? new Reply(404, null) : image(p.Data ?? Images.blank(p.Width, p.Height));
			}
		}

		[Path("/dgw/fwd/")]
		public static Reply forward(Request request)
		{
			int w, h;
			lock (s_lock)
			{
				load();
				Photo p = photoOfUrl(request.param("url"));
				if (p == null || !int.TryParse(request.param("x"), out w) || !int.TryParse(request.param("y"), out h))
				{
					return new Reply(404, null);
				}
				return image(picture(p, w, h, false));
			}
		}

		[Path("/dgw/filestore/")]
		public static Reply filestore(Request request)
		{
			string key = request.Path.Substring("/dgw/filestore/".Length);
			lock (s_lock)
			{
				MemoryStream upload;
				s_uploads.TryGetValue(key, out upload);
				if (request.param("headersonly") != null)
				{
					Reply known = new Reply(upload == null ? 404 : 200, null);
					if (upload != null)
					{
						known.Headers["x-content-length"] = upload.Length.ToString();
					}
					return known;
				}
				// "bytes a-b/total": this piece starts at a; the first piece may come without a range
				long at = 0, total = request.Body.Length;
				string range = request.header("Content-Range");
				if (range != null)
				{
					string[] parts = range.Substring(range.IndexOf(' ') + 1).Split('-', '/');
					at = long.Parse(parts[0]);
					total = long.Parse(parts[2]);
				}
				if (upload == null || at == 0)
				{
					upload = new MemoryStream();
					s_uploads[key] = upload;
					s_uploadIds.Remove(key);
				}
				if (at > upload.Length)
				{
					return new Reply(416, Encoding.UTF8.GetBytes("<Error>piece after a gap</Error>"));
				}
				upload.SetLength(at);
				upload.Position = at;
				upload.Write(request.Body, 0, request.Body.Length);
				if (upload.Length < total)
				{
					return new Reply(200, Encoding.UTF8.GetBytes("<Received>" + upload.Length + "</Received>"));
				}
				string id;
				if (!s_uploadIds.TryGetValue(key, out id))
				{
					id = "f" + (100 + s_next++);
					s_uploadIds[key] = id;
					s_binaries[id] = upload.ToArray();
				}
				return new Reply(200, Encoding.UTF8.GetBytes("<Response><BinaryID>" + id + "</BinaryID></Response>"));
			}
		}
	}
}
