/*
 * Hides the assembly's types from COM, exposes internals to two named assemblies, and declares an
 * empty marker attribute.
 */
[assembly: System.Runtime.InteropServices.ComVisible(false)]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Forguncy.CustomMenu.Utils")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Forguncy.CustomMenu.Tests")]

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
    }
}
