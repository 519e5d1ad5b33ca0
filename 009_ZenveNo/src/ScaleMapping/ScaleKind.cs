/*
 * Lists the two kinds of scale: linear and logarithmic.
 */
namespace ScaleMapping
{
    internal enum ScaleKind
    {
        Linear,
        Logarithmic
    }
}
