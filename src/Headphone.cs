/*
 * Connects the system media transport controls, such as headphone or keyboard media buttons, to
 * the play page. Init must run first: it gets the controls for the current view, turns on play,
 * pause, previous and next, and subscribes the handler. The handler sends each press to the UI
 * dispatcher, because the event can arrive off the UI thread.
 */
using Windows.UI.Core;
using Windows.Media;

namespace TorsaTra
{
    class Headphone
    {
        public static SystemMediaTransportControls oAudioController;

        public static void Init()
        {
            oAudioController = SystemMediaTransportControls.GetForCurrentView();
            oAudioController.IsEnabled = true;
            oAudioController.IsPlayEnabled = true;
            oAudioController.IsPauseEnabled = true;
            oAudioController.IsPreviousEnabled = true;
            oAudioController.IsNextEnabled = true;
            oAudioController.ButtonPressed += HandleButtonPressed;
        }

        public async static void HandleButtonPressed(SystemMediaTransportControls sender, SystemMediaTransportControlsButtonPressedEventArgs e)
        {
            switch (e.Button)
            {
                // Play and Pause both call the same toggle, so either button flips the current
                // state whatever it was.
                case SystemMediaTransportControlsButton.Play:
                    await This.oUi.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate () { PagePlay.SwitchPlayPause(); });
                    break;

                case SystemMediaTransportControlsButton.Pause:
                    await This.oUi.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate () { PagePlay.SwitchPlayPause(); });
                    break;

                case SystemMediaTransportControlsButton.Previous:
                    // The page's click handlers are reused here with null sender and arguments,
                    // since no UI element raised the event.
                    await This.oUi.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate () { PagePlay.ClickPrev(null, null); });
                    break;

                case SystemMediaTransportControlsButton.Next:
                    await This.oUi.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate () { PagePlay.ClickNext(null, null); });
                    break;
            }
        }
    }
}
