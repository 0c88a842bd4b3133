// Stand-in for Prime31's RestKit namespaces (P31RestKit, com.P31.RestKit): the app only names them in
// using lines, so each holds just a marker type.
namespace P31RestKit
{
    internal static class RestKitMarker
    {
    }
}

namespace com.P31.RestKit
{
    internal static class RestKitMarker
    {
    }
}
