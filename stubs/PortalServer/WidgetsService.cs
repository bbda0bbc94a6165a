// Stand-in for the lost server of 007_comyahoogo: the third-party widgets of WidgetEngine.
//   widgets (legacy request), list packages: the widgets of data/widgets-packages.txt.
//   widgets, get package: the pages of the widget asked (data/widgets/<id>/*.xml), each as the
//     WBXML document WidgetEngine stores and reads back; an unknown widget gets an error.
//   /dgw/submit?url=...: the address a widget's page fetches its data from, answered as a WBXML
//     document: http://dictionary.portal.example/words?page=n is the n-th page of three words of
//     data/widgets-dictionary.txt; http://library.portal.example/books the books of
//     data/widgets-library.txt, /reserve?book=&card=&pin= the answer to the City Library widget's
//     form: the book reserved for the card's holder, or why not (card and PIN, book). Other
//     addresses are not known here (404).
// The tag numbers are the client's CodepageWidgets and CodepageAll; the documents are written with
// the client's SimpleXMLNode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using W = com.yahoo.go.app.protocol.CodepageWidgets;

namespace PortalServer
{
	public static class WidgetsService
	{
		private const int WORDS_A_PAGE = 3;

		[Api("widgets")]
		public static byte[] widgets(ServiceCall call)
		{
			WbxmlParser p = call.parser();
			int query = -1;
			string id = null;
			int type;
			while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (type != WbxmlParser.START_TAG)
				{
					continue;
				}
				if (p.getName() == W.T_WIDGETS_QUERY)
				{
					query = p.findAttributeValue(W.AN_WIDGETS_TYPE);
				}
				else if (p.getName() == W.T_WIDGETS_ID)
				{
					id = p.nextText();
				}
			}
			string[] package = null;
			foreach (string[] r in Data.records("widgets-packages.txt"))
			{
				if (r[0] == id)
				{
					package = r;
				}
			}
			return Wbxml.document(s =>
			{
				s.startTag(CodepageAll.T_ALL_RESPONSE);
				if (query == W.AV_WIDGETS_GETPACKAGE && package == null)
				{
					s.startTag(CodepageAll.T_ALL_ERROR);
					s.attribute(CodepageAll.AN_ALL_CODE, CodepageAll.AV_ALL_PERMANENT);
					s.text("No such widget: " + id);
					s.endTag();
				}
				s.startTag(W.T_WIDGETS_RESULT);
				if (query == W.AV_WIDGETS_LISTPACKAGES)
				{
					s.startTag(W.T_WIDGETS_LIST);
					foreach (string[] r in Data.records("widgets-packages.txt"))
					{
						s.startTag(W.T_WIDGETS_WIDGET);
						s.stringTag(W.T_WIDGETS_ID, r[0]);
						s.stringTag(W.T_WIDGETS_VERSION, r[1]);
						s.stringTag(W.T_WIDGETS_NAME, r[2]);
						s.stringTag(W.T_WIDGETS_DESCRIPTION, r[3]);
						s.stringTag(W.T_WIDGETS_ICON, r[4]);
						s.endTag();
					}
					s.endTag();
				}
				else if (query == W.AV_WIDGETS_GETPACKAGE && package != null)
				{
					foreach (string file in Directory.GetFiles(Data.path(Path.Combine("widgets", id)), "*.xml"))
					{
						s.startTag(W.T_WIDGETS_PAGE);
						s.attribute(W.AN_WIDGETS_ID, Path.GetFileName(file));
						s.bytes(dom(fromXml(File.ReadAllText(file))));
						s.endTag();
					}
				}
				s.endTag();
				s.endTag();
			});
		}

		[Path("/dgw/submit")]
		public static Reply submit(Request request)
		{
			string url = request.param("url");
			Uri uri;
			if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return new Reply(400, null);
			}
			if (uri.Host == "dictionary.portal.example" && uri.AbsolutePath == "/words")
			{
				string pageParam;
				int page;
				if (!Request.parseQuery(uri.Query.TrimStart('?')).TryGetValue("page", out pageParam) || !int.TryParse(pageParam, out page))
				{
					page = 1;
				}
				List<string[]> words = Data.records("widgets-dictionary.txt");
				SimpleXMLNode root = new SimpleXMLNode(null, "words", null, SimpleXMLNode.TYPE_ELEMENT);
				for (int i = (page - 1) * WORDS_A_PAGE; i >= 0 && i < words.Count && i < page * WORDS_A_PAGE; i++)
				{
					SimpleXMLNode word = new SimpleXMLNode(root, "word", null, SimpleXMLNode.TYPE_ELEMENT);
					word.addChildWithText("term", words[i][0]);
					word.addChildWithText("meaning", words[i][1]);
				}
				return new Reply(200, dom(root));
			}
			if (uri.Host == "library.portal.example")
			{
				SimpleXMLNode root = library(uri.AbsolutePath, Request.parseQuery(uri.Query.TrimStart('?')));
				return root == null ? new Reply(404, null) : new Reply(200, dom(root));
			}
			return new Reply(404, null);
		}

		/// <summary>The City Library's list of books, or its answer to a reservation.</summary>
		private static SimpleXMLNode library(string path, Dictionary<string, string> form)
		{
			List<string[]> data = Data.records("widgets-library.txt");
			if (path == "/books")
			{
				SimpleXMLNode books = new SimpleXMLNode(null, "books", null, SimpleXMLNode.TYPE_ELEMENT);
				foreach (string[] r in data.FindAll(r => r[0] == "book"))
				{
					SimpleXMLNode book = new SimpleXMLNode(books, "book", null, SimpleXMLNode.TYPE_ELEMENT);
					book.addChildWithText("id", r[1]);
					book.addChildWithText("title", r[2]);
					book.addChildWithText("author", r[3]);
					book.addChildWithText("cover", "http://library.portal.example/covers/" + r[1] + ".png");
				}
				return books;
			}
			if (path != "/reserve")
			{
				return null;
			}
			string id, card, pin;
			form.TryGetValue("book", out id);
			form.TryGetValue("card", out card);
			form.TryGetValue("pin", out pin);
			string[] b = data.Find(r => r[0] == "book" && r[1] == id);
			string[] holder = data.Find(r => r[0] == "card" && r[1] == card && r[2] == pin);
			SimpleXMLNode answer = new SimpleXMLNode(null, "answer", null, SimpleXMLNode.TYPE_ELEMENT);
			answer.addChildWithText("status", b != null && holder != null ? "ok" : "refused");
			answer.addChildWithText("text", b == null ? "Please choose a book."
				: holder == null ? "The card number or the PIN is wrong."
				: "\"" + b[2] + "\" is reserved for " + holder[3] + ". Pick it up at the front desk within 7 days.");
			return answer;
		}

		/// <summary>A tree in the WBXML form WidgetEngine reads (names in the string table).</summary>
		private static byte[] dom(SimpleXMLNode root)
		{
			javaNet.io.ByteArrayOutputStream os = new javaNet.io.ByteArrayOutputStream();
			root.serializeDocument(os, null);
			return os.toByteArray();
		}

		/// <summary>A page file as a tree: elements, their attributes (namespace declarations aside) and texts.</summary>
		private static SimpleXMLNode fromXml(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return node(null, doc.DocumentElement);
		}

		private static SimpleXMLNode node(SimpleXMLNode parent, XmlElement e)
		{
			SimpleXMLNode n = new SimpleXMLNode(parent, e.Name, null, SimpleXMLNode.TYPE_ELEMENT);
			foreach (XmlAttribute a in e.Attributes)
			{
				if (a.Prefix != "xmlns" && a.Name != "xmlns")
				{
					new SimpleXMLNode(n, a.Name, a.Value, SimpleXMLNode.TYPE_ATTRIBUTE);
				}
			}
			foreach (XmlNode c in e.ChildNodes)
			{
				if (c is XmlElement)
				{
					node(n, (XmlElement) c);
				}
				else if (c is XmlText && c.Value.Trim().Length > 0)
				{
					new SimpleXMLNode(n, null, c.Value.Trim(), SimpleXMLNode.TYPE_TEXT);
				}
			}
			return n;
		}
	}
}
