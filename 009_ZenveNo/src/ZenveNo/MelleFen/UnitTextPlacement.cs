/*
 * Choices for placing the unit text: outside, at the last label, or none.
 */
namespace ZenveNo.MelleFen
{
    public enum UnitTextPlacement
    {
        OutsideCoordinate,
        LastLabel,
        None
    }
}
