/*
 * Holds one node of a tree of browser components, with its URIs, texts, reload timing, flags and
 * several DataList payloads. Children form a singly linked list through m_FirstChild, m_LastChild
 * and each child's m_Next, and every child points back through m_Parent. addChild, update and
 * readComponent are the places that keep those links consistent. Fields are filled from tagged
 * text by parseText, a subset is sent out by writeWBXMLRequest, and the whole subtree is saved and
 * restored by writeComponent and readComponent in one fixed field order. Setters that change
 * displayed or submitted data set m_Modified, and saving or loading clears it.
 */
using System;using System.Collections.Generic;using System.IO;using System.Drawing;using javaNet.io;
namespace com.yahoo.go.browser.client {
 public sealed class BrowserComponent {
 internal const int MBOOSTER_MAX_INSTANCES = 1;
 /// <summary>
 /// writeComponent writes this byte first and readComponent compares against it, so a stream
 /// carrying any other value is rejected by returning null.
 /// </summary>
 private const byte FILE_STREAM_VERSION = 3;
 private int m_Class=0;
 private string m_FromURI=null;
 private string m_URI=null;
 private bool m_Secure=false;
 private string m_Ticket=null;
 private string m_Text=null;
 private string m_Text2=null;
 private string m_Style=null;
 /// <summary>
 /// -1 means unset; needReload only acts when both m_Reload and m_LastReload are non-negative and
 /// m_Reload is above zero, and both are compared with minute counts from getCurrentTimeForReload.
 /// </summary>
 private int m_Reload=-1;
 private int m_LastReload=-1;
 /// <summary>
 /// -1 is stored until a value is parsed or read; getFlags reports any negative value as 0.
 /// </summary>
 private int m_Flags=-1;
 private com.yahoo.go.browser.j2me.protocol.DataList m_Value=null;
 private com.yahoo.go.browser.j2me.protocol.DataList m_Data=null;
 private com.yahoo.go.browser.j2me.protocol.DataList m_ServerData=null;
 private com.yahoo.go.browser.j2me.protocol.DataList m_ActionData=null;
 private string m_DataTracking=null;
 private BrowserComponent m_Parent=null;
 private BrowserComponent m_FirstChild=null;
 private BrowserComponent m_LastChild=null;

 /// <summary>
 /// Sibling link in the parent's child list; addChild resets it to null for the newly appended
 /// node.
 /// </summary>
 public BrowserComponent m_Next=null;
 public int m_InUse=0;

 public bool m_Submit=false;
 public bool m_Canceled=false;
 public bool m_Requesting=false;
 /// <summary>
 /// Starts true so a fresh component counts as changed until it is written or read back.
 /// </summary>
 public bool m_Modified=true;

 public BrowserComponent() {
}

public BrowserComponent(int classType){
m_Class = classType;
}

public BrowserComponent(string uri, bool bSecure)
{
 m_URI= uri;
 m_Secure = bSecure;
}

/// <summary>
/// Appends at the tail in O(1) using m_LastChild. Because the new node's m_Next is cleared, any
/// siblings that followed it in another list are detached from it.
/// </summary>
public void addChild(BrowserComponent newComponent)
{
	if (m_FirstChild == null){
		m_FirstChild = newComponent;
	}
	else {
		m_LastChild.m_Next=newComponent;
	}
	m_LastChild=newComponent;
	m_LastChild.m_Next=null;
	newComponent.m_Parent=this;
}

public BrowserComponent getRootParent()
{
	if (m_Parent == null) return this;
	return m_Parent.getRootParent();
}

/// <summary>
/// Depth-first pre-order search: this node is tested before its children, and each child's whole
/// subtree is searched before the next sibling. A null or empty m_URI never matches here, unlike
/// match, where an empty m_URI equals an empty argument.
/// </summary>
public BrowserComponent  findComponent(string uri)
  {
  if (m_URI !=null && m_URI.Length>0 && m_URI.Equals(uri)) return this;
  for(BrowserComponent child=m_FirstChild;child!=null;child=child.m_Next) {
   BrowserComponent c = child.findComponent(uri);
   if (c!=null) return c;
    }
  return null;
}

public bool match(string uri) {
return (m_URI != null) && m_URI.Equals(uri);
}

public int getClassType() { return m_Class; }

/** This should return current time is in minutes */
public static int getCurrentTimeForReload() {
	// The value is a millisecond count; the constant is subtracted before dividing by 60000, so
	// the result is whole minutes and stays small enough for the int cast.
	long time = javaNet.lang.System.currentTimeMillis();
	time -= 788400000000L;
	time /= 60000;
	return (int)time;
}

public void setLastReload(int reloadTime) { m_LastReload = reloadTime;}
public bool needReload(int currTime) {
// Sums are done in long so a large m_LastReload plus m_Reload cannot overflow int. Example:
// m_Reload 5 and m_LastReload 100 give true for currTime 106 but false for 105, since the test is
// strictly greater than 105.
return ((m_Reload >0) && (m_LastReload>=0) && ((long)m_LastReload+(long)m_Reload)<currTime);
}
public int getReload() { return m_Reload;}
public int getFlags() { if (m_Flags<0) return 0;  return m_Flags;}

public void clearFromURI() {m_FromURI = null;}
public void setFromURI(string fromURI) { m_FromURI = fromURI;}
public string getFromURI() { return m_FromURI;}
 public string getURI() { return m_URI;}
 public bool isSecure() { return m_Secure;}
public string getTicket() { return m_Ticket;}

public string  getText() { return m_Text; }
public string getText2() { return m_Text2; }
public void setStyle(string style) {m_Style = style; m_Modified = true;}
public string getStyle() { return m_Style;}
public string getDataTracking() { return m_DataTracking;}

public void setValueData(com.yahoo.go.browser.j2me.protocol.DataList dataList)
{
m_Value = dataList; m_Modified = true;
}
public com.yahoo.go.browser.j2me.protocol.DataList getValueData() { return m_Value;}

public void setComponentData(com.yahoo.go.browser.j2me.protocol.DataList dataList)
{
m_Data = dataList;
}
public com.yahoo.go.browser.j2me.protocol.DataList getComponentData() { return m_Data;}

public void setServerData(com.yahoo.go.browser.j2me.protocol.DataList dataList)
{
m_ServerData = dataList;
m_Modified = true;
}
public void setActionData(com.yahoo.go.browser.j2me.protocol.DataList dataList)
{
m_ActionData = dataList;
m_Modified = true;
}
public com.yahoo.go.browser.j2me.protocol.DataList getActionData() {return m_ActionData;}

public BrowserComponent getFirstChild() { return m_FirstChild;}
public BrowserComponent getNext() { return m_Next;}

public void update(BrowserComponent newComponent)
{
	// Copies fields by reference, so DataList objects and the child chain become shared with
	// newComponent rather than duplicated.
	m_Class= newComponent.m_Class;
	m_FromURI= newComponent.m_FromURI;
	m_URI = newComponent.m_URI;
	m_Secure = newComponent.m_Secure;
	m_Ticket = newComponent.m_Ticket;
	m_Reload = newComponent.m_Reload;
	m_Flags = newComponent.m_Flags;
	m_Text = newComponent.m_Text;
	m_Text2 = newComponent.m_Text2;
	m_Style = newComponent.m_Style;
	m_Value = newComponent.m_Value;
	m_Data = newComponent.m_Data;
	m_ServerData = newComponent.m_ServerData;
	m_DataTracking = newComponent.m_DataTracking;
	// The copied children have their m_Parent pointed at this component.
	m_FirstChild = newComponent.m_FirstChild;
	m_LastChild = newComponent.m_LastChild;
	for (BrowserComponent child=m_FirstChild; child!=null; child=child.m_Next) child.m_Parent=this;
}

/// <summary>
/// Accepts exactly the tags 17 through 27, the same set parseText handles; any other tag returns
/// false.
/// </summary>
public bool parseStartTag(int tag)
{
 switch(tag)
 {
 case 17:
 case 18:
 case 19:
 case 20:
 case 21:
 case 22:
 case 23:
 case 24:
 case 25:
 case 26:
 case 27:
   return true;
 }
 return false;
}

public void parseText(int tag, string text)
{
 switch(tag)
 {
   case 17:
	// Each case maps one tag to one field. The string cases pass the current value into
	// parseString, so the result depends on what is already stored, while the int and boolean
	// cases overwrite it.
	m_Class = com.yahoo.go.browser.j2me.protocol.DataItem.getComponentClassId(text);
	break;
   case 18:
	m_FromURI= com.yahoo.go.browser.j2me.protocol.DataItem.parseString(m_FromURI, text);
	break;
   case 19:
	m_URI = com.yahoo.go.browser.j2me.protocol.DataItem.parseString(m_URI, text);
	break;
   case 20:
	m_Secure = com.yahoo.go.browser.j2me.protocol.DataItem.parseBoolean(text);
	break;
   case 21:
	m_Ticket = com.yahoo.go.browser.j2me.protocol.DataItem.parseString(m_Ticket, text);
	break;
   case 22:
	m_Reload = com.yahoo.go.browser.j2me.protocol.DataItem.parseInt(text);
        break;
  case 23:
	m_Flags = com.yahoo.go.browser.j2me.protocol.DataItem.parseInt(text);
	break;
  case 24:
	m_Text = com.yahoo.go.browser.j2me.protocol.DataItem.parseString(m_Text, text);
	break;
  case 25:
	m_Text2 = com.yahoo.go.browser.j2me.protocol.DataItem.parseString(m_Text2, text);
	break;
  case 26:
	m_Style = com.yahoo.go.browser.j2me.protocol.DataItem.parseString(m_Style, text);
	break;
  case 27:
	m_DataTracking = com.yahoo.go.browser.j2me.protocol.DataItem.parseString(m_DataTracking, text);
	break;
 }
}

public void parseBinary(int tag, byte[] binary)
{
}

public void writeWBXMLRequest(com.yahoo.go.j2me.wbxml.WbxmlSerializer writer)
{
    // Tag 16 wraps the request; only the from-URI, URI, ticket, value list under tag 28 and server
    // data under tag 2 are sent.
    writer.startTag(16);
    com.yahoo.go.browser.j2me.protocol.DataItem.writeTextTag(writer, 18, m_FromURI);
    com.yahoo.go.browser.j2me.protocol.DataItem.writeTextTag(writer, 19, m_URI);
    com.yahoo.go.browser.j2me.protocol.DataItem.writeTextTag(writer, 21, m_Ticket);
    com.yahoo.go.browser.j2me.protocol.DataList.writeWBXML(writer, 28, m_Value);
    com.yahoo.go.browser.j2me.protocol.DataList.writeWBXML(writer, 2, m_ServerData);

    writer.endTag();
}

public static void writeComponent(DataOutputStream out_Renamed, BrowserComponent comp)
{
 // The field order below must match readComponent exactly, because the stream carries no field
 // names.
 out_Renamed.writeByte(FILE_STREAM_VERSION); // version stamp
 // Narrowed to 16 bits; readComponent reads it back with readShort.
 out_Renamed.writeShort((short)comp.m_Class);
 com.yahoo.go.browser.j2me.protocol.DataItem.writeStringNull(out_Renamed, comp.m_FromURI);
 com.yahoo.go.browser.j2me.protocol.DataItem.writeStringNull(out_Renamed, comp.m_URI);
 com.yahoo.go.browser.j2me.protocol.DataItem.writeStringNull(out_Renamed, comp.m_Ticket);
 out_Renamed.writeBoolean(comp.m_Secure);
 out_Renamed.writeInt(comp.m_LastReload);
 out_Renamed.writeInt(comp.m_Reload);
 out_Renamed.writeInt(comp.m_Flags);
 com.yahoo.go.browser.j2me.protocol.DataItem.writeStringNull(out_Renamed, comp.m_Text);
 com.yahoo.go.browser.j2me.protocol.DataItem.writeStringNull(out_Renamed, comp.m_Text2);
 com.yahoo.go.browser.j2me.protocol.DataItem.writeStringNull(out_Renamed, comp.m_Style);
 com.yahoo.go.browser.j2me.protocol.DataItem.writeStringNull(out_Renamed, comp.m_DataTracking);
 com.yahoo.go.browser.j2me.protocol.DataList.writeDataListNull(out_Renamed, comp.m_Value);
 com.yahoo.go.browser.j2me.protocol.DataList.writeDataListNull(out_Renamed, comp.m_Data);
 com.yahoo.go.browser.j2me.protocol.DataList.writeDataListNull(out_Renamed, comp.m_ServerData);
 com.yahoo.go.browser.j2me.protocol.DataList.writeDataListNull(out_Renamed, comp.m_ActionData);

 // Each child is preceded by a short 1 and the list ends with a short 0. Example: two children are
 // written as 1, child, 1, child, 0.
 for (BrowserComponent child=comp.m_FirstChild; child!=null; child=child.m_Next)
 {
 out_Renamed.writeShort(1);  // 1 if there are more child
 writeComponent(out_Renamed, child);
 }
 // Clears m_Modified only on the node being written at this level; each child is cleared by its
 // own recursive call.
 out_Renamed.writeShort(0); comp.m_Modified = false;
}

public static BrowserComponent readComponent(DataInputStream in_Renamed)
{
 // The version byte is consumed even on mismatch, in which case null is returned and the rest of
 // that component's bytes are left unread.
 byte version = in_Renamed.readByte();

 if (version == FILE_STREAM_VERSION)
 {
  BrowserComponent comp = new BrowserComponent();

  comp.m_Class = in_Renamed.readShort();
  comp.m_FromURI= com.yahoo.go.browser.j2me.protocol.DataItem.readStringNull(in_Renamed);
  comp.m_URI = com.yahoo.go.browser.j2me.protocol.DataItem.readStringNull(in_Renamed);
  comp.m_Ticket = com.yahoo.go.browser.j2me.protocol.DataItem.readStringNull(in_Renamed);
  comp.m_Secure = in_Renamed.readBoolean();
  comp.m_LastReload = in_Renamed.readInt();
  comp.m_Reload = in_Renamed.readInt();
  comp.m_Flags = in_Renamed.readInt();
  comp.m_Text = com.yahoo.go.browser.j2me.protocol.DataItem.readStringNull(in_Renamed);
  comp.m_Text2 = com.yahoo.go.browser.j2me.protocol.DataItem.readStringNull(in_Renamed);
  comp.m_Style = com.yahoo.go.browser.j2me.protocol.DataItem.readStringNull(in_Renamed);
  comp.m_DataTracking = com.yahoo.go.browser.j2me.protocol.DataItem.readStringNull(in_Renamed);

comp.m_Value = com.yahoo.go.browser.j2me.protocol.DataList.readDataListNull(in_Renamed);
comp.m_Data = com.yahoo.go.browser.j2me.protocol.DataList.readDataListNull(in_Renamed);
comp.m_ServerData= com.yahoo.go.browser.j2me.protocol.DataList.readDataListNull(in_Renamed);
comp.m_ActionData = com.yahoo.go.browser.j2me.protocol.DataList.readDataListNull(in_Renamed);

 short nextComponent = in_Renamed.readShort();
 // Mirrors the 1/0 markers from writeComponent; each child is read recursively and appended with
 // addChild, which sets its parent link.
 while (nextComponent > 0){
  comp.addChild(readComponent(in_Renamed));
  nextComponent = in_Renamed.readShort();
}
  comp.m_Modified = false;
  return comp;
 }
  return null;
  }

public void setValueText(string name, string text) {
    m_Modified = true;
    // setItemText returns the list to store, so m_Value may start as null and be replaced by the
    // returned list.
    m_Value = com.yahoo.go.browser.j2me.protocol.DataList.setItemText(m_Value, name, text);
}

public void setValueTextContent(string name, string text) {
    m_Modified = true;
    m_Value = com.yahoo.go.browser.j2me.protocol.DataList.setItemTextContent(m_Value, name, text);
}

public string getValueText(string name) {
    return com.yahoo.go.browser.j2me.protocol.DataList.getItemText(m_Value, name);
}

public void setValueBoolean(string name, javaNet.lang.Boolean b) {
  m_Modified = true;
  m_Value = com.yahoo.go.browser.j2me.protocol.DataList.setItemBoolean(m_Value, name, b);
}

public javaNet.lang.Boolean getValueBoolean(string name) {
    return com.yahoo.go.browser.j2me.protocol.DataList.getItemBoolean(m_Value, name);
}

public void setSelectedValue(com.yahoo.go.browser.j2me.protocol.DataItem item) {
    m_Modified = true;
    com.yahoo.go.browser.j2me.protocol.DataList selectedList = null;
    if (item != null) {
        selectedList = new com.yahoo.go.browser.j2me.protocol.DataList();
        selectedList.addItem(item);
    }
    // A null item stores a null list under "Selected"; otherwise a new one-item list replaces
    // whatever was stored there.
    m_Value = com.yahoo.go.browser.j2me.protocol.DataList.setItemDataList(m_Value, "Selected", selectedList);
}

public com.yahoo.go.browser.j2me.protocol.DataItem getSelectedValue() {
    // Reads the "Selected" entry back as an item, not as the one-item list that setSelectedValue
    // built.
    return com.yahoo.go.browser.j2me.protocol.DataList.getItemDataList(m_Value, "Selected");
}

public javaNet.lang.Boolean getComponentDataBoolean(string name) {
    return com.yahoo.go.browser.j2me.protocol.DataList.getItemBoolean(m_Data, name);
}

public string getEmptyText() {
    // Read from m_Data, the component data, not from the editable value list in m_Value.
    return com.yahoo.go.browser.j2me.protocol.DataList.getItemText(m_Data, "EmptyText");
}

public com.yahoo.go.browser.j2me.protocol.DataItem getDataList() {
    return com.yahoo.go.browser.j2me.protocol.DataList.getItemDataList(m_Data, "List");
}
 }
}
