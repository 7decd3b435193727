// Stand-in: namespaces of the host framework that the dialer's files import without using any
// type from them. Each needs one type to exist in this assembly.
namespace PELDEBEX.Client.Access.Cache.CacheObject { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Access.CommAuto { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Access.DataSet { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Access.Entity { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Common.Tools { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Framework.Container { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Framework.Keys { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Framework.Main.BusinessPanel.Modules { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Framework.Main.BusinessPanel.Utilities { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Framework.MainFrm.TaskbarNotifier { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Library.FormLibrary { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.License { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Property.Item { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Property.Listener { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Property.Service { internal static class NamespaceMarker { } }
namespace PELDEBEX.Client.Server { internal static class NamespaceMarker { } }
namespace PELDEBEX.Server.Access.Cache { internal static class NamespaceMarker { } }
namespace PELDEBEX.Library.WindowsAPI.API { internal static class NamespaceMarker { } }
namespace PELDEBEX.Library.WindowsAPI.Utility { internal static class NamespaceMarker { } }
