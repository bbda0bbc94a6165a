/*
 * Exercises the inline browser's data lists through BrowserComponent. Filled builds a secure
 * component with a plain text value, a multi-line text value, a boolean and a selection, and
 * AssertValues checks all four. The tests round-trip these values through the binary cache format
 * and through WBXML, then check address encoding and DataItem and DataList rules for joining,
 * parsing, class names and null values.
 */
using com.yahoo.go.browser.client;
using com.yahoo.go.browser.j2me.protocol;
using com.yahoo.go.j2me.wbxml;
using Xunit;

namespace RallaLinNet.Tests
{
    // area 4: the inline browser's data lists, through BrowserComponent as the manager uses it
    public class BrowserProtocolTests
    {
        static BrowserComponent Filled()
        {
            // The second argument is read back later through isSecure.
            var c = new BrowserComponent("rallalin://YUser/TOS/Main3", true);
            c.setValueText("yid", "joe");
            c.setValueTextContent("body", "line 1\nline 2");
            c.setValueBoolean("remember", javaNet.lang.Boolean.TRUE);
            // The selection is stored under an item named "Selected", which AssertValues reads as
            // a nested item.
            c.setSelectedValue(new DataItem("choice", "2"));
            return c;
        }

        static void AssertValues(DataList v)
        {
            Assert.Equal("joe", DataList.getItemText(v, "yid"));
            Assert.Equal("line 1\nline 2", DataList.getItemText(v, "body"));
            Assert.True(DataList.getItemBoolean(v, "remember").booleanValue());
            DataItem selected = DataList.getItemDataList(v, "Selected");
            Assert.Equal("choice", selected.getName());
            Assert.Equal("2", selected.getText());
        }

        [Fact]
        public void ComponentSurvivesTheFileCache()
        {
            var c = Filled();
            // A child component checks that children are written with the parent.
            c.addChild(new BrowserComponent("child", false));
            var bytes = new javaNet.io.ByteArrayOutputStream();
            BrowserComponent.writeComponent(new javaNet.io.DataOutputStream(bytes), c);
            var back = BrowserComponent.readComponent(new javaNet.io.DataInputStream(new javaNet.io.ByteArrayInputStream(bytes.toByteArray())));
            Assert.Equal("rallalin://YUser/TOS/Main3", back.getURI());
            Assert.True(back.isSecure());
            Assert.Equal("child", back.getFirstChild().getURI());
            AssertValues(back.getValueData());
            // another stream version is not read
            byte[] data = bytes.toByteArray();
            // The first byte holds the stream version; any other value makes readComponent return
            // null rather than throw.
            data[0] = 2;
            Assert.Null(BrowserComponent.readComponent(new javaNet.io.DataInputStream(new javaNet.io.ByteArrayInputStream(data))));
        }

        [Fact]
        public void RequestValuesReadBackFromWbxml()
        {
            var os = new javaNet.io.ByteArrayOutputStream();
            var w = new WbxmlSerializer();
            DataItem.startWriting(w, os);
            Filled().writeWBXMLRequest(w);
            // startWriting and endWriting bracket the document on the serializer.
            DataItem.endWriting(w);

            var r = new WbxmlParser();
            DataItem.startReading(r, new javaNet.io.ByteArrayInputStream(os.toByteArray()));
            DataList values = null;
            for (int e = r.next(); e != WbxmlParser.END_DOCUMENT; e = r.next())
            {
                // At a start tag with code 28, the parser is handed to readWBXMLDataList with that
                // same code; values stays null if no such tag appears.
                if (e == WbxmlParser.START_TAG && r.getName() == 28)
                    values = DataList.readWBXMLDataList(r, 28);
            }
            AssertValues(values);
        }

        [Fact]
        public void AddressValuesAreEncoded()
        {
            // letters, digits and -_.~ stay; every other UTF-8 byte is %XX
            Assert.Equal("a-b_c.d~e%20%2F%3F%26%3D%C3%A4", BrowserPanel.encodeURIParam("a-b_c.d~e /?&=ä"));
            // Null gives an empty string.
            Assert.Equal("", BrowserPanel.encodeURIParam(null));
            var sb = new javaNet.lang.StringBuffer();
            BrowserPanel.appendHexNum(sb, '\n');
            // Two upper-case hex digits, zero-padded.
            Assert.Equal("0A", sb.ToString());
        }

        [Fact]
        public void ItemRules()
        {
            // text in pieces is joined; bad numbers are "not set"; classes by name or number
            Assert.Equal("ab", DataItem.parseString(DataItem.parseString(null, "a"), "b"));
            // A string that is not a number parses as -1.
            Assert.Equal(-1, DataItem.parseInt("x1"));
            Assert.Equal(DataItem.CLASS_LINK, DataItem.getComponentClassId("Link"));
            // A class can be given by its number as text.
            Assert.Equal(DataItem.CLASS_EDIT, DataItem.getComponentClassId("5"));
            Assert.Equal(DataItem.CLASS_UNKNOWN, DataItem.getComponentClassId("Blink"));
            // a value of another kind is not read as text; a null value removes the item
            DataList l = DataList.setItemBoolean(null, "b", javaNet.lang.Boolean.FALSE);
            Assert.Null(DataList.getItemText(l, "b"));
            DataList.setItemBoolean(l, "b", null);
            Assert.Null(DataList.getItemBoolean(l, "b"));
            Assert.Null(DataList.getItemDataList(DataList.setItemDataList(l, "s", null), "s"));
        }
    }
}
