namespace Lanrilin.AnyMeas.MinozaCustomMeas.Models
{
    /// <summary>
    /// The project views import this namespace but use none of its types; this empty class only
    /// makes the namespace exist.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
