/*
 * Wires up the UI at startup: stores oUi, initializes Sizes, builds the XAML, locks portrait
 * orientation, adds the ClickAudio and PagePlay player elements to Tao.oTao's children, then
 * initializes Headphone.
 */
using Windows.Graphics.Display;
using Windows.UI;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace TorsaTra
{
    class ForPlatform
    {
        public static void Init(Ui oUi)
        {
            This.oUi = oUi;
            Sizes.Init();
            oUi.InitializeComponent();
            DisplayInformation.AutoRotationPreferences = DisplayOrientations.Portrait;
            Tao.oTao.Children.Add(ClickAudio.oPlayer.oPlayer);
            Tao.oTao.Children.Add(PagePlay.oPlayer.oPlayer);
            Headphone.Init();
        }
    }
}
