/*
 * Text input that can switch between plain and masked entry. A TextBox and a PasswordBox share one
 * grid cell, and only one is visible at a time. m_bPassword selects which one SetText and GetText
 * use, so text is not carried over when EnablePassword switches modes.
 */
using Windows.UI;

using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.Storage;
using Windows.Storage.Streams;
using Newtonsoft.Json.Linq;

namespace TorsaTra {
    public class mCEdit {
        //---------------

        private TextBox m_Edit = new TextBox();
        /// <summary>
        /// False by default, matching Init, which leaves the TextBox visible and collapses the
        /// PasswordBox.
        /// </summary>
        private bool m_bPassword = false;
        private PasswordBox m_Password = new PasswordBox();

        //---------------

        public void Init(int width, int height, int iRowIndex, int iColumnIndex, Grid parent, JObject jUI) {
            if (width != -1) m_Edit.Width = width;
            if (height != -1) m_Edit.Height = height;

            mCUi.InitBack(m_Edit, jUI);
            mCUi.InitFore(m_Edit, jUI);

            parent.Children.Add(m_Edit);

            Grid.SetRow(m_Edit, iRowIndex);
            Grid.SetColumn(m_Edit, iColumnIndex);

            // The PasswordBox gets the same size, styling and cell as the TextBox, so switching
            // modes does not shift the layout.
            if (width != -1) m_Password.Width = width;
            if (height != -1) m_Password.Height = height;

            mCUi.InitBack(m_Password, jUI);
            mCUi.InitFore(m_Password, jUI);

            parent.Children.Add(m_Password);

            Grid.SetRow(m_Password, iRowIndex);
            Grid.SetColumn(m_Password, iColumnIndex);
            m_Password.Visibility = Visibility.Collapsed;
        }

        public void SetText(string sText) {
            if (m_bPassword) {
                m_Password.Password = sText;
                return;
            }

            m_Edit.Text = sText;
        }

        public string GetText() {
            if (m_bPassword) return m_Password.Password;

            return m_Edit.Text;
        }

        /// <summary>
        /// Flips visibility as well as the read and write target; call it after Init, since Init
        /// collapses the PasswordBox regardless of this flag.
        /// </summary>
        public void EnablePassword(bool bEnable) {
            m_bPassword = bEnable;

            if (bEnable) {
                m_Edit.Visibility = Visibility.Collapsed;
                m_Password.Visibility = Visibility.Visible;
            }
            else {
                m_Edit.Visibility = Visibility.Visible;
                m_Password.Visibility = Visibility.Collapsed;
            }
        }
        //===============
    }
}
