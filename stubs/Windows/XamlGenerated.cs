// Written by hand in place of what Windows' XAML compiler generates from src/App.xaml and
// src/Ui.xaml: InitializeComponent for both, Ui's base class, and the Main that starts the app
// (here with the terminal standing in for the phone's screen).
namespace TorsaTra
{
    public sealed partial class App
    {
        public void InitializeComponent()
        {
        }

        public static void Main(string[] args)
        {
            WindowsHost.Terminal.Attach();
            global::Windows.UI.Xaml.Application.Start((p) => new App());
        }
    }

    public sealed partial class Ui : global::Windows.UI.Xaml.Controls.Page
    {
        public void InitializeComponent()
        {
        }
    }
}
