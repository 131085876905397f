/*
 * A Grid with helpers to add rows and columns, size them, attach itself to a page or to a parent
 * grid cell, and show or hide itself.
 */
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;


namespace TorsaTra {
    public class mCArea : Grid {
        //---------------

        public bool bInitialized = false;

        //---------------

        public void AddCell(int iRowNumber, int iColumnNumber) {
            // Appends to any existing definitions, so calling AddCell(1, 2) twice yields 2 rows
            // and 4 columns.
            for (int a = 0; a < iRowNumber; a++) {
                this.RowDefinitions.Add(new RowDefinition());
            }

            for (int a = 0; a < iColumnNumber; a++) {
                this.ColumnDefinitions.Add(new ColumnDefinition());
            }
        }

        public void SetRowHeight(int iRowIndex, double dValue, GridUnitType type) {
            // The index must already exist from AddCell, otherwise the collection indexer throws.
            this.RowDefinitions[iRowIndex].Height = new GridLength(dValue, type);
        }

        public void SetColumnWidth(int iColumnIndex, double dValue, GridUnitType type) {
            this.ColumnDefinitions[iColumnIndex].Width = new GridLength(dValue, type);
        }

        public void Init(Page parent) {
            bInitialized = true;

            parent.Content = this;
        }

        public void Init(int iRowIndex, int iColumnIndex, Grid parent) {
            bInitialized = true;

            parent.Children.Add(this);

            Grid.SetRow(this, iRowIndex);
            Grid.SetColumn(this, iColumnIndex);
        }

        public void Show() {
            this.Visibility = Visibility.Visible;
        }

        public void Hide() {
            // Collapsed gives the area no layout size, so an Auto-sized row or column holding only
            // it shrinks to zero.
            this.Visibility = Visibility.Collapsed;
        }
        //===============
    }
}
