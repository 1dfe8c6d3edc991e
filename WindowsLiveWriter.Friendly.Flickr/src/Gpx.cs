/*
 * Loads the timed track points of a GPX file and finds the one nearest to a photo's time. The
 * constructor keeps each trkpt that has a time, stores it with its UTC time, and sorts the list by
 * that time. FindGpsData depends on this ascending order for its range check and its forward scan.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>The track points of a GPX file, for finding where a photo was taken.</summary>
    public class GpxAdapters
    {
        private readonly List<KeyValuePair<DateTime, GpsData>> myPoints = new List<KeyValuePair<DateTime, GpsData>>();

        public GpxAdapters(string gpxPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(gpxPath);
            foreach (XmlElement pt in doc.SelectNodes("//*[local-name()='trkpt']"))
            {
                XmlNode time = pt.SelectSingleNode("*[local-name()='time']");
                // A point with no time can't be matched to a photo, so it is left out.
                if (time == null)
                    continue;
                GpsData data = new GpsData();
                data.Latitude = ToFloat(pt.GetAttribute("lat"));
                data.Longitude = ToFloat(pt.GetAttribute("lon"));
                // A missing ele or speed element reads as 0.
                data.Altitude = ToFloat(pt.SelectSingleNode("*[local-name()='ele']"));
                data.Speed = ToFloat(pt.SelectSingleNode(".//*[local-name()='speed']"));
                myPoints.Add(new KeyValuePair<DateTime, GpsData>(
                    DateTime.Parse(time.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal), data));
            }
            myPoints.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        private static float ToFloat(XmlNode node)
        {
            return node == null ? 0f : ToFloat(node.InnerText);
        }

        private static float ToFloat(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The track point nearest to a photo's time (the camera's local time). False, and data
        /// untouched, when the time lies before the first or after the last point.
        /// </summary>
        public bool FindGpsData(DateTime time, ref GpsData data)
        {
            // A time with Unspecified kind is taken as local time before it is converted to UTC.
            DateTime utc = time.Kind == DateTimeKind.Utc ? time : DateTime.SpecifyKind(time, DateTimeKind.Local).ToUniversalTime();
            if (myPoints.Count == 0 || utc < myPoints[0].Key || utc > myPoints[myPoints.Count - 1].Key)
                return false;
            int i = myPoints.FindIndex(p => p.Key >= utc);
            // For example, with points at 10:00 and 10:10 and a photo at 10:03, i is the 10:10
            // point. The gap of 3 minutes is less than 7, so the 10:00 point is used. A tie keeps
            // the later point.
            if (i > 0 && utc - myPoints[i - 1].Key < myPoints[i].Key - utc)
                i--;
            data = myPoints[i].Value;
            return true;
        }
    }
}
