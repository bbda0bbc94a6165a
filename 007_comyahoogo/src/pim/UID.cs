/*
 * Wraps a contact identifier string whose prefix sets its kind: "yid:", "nsid:", or an
 * address-book id for anything else. The factory methods add the prefix, and getIdString removes
 * it again. findEntry resolves the id against AddressbookStorage once and caches the result.
 * Equality and hashing use only the string.
 */
using System;

namespace com.yahoo.go.pim {
public class UID {
	/// <summary>
	/// A sentinel for a lookup that found nothing, kept apart from null, which means no lookup has
	/// run yet.
	/// </summary>
	private static readonly javaNet.lang.Boolean NOKEY = javaNet.lang.Boolean.FALSE;
	
	public const string ABID = "Y";
	
	public const string NSID = "nsid:";
	public const string YID = "yid:";

	private string uid;
	
	private object abkey = null;	
	
	private UID(byte[] abUID) {
		uid = (string)new javaNet.lang.String(abUID);
	}
	
	private UID(string uid) {
		this.uid = uid;
	}
	
	/// <summary>
	/// Null bytes give a null UID rather than an empty one.
	/// </summary>
	public static UID fromBytes(byte[] abUID) {
		if (abUID == null) {
			return null;
		}
		return new UID(abUID);		
	}

	/// <summary>
	/// fromABID("42") stores "Y42": isABID is true, getABID gives "Y42" and getIdString gives "42".
	/// </summary>
	public static UID fromABID(string abid) {
		return new UID(ABID + abid);
	}
	
	public static UID fromYID(string yid) {
		return new UID(YID + yid);
	}

	public static UID fromNSID(string nsid) {
		return new UID(NSID + nsid);
	}

	/// <summary>
	/// The address-book handle of this contact (by id, or by the YID field 21), or null.
	/// The lookup is kept, NOKEY when the book does not hold the contact.
	/// </summary>
	public virtual object findEntry() {
		if (abkey == null) {
			object entry = null;
			if (isABID()) {
				entry = AddressbookStorage.getInstance().findEntry(getBytes());
			} else if (isYID()) {
				entry = AddressbookStorage.getInstance().findEntry(21, getYID());
			}
			// The result, including a miss, is never refreshed, so entries added to the book later
			// are not seen by this instance.
			abkey = (entry != null) ? entry : NOKEY;
		}
		// The sentinel is compared by reference, so only the cached NOKEY maps back to null.
		return (abkey == (object)NOKEY) ? null : abkey;
	}

	public virtual bool isYID() {
		return uid.StartsWith(YID);
	}

	public virtual bool isNSID() {
		return uid.StartsWith(NSID);
	}

	public virtual bool isABID() {
		// Any id without either prefix counts, including ids built by fromBytes without the
		// leading "Y".
		return (!isYID() && !isNSID());
	}
	
	public virtual string getYID() {
		if (!isYID()) {
			return null;
		}
		return getIdString(YID);
	}	

	public virtual string getNSID() {
		if (!isNSID()) {
			return null;
		}
		return getIdString(NSID);
	}
    
	public virtual string getABID() {
		if (!isABID()) {
			return null;
		}
		return uid;
	}
	
	public virtual byte[] getBytes() {
		return (new javaNet.lang.String(uid)).getBytes();	
	}
	
	private string getIdString(string type) {
		return uid.Substring(type.Length);
	}
	
	public virtual string getIdString() {
		// For address-book ids this drops the first character, whatever it is: "Y42" gives "42",
		// and an id "ab" from fromBytes gives "b".
		string type = ABID;
		if (isYID()) {
			type = YID;
		} else if (isNSID()) {
			type = NSID;
		}
		return getIdString(type);    	
	}
	
	public override string ToString() {
		return uid;
	}
	
	/// <summary>
	/// The cached abkey plays no part in equality.
	/// </summary>
	public override bool Equals(object uid2) {
		if (uid2 == null) {
			return false;	
		} else if (uid2 == (object)this) {
			return true;
		} else if (!(uid2 is UID)) {
			return false;
		} else {
			return uid.Equals(((UID)uid2).uid);
		}
	}
	
	public override int GetHashCode() {
		return uid.GetHashCode();
	}
}
}
