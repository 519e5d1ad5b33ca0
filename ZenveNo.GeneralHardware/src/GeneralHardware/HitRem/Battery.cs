namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Battery simulated by the battery simulator: its voltage (V) and inner impedance (ohm).</summary>
    public struct Battery
    {
        /// <summary>A nominal zinc-air cell.</summary>
        public static readonly Battery Default = new Battery(1.3, 0.0);

        public double Voltage;
        public double Impedance;

        public Battery(double voltage, double impedance)
        {
            Voltage = voltage;
            Impedance = impedance;
        }
    }
}
