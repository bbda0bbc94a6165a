/*
 * Fills a text template in two passes: it first cuts out every bracketed span, then replaces each
 * "%s" in turn with the string form of the next argument. The public overloads supply one or two
 * arguments and pass null for the rest to the private worker.
 */
using System;
namespace com.yahoo.go.util
{
	public class Strings
	{
			internal const int MBOOSTER_MAX_INSTANCES = 1;
    	public static string buildString(string base_Renamed, System.Object p1)
        {
            return buildString(base_Renamed, p1, null, null, null);
        }
        public static string buildString(string base_Renamed, System.Object p1, System.Object p2)
        {
            return buildString(base_Renamed, p1, p2, null, null);
        }
        private static string buildString(string base_Renamed, System.Object p1, System.Object p2, System.Object p3, System.Object p4)
        {
            int parm = 0;

            string tmp = base_Renamed;
            int pos = tmp.IndexOf('[');
            while (pos != -1)
            {
                // Removal runs from the '[' up to the first ']' after it, both brackets included,
                // so "a[x]b%s" becomes "ab%s"; an unclosed '[' stops all further removal.
                int end = tmp.IndexOf(']', pos);
                if (end == -1) break;
                string str = "";
                if (pos > 0)
                    str += tmp.Substring(0, (pos) - (0));
                if (end + 1 < tmp.Length)
                    str += tmp.Substring(end + 1);
                tmp = str;
                pos = tmp.IndexOf('[');
            }
            string ret = tmp;
            pos = ret.IndexOf("%s");
            while (pos != -1)
            {
                string str = "";
                if (pos > 0)
                    str += ret.Substring(0, pos);
                // parm counts the placeholders already replaced; from the fifth "%s" on, no case
                // matches, so that placeholder is dropped with nothing inserted.
                switch (parm)
                {
                    case 0:
                        str += p1.ToString();
                        break;
                    case 1:
                        str += p2.ToString();
                        break;
                    case 2:
                        str += p3.ToString();
                        break;
                    case 3:
                        str += p4.ToString();
                        break;
                }
                parm++;
                if (pos + 2 < ret.Length)
                    str += ret.Substring(pos + 2);
                ret = str;
                // The search restarts from the beginning of the rebuilt string, so a "%s" inside
                // inserted text is also replaced.
                pos = ret.IndexOf("%s");
            }

            return ret;
        }
	}
}
