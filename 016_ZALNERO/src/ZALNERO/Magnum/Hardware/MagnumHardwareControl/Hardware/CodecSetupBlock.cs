/*
 * Pairs a codec register number with the byte value for that register.
 */
namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware
{
	public struct CodecSetupBlock
	{
		public CodecSetupBlock(byte reg, byte value) : this()
		{
			Reg = reg;
			Value = value;
		}

		public byte Reg { get; private set; }

		public byte Value { get; private set; }
	}
}
