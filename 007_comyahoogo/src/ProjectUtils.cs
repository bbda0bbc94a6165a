/*
 * Builds a tab-separated title from a nine-slot argument array: an optional first line, the page
 * or page range, an optional slash-joined second line, and box-drawing markers around the page
 * when multiple pages exist.
 */
using javaNet.lang;

public class ProjectUtils
{
	public static string buildTitleString(object[] p)
	{
		// Slots must hold, in order, two strings, four longs and three bools; the unboxing casts
		// throw if a slot holds another type.
		string firstLine = (string)p[0];
		string secondLine = (string)p[1];
		long page = (long)p[2];
		long maxPage = (long)p[3];
		long searchResultPage = (long)p[4];
		long searchResultMaxPage = (long)p[5];
		bool multiPage = (bool)p[6];
		bool hasBack = (bool)p[7];
		bool minimized = (bool)p[8];

		StringBuffer sb = new StringBuffer();
		//Add firstline
		if(firstLine != null)
		{
			sb.append(firstLine).append("\t");
		}
		//Append search result page number
		if(multiPage)
		{
			if( searchResultPage > page || (minimized && searchResultPage != searchResultMaxPage))
			{
				sb.append("┗ "); // "&#9495;"
			}
		}
		//Append current page number
		sb.append(page);
		if( page != maxPage)
		{
			sb.append("-").append(maxPage);
		}
		//Append second line
		if(hasBack && maxPage - page < searchResultMaxPage)
		{
			sb.append('/').append(secondLine);
		}
		//Append search result page number
		if(multiPage)
		{
			if( page < maxPage || (minimized && searchResultPage != searchResultMaxPage))
			{
				sb.append(" ┖"); // "&#9494;"
			}
		}

		return sb.ToString();
	}
}
