/*
 * Keeps a registry of named pages in two parallel lists and shows one page by id while hiding
 * every other.
 */
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace TorsaTra
{
    class Pages
    {
        static List<string> aPageIds = new List<string>();
        static List<mCArea> aPages = new List<mCArea>();

        public static void AddPage(string sPageId, mCArea oPage)
        {
            aPageIds.Add(sPageId);
            aPages.Add(oPage);
        }

        public static void SwitchPage(string sPageId)
        {
            // Index i pairs aPageIds[i] with aPages[i]; an id that was never added hides all
            // pages.
            for (var i = 0; i < aPageIds.Count; i++)
            {
                if (aPageIds[i] == sPageId)
                    aPages[i].Show();
                else
                    aPages[i].Hide();
            }

            Logs.LogPage(sPageId);
        }
    }
}
