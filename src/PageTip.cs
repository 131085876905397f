/*
 * Shows a message on its own page. InitUi builds that page and its tip control, and ShowTip runs
 * it before switching pages and setting the text.
 */
using Newtonsoft.Json.Linq;


namespace TorsaTra
{
    class PageTip
    {
        public static mCArea oPage = new mCArea();
        public static mCTip oTip = new mCTip();


        public static void InitUi()
        {
            // Later calls do nothing once the page reports itself initialized.
            if (oPage.bInitialized)
            {
                return;
            }
            oPage.Init(0, 0, Human.oHuman);
            Pages.AddPage("PageTip", oPage);
            // This zooms the same settings object that is then passed to oTip.Init.
            Sizes.ZoomUi((JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageTip"]["jTip"], "Border", "Border");
            oTip.Init(-1, -1, 0, 0, PageTip.oPage, (JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageTip"]["jTip"]);
        }


        public static void ShowTip(string sTip)
        {
            InitUi();
            Pages.SwitchPage("PageTip");
            oTip.SetText(sTip);
        }


        public static void ShowAbnormalResult(JObject jResult)
        {
            // The message is the translated label, a line feed, then the result as JSON text.
            ShowTip(Languages.Translate("AbnormalResult") + mCBase.s1LineFeed + mCJson.JsonToString(jResult));
        }
    }
}
