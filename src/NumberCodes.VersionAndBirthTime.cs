/*
 * Builds two display strings from the shared settings data. The first is a version label that
 * joins project, device, platform and app version with hyphens. The second is a birth timestamp
 * laid out as year-month-day hour:minute:second.millisecond. ViewTime in the other part of this
 * class shows both.
 */
namespace TorsaTra
{
    partial class NumberCodes
    {
        public static string GetVersion( )
        {
            string sVersion = "";
            sVersion += Settings.jSettings["sProject"] + "-";
            sVersion += Settings.jSettings["sDevice"] + "-";
            sVersion += Settings.jSettings["sPlatform"] + "-";
            sVersion += Settings.jSettings["jVersions"]["sApp"];
            return sVersion;
        }

        public static string GetBirthTime( )
        {
            string sTime = "";
            // Each (int) cast needs the matching jBirthTime field to hold a number. The widths
            // passed to FillZero are 4 for the year, 3 for milliseconds and 2 for every other
            // field.
            sTime += mCBase.FillZero( (int)Settings.jSettings["jBirthTime"]["iYear"] , 4 ) + "-";
            sTime += mCBase.FillZero( (int)Settings.jSettings["jBirthTime"]["iMonth"] , 2 ) + "-";
            sTime += mCBase.FillZero( (int)Settings.jSettings["jBirthTime"]["iDay"] , 2 ) + " ";
            sTime += mCBase.FillZero( (int)Settings.jSettings["jBirthTime"]["iHour"] , 2 ) + ":";
            sTime += mCBase.FillZero( (int)Settings.jSettings["jBirthTime"]["iMinute"] , 2 ) + ":";
            sTime += mCBase.FillZero( (int)Settings.jSettings["jBirthTime"]["iSecond"] , 2 ) + ".";
            sTime += mCBase.FillZero( (int)Settings.jSettings["jBirthTime"]["iMillisecond"] , 3 );
            return sTime;
        }
    }
}
