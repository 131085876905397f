/*
 * Wraps one ScrollViewer. Init places it in a cell of the parent Grid, ResetData makes an mCArea
 * its scrolled content, and Show and Hide switch it between visible and collapsed.
 */
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace TorsaTra
{
    public class mCAreaScroll
    {
        public ScrollViewer m_ScrollViewer = new ScrollViewer();
        public void Init(int iRowIndex, int iColumnIndex, Grid parent)
        {
            parent.Children.Add(m_ScrollViewer);
            Grid.SetRow(m_ScrollViewer, iRowIndex);
            Grid.SetColumn(m_ScrollViewer, iColumnIndex);
        }
        public void ResetData(mCArea area)
        {
            // Replaces any earlier content, so the viewer holds one area at a time.
            m_ScrollViewer.Content = area;
        }
        public void Show()
        {
            m_ScrollViewer.Visibility = Visibility.Visible;
        }
        public void Hide()
        {
            m_ScrollViewer.Visibility = Visibility.Collapsed;
        }
    }
}
