// Namespaces the game files import but take nothing from; each needs one type to exist.
namespace PriveLio.Common { internal static class CommonNamespace { } }
namespace PriveLio.Popup { internal static class PopupNamespace { } }
namespace PriveLio.Events { internal static class EventsNamespace { } }
namespace PriveLio.Tutorial { internal static class TutorialNamespace { } }
