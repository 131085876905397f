/*
 * Keeps screen metrics and one UI zoom ratio in static fields that the rest of the program reads.
 * Init fills the screen and app sizes from the current window and display density.
 * CalculateZoomRatio then fits a fixed stack of control text heights from the loaded settings
 * against that app size. ZoomUi rescales one UI settings node in place by that ratio. Call order
 * matters: Settings.Init and Init must run before CalculateZoomRatio, and CalculateZoomRatio must
 * run before ZoomUi, because until then dZoomRatio is 0, which ZoomUi treats as a zoom out.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Windows.Graphics.Display;
using Windows.UI.Xaml;

namespace TorsaTra
{
    /// <summary>
    /// All members are static, so every caller shares one set of sizes for the current view.
    /// </summary>
    class Sizes
    {
        // Screen sizes in physical dip pixel
        public static int iScreenPhysicalWidth;
        /// <summary>
        /// Both physical sizes are rounded to whole view pixels by Init.
        /// </summary>
        public static int iScreenPhysicalHeight;

        // Screen sizes in real pixel
        public static int iScreenPixelWidth;
        /// <summary>
        /// Derived from the rounded physical sizes, so rounding happens twice.
        /// </summary>
        public static int iScreenPixelHeight;

        // Chosen pixel resolution manually
        public static int iAppWidth;
        /// <summary>
        /// Init sets these to the physical size, and CalculateZoomRatio divides by them.
        /// </summary>
        public static int iAppHeight;

        // Density
        public static Double dDensity = 
                      DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;

        // Ratio for zoom ui
        public static Double dZoomRatio;

        // Sky height
        public static int iSkyHeight; // Only exists for mobile phones

        /// <summary>
        /// Must run on the UI thread with a current window, since it reads Window.Current.
        /// </summary>
        public static void Init()
        {
            // Get physical sizes
            var Bounds = Window.Current.Bounds;
            // Bounds are in view pixels, so a 360.4-wide window gives 360.
            iScreenPhysicalWidth = (int)Math.Round(Bounds.Width);
            iScreenPhysicalHeight = (int)Math.Round(Bounds.Height);

            // With a density of 2, a width of 360 gives 720 real pixels.
            iScreenPixelWidth = (int)Math.Round(iScreenPhysicalWidth * dDensity);
            iScreenPixelHeight = (int)Math.Round(iScreenPhysicalHeight * dDensity);

            // Init Width/Height
            iAppWidth = iScreenPhysicalWidth;
            // The app area starts as the whole window; any later change to these alters the zoom
            // ratio.
            iAppHeight = iScreenPhysicalHeight;
        }

        // Calculate the ratio according to sizes of ports and menus
        // Lots of default numbers in Settings.json will be used
        public static void CalculateZoomRatio()
        {
            // iWidth
            JObject jPlay = (JObject)Settings.jSettings["jUi"]
                                                       ["jTao"]
                                                       ["jHuman"]
                                                       ["jPagePlay"];

            // Fixed width
            int iWidth = mCBaseForPlatform.GetTextHeight((JObject)jPlay["jAreaOperations"]
                                                                       ["jButtonPlay"], "")
                         * 4;  // Height * 4

            // iHeight
            int iHeight = mCBaseForPlatform.GetTextHeight((JObject)Settings.jSettings["jUi"]
                                                                                     ["jTao"]
                                                                                     ["jSky"]
                                                                                     ["jButtonMenus"], "");
            // jAreaPlaylist
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)jPlay["jButtonPlaylist"], "");

            // jAreaLyric
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)jPlay["jButtonTitle"], "");
            // Each lyric line adds one text height, so the four credit buttons count as four
            // stacked rows.
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)jPlay["jButtonLyricist"], "");
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)jPlay["jButtonComposer"], "");
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)jPlay["jButtonSinger"], "");

            // jAreaProgress
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)jPlay["jProgressBar"], "");
            // The play button height is counted once here and also sets the width above.
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)jPlay["jAreaOperations"]
                                                                      ["jButtonPlay"], "");

            // jAreaInfo
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)jPlay["jButtonYear"], "");

            // jAreaTip
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)Settings.jSettings["jUi"]
                                                                                 ["jTao"]
                                                                                 ["jLand"]
                                                                                 ["jButtonTip"], "");

            // jAreaOperations
            iHeight += mCBaseForPlatform.GetTextHeight((JObject)Settings.jSettings["jUi"]
                                                                                 ["jTao"]
                                                                                 ["jLand"]
                                                                                 ["jAreaOperations"]
                                                                                 ["jButtonPlay"], "");

            // Ratio determine by the smaller of the 2 numbers
            JObject jRatio = (JObject)Settings.jSettings["jZoomRatio"];

            // Using width
            Double dRatioWidth = (Double)jRatio["dHorizontal"] * iAppWidth / iWidth;
 
            // Using height
            Double dRatioHeight = (Double)jRatio["dVertical"] * iAppHeight / iHeight;

            // Get the smaller one
            dZoomRatio = Math.Min(dRatioWidth, dRatioHeight);

            // Must be in range [min, max]
            if (dZoomRatio < (Double)jRatio["dMin"])
            {
                // dMin is checked before dMax, so if dMin were above dMax the result would end at
                // dMax.
                dZoomRatio = (Double)jRatio["dMin"];
            }

            // Example: with dHorizontal 1, iAppWidth 360 and a play height of 40 (iWidth 160), the
            // width ratio is 2.25. If the height ratio is 1.8, the minimum is 1.8. With dMax 1.5,
            // the ratio is capped to 1.5.
            if (dZoomRatio > (Double)jRatio["dMax"])
            {
                dZoomRatio = (Double)jRatio["dMax"];
            }
        }
        
        // Zoom ui in or out, by given ratio
        public static void ZoomUi(JObject jUI,
                                  String sNotZoomIn,   // Those value not to zoom
                                  String sNotZoomOut)  // Those value not to zoom
        {
            // jBack and its margin, border size and padding objects are required; only the width,
            // height and font size entries are checked for presence.
            JObject jBack = (JObject)jUI["jBack"];
            JObject jMargin = (JObject)jBack["jMargin"];
            // Border widths sit one level deeper, under jBorder.jSize.
            JObject jBorder = (JObject)jBack["jBorder"]["jSize"];
            // These objects are references into jUI, so every write below changes the caller's
            // settings directly. A second call would scale the already scaled values again.
            JObject jPadding = (JObject)jBack["jPadding"];

            // Zoom in
            if (dZoomRatio > 1)
            {
                // Margin
                if (!sNotZoomIn.Contains("Margin"))
                {
                    // The stored value is cast to int and the product truncated, so 5 at ratio 1.5
                    // becomes 7.
                    jMargin["iLeft"] = (int)((int)jMargin["iLeft"] * dZoomRatio);
                    jMargin["iRight"] = (int)((int)jMargin["iRight"] * dZoomRatio);
                    jMargin["iTop"] = (int)((int)jMargin["iTop"] * dZoomRatio);
                    jMargin["iBottom"] = (int)((int)jMargin["iBottom"] * dZoomRatio);
                }

                //  Border
                if (!sNotZoomIn.Contains("Border"))
                {
                    // The skip lists are tested with substring Contains, so any list text that
                    // includes "Border" leaves all four sides unchanged.
                    jBorder["iLeft"] = (int)((int)jBorder["iLeft"] * dZoomRatio);
                    jBorder["iRight"] = (int)((int)jBorder["iRight"] * dZoomRatio);
                    jBorder["iTop"] = (int)((int)jBorder["iTop"] * dZoomRatio);
                    jBorder["iBottom"] = (int)((int)jBorder["iBottom"] * dZoomRatio);
                }

                // Padding
                if (!sNotZoomIn.Contains("Padding"))
                {
                    // Padding follows the same truncating scale as margin and border.
                    jPadding["iLeft"] = (int)((int)jPadding["iLeft"] * dZoomRatio);
                    jPadding["iRight"] = (int)((int)jPadding["iRight"] * dZoomRatio);
                    jPadding["iTop"] = (int)((int)jPadding["iTop"] * dZoomRatio);
                    jPadding["iBottom"] = (int)((int)jPadding["iBottom"] * dZoomRatio);
                }

                // Width
                if (!sNotZoomIn.Contains("Width"))
                {
                    // Controls without a fixed width keep no iWidth key and are skipped.
                    if (jBack.ContainsKey("iWidth"))
                    {
                        jBack["iWidth"] = (int)((int)jBack["iWidth"] * dZoomRatio);
                    }
                }

                // Height
                if (!sNotZoomIn.Contains("Height"))
                {
                    // Likewise, height is scaled only when the key exists.
                    if (jBack.ContainsKey("iHeight"))
                    {
                        jBack["iHeight"] = (int)((int)jBack["iHeight"] * dZoomRatio);
                    }
                }

                // Font size
                if (!sNotZoomIn.Contains("FontSize"))
                {
                    // jFore is optional, so nodes without foreground text are skipped here.
                    if (jUI.ContainsKey("jFore"))
                    {
                        JObject jFore = (JObject)jUI["jFore"];
                        if (jFore.ContainsKey("iFontSize"))
                        {
                            // Example: a font size of 15 at ratio 1.5 becomes 22.
                            jFore["iFontSize"] = (int)((int)jFore["iFontSize"] * dZoomRatio);
                        }
                    }
                }
            }

            // Zoom out
            if (dZoomRatio < 1)
            {
                // Margin
                if (!sNotZoomOut.Contains("Margin"))
                {
                    // The zoom out branch mirrors the zoom in branch but uses sNotZoomOut. A ratio
                    // of exactly 1 takes neither branch and leaves the node untouched.
                    jMargin["iLeft"] = (int)((int)jMargin["iLeft"] * dZoomRatio);
                    jMargin["iRight"] = (int)((int)jMargin["iRight"] * dZoomRatio);
                    jMargin["iTop"] = (int)((int)jMargin["iTop"] * dZoomRatio);
                    // Truncation shrinks small values hard: a bottom margin of 1 at ratio 0.8
                    // becomes 0.
                    jMargin["iBottom"] = (int)((int)jMargin["iBottom"] * dZoomRatio);
                }

                // Border
                if (!sNotZoomOut.Contains("Border"))
                {
                    // Borders can vanish the same way; a width of 1 at any ratio below 1 becomes
                    // 0.
                    jBorder["iLeft"] = (int)((int)jBorder["iLeft"] * dZoomRatio);
                    jBorder["iRight"] = (int)((int)jBorder["iRight"] * dZoomRatio);
                    jBorder["iTop"] = (int)((int)jBorder["iTop"] * dZoomRatio);
                    jBorder["iBottom"] = (int)((int)jBorder["iBottom"] * dZoomRatio);
                }

                // Padding
                if (!sNotZoomOut.Contains("Padding"))
                {
                    // Padding uses the same truncation, so a value of 3 at ratio 0.5 becomes 1.
                    jPadding["iLeft"] = (int)((int)jPadding["iLeft"] * dZoomRatio);
                    jPadding["iRight"] = (int)((int)jPadding["iRight"] * dZoomRatio);
                    jPadding["iTop"] = (int)((int)jPadding["iTop"] * dZoomRatio);
                    jPadding["iBottom"] = (int)((int)jPadding["iBottom"] * dZoomRatio);
                }

                // Width
                if (!sNotZoomOut.Contains("Width"))
                {
                    // Width is only reduced when the node sets one.
                    if (jBack.ContainsKey("iWidth"))
                    {
                        jBack["iWidth"] = (int)((int)jBack["iWidth"] * dZoomRatio);
                    }
                }

                // Height
                if (!sNotZoomOut.Contains("Height"))
                {
                    // Height is only reduced when the node sets one.
                    if (jBack.ContainsKey("iHeight"))
                    {
                        jBack["iHeight"] = (int)((int)jBack["iHeight"] * dZoomRatio);
                    }
                }

                // Font size
                if (!sNotZoomOut.Contains("FontSize"))
                {
                    // The same optional foreground check as in the zoom in branch applies here.
                    if (jUI.ContainsKey("jFore"))
                    {
                        JObject jFore = (JObject)jUI["jFore"];
                        if (jFore.ContainsKey("iFontSize"))
                        {
                            // A font size of 15 at ratio 0.9 becomes 13, since 13.5 is truncated.
                            jFore["iFontSize"] = (int)((int)jFore["iFontSize"] * dZoomRatio);
                        }
                    }
                }
            }
        }
    }
}
