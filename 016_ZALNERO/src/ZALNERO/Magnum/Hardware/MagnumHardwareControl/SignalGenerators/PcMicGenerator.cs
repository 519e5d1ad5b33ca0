/*
 * Feeds data from a PcMicControl, identified by the Guid key it registers in the constructor and
 * releases in Dispose. Generate returns zeros until SetEnabled(true), then returns the control's
 * data for that key; SetEnabled calls AddEmptyPackages with 0 before changing the flag.
 */
#region Using Directives

using System;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;

#endregion

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators
{
	public class PcMicGenerator : SignalGenerator, IDisposable
	{
		#region Fields

		private readonly PcMicControl pcMicControl;
		private readonly Guid registre;
		private bool acquisition;

		#endregion

		#region Construction

		public PcMicGenerator(PcMicControl pcMicControl)
		{
			this.pcMicControl = pcMicControl;
			registre = pcMicControl.Registre();
		}

		public override int MaxNumberOfPackages
		{
			get { return 1; }
		}

		/// <summary>
		/// Left empty, so shifting buffers has no effect here.
		/// </summary>
		internal override void AdvanceBuffers(int bufferCount)
		{}

		public override int DataCount
		{
			get { return pcMicControl.DataCount(registre); }
		}

		#endregion

		public override double[] Generate()
		{
			if (!acquisition)
			{
				return new double[BufferSize];
			}

			return pcMicControl.GetData(registre);
		}

		#region Properties

		internal bool IsEnabled()
		{
			return acquisition;
		}

		internal void SetEnabled(bool value)
		{
			pcMicControl.AddEmptyPackages(0, registre);
			acquisition = value;
		}

		#endregion

		#region Methods

		public void Dispose()
		{
			pcMicControl.Unregistre(registre);
		}

		#endregion
	}
}
