// Stands in for the phone's display and touch: Screen lists what is visible and taps or types
// into it; Terminal prints the screen whenever it changes and reads one action per input line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Windows.Foundation;
using Windows.Media;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;

namespace WindowsHost
{
    public static class Screen
    {
        /// <summary>The addresses that hyperlink buttons opened, oldest first.</summary>
        public static readonly List<Uri> aOpened = new List<Uri>();

        /// <summary>
        /// Each visible element that shows text or takes a tap or typing, in grid order (row,
        /// then column, then the order it was added).
        /// </summary>
        public static List<FrameworkElement> Elements()
        {
            var aElements = new List<FrameworkElement>();
            Collect(Window.Current?.Content, aElements);
            return aElements;
        }

        private static void Collect(UIElement oElement, List<FrameworkElement> aElements)
        {
            if (oElement == null || oElement.Visibility == Visibility.Collapsed) return;
            switch (oElement)
            {
                case TextBox _:
                case PasswordBox _:
                    aElements.Add((FrameworkElement)oElement);
                    break;
                case ContentControl oControl when oControl.Content is UIElement oContent:
                    Collect(oContent, aElements);
                    break;
                case ButtonBase oButton:
                    if (oButton.ClickHandlers.Length > 0 || oButton.HasPressHandlers || !string.IsNullOrWhiteSpace(oButton.Content as string))
                        aElements.Add(oButton);
                    break;
                case Panel oPanel:
                    foreach (var oChild in oPanel.Children.OrderBy(o => o.iRow).ThenBy(o => o.iColumn))
                        Collect(oChild, aElements);
                    break;
            }
        }

        /// <summary>
        /// The element's text; a password box shows stars, and a button without text shows the
        /// name of its click handler in brackets.
        /// </summary>
        public static string Text(FrameworkElement oElement)
        {
            switch (oElement)
            {
                case TextBox oText: return oText.Text;
                case PasswordBox oPassword: return new string('*', oPassword.Password.Length);
                case ButtonBase oButton when !string.IsNullOrWhiteSpace(oButton.Content as string): return (string)oButton.Content;
                case ButtonBase oButton: return "[" + string.Join(",", oButton.ClickHandlers.Select(o => o.Method.Name)) + "]";
                default: return "";
            }
        }

        public static string Print(List<FrameworkElement> aElements)
        {
            var oText = new StringBuilder("--------\n");
            for (int i = 0; i < aElements.Count; i++)
            {
                string[] aLines = Text(aElements[i]).Replace("\r", "").Split('\n');
                oText.AppendFormat("{0,3}  {1}\n", i + 1, aLines[0]);
                foreach (string sLine in aLines.Skip(1)) oText.Append("     " + sLine + "\n");
            }
            return oText.ToString();
        }

        /// <summary>
        /// A finger on the element's middle: its PointerPressed, then its Click; a hyperlink
        /// button then opens its NavigateUri.
        /// </summary>
        public static void Tap(FrameworkElement oElement)
        {
            double dHeight = double.IsNaN(oElement.Height) ? 0 : oElement.Height;
            var oPoint = new Point(oElement.Left + oElement.ActualWidth / 2, oElement.Top + dHeight / 2);
            oElement.RaisePointerPressed(new PointerRoutedEventArgs { OriginalSource = oElement, oWindowPoint = oPoint });
            if (oElement is ButtonBase oButton)
            {
                oButton.RaiseClick(new RoutedEventArgs { OriginalSource = oElement });
                if (oButton is HyperlinkButton oLink && oLink.NavigateUri != null)
                {
                    aOpened.Add(oLink.NavigateUri);
                    Console.WriteLine("Opening " + oLink.NavigateUri);
                }
            }
        }

        public static void Type(FrameworkElement oElement, string sText)
        {
            if (oElement is TextBox oText) oText.Text = sText;
            if (oElement is PasswordBox oPassword) oPassword.Password = sText;
        }
    }

    public static class Terminal
    {
        private static List<FrameworkElement> m_aShown = new List<FrameworkElement>();
        private static string m_sShown = "";
        private static readonly AutoResetEvent m_oIdle = new AutoResetEvent(false);

        public static void Attach()
        {
            CoreDispatcher.Idle += Render;
            new Thread(ReadInput) { IsBackground = true }.Start();
        }

        private static void Render()
        {
            var aElements = Screen.Elements();
            string sScreen = Screen.Print(aElements);
            if (aElements.Count > 0 && sScreen != m_sShown)
            {
                m_sShown = sScreen;
                m_aShown = aElements;
                Console.Write(sScreen);
            }
            m_oIdle.Set();
        }

        /// <summary>
        /// A number taps that element of the screen last printed; a number and text types the
        /// text; play, pause, next and previous press that media key; quit or the end leaves.
        /// </summary>
        private static void ReadInput()
        {
            m_oIdle.WaitOne();
            string sLine;
            while ((sLine = Console.ReadLine()) != null && sLine.Trim() != "quit")
            {
                sLine = sLine.Trim();
                var oKeys = SystemMediaTransportControls.GetForCurrentView();
                switch (sLine)
                {
                    case "play": oKeys.Press(SystemMediaTransportControlsButton.Play); continue;
                    case "pause": oKeys.Press(SystemMediaTransportControlsButton.Pause); continue;
                    case "next": oKeys.Press(SystemMediaTransportControlsButton.Next); continue;
                    case "previous": oKeys.Press(SystemMediaTransportControlsButton.Previous); continue;
                }
                var oMatch = Regex.Match(sLine, @"^(\d+)(?:\s(.*))?$");
                if (!oMatch.Success)
                {
                    if (sLine != "") Console.WriteLine("Type a number, a number and text, play, pause, next, previous or quit.");
                    continue;
                }
                m_oIdle.Reset();
                CoreDispatcher.oCurrent.Post(() =>
                {
                    int i = int.Parse(oMatch.Groups[1].Value) - 1;
                    if (i < 0 || i >= m_aShown.Count) Console.WriteLine("No element " + (i + 1) + " on the screen.");
                    else if (oMatch.Groups[2].Success) Screen.Type(m_aShown[i], oMatch.Groups[2].Value);
                    else Screen.Tap(m_aShown[i]);
                });
                m_oIdle.WaitOne();
            }
            CoreDispatcher.oCurrent.Post(() => Application.Current.Exit());
        }
    }
}
