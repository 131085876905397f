// Stands in for Windows: the Windows.UI.Xaml.Controls members that src/ calls. The controls keep
// what is set on them; the host stand-in (Host.cs) lists, taps and types into them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Windows.UI.Text;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Controls
{
    /// <summary>
    /// These properties only keep what is set on them. Nothing is drawn or laid out, unlike UWP,
    /// where they change how the control renders.
    /// </summary>
    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public Thickness Padding { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; } = 15;
        public FontWeight FontWeight { get; set; }
        public HorizontalAlignment HorizontalContentAlignment { get; set; }
        public VerticalAlignment VerticalContentAlignment { get; set; }

        protected virtual void OnPointerPressed(PointerRoutedEventArgs e)
        {
        }
    }

    public class ContentControl : Control
    {
        private object m_oContent;

        public object Content
        {
            get => m_oContent;
            set { m_oContent = value; Adopt(value); }
        }
    }

    /// <summary>
    /// NavigateUri is only stored, and a click does not open it. In UWP a click on a
    /// HyperlinkButton navigates to that address.
    /// </summary>
    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
        public bool AcceptsReturn { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public sealed class PasswordBox : Control
    {
        public string Password { get; set; } = "";
    }

    public sealed class ScrollViewer : ContentControl
    {
    }

    public class Page : ContentControl
    {
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement m_oOwner;

        internal UIElementCollection(UIElement oOwner)
        {
            m_oOwner = oOwner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            if (item.oParent != null) throw new InvalidOperationException("Element is already the child of another element.");
            base.InsertItem(index, item);
            m_oOwner.Adopt(item);
        }
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }

        public Panel()
        {
            Children = new UIElementCollection(this);
        }
    }

    public sealed class RowDefinition
    {
        public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public sealed class ColumnDefinition
    {
        public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public class Grid : Panel
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();

        public static void SetRow(FrameworkElement element, int value) { element.iRow = value; }
        public static void SetColumn(FrameworkElement element, int value) { element.iColumn = value; }
    }

    public sealed class Frame : ContentControl
    {
        public int CacheSize { get; set; }
        public TransitionCollection ContentTransitions { get; set; }
        public event NavigatedEventHandler Navigated;

        /// <summary>
        /// The parameter is ignored and no back stack is kept. Navigated carries an empty
        /// NavigationEventArgs, whereas UWP passes Content, Parameter, SourcePageType and
        /// NavigationMode.
        /// </summary>
        public bool Navigate(Type sourcePageType, object parameter)
        {
            Content = Activator.CreateInstance(sourcePageType);
            Navigated?.Invoke(this, new NavigationEventArgs());
            return true;
        }
    }

    /// <summary>
    /// Opens mp3 files and keeps a play clock; no sound is made. The duration is read from the
    /// file with NLayer.
    /// </summary>
    public sealed class MediaElement : FrameworkElement
    {
        private Uri m_oSource;
        private TimeSpan m_oStartPosition;
        private readonly Stopwatch m_oClock = new Stopwatch();

        public AudioCategory AudioCategory { get; set; }
        public bool AutoPlay { get; set; } = true;
        private MediaElementState m_eState = MediaElementState.Closed;

        public Duration NaturalDuration { get; private set; }
        public event RoutedEventHandler MediaOpened;

        /// <summary>Playing turns to Paused once the position reaches the end.</summary>
        public MediaElementState CurrentState
        {
            get
            {
                if (m_eState == MediaElementState.Playing && m_oStartPosition + m_oClock.Elapsed >= NaturalDuration.TimeSpan)
                {
                    m_oClock.Reset();
                    m_oStartPosition = NaturalDuration.TimeSpan;
                    m_eState = MediaElementState.Paused;
                }
                return m_eState;
            }
            private set { m_eState = value; }
        }
        public Uri Source
        {
            get => m_oSource;
            set
            {
                m_oSource = value;
                m_oClock.Reset();
                m_oStartPosition = TimeSpan.Zero;
                CurrentState = MediaElementState.Opening;
                // Every URI is mapped to a local file path, so web addresses cannot play, unlike
                // UWP, which also streams http sources.
                string sPath = GetLocalPath(value);
                var oDispatcher = Dispatcher;
                global::System.Threading.Tasks.Task.Run(() =>
                {
                    TimeSpan oDuration;
                    try
                    {
                        using (var oFile = new NLayer.MpegFile(sPath)) oDuration = oFile.Duration;
                    }
                    catch (Exception)
                    {
                        // A file that fails to open only returns the state to Closed. This stub
                        // has no MediaFailed event, which UWP raises in that case.
                        oDispatcher.Post(() => { if (m_oSource == value) CurrentState = MediaElementState.Closed; });
                        return;
                    }
                    oDispatcher.Post(() =>
                    {
                        if (m_oSource != value) return;
                        NaturalDuration = new Duration(oDuration);
                        CurrentState = MediaElementState.Paused;
                        MediaOpened?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
                        if (AutoPlay) Play();
                    });
                });
            }
        }

        public TimeSpan Position
        {
            get
            {
                TimeSpan oPosition = m_oStartPosition + m_oClock.Elapsed;
                return oPosition < NaturalDuration.TimeSpan ? oPosition : NaturalDuration.TimeSpan;
            }
            set
            {
                m_oStartPosition = value;
                if (m_oClock.IsRunning) m_oClock.Restart(); else m_oClock.Reset();
            }
        }

        public void Play()
        {
            if (CurrentState == MediaElementState.Closed || CurrentState == MediaElementState.Opening) return;
            m_oClock.Start();
            CurrentState = MediaElementState.Playing;
        }

        public void Pause()
        {
            if (CurrentState == MediaElementState.Closed || CurrentState == MediaElementState.Opening) return;
            Position = Position;
            m_oClock.Reset();
            CurrentState = MediaElementState.Paused;
        }

        public void Stop()
        {
            if (CurrentState == MediaElementState.Closed || CurrentState == MediaElementState.Opening) return;
            m_oClock.Reset();
            m_oStartPosition = TimeSpan.Zero;
            CurrentState = MediaElementState.Stopped;
        }

        /// <summary>ms-appx:/// is the app's output folder, ms-appdata:///local/ its local folder.</summary>
        private static string GetLocalPath(Uri oUri)
        {
            string sPath = Uri.UnescapeDataString(oUri.AbsolutePath);
            if (oUri.Scheme == "ms-appdata" && sPath.StartsWith("/local/"))
                return Windows.Storage.ApplicationData.Current.LocalFolder.Path + sPath.Substring("/local".Length);
            return Windows.ApplicationModel.Package.Current.InstalledLocation.Path + sPath;
        }
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal Delegate[] ClickHandlers => Click?.GetInvocationList() ?? new Delegate[0];

        /// <summary>
        /// Click is raised only through this method, because no pointer or keyboard input reaches
        /// the button. In UWP a press or a key raises Click.
        /// </summary>
        internal void RaiseClick(RoutedEventArgs e)
        {
            Click?.Invoke(this, e);
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public sealed class NavigationEventArgs
    {
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
}
