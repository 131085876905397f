/*
 * Sums box-model sizes from a JSON UI description: margin, border size and padding under
 * jUI["jBack"], plus an optional explicit width or height. Any part can be left out by naming it
 * in sNotIncluding. That argument is matched by substring, so a value such as "MarginPadding"
 * skips both margin and padding.
 */
namespace TorsaTra
{
    using System;
	using Windows.Foundation;
	using Windows.Security.Cryptography;
	using Windows.Security.Cryptography.Core;
	using Windows.Storage.Streams;
	using Windows.UI;
	using Windows.UI.Xaml;
	using Windows.UI.Xaml.Controls;
	using Windows.UI.Xaml.Media;
	using Windows.UI.Xaml.Media.Animation;
	using Windows.UI.Xaml.Media.Imaging;
	using Windows.Graphics.Imaging;

	class mCBaseForPlatform
	{
	    /// <summary>
	    /// Adds the left and right edge of each part. For example, margin 4+4, border 1+1, padding
	    /// 2+2 and iWidth 100 give 114, or 14 when sNotIncluding contains "Width".
	    /// </summary>
	    public static int GetTextWidth(Newtonsoft.Json.Linq.JObject jUI, string sNotIncluding)
	    {
	        int iWidth = 0;
	        
	        Newtonsoft.Json.Linq.JObject jBack = (Newtonsoft.Json.Linq.JObject)jUI["jBack"];
	        Newtonsoft.Json.Linq.JObject jMargin = (Newtonsoft.Json.Linq.JObject)jBack["jMargin"];
	        // Border widths sit one level deeper, under jBorder.jSize. jMargin, jBorder.jSize and
	        // jPadding must all be present, since they are cast and indexed before any exclusion
	        // is checked.
	        Newtonsoft.Json.Linq.JObject jBorder = (Newtonsoft.Json.Linq.JObject)jBack["jBorder"]["jSize"];
	        Newtonsoft.Json.Linq.JObject jPadding = (Newtonsoft.Json.Linq.JObject)jBack["jPadding"];
	        
	        if(!sNotIncluding.Contains("Margin"))
	        {
	            iWidth += (int)jMargin["iLeft"] + (int)jMargin["iRight"];
	        }
	        if(!sNotIncluding.Contains("Border"))
	        {
	            iWidth += (int)jBorder["iLeft"] + (int)jBorder["iRight"];
	        }
	        if(!sNotIncluding.Contains("Padding"))
	        {
	            iWidth += (int)jPadding["iLeft"] + (int)jPadding["iRight"];
	        }
        	// iWidth is optional: when the key is absent, only the margin, border and padding
        	// edges are counted.
        	if(jBack.ContainsKey("iWidth"))
	        {
        	    if(!sNotIncluding.Contains("Width"))
        	    {
        	        iWidth += (int)jBack["iWidth"];
        	    }
        	}
	        
	        return iWidth;
	    }
	    
	    /// <summary>
	    /// Mirrors GetTextWidth using the top and bottom edges and the optional iHeight, which is
	    /// left out when sNotIncluding contains "Height".
	    /// </summary>
	    public static int GetTextHeight(Newtonsoft.Json.Linq.JObject jUI, string sNotIncluding)
	    {
	        int iHeight = 0;
	        
	        Newtonsoft.Json.Linq.JObject jBack = (Newtonsoft.Json.Linq.JObject)jUI["jBack"];
	        Newtonsoft.Json.Linq.JObject jMargin = (Newtonsoft.Json.Linq.JObject)jBack["jMargin"];
	        Newtonsoft.Json.Linq.JObject jBorder = (Newtonsoft.Json.Linq.JObject)jBack["jBorder"]["jSize"];
	        Newtonsoft.Json.Linq.JObject jPadding = (Newtonsoft.Json.Linq.JObject)jBack["jPadding"];
	        
	        if(!sNotIncluding.Contains("Margin"))
	        {
	            iHeight += (int)jMargin["iTop"] + (int)jMargin["iBottom"];
	        }
	        if(!sNotIncluding.Contains("Border"))
	        {
	            iHeight += (int)jBorder["iTop"] + (int)jBorder["iBottom"];
	        }
	        if(!sNotIncluding.Contains("Padding"))
	        {
	            iHeight += (int)jPadding["iTop"] + (int)jPadding["iBottom"];
	        }
	        if(jBack.ContainsKey("iHeight"))
	        {
    	        if(!sNotIncluding.Contains("Height"))
    	        {
    	            iHeight += (int)jBack["iHeight"];
    	        }
            }
	        
	        return iHeight;
	    }
	}
}
