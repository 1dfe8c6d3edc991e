/*
 * Converts GPS coordinates between decimal degrees and degree, minute and second parts, where a
 * reference flag of 1 marks a negative value, and parses text shaped like degrees"minutes'seconds.
 */
using System;

namespace WindowsLiveWriter.Friendly.Flickr
{
    public class GpsConverter
    {
        public static bool ParserGps(string gps,ref float degrees,ref float minutes,ref float seconds)
        {
            string tempGps = gps.Trim('\0');
            // The text needs exactly one double quote followed by exactly one apostrophe, so
            // 30"15'20 yields 30, 15 and 20; any other shape returns false, and non-numeric parts
            // throw.
            if (tempGps.Split('"').Length == 2)
            {
                string tempMsSecond = tempGps.Split('"')[1];
                if (tempMsSecond.Split('\'').Length == 2)
                {
                    degrees = Convert.ToSingle(tempGps.Split('"')[0]);
                    minutes = Convert.ToSingle(tempGps.Split('"')[1].Split('\'')[0]);
                    seconds = Convert.ToSingle(tempGps.Split('"')[1].Split('\'')[1]);
                    return true;
                }
            }
            return false;
        }

        public static bool DecimalDegreesToDegreesMinutesSeconds(float dd,ref float degress,ref float minutes ,ref float seconds,ref int gpsRef)
        {
            if (dd<0)
            {
                gpsRef = 1;
            }
            else 
            {
                gpsRef = 0;
            }
            float temp = Math.Abs(dd);
            degress = Convert.ToSingle(Math.Floor(temp));
            // For 30.2556: there are 1815 whole minutes in total, which mod 60 gives 15; then
            // 30.2556 minus 30.25, times 3600, gives about 20.16 seconds.
            minutes = Convert.ToSingle(Math.Floor(temp*60))%60 ;
            seconds = (temp-Convert.ToSingle(Math.Floor(temp*60))/60)*3600;
            return true;
        }

        public static bool DegreesMinutesSecondsToDecimalDegrees(float degress,float minutes,float seconds,int gpsRef,ref float dd)
        {
            dd = degress + minutes / 60 + seconds / 3600;
            // Only a flag of exactly 1 negates the result.
            if (gpsRef == 1)
            {
                dd = 0 - dd;
            }
            return true;
        }
    }
}
