// Stands in for Windows: namespaces that src/ names in a using line but never calls into.
// Declaring them empty lets those lines compile.
namespace System.Runtime.InteropServices.WindowsRuntime { }
namespace Windows.ApplicationModel.Core { }
namespace Windows.ApplicationModel.Resources { }
namespace Windows.Foundation.Collections { }
namespace Windows.Graphics.Imaging { }
namespace Windows.Media.Core { }
namespace Windows.Media.Playback { }
namespace Windows.Media.SpeechSynthesis { }
namespace Windows.Networking.Connectivity { }
namespace Windows.Security.Cryptography { }
namespace Windows.Security.Cryptography.Core { }
namespace Windows.Storage.AccessCache { }
namespace Windows.Storage.Pickers { }
namespace Windows.Storage.Provider { }
namespace Windows.Storage.Search { }
namespace Windows.UI.Popups { }
namespace Windows.UI.Xaml.Automation.Provider { }
namespace Windows.UI.Xaml.Data { }
namespace Windows.UI.Xaml.Documents { }
namespace Windows.UI.Xaml.Media.Imaging { }
namespace Windows.Web.Http { }
