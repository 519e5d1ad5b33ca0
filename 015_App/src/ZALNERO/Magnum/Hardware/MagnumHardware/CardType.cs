namespace ZALNERO.Magnum.Hardware.MagnumHardware
{
    /// <summary>
    /// USB product ids of the sound cards, as the hardware type checks take them.
    /// </summary>
    internal static class CardType
    {
        public const int Magnum = 6;
    }
}
