namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Marks the markers that are drawn as a text box.
    /// </summary>
    public interface IMarkerRenderable
    {
    }
}
