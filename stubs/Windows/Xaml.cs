// Stands in for Windows: the Windows.UI.Xaml members that src/ calls (elements, events, the
// application, the window and the UI thread's timer). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible = 0, Collapsed = 1 }
    public enum HorizontalAlignment { Left = 0, Center = 1, Right = 2, Stretch = 3 }
    public enum VerticalAlignment { Top = 0, Center = 1, Bottom = 2, Stretch = 3 }
    public enum GridUnitType { Auto = 0, Pixel = 1, Star = 2 }
    public enum TextWrapping { Wrap = 2 }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public struct GridLength
    {
        public double Value;
        public GridUnitType GridUnitType;
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
    }

    public struct Duration
    {
        public TimeSpan TimeSpan;
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
    }

    public class RoutedEventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public sealed class ApplicationInitializationCallbackParams { }

    public sealed class RoutedEvent { }

    public class DependencyObject
    {
        public CoreDispatcher Dispatcher => CoreDispatcher.oCurrent;
    }

    public class UIElement : DependencyObject
    {
        public static RoutedEvent PointerPressedEvent { get; } = new RoutedEvent();

        internal UIElement oParent;
        internal int iRow, iColumn;
        internal readonly List<PointerEventHandler> aPressHandlers = new List<PointerEventHandler>();

        public Visibility Visibility { get; set; }
        public event PointerEventHandler PointerPressed;

        /// <summary>
        /// Both the routed event and handledEventsToo are ignored: every handler is cast to
        /// PointerEventHandler and kept as a press handler, while Windows files it under the given
        /// event.
        /// </summary>
        public void AddHandler(RoutedEvent routedEvent, object handler, bool handledEventsToo)
        {
            aPressHandlers.Add((PointerEventHandler)handler);
        }

        internal bool HasPressHandlers => PointerPressed != null || aPressHandlers.Count > 0;

        /// <summary>
        /// Only this element's own handlers run; unlike Windows, the press does not bubble up to
        /// the parents.
        /// </summary>
        internal void RaisePointerPressed(PointerRoutedEventArgs e)
        {
            PointerPressed?.Invoke(this, e);
            foreach (var oHandler in aPressHandlers.ToArray()) oHandler(this, e);
        }

        internal void Adopt(object oChild)
        {
            if (oChild is UIElement oElement) oElement.oParent = this;
        }
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
        public string Name { get; set; } = "";
        public string Language { get; set; } = "";

        /// <summary>
        /// Width when set, else the width its parent gives its content (the window's for the
        /// root) less this element's margin.
        /// </summary>
        public double ActualWidth
        {
            get
            {
                if (Visibility == Visibility.Collapsed) return 0;
                if (!double.IsNaN(Width)) return Width;
                double dSpace = Window.Current.Bounds.Width;
                if (oParent is FrameworkElement oParentElement)
                {
                    dSpace = oParentElement.ActualWidth;
                    if (oParent is Control oControl)
                        dSpace -= oControl.BorderThickness.Left + oControl.BorderThickness.Right + oControl.Padding.Left + oControl.Padding.Right;
                }
                return Math.Max(0, dSpace - Margin.Left - Margin.Right);
            }
        }

        /// <summary>Where the element's box starts, counted from the window's left edge.</summary>
        internal double Left
        {
            get
            {
                double dLeft = Margin.Left;
                if (oParent is Control oControl) dLeft += oControl.BorderThickness.Left + oControl.Padding.Left;
                if (oParent is FrameworkElement oParentElement) dLeft += oParentElement.Left;
                return dLeft;
            }
        }

        internal double Top
        {
            get
            {
                double dTop = Margin.Top;
                if (oParent is Control oControl) dTop += oControl.BorderThickness.Top + oControl.Padding.Top;
                if (oParent is FrameworkElement oParentElement) dTop += oParentElement.Top;
                return dTop;
            }
        }
    }

    public sealed class DebugSettings
    {
        /// <summary>
        /// Only stored; no frame rate counter is shown here.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }
    }

    public class Application
    {
        public static Application Current { get; private set; }

        public DebugSettings DebugSettings { get; } = new DebugSettings();
        /// <summary>
        /// Nothing in the stub raises this event, so suspending code never runs here.
        /// </summary>
        public event SuspendingEventHandler Suspending;

        public Application()
        {
            Current = this;
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        public void Exit()
        {
            CoreDispatcher.oCurrent.Stop();
        }

        /// <summary>
        /// What Windows does at launch: makes this thread the UI thread, creates the application
        /// and the window, calls OnLaunched and runs the UI loop until Exit.
        /// </summary>
        public static void Start(ApplicationInitializationCallback callback)
        {
            var oDispatcher = new CoreDispatcher();
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(oDispatcher));
            Window.Current = new Window();
            oDispatcher.Post(() =>
            {
                callback(new ApplicationInitializationCallbackParams());
                Current.OnLaunched(new LaunchActivatedEventArgs());
            });
            oDispatcher.Run();
        }
    }

    public sealed class Window
    {
        public static Window Current { get; internal set; }

        /// <summary>A phone held upright, in view pixels.</summary>
        public Rect Bounds { get; } = new Rect(0, 0, 400, 640);
        public UIElement Content { get; set; }

        /// <summary>
        /// Does nothing here; Windows shows and focuses the window.
        /// </summary>
        public void Activate()
        {
        }
    }

    public class DispatcherTimer
    {
        private Timer m_oTimer;
        private int m_iQueued;
        private bool m_bRunning;

        public TimeSpan Interval { get; set; }
        public event EventHandler<object> Tick;

        public void Start()
        {
            m_bRunning = true;
            var oDispatcher = CoreDispatcher.oCurrent;
            m_oTimer?.Dispose();
            m_oTimer = new Timer(_ =>
            {
                // One tick waits on the UI thread at a time, as a busy UI thread skips ticks.
                if (Interlocked.Exchange(ref m_iQueued, 1) == 1) return;
                oDispatcher.Post(() =>
                {
                    m_iQueued = 0;
                    if (m_bRunning) Tick?.Invoke(this, null);
                });
            }, null, Interval, Interval);
        }

        public void Stop()
        {
            m_bRunning = false;
            m_oTimer?.Dispose();
            m_oTimer = null;
        }
    }
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Normal = 0 }

    public delegate void DispatchedHandler();

    /// <summary>The UI thread's queue: work posted from any thread runs there, one item at a time.</summary>
    public sealed class CoreDispatcher
    {
        internal static CoreDispatcher oCurrent;

        /// <summary>Called on the UI thread each time the queue runs empty.</summary>
        internal static event Action Idle;

        private readonly BlockingCollection<Action> m_aQueue = new BlockingCollection<Action>();
        private bool m_bRunning = true;
        internal int iThreadId = Environment.CurrentManagedThreadId;

        internal CoreDispatcher()
        {
            oCurrent = this;
        }

        /// <summary>
        /// The priority is ignored, and the task completes even when the callback throws; the
        /// exception then reaches Run, which prints it.
        /// </summary>
        public Task RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            var oDone = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { agileCallback(); }
                finally { oDone.SetResult(); }
            });
            return oDone.Task;
        }

        internal void Post(Action a)
        {
            m_aQueue.Add(a);
        }

        internal void Stop()
        {
            m_bRunning = false;
            m_aQueue.Add(() => { });
        }

        internal void Run()
        {
            while (m_bRunning)
            {
                Action a = m_aQueue.Take();
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    // Printing the exception and going on differs from Windows, where an exception
                    // left unhandled on the UI thread ends the app.
                    Console.Error.WriteLine("Unhandled exception on the UI thread: " + e);
                }
                if (m_bRunning && m_aQueue.Count == 0) Idle?.Invoke();
            }
        }
    }

    internal sealed class UiSynchronizationContext : SynchronizationContext
    {
        private readonly CoreDispatcher m_oDispatcher;

        public UiSynchronizationContext(CoreDispatcher oDispatcher)
        {
            m_oDispatcher = oDispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            m_oDispatcher.Post(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
