/*
 * Drives one MediaElement and mirrors its state in boolean flags and cached seconds. The
 * constructor wires HandleAudioLoaded to MediaOpened. Open sets the Source once. Play,
 * PlayAtPercent, Pause and Stop do nothing until the media has opened, and the two play calls also
 * need bUserAllowed. GetDuration and GetPosition refresh the cached seconds that the minute and
 * second strings, GetPercent and IsPlayed read, so call them first. Close resets the state for the
 * next Open.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace TorsaTra
{
    public class mCPlayer
    {
        public bool bOpened;
        public bool bUserAllowed;
        public bool bAudioLoaded;
        public bool bNeverPlayed;
        public bool bAutoPlay;
        public bool bPlaying;
        public int iDuration;
        public int iPosition;
        public MediaElement oPlayer;
        /// <summary>
        /// Sets bOpened false without touching the element, so a following Open is not skipped;
        /// iPosition is the start offset in seconds that Play seeks to.
        /// </summary>
        public void Init(int iPosition)
        {
            bOpened = false;
            bUserAllowed = false;
            bAudioLoaded = false;
            bNeverPlayed = true;
            bAutoPlay = false;
            bPlaying = false;
            iDuration = 0;
            this.iPosition = iPosition;
        }
        public void Open(string sFile)
        {
            // A second Open before Close is ignored, so the first file stays loaded.
            if (bOpened)
            {
                return;
            }
            // Set before the try, so even a failed Uri counts as opened until Close.
            bOpened = true;
            try
            {
                if (sFile.Contains("InbuiltFiles"))
                {
                    oPlayer.Source = new Uri(@"ms-appx:///Assets" + sFile);
                }
                else
                {
                    oPlayer.Source = new Uri(@"ms-appdata:///local" + sFile);
                }
            }
            catch (Exception e)
            {
                mCLog.AddLog(e.ToString(), "mCPlayer.Open");
            }
        }
        public void Close()
        {
            if (!bOpened)
            {
                return;
            }
            // Resets every flag and cached value, so bAudioLoaded stays false until MediaOpened
            // fires again.
            oPlayer.Stop();
            bOpened = false;
            bAudioLoaded = false;
            bNeverPlayed = true;
            bPlaying = false;
            iDuration = 0;
            iPosition = 0;
        }
        public void HandleAudioLoaded(object sender, RoutedEventArgs e)
        {
            bAudioLoaded = true;
            // Starts playback as soon as media opens, but only if auto-play was requested and the
            // user has allowed it.
            if (bAutoPlay && bUserAllowed)
            {
                Play();
            }
        }
        public void Play()
        {
            if (!bUserAllowed)
            {
                return;
            }
            if (!bAudioLoaded)
            {
                return;
            }
            try
            {
                // Seeks to the stored offset, so a position set by Init or GetPosition is resumed.
                oPlayer.Position = TimeSpan.FromSeconds(iPosition);
                oPlayer.Play();
            }
            catch (Exception e)
            {
                mCLog.AddLog(e.ToString(), "mCPlayer.Play");
            }
            // These flags are set even if the seek or play threw and was only logged.
            bNeverPlayed = false;
            bPlaying = true;
        }
        public void PlayAtPercent(double dPercent)
        {
            if (!bUserAllowed)
            {
                return;
            }
            if (!bAudioLoaded)
            {
                return;
            }
            try
            {
                // Maps a fraction of the natural length to seconds plus half a second; e.g. 0.25
                // of a 200 s track seeks to 50.5 s.
                oPlayer.Position = TimeSpan.FromSeconds(dPercent * oPlayer.NaturalDuration.TimeSpan.TotalSeconds + 0.5);
                oPlayer.Play();
            }
            catch (Exception e)
            {
                mCLog.AddLog(e.ToString(), "mCPlayer.PlayAtPercent");
            }
            bNeverPlayed = false;
            bPlaying = true;
        }
        public void Pause()
        {
            if (!bAudioLoaded)
            {
                return;
            }
            oPlayer.Pause();
            bPlaying = false;
        }
        public void Stop()
        {
            if (!bAudioLoaded)
            {
                return;
            }
            // Pauses and rewinds rather than calling MediaElement.Stop, keeping bAudioLoaded true
            // so Play still works.
            oPlayer.Pause();
            oPlayer.Position = TimeSpan.FromSeconds(0);
            bPlaying = false;
        }
        public int GetDuration()
        {
            iDuration = 0;
            if (!bAudioLoaded)
            {
                return iDuration;
            }
            // Truncates to whole seconds, e.g. 125.9 s gives 125.
            iDuration = (int)oPlayer.NaturalDuration.TimeSpan.TotalSeconds;
            return iDuration;
        }
        public int GetPosition()
        {
            iPosition = 0;
            if (!bAudioLoaded)
            {
                return iPosition;
            }
            iPosition = (int)oPlayer.Position.TotalSeconds;
            return iPosition;
        }
        public string GetDurationMinute()
        {
            // For 125 s the minute part is 2 and the second part is 5, each padded by FillZero to
            // width 2.
            return mCBase.FillZero(iDuration / 60, 2);
        }
        public string GetDurationSecond()
        {
            return mCBase.FillZero(iDuration % 60, 2);
        }
        public string GetPositionMinute()
        {
            return mCBase.FillZero(iPosition / 60, 2);
        }
        public string GetPositionSecond()
        {
            return mCBase.FillZero(iPosition % 60, 2);
        }
        public double GetPercent()
        {
            if (iDuration != 0)
            {
                // Uses the cached values, e.g. 50 of 200 s gives 0.25; a zero duration returns 0
                // instead of dividing.
                return 1.0 * iPosition / iDuration;
            }
            return 0;
        }
        public bool IsOpened()
        {
            return bOpened;
        }
        public bool IsPlayed()
        {
            // True once the cached position has reached the cached duration, and false before any
            // duration is known.
            return iDuration > 0 && !(iPosition < iDuration);
        }
        public mCPlayer()
        {
            oPlayer = new MediaElement();
            oPlayer.AudioCategory = AudioCategory.BackgroundCapableMedia;
            oPlayer.AutoPlay = false;
            oPlayer.MediaOpened += HandleAudioLoaded;
        }
    }
}
