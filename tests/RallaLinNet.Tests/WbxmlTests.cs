/*
 * Tests check that the WBXML serializer and parser agree on tags, attributes, text, opaque data
 * and string-table names, and that truncated input or misuse ends in an exception. ServiceRequest
 * builds a complete inner document, which is embedded as opaque bytes in a headerless envelope. A
 * second parser reads those bytes from the outer parser's binary stream, and the outer parser then
 * carries on past them. Expect pairs each next() with a check of the tag token, so each test reads
 * as the event sequence it requires. The SimpleXMLNode tests cover the DOM layer on top of the
 * same format.
 */
using System;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using Xunit;

namespace RallaLinNet.Tests
{
    public class WbxmlTests
    {
        /// <summary>
        /// The inner document gets its own header from startDocument, so a fresh parser can read it
        /// on its own once it is taken out of the envelope.
        /// </summary>
        static byte[] ServiceRequest()
        {
            // a manager's request: a full document with header, as AbstractManager.startRequest writes it
            var os = new javaNet.io.ByteArrayOutputStream();
            var s = new WbxmlSerializer();
            s.setOutput(os, "UTF-8");
            s.startDocument("UTF-8", null);
            s.startTag(CodepageAll.T_ALL_QUERY);
            // Values come both as tokens (AV_ constants, read back with findAttributeValue) and as
            // plain strings such as "x" (read back with findAttributeValueString), so both
            // encodings are covered.
            s.attribute(CodepageWeather.AN_WEATHER_TYPE, CodepageWeather.AV_WEATHER_GET_FORECAST_BY_LOCATIONID);
            s.attribute(CodepageSearch2.AN_SEARCH2_TYPE, "x");
            s.attribute(CodepageSearch2.AN_SEARCH2_SERIALIZATION, CodepageSearch2.AV_SEARCH2_WIDGET);
            // A non-ASCII character checks that multi-byte UTF-8 text survives the round trip.
            s.stringTag(CodepageWeather.T_WEATHER_PHRASE, "Zürich");
            // An empty tag still reads back as a START_TAG followed by its own END_TAG.
            s.emptyTag(CodepageSearch2.T_SEARCH2_ONESEARCH);
            s.endTag();
            s.endDocument();
            return os.toByteArray();
        }

        /// <summary>
        /// A mismatch fails at the exact step where the stream departs from the expected one.
        /// </summary>
        static void Expect(WbxmlParser p, int eventType, int name)
        {
            Assert.Equal(eventType, p.next());
            Assert.Equal(name, p.getName());
        }

        [Fact]
        public void EnvelopeRoundTripTagByTag()
        {
            // written as WorkerThread.doProcessMultiServiceJob writes it: no header, opaque service content
            byte[] inner = ServiceRequest();
            // No startDocument call here, yet the parser below reads the envelope from its first
            // byte.
            var baos = new javaNet.io.ByteArrayOutputStream(1024);
            var s = new WbxmlSerializer();
            s.setOutput(baos, "UTF-8");
            s.startTag(EnvelopeTags.envelope);
            s.attribute(EnvelopeTags.version, "0.3");
            s.startTag(EnvelopeTags.meta);
            s.attribute(EnvelopeTags.version, "1.0");
            s.startTag(EnvelopeTags.metaEntry);
            // The first entry's code is a token value with text; the second's is a free string,
            // which reads back through an id rather than a token.
            s.attribute(EnvelopeTags.code, CodepageAll.AV_ALL_DEPLOYID);
            s.text("dep");
            s.endTag();
            s.startTag(EnvelopeTags.metaEntry);
            s.attribute(EnvelopeTags.code, "custom");
            s.endTag();
            s.endTag();
            s.startTag(EnvelopeTags.serviceGroup);
            // Depth counts the tags still open: envelope and serviceGroup. Meta and both entries
            // are already closed, so the depth is 2.
            Assert.Equal(2, s.getDepth());
            s.startTag(EnvelopeTags.service);
            s.attribute(EnvelopeTags.index, "0");
            s.attribute(EnvelopeTags.api, "weather");
            s.attribute(EnvelopeTags.status, EnvelopeTags.OK_FIXED);
            // bytes writes the whole inner document as one opaque block, so the outer parser sees
            // a single OPAQUE event instead of the inner tags.
            s.bytes(inner);
            s.endTag();
            s.endTag();
            s.endTag();
            s.endDocument();

            var p = new WbxmlParser();
            p.setInput(new javaNet.io.ByteArrayInputStream(baos.toByteArray()), "UTF-8");
            Expect(p, WbxmlParser.START_TAG, EnvelopeTags.envelope);
            Assert.Equal("0.3", p.findAttributeValueString(EnvelopeTags.version));
            // An attribute absent from the current tag gives -1.
            Assert.Equal(-1, p.findAttributeValue(EnvelopeTags.status));
            Expect(p, WbxmlParser.START_TAG, EnvelopeTags.meta);
            Expect(p, WbxmlParser.START_TAG, EnvelopeTags.metaEntry);
            Assert.Equal(CodepageAll.AV_ALL_DEPLOYID, p.findAttributeValue(EnvelopeTags.code));
            // nextText consumes the text together with the end tag. The name still reads
            // metaEntry, and the next event is already the following start tag.
            Assert.Equal("dep", p.nextText());
            Assert.Equal(EnvelopeTags.metaEntry, p.getName());
            Expect(p, WbxmlParser.START_TAG, EnvelopeTags.metaEntry);
            int id = p.findAttributeValue(EnvelopeTags.code);
            // A string value with no token comes back as an id below -1, distinct from the -1 of
            // an absent attribute. getAttributeValueFromId turns that id back into the string.
            Assert.True(id < -1);
            Assert.Equal("custom", p.getAttributeValueFromId(id));
            Assert.True(p.isEmptyElementTag());
            // On an empty element nextText gives null, not an empty string, and moves past the
            // element, so the next event is meta's end.
            Assert.Null(p.nextText());
            Expect(p, WbxmlParser.END_TAG, EnvelopeTags.meta);
            Expect(p, WbxmlParser.START_TAG, EnvelopeTags.serviceGroup);
            Expect(p, WbxmlParser.START_TAG, EnvelopeTags.service);
            Assert.Equal("weather", p.findAttributeValueString(EnvelopeTags.api));
            Assert.Equal(EnvelopeTags.OK_FIXED, p.findAttributeValue(EnvelopeTags.status));
            // After the OPAQUE event the service bytes are still unread, left for whoever takes
            // the binary stream.
            Assert.Equal(WbxmlParser.OPAQUE, p.next());

            // the service content read by a second parser, as a manager reads it
            var q = new WbxmlParser();
            // q reads only the opaque bytes: it reaches END_DOCUMENT where they end, even though
            // p's stream goes on.
            q.setInput(p.getBinaryInputStream(), "UTF-8");
            Expect(q, WbxmlParser.START_TAG, CodepageAll.T_ALL_QUERY);
            Assert.Equal(CodepageWeather.AV_WEATHER_GET_FORECAST_BY_LOCATIONID, q.findAttributeValue(CodepageWeather.AN_WEATHER_TYPE));
            Assert.Equal("x", q.findAttributeValueString(CodepageSearch2.AN_SEARCH2_TYPE));
            Assert.Equal(CodepageSearch2.AV_SEARCH2_WIDGET, q.findAttributeValue(CodepageSearch2.AN_SEARCH2_SERIALIZATION));
            Expect(q, WbxmlParser.START_TAG, CodepageWeather.T_WEATHER_PHRASE);
            Assert.Equal("Zürich", q.nextText());
            Expect(q, WbxmlParser.START_TAG, CodepageSearch2.T_SEARCH2_ONESEARCH);
            // This checks the code page the parser read this tag's token under, so a page change
            // lost between tags would show here.
            Assert.Equal(40, q.getNameCodePage());
            Expect(q, WbxmlParser.END_TAG, CodepageSearch2.T_SEARCH2_ONESEARCH);
            Expect(q, WbxmlParser.END_TAG, CodepageAll.T_ALL_QUERY);
            Assert.Equal(WbxmlParser.END_DOCUMENT, q.next());

            // the outer parser goes on after the opaque data
            Expect(p, WbxmlParser.END_TAG, EnvelopeTags.service);
            Expect(p, WbxmlParser.END_TAG, EnvelopeTags.serviceGroup);
            Expect(p, WbxmlParser.END_TAG, EnvelopeTags.envelope);
            Assert.Equal(WbxmlParser.END_DOCUMENT, p.next());
        }

        [Fact]
        public void SkippedOpaqueDataAndSkipCurrentTag()
        {
            var os = new javaNet.io.ByteArrayOutputStream();
            var s = new WbxmlSerializer();
            s.setOutput(os, "UTF-8");
            s.startDocument("UTF-8", null);
            s.startTag(1);
            s.startTag(2);
            // Element 2 holds both opaque data and a nested tag, so skipping it must pass over
            // both.
            s.bytes(new byte[300]); // length needs two bytes
            s.stringTag(3, "inner");
            s.endTag();
            s.startTag(4);
            s.bytes(new byte[] { 1, 2, 3 });
            s.endTag();
            s.endDocument();

            var p = new WbxmlParser();
            p.setInput(new javaNet.io.ByteArrayInputStream(os.toByteArray()), "UTF-8");
            Expect(p, WbxmlParser.START_TAG, 1);
            Expect(p, WbxmlParser.START_TAG, 2);
            // skipCurrentTag, called on the start of 2, stops on 2's END_TAG rather than on the
            // next event after it.
            p.skipCurrentTag();
            Assert.Equal(WbxmlParser.END_TAG, p.getEventType());
            Assert.Equal(2, p.getName());
            Expect(p, WbxmlParser.START_TAG, 4);
            // Like nextText, nextBytes consumes the element's end tag, so the next event is the
            // end of 1.
            Assert.Equal(new byte[] { 1, 2, 3 }, p.nextBytes());
            Expect(p, WbxmlParser.END_TAG, 1);
            Assert.Equal(WbxmlParser.END_DOCUMENT, p.next());
        }

        [Fact]
        public void DomRoundTripWithStringTableAndNames()
        {
            // names without token go through the string table (LITERAL), as SimpleXMLNode writes them
            string[][] pages = { new[] { "a", "b" }, new[] { "id" }, new[] { "yes" } };
            var root = new SimpleXMLNode(null, "a", null, SimpleXMLNode.TYPE_ELEMENT);
            new SimpleXMLNode(root, "id", "yes", SimpleXMLNode.TYPE_ATTRIBUTE);
            // Neither "free" nor "value" appears in any page, so both must travel through the
            // string table.
            new SimpleXMLNode(root, "free", "value", SimpleXMLNode.TYPE_ATTRIBUTE);
            // The same text sits under one element named in the pages and one that is not, and
            // both must read back identical.
            root.addChildWithText("b", "repeated text");
            root.addChildWithText("other", "repeated text");
            var os = new javaNet.io.ByteArrayOutputStream();
            root.serializeDocument(os, pages);

            // createDOM is given the same pages the writer used; names are resolved through them
            // on both sides.
            var dom = SimpleXMLNode.createDOM(new javaNet.io.ByteArrayInputStream(os.toByteArray()), pages);
            Assert.Equal("a", dom.m_name);
            Assert.Equal("yes", dom.getChildValueByName("id", SimpleXMLNode.TYPE_ATTRIBUTE));
            Assert.Equal("value", dom.getChildValueByName("free", SimpleXMLNode.TYPE_ATTRIBUTE));
            Assert.Equal("repeated text", dom.getChildValueByName("b", SimpleXMLNode.TYPE_ELEMENT));
            Assert.Equal("repeated text", dom.getChildValueByName("other", SimpleXMLNode.TYPE_ELEMENT));
        }

        [Fact]
        public void NewDataForAnInstanceKeepsItsAttributes()
        {
            // as a widget's data instance takes the data it loads
            var instance = new SimpleXMLNode(null, "instance", null, SimpleXMLNode.TYPE_ELEMENT);
            new SimpleXMLNode(instance, "id", "books", SimpleXMLNode.TYPE_ATTRIBUTE);
            new SimpleXMLNode(instance, "old", null, SimpleXMLNode.TYPE_ELEMENT);
            // OR-ing the flags removes element and text children in one call while attribute
            // children stay.
            instance.removeAllChildrenWithType(SimpleXMLNode.TYPE_ELEMENT | SimpleXMLNode.TYPE_TEXT);
            instance.addChild(new SimpleXMLNode(null, "new", null, SimpleXMLNode.TYPE_ELEMENT));
            Assert.Equal("books", instance.getChildValueByName("id", SimpleXMLNode.TYPE_ATTRIBUTE));
            // The kept id attribute stays the first child, so the appended element comes second.
            Assert.Equal("new", instance.getFirstChild().getNext().m_name);
        }

        [Fact]
        public void BrokenInputAndMisuse()
        {
            var os = new javaNet.io.ByteArrayOutputStream();
            var s = new WbxmlSerializer();
            s.setOutput(os, "UTF-8");
            s.startTag(1);
            s.stringTag(2, "text");
            s.endTag();
            s.endDocument();
            byte[] whole = os.toByteArray();

            // truncated inside a string
            var p = new WbxmlParser();
            // Five bytes end partway through the string of tag 2. After two START_TAG events the
            // third next() runs out of input, which surfaces as EndOfStreamException rather than
            // END_DOCUMENT.
            p.setInput(new javaNet.io.ByteArrayInputStream(whole, 0, 5), "UTF-8");
            Assert.Equal(WbxmlParser.START_TAG, p.next());
            Assert.Equal(WbxmlParser.START_TAG, p.next());
            Assert.Throws<System.IO.EndOfStreamException>(() => p.next());

            // nextText on an element holding a tag
            p = new WbxmlParser();
            p.setInput(new javaNet.io.ByteArrayInputStream(whole), "UTF-8");
            p.next();
            Assert.Throws<System.IO.IOException>(() => p.nextText());

            // a tag index beyond the page, a name outside the string table
            Assert.Throws<ArgumentException>(() => { s.setOutput(os, null); s.startTag(59); s.endTag(); });
            Assert.Throws<ArgumentException>(() => { s.setOutput(os, null); s.startTag("nope"); s.endTag(); });
        }
    }
}
