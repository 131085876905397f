/*
 * Starts the app from the page constructor. It loads folders, files, settings, languages, resident
 * data, big files and click audio one after another, then builds the layout, translates text, logs
 * startup and starts background updates and downloads.
 */
using Windows.Media.SpeechSynthesis;
using Windows.Storage;

using TorsaTra;

namespace TorsaTra {
    public sealed partial class Ui {
        //---------------

        public async void Init(Ui oUi) {
            ForPlatform.Init(oUi);

            await Folders.Init();
            await Files.Init();
            await Settings.Init();
            await Languages.Init();
            await Resident.Init();
            await BigFiles.Init();
            await ClickAudio.Init();

            Sizes.CalculateZoomRatio();
            // Must precede Tao.InitUi, which sizes its top row from Sizes.iSkyHeight; Tao.InitUi
            // in turn must precede Sky.InitUi, which places the bar inside Tao.oTao.
            Sizes.iSkyHeight = Sky.GetSkyHeight();

            Tao.InitUi();
            Sky.InitUi();
            Human.InitUi();
            Land.InitUi();

            await PagePlay.InitUi();
            await PagePlaylists.Init();
            await PagePlay.Init();

            Sky.TranslateUi();
            PagePlay.TranslateUi();
            Land.TranslateUi();
            LandTip.ShowTranslatedTip(Settings.jSettings["sStatus"].ToString());

            Logs.LogClient();
            Logs.LogPage("PagePlay-Init");

            Settings.Update();
            Languages.Update();
            PageLogOn.Check();

            BigFiles.DownloadAll();

            Notifications.Update();
        }

        public Ui() {
            this.Init(this);
        }
        //===============
    }
}
