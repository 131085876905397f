using Newtonsoft.Json.Linq;
using System;

namespace TorsaTra
{
    /// <summary>
    /// Thin entry points that pass tips on to Land.
    /// </summary>
    class LandTip
    {
        // Show tip not translatable
        public static void ShowTip(String sTip)
        {
            Land.ShowTip(sTip);
        }

        // Show tip translatable
        public static void ShowTranslatedTip(String sTip)
        {
            Land.ShowTranslatedTip(sTip);
        }
    }
}
