/*
 * Holds the reference settings of one measure input and pushes them to the device. Apply sends the
 * linearization table, the optional substitution block, the input-to-output routing and the
 * reference level, in that order. Most setters only store their value, so changes reach the device
 * on the next Apply. ReferenceLevel is the exception: it is sent at once while the measurement is
 * running. Connect sends a fixed level command after the base connect and leaves the stored fields
 * unchanged.
 */
using System.Runtime.CompilerServices;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.GeneralHardware.HitRem;

namespace ReferenceControls
{
	internal class ReferenceControl : MeasureInputs.MeasureInputControl, IReferenceControl, IMeasureInputControl
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ReferenceControl(V54FG8wNwamVGZk2Ey.ControlHost host, Measurement.Core.MeasurementBase measurement) : base(host)
		{
			this.measurement = measurement;
			this.referenceMethod = ReferenceMethod.None;
			// A flat table: no correction at any frequency.
			this.defaultLinearization = new double[] { 0.0 };
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Apply()
		{
			// One parameter block serves both data-block commands; it is cleared before the second
			// one so that the substitution tag replaces the linearization tag.
			ZenveNo.StandardCommunication.Parameters parameters = default(ZenveNo.StandardCommunication.Parameters);
			parameters.WriteInt16Values(new object[]
			{
				WriteDataType.DataBlock.Linearization
			});
			System.IO.Stream stream;
			// A null table falls back to the one-entry default made in the constructor, so a
			// linearization block goes out on every Apply.
			if (outputLinearization != null)
			{
				stream = EncodeLinearization(outputLinearization);
			}
			else
			{
				stream = EncodeLinearization(defaultLinearization);
			}
			CommandBus.GetCommunication().SendCommand(33280, ref parameters, stream, (int)stream.Length);
			// Substitution data is optional. With null, no second block is sent. Otherwise the
			// bytes are sent exactly as given, without encoding.
			if (substitutionData != null)
			{
				parameters.Clear();
				parameters.WriteInt16Values(new object[]
				{
					WriteDataType.DataBlock.Substitution
				});
				stream = new System.IO.MemoryStream(substitutionData);
				CommandBus.GetCommunication().SendCommand(33280, ref parameters, stream, (int)stream.Length);
			}
			// Without a secondary output the fourth routing value is 0. Output must be assigned
			// before Apply because its channel mask is read on both paths.
			if (secondaryOutput == null)
			{
				CommandBus.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetReferenceRouting, new object[]
				{
					currentInput.GetChannelMask(),
					output.GetChannelMask(),
					referenceMethod,
					0
				});
			}
			else
			{
				CommandBus.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetReferenceRouting, new object[]
				{
					currentInput.GetChannelMask(),
					output.GetChannelMask(),
					referenceMethod,
					secondaryOutput.GetChannelMask()
				});
			}
			// Level and tolerance are scaled by 100 before sending, so a level of 0.5 goes out as
			// 50.0.
			CommandBus.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetReferenceLevel, new object[]
			{
				referenceLevel * 100.0,
				referenceTolerance * 100.0,
				0,
				manualReferenceValue
			});
		}

		public double ReferenceLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return referenceLevel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				referenceLevel = value;
				// The new level is pushed at once only while measuring; otherwise it waits for the
				// next Apply. The current tolerance and manual value are sent with it.
				if (measurement.IsMeasuring())
				{
					CommandBus.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetReferenceLevel, new object[]
					{
						referenceLevel * 100.0,
						referenceTolerance * 100.0,
						0,
						manualReferenceValue
					});
				}
			}
		}

		public double ReferenceTolerance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return referenceTolerance;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Stored only; it is sent with the next Apply, or with a ReferenceLevel change
				// made while measuring.
				referenceTolerance = value;
			}
		}

		public ReferenceMethod ReferenceMethod
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return referenceMethod;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				referenceMethod = value;
			}
		}

		public int ManualReferenceValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return manualReferenceValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				manualReferenceValue = value;
			}
		}

		public IOutput Output
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return output;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The cast requires a Hardware.Outputs.OutputChannel. Any other IOutput throws
				// InvalidCastException, and null is stored as null.
				output = (Hardware.Outputs.OutputChannel)value;
			}
		}

		public IOutput SecondaryOutput
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return secondaryOutput;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Null selects the routing form that sends 0 as the secondary mask in Apply.
				secondaryOutput = (Hardware.Outputs.OutputChannel)value;
			}
		}

		public double[] OutputLinearization
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return outputLinearization;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				outputLinearization = value;
			}
		}

		public byte[] SubstitutionData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return substitutionData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				substitutionData = value;
			}
		}

		/// <summary>
		/// Writes each value as a 4-byte float, narrowed from double, so three entries give a
		/// 12-byte stream. The position is reset to 0 so the sender reads from the start.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal System.IO.Stream EncodeLinearization(double[] values)
		{
			System.IO.Stream stream = new System.IO.MemoryStream(4 * values.Length);
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
			foreach (double value in values)
			{
				writer.Write((float)value);
			}
			stream.Position = 0L;
			return stream;
		}

		public double ExtraLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0.0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Connect()
		{
			base.Connect();
			// These fixed values do not come from the fields, so the stored level settings reach
			// the device only on the next Apply or level change.
			CommandBus.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetReferenceLevel, new object[]
			{
				0,
				100,
				0,
				16000
			});
		}

		private double referenceLevel;

		private double referenceTolerance;

		private ReferenceMethod referenceMethod;

		private int manualReferenceValue;

		private Hardware.Outputs.OutputChannel output;

		private Hardware.Outputs.OutputChannel secondaryOutput;

		private double[] outputLinearization;

		private double[] defaultLinearization;

		private byte[] substitutionData;

		/// <summary>
		/// Read only to decide whether ReferenceLevel changes are sent at once.
		/// </summary>
		private Measurement.Core.MeasurementBase measurement;
	}
}
