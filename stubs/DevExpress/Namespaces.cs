// Stand-in for DevExpress namespaces that the project only names in using directives; each
// needs one type to exist.
namespace DevExpress.XtraBars.Service { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraBars.Docking2010 { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraBars.Docking2010.Views { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraEditors.ViewInfo { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraLayout { internal static class NamespaceAnchor { } }
