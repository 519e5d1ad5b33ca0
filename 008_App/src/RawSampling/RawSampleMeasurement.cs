/*
 * Collects raw sample blocks for two inputs and keeps both the latest values and a running average
 * per point. SetupMeasurement checks firmware support, builds channel masks, clears buffers,
 * configures the device and registers OnRawSampleData; MeasurementEnded unregisters it. Each event
 * fills one quarter slice for the channels its mask matches. Once all expected mask bits have
 * arrived, the latest and averaged arrays go to the two delegates.
 */
using System;

using ZenveNo.HardwareControl.HitRem;
using hKLemkHIXd2gcAUBOa;
using BoYhWDBjwOCh9qls4C;
using Hardware.DacControl;
using Hardware.Inputs;
using Measurement.Core;

namespace RawSampling
{
	internal class RawSampleMeasurement:MeasurementBase,IRawSampleMeasurement
	{
		/// <summary>
		/// Points per channel per complete set; all four arrays have this length.
		/// </summary>
		const int rawSampleSize=4096;
		const int dataRate=44100;

		/// <summary>
		/// Sets already averaged, capped at averageCount; sets the weight of each new sample.
		/// </summary>
		int averagedCount;
		int averageCount;
		/// <summary>
		/// Channel mask repeated in four 4-bit groups, one per slice; receivedMask collects bits
		/// delivered so far.
		/// </summary>
		protected int inputMaskA;
		protected int receivedMask;
		protected int inputMaskB;
		double[] avgSignal;
		double[] avgReference;
		readonly double[] signal;
		readonly double[] reference;

		ZenveNo.StandardCommunication.IQueueInformation queueInformation;
		TimeDelayMeasurementDelegate newMeasurement;
		TimeDelayMeasurementDelegate newRawMeasurement;
		public RawSampleMeasurement(DacController controller):base(controller, ZALNERO.Thor.Common.HardwareControl.MeasuringType.RawSample)
		{
			averageCount=10;

			avgSignal=new Double[rawSampleSize];
			avgReference=new Double[rawSampleSize];
			signal=new Double[rawSampleSize];
			reference=new Double[rawSampleSize];
			queueInformation=controller.CommandBus.GetCommunication().GetInterface<ZenveNo.StandardCommunication.IQueueInformation>();
		}

		#region IRawSampleMeasurement Members

		public int PointCount
		{
			get
			{
				return rawSampleSize;
			}
		}

		public int SampleRate
		{
			get
			{
				return dataRate;
			}
		}

		public Int32 AverageCount
		{
			get
			{
				return averageCount;
			}
			set
			{
				averageCount=value;
			}
		}
		public bool QueueContainsData
		{
			get
			{
				// Without the queue interface no data is reported.
				if(queueInformation==null) return false;
				return queueInformation.ContainsEventData((ushort)CommandCode.RawSamplesmeasData);
			}
		}

		public TimeDelayMeasurementDelegate NewMeasurement
		{
			get
			{
				return newMeasurement;
			}
			set
			{
				newMeasurement=value;
			}
		}
		public TimeDelayMeasurementDelegate NewRawMeasurement
		{
			get
			{
				return newRawMeasurement;
			}
			set
			{
				newRawMeasurement=value;
			}
		}

		#endregion IRawSampleMeasurement Members


		public override bool FirmwareSupportsMeasurement(ref Exception o)
		{
			return HardwareField.CheckFirmwareSupport(MeasuringTypeField, ref o);
		}

		protected override void SetupMeasurement()
		{
			Exception error=null;
			if(!HardwareField.CheckFirmwareSupport(MeasuringTypeField, ref error)) throw error;

			receivedMask=0;
			inputMaskA=((InputChannel)(object)ReferenceControlField.Input).GetChannelMask();
			inputMaskB=((InputChannel)(object)MeasureInputField.Input).GetChannelMask();

			for(int shift=0;shift<3;shift++)
			{
				// Three shift-and-or steps copy the mask into four nibbles, e.g. 0x2 becomes
				// 0x2222, so any slice position of an event mask can match.
				inputMaskA=(inputMaskA<<4)|inputMaskA;
				inputMaskB=(inputMaskB<<4)|inputMaskB;
			}

			// The averages are not cleared, but with averagedCount 0 the first set gets weight 1
			// and replaces them.
			averagedCount=0;
			for(int index=0;index<rawSampleSize;index++)
			{
				signal[index]=0.0;
				reference[index]=0.0;
			}


			CommandBus.SendCommand(CommandCode.MeasConfigDesc, rawSampleSize);
			ZenveNo.StandardCommunication.Parameters parameters=new ZenveNo.StandardCommunication.Parameters();
			parameters.Write((Single)100);//duration;
			parameters.Write((Single)10000);//Timeout;
			CommandBus.SendCommand(CommandCode.CfgDataDailySignal, ref parameters);

			ReferenceControlField.Output.Signal.SignalType=ReferenceControlField.Output.Signal.SignalType;
			CommandBus.SendCommand(CommandCode.MeasControl, CalibrationFlags.None, 512, 4, CalibrationFlags.Enabled);
			CommandBus.RegisterEvent(CommandCode.RawSamplesmeasData, new ZenveNo.StandardCommunication.NewEventDelegate(OnRawSampleData));
		}

		protected override void MeasurementEnded()
		{
			base.MeasurementEnded();
			CommandBus.UnregisterEvent(CommandCode.RawSamplesmeasData);
		}

		private void OnRawSampleData(UInt16 eventId, ZenveNo.StandardCommunication.Parameters parameters, System.IO.Stream dataStream, int dataSize)
		{
			// Reads a skipped 16-bit value, the point count, the channel mask, a float value and
			// the slice index modulo 4.
			parameters.ReadInt16();
			int count=parameters.ReadInt16();
			int mask=parameters.ReadInt16();
			float measurementValue=parameters.Read<float>();
			int offset=parameters.ReadInt16()%4;

			// Moves the mask into the slice's nibble and turns the slice into a start point, e.g.
			// slice 2 with count 1024 shifts the mask 8 bits and fills points 2048 to 3071.
			mask<<=(offset*4);
			offset*=count;

			// Weight 1 for the first set, 1/2 for the second, down to 1/(averageCount+1) once
			// capped, after which the average is exponential.
			double scale=1.0/(averagedCount+1);
			System.IO.BinaryReader reader=new System.IO.BinaryReader(dataStream);
			if((mask&inputMaskA)!=0)
			{
				// Rewinds so this channel reads the block from its first float.
				dataStream.Position=0;
				bool invertSignal=IsInverted(ReferenceControlField.Input.Input);
				ReadChannel(scale, reader, invertSignal, signal, avgSignal, count, offset);
			}

			if((mask&inputMaskB)!=0)
			{
				dataStream.Position=0;
				bool invertReference=IsInverted(MeasureInputField.Input.Input);
				ReadChannel(scale, reader, invertReference, reference, avgReference, count, offset);
			}
			// Update mask
			receivedMask|=mask;

			// A set is complete when the collected bits equal both repeated masks; resetting
			// receivedMask starts the next set.
			if(receivedMask==(inputMaskA|inputMaskB))
			{
				if(newRawMeasurement!=null) newRawMeasurement(signal, reference);
				if(newMeasurement!=null) newMeasurement(avgSignal, avgReference);
				if(averagedCount<averageCount) averagedCount+=1;

				receivedMask=0;
			}
			// Reported for every event, complete set or not.
			ReportSignalMeasurement(measurementValue);
		}

		/// <summary>
		/// Fills indices offset to offset+count-1 and blends each into the average, e.g. scale 0.5,
		/// old 2, new 4 gives 3.
		/// </summary>
		void ReadChannel(Double scale, System.IO.BinaryReader reader, Boolean invert, Double[] values, Double[] averages, Int32 count, Int32 offset)
		{
			for(int index= offset; index<count+offset; index++)
			{
				Double value=reader.ReadSingle();
				if(invert) value=-value;

				values[index]=value;
				averages[index]=averages[index]*(1.0-scale)+value*scale;
			}
		}
		Boolean IsInverted(ZenveNo.HardwareControl.Hardware.MicrophoneInput input)
		{
			// Only Microphone4 is negated.
			switch(input)
			{
				case ZenveNo.HardwareControl.Hardware.MicrophoneInput.Microphone4:
					return true;
				default:
					return false;
			}
		}
	}
}
