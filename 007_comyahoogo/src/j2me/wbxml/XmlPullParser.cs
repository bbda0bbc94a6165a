namespace com.yahoo.go.j2me.wbxml
{
	using System;

	/// <summary>
	/// Event codes of the pull parser. WbxmlParser takes them over, so callers can name them
	/// through either class.
	/// </summary>
	public class XmlPullParser
	{
		public const int START_DOCUMENT = 0;
		public const int END_DOCUMENT = 1;
		public const int START_TAG = 2;
		public const int END_TAG = 3;
		public const int TEXT = 4;
		// opaque (binary) content of an element, read through getBytes or getBinaryInputStream
		public const int OPAQUE = 64;
	}
}
