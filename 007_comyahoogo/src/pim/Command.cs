using System;
using com.yahoo.go.j2me.wbxml;

namespace com.yahoo.go.pim {
	/// <summary>
	/// One command of the contact sync, in either direction: a change of one contact (ADD,
	/// REPLACE, DELETE, TMP_REPLACE), the STATUS answer to a command, or a request type of the
	/// initial import (the YahooABSync.FILTER_* values, and 10/11 of ContactSync). The item is a
	/// ContactItem, or the vCard text of the contact for ContactSync (getBody). Its name clashes
	/// with javax.microedition.lcdui.Command: files that see both name one by alias.
	/// </summary>
	public class Command {
		public const int ADD = 1;
		public const int REPLACE = 2;
		public const int DELETE = 3;
		/// <summary>A replace of only the fields it holds, queued locally until the next sync.</summary>
		public const int TMP_REPLACE = 4;
		/// <summary>The answer to a command: its status, and the server id (luid) given to an add.</summary>
		public const int STATUS = 7;
		
		private int type;
		private string id;
		private object item;
		private string cmdId;
		private int status;
		private string info;
		private string luid;
		private string yid;
		
		// local bookkeeping of the sync; not sent
		public int crc;
		public byte[] phonepos;
		public bool fromNative;
		
		/// <summary>An empty command, to be filled by parse.</summary>
		public Command() {
		}
		
		public Command(int type, string id) : this(type, id, null) {
		}
		
		public Command(int type, string id, object item) {
			this.type = type;
			this.id = id;
			this.item = item;
		}
		
		public virtual int getCommandType() {
			return type;
		}
		
		public virtual string getId() {
			return id;
		}
		
		public virtual object getItem() {
			return item;
		}
		
		/// <summary>The vCard text of a ContactSync command, or null when it carries a ContactItem.</summary>
		public virtual string getBody() {
			return item as string;
		}
		
		public virtual string getCmdId() {
			return cmdId;
		}
		
		public virtual void setCmdId(string cmdId) {
			this.cmdId = cmdId;
		}
		
		public virtual int getStatus() {
			return status;
		}
		
		public virtual void setStatus(int status) {
			this.status = status;
		}
		
		public virtual void setInfo(string info) {
			this.info = info;
		}
		
		public virtual string getLuid() {
			return luid;
		}
		
		public virtual void setLuid(string luid) {
			this.luid = luid;
		}
		
		public virtual string getYid() {
			return yid;
		}
		
		public virtual void setYid(string yid) {
			this.yid = yid;
		}
		
		/// <summary>Writes the command tag; parts that are not set are left out.</summary>
		public virtual void output(WbxmlSerializer ser) {
			ser.startTag(ProtocolConstants.TAG_COMMAND);
			ProtocolConstants.stringTag(ProtocolConstants.TAG_TYPE, "" + type, ser);
			if (id != null) {
				ProtocolConstants.stringTag(ProtocolConstants.TAG_ID, id, ser);
			}
			if (cmdId != null) {
				ProtocolConstants.stringTag(ProtocolConstants.TAG_CMD_ID, cmdId, ser);
			}
			if (luid != null) {
				ProtocolConstants.stringTag(ProtocolConstants.TAG_LUID, luid, ser);
			}
			if (yid != null) {
				ProtocolConstants.stringTag(ProtocolConstants.TAG_YID, yid, ser);
			}
			if (status != 0) {
				ProtocolConstants.stringTag(ProtocolConstants.TAG_STATUS, "" + status, ser);
			}
			if (info != null) {
				ProtocolConstants.stringTag(ProtocolConstants.TAG_INFO, info, ser);
			}
			if (item is ContactItem) {
				((ContactItem) item).output(ser);
			} else if (item != null) {
				ProtocolConstants.stringTag(ProtocolConstants.TAG_BODY, item.ToString(), ser);
			}
			ser.endTag();
		}
		
		/// <summary>
		/// Reads the command tag the parser is on, or else the next one, and stops on its end
		/// tag. Tags it does not know are skipped.
		/// </summary>
		public virtual void parse(WbxmlParser xpp) {
			int eventType = xpp.getEventType();
			while (!(eventType == WbxmlParser.START_TAG && xpp.getName() == ProtocolConstants.TAG_COMMAND)) {
				if (eventType == WbxmlParser.END_DOCUMENT) {
					WbxmlParser.throwUnexpectedEndOfFile();
				}
				eventType = xpp.next();
			}
			if (xpp.isEmptyElementTag()) {
				xpp.next();
				return;
			}
			while ((eventType = xpp.next()) != WbxmlParser.END_TAG) {
				if (eventType == WbxmlParser.END_DOCUMENT) {
					WbxmlParser.throwUnexpectedEndOfFile();
				}
				if (eventType != WbxmlParser.START_TAG) {
					continue;
				}
				switch (xpp.getName()) {
					case ProtocolConstants.TAG_TYPE:
						type = javaNet.lang.Integer.parseInt(xpp.nextText());
						break;
					case ProtocolConstants.TAG_ID:
						id = xpp.nextText();
						break;
					case ProtocolConstants.TAG_CMD_ID:
						cmdId = xpp.nextText();
						break;
					case ProtocolConstants.TAG_LUID:
						luid = xpp.nextText();
						break;
					case ProtocolConstants.TAG_YID:
						yid = xpp.nextText();
						break;
					case ProtocolConstants.TAG_STATUS:
						status = javaNet.lang.Integer.parseInt(xpp.nextText());
						break;
					case ProtocolConstants.TAG_INFO:
						info = xpp.nextText();
						break;
					case ProtocolConstants.TAG_BODY:
						item = xpp.nextText();
						break;
					case ProtocolConstants.TAG_ITEM:
						ContactItem contact = new ContactItem();
						contact.parse(xpp);
						item = contact;
						break;
					default:
						xpp.skipCurrentTag();
						break;
				}
			}
		}
	}
}
