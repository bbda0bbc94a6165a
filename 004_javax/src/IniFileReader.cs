using System;
using System.Collections;
using System.IO;

/// <summary>
/// The MIDlet's properties (what the JAD file held), read once from "midlet.ini" in the
/// program's folder. One property a line, written "name: value"; the name ends at the first ':',
/// both are trimmed, and the first line of a name wins; blank lines and lines starting with '#'
/// are skipped. A missing file or name gives null.
/// </summary>
public class IniFileReader
{
    private Hashtable _properties = new Hashtable();

    public IniFileReader()
    {
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "midlet.ini");
        if (!File.Exists(file))
            return;
        foreach (string line in File.ReadAllLines(file))
        {
            int colon = line.IndexOf(':');
            if (line.TrimStart().StartsWith("#") || colon < 0)
                continue;
            string name = line.Substring(0, colon).Trim();
            if (!_properties.ContainsKey(name))
                _properties[name] = line.Substring(colon + 1).Trim();
        }
    }

    public string getAppProperty(string key)
    {
        return (string)_properties[key];
    }
}
