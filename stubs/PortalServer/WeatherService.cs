// Stands in for the lost portal server: its "weather" service (WeatherManager of 007_comyahoogo).
// Cities, current conditions and forecasts come from data/weather_*.txt (metric); an answer holds
// the cities the request names, in the unit it asks for ("c" or "f"). A city search matches the
// phrase against the city names. The saved cities are kept while the stand-in runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
    public static class WeatherService
    {
        static readonly object s_lock = new object();
        static List<string[]> s_cities;     // id, city, region, country, code, text, tempC, feelsC, humidity, visibility km, sunrise, sunset
        static List<string[]> s_forecast;   // id, day, code, text, lowC, highC
        static readonly List<string> s_saved = new List<string>();

        static List<string[]> records(string file, int fields)
        {
            return Data.records(file).Where(r => r.Length >= fields).ToList();
        }

        static long now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        [Api("weather")]
        public static byte[] answer(ServiceCall call)
        {
            WbxmlNode doc = WbxmlNode.read(call.Content);
            bool legacy = call.Legacy;
            return Wbxml.document(s =>
            {
                if (legacy)
                    s.startTag(CodepageAll.T_ALL_RESPONSE);
                lock (s_lock)
                {
                    if (s_cities == null)
                    {
                        s_cities = records("weather_cities.txt", 12);
                        s_forecast = records("weather_forecast.txt", 6);
                    }
                    foreach (WbxmlNode query in legacy ? doc.all(CodepageWeather.T_WEATHER_QUERY) : new List<WbxmlNode> { doc })
                    {
                        s.startTag(CodepageWeather.T_WEATHER_RESULT);
                        answerQuery(query, s);
                        s.endTag();
                    }
                }
                if (legacy)
                    s.endTag();
            });
        }

        static void answerQuery(WbxmlNode q, WbxmlSerializer s)
        {
            switch (q.token(CodepageWeather.AN_WEATHER_TYPE))
            {
                case CodepageWeather.AV_WEATHER_GET_FORECAST_BY_LOCATIONID:
                    bool f = q.text(CodepageWeather.T_WEATHER_UNIT) == "f";
                    WbxmlNode list = q.child(CodepageWeather.T_WEATHER_LIST);
                    s.startTag(CodepageWeather.T_WEATHER_LIST);
                    foreach (WbxmlNode id in list == null ? new List<WbxmlNode>() : list.all(CodepageWeather.T_WEATHER_ID))
                    {
                        string[] city = s_cities.FirstOrDefault(c => c[0] == id.Text);
                        if (city != null)
                            writeForecast(s, city, f);
                    }
                    s.endTag();
                    break;
                case CodepageWeather.AV_WEATHER_GET_LOCATIONID:
                    string phrase = (q.text(CodepageWeather.T_WEATHER_PHRASE) ?? "").Trim();
                    List<string[]> found = s_cities.Where(c => phrase.Length > 0 && matches(c, phrase)).ToList();
                    s.startTag(CodepageWeather.T_WEATHER_LIST);
                    s.attribute(CodepageWeather.AN_WEATHER_COUNT, found.Count.ToString());
                    foreach (string[] c in found)
                    {
                        s.startTag(CodepageWeather.T_WEATHER_ITEM);
                        s.stringTag(CodepageWeather.T_WEATHER_ID, c[0]);
                        s.stringTag(CodepageWeather.T_WEATHER_CITY, c[1]);
                        s.stringTag(CodepageWeather.T_WEATHER_REGIONNAME, c[2]);
                        s.stringTag(CodepageWeather.T_WEATHER_COUNTRYNAME, c[3]);
                        s.endTag();
                    }
                    s.endTag();
                    break;
                case CodepageWeather.AV_WEATHER_GET_SAVED_LOCATIONS:
                    s.startTag(CodepageWeather.T_WEATHER_LIST);
                    foreach (string id in s_saved)
                    {
                        s.startTag(CodepageWeather.T_WEATHER_ITEM);
                        s.stringTag(CodepageWeather.T_WEATHER_ID, id);
                        s.endTag();
                    }
                    s.endTag();
                    break;
                case CodepageWeather.AV_WEATHER_COMMANDS:
                    WbxmlNode commands = q.child(CodepageWeather.T_WEATHER_COMMANDS);
                    foreach (WbxmlNode command in commands == null ? new List<WbxmlNode>() : commands.all(CodepageWeather.T_WEATHER_COMMAND))
                    {
                        string id = command.text(CodepageWeather.T_WEATHER_ID);
                        s_saved.Remove(id);
                        if (command.token(CodepageWeather.AN_WEATHER_TYPE) == CodepageWeather.AV_WEATHER_ADD_SAVED_LOCATION)
                        {
                            if (!s_cities.Any(c => c[0] == id))
                            {
                                // an error tag of the client's code page 0: permanent, with a message
                                s.startTag(CodepageAll.T_ALL_ERROR);
                                s.attribute(CodepageAll.AN_ALL_CODE, CodepageAll.AV_ALL_PERMANENT);
                                s.text("unknown location " + id);
                                s.endTag();
                                continue;
                            }
                            s_saved.Insert(0, id);
                        }
                    }
                    break;
            }
        }

        // A phrase matches a city whose name starts with it; "city, region" narrows by the region.
        static bool matches(string[] city, string phrase)
        {
            string[] words = phrase.Split(',').Select(w => w.Trim()).ToArray();
            if (!city[1].StartsWith(words[0], StringComparison.OrdinalIgnoreCase))
                return false;
            return words.Length < 2 || words[1].Length == 0
                || city[2].StartsWith(words[1], StringComparison.OrdinalIgnoreCase)
                || city[3].StartsWith(words[1], StringComparison.OrdinalIgnoreCase);
        }

        static string temperature(string celsius, bool f)
        {
            int c = int.Parse(celsius);
            return (f ? (int)Math.Round(c * 9 / 5.0 + 32) : c).ToString();
        }

        static void writeForecast(WbxmlSerializer s, string[] c, bool f)
        {
            long time = now();
            double km = double.Parse(c[9], CultureInfo.InvariantCulture);
            s.startTag(CodepageWeather.T_WEATHER_ITEM);
            s.startTag(CodepageWeather.T_WEATHER_LOCATION);
            s.attribute(CodepageWeather.AN_WEATHER_ID, c[0]);
            s.attribute(CodepageWeather.AN_WEATHER_CITY, c[1]);
            s.attribute(CodepageWeather.AN_WEATHER_REGION, c[2]);
            s.attribute(CodepageWeather.AN_WEATHER_COUNTRY, c[3]);
            s.endTag();
            s.startTag(CodepageWeather.T_WEATHER_UNITS);
            s.attribute(CodepageWeather.AN_WEATHER_TEMPERATURE, f ? "F" : "C");
            s.attribute(CodepageWeather.AN_WEATHER_DISTANCE, f ? "mi" : "km");
            s.endTag();
            s.startTag(CodepageWeather.T_WEATHER_WIND);
            s.attribute(CodepageWeather.AN_WEATHER_CHILL, temperature(c[7], f));
            s.endTag();
            s.startTag(CodepageWeather.T_WEATHER_ATMOSPHERE);
            s.attribute(CodepageWeather.AN_WEATHER_HUMIDITY, c[8]);
            // visibility in hundredths of the distance unit
            s.attribute(CodepageWeather.AN_WEATHER_VISIBILITY, ((int)Math.Round((f ? km / 1.609344 : km) * 100)).ToString());
            s.endTag();
            s.startTag(CodepageWeather.T_WEATHER_ASTRONOMY);
            s.attribute(CodepageWeather.AN_WEATHER_SUNRISE, c[10]);
            s.attribute(CodepageWeather.AN_WEATHER_SUNSET, c[11]);
            s.endTag();
            s.startTag(CodepageWeather.T_WEATHER_CONDITION);
            s.attribute(CodepageWeather.AN_WEATHER_TEMP, temperature(c[6], f));
            s.attribute(CodepageWeather.AN_WEATHER_TIMESTAMP, time.ToString());
            s.attribute(CodepageWeather.AN_WEATHER_TEXT, c[5]);
            s.attribute(CodepageWeather.AN_WEATHER_CODE, c[4]);
            s.endTag();
            DateTime today = DateTime.UtcNow.Date;
            foreach (string[] day in s_forecast.Where(d => d[0] == c[0]).OrderBy(d => int.Parse(d[1])))
            {
                s.startTag(CodepageWeather.T_WEATHER_FORECAST);
                // the day of the week as the client's Calendar numbers it (Sunday 1 .. Saturday 7)
                s.attribute(CodepageWeather.AN_WEATHER_DAYOFWEEK, ((int)today.AddDays(int.Parse(day[1])).DayOfWeek + 1).ToString());
                s.attribute(CodepageWeather.AN_WEATHER_LOW, temperature(day[4], f));
                s.attribute(CodepageWeather.AN_WEATHER_HIGH, temperature(day[5], f));
                s.attribute(CodepageWeather.AN_WEATHER_TEXT, day[3]);
                s.attribute(CodepageWeather.AN_WEATHER_CODE, day[2]);
                s.endTag();
            }
            s.endTag();
        }
    }
}
