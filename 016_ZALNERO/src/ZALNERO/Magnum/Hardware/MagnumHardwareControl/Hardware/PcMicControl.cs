/*
 * Turns raw samples from the optional measurement channel into normalized blocks and gives each
 * registered reader its own copy. Two DataReady callbacks fill one block, which then goes into a
 * five-slot ring that drops its oldest block when full. A reader whose queue is empty makes
 * GetData take one block from the ring and clone it into every queue. The channel is rebound on
 * each connect.
 */
using System;
using System.Collections.Generic;
using Measurement;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware
{
	public class PcMicControl : IDisposable
	{
		internal static int BufferLength = ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators.SignalGenerator.BufferSize;

		private Dictionary<Guid, Queue<double[]>> _packages;
		private IMeasurement2 _hardware;

		private readonly double[][] _buffer;
		private int _inPointer;
		private int _outPointer;
		private bool _isEmpty;
		private bool _odd;

		double[] _current;
		double[] _emptyData;
		private readonly HardwareControl _hardwareControl;

		public PcMicControl(HardwareControl hardwareControl)
		{
			this._packages = new Dictionary<Guid, Queue<double[]>>();
			_hardwareControl = hardwareControl;
			hardwareControl.ConnectCalled += _hardwareControl_ConnectCalled;
			_emptyData = new double[BufferLength];
			_odd = true;
			_isEmpty = true;
			_buffer = new double[5][];
		}

		void _hardwareControl_ConnectCalled()
		{
			// Unhooking the previous channel first stops a reconnect from delivering data twice.
			if (_hardware != null) {
				_hardware.DataReady -= _hardware_DataReady;
			}
			_hardware = _hardwareControl.GetOptionalChannel();
			if (_hardware != null) {
				_hardware.DataReady += _hardware_DataReady;
			}
		}

		public Guid Registre()
		{
			Guid guid = Guid.NewGuid();
			_packages.Add(guid, new Queue<double[]>());
			return guid;
		}

		public void Unregistre(Guid guid)
		{
			_packages.Remove(guid);
		}

		public int DataCount(Guid guid)
		{
			if (_packages.ContainsKey(guid))
			{
				return _packages[guid].Count;
			}
			return 0;
		}

		public double[] GetData(Guid guid)
		{
			if (!_packages.ContainsKey(guid))
			{
				return new double[BufferLength];
			}
			lock (this) {
				var list = _packages[guid];
				if (list.Count == 0) {
					var data = GetNewPackage();
					foreach (var queue in _packages.Keys) {
						_packages[queue].Enqueue((double[])data.Clone());
					}
				}
				return list.Count == 0 ? null : list.Dequeue();
			}
		}

		public void AddEmptyPackages(int count, Guid guid)
		{
			foreach (var queue in _packages.Keys)
			{
				_packages[queue].Clear();
			}
		}

		void _hardware_DataReady(byte[] data, bool sync)
		{
			int i;
			// Odd calls fill the first half of a new block and even calls fill the second half, so
			// a block is queued only after two callbacks.
			if (_odd) {
				_current = new double[BufferLength];
				for (i = 0; i < data.Length; i += 4)
				{
					// Reads the first 16-bit sample of each 4-byte frame and divides by 32767, so
					// 16384 becomes about 0.5.
					_current[i / 4] = BitConverter.ToInt16(data, i) / (double)(Int16.MaxValue);
				}
				_odd = false;
				return;
			}
			for (i = 0; i < data.Length; i += 4) {
				_current[(i >> 2) + (BufferLength >> 1)] = BitConverter.ToInt16(data, i) / (double)(Int16.MaxValue);
			}
			_odd = true;
			lock (this) {
				// When the ring is full, the read pointer moves ahead so the oldest of the five
				// blocks gets overwritten.
				if (_inPointer == _outPointer && !_isEmpty) {
					_outPointer++;
					if (_outPointer == 5) {
						_outPointer = 0;
					}
				}
				_buffer[_inPointer++] = _current;
				_isEmpty = false;
				if (_inPointer == 5) {
					_inPointer = 0;
				}
			}
		}

		double[] GetNewPackage()
		{
			// With nothing buffered, readers get the shared all-zero block.
			double[] data = _emptyData;
			lock (this) {
				if (!_isEmpty) {
					data = _buffer[_outPointer++];
					if (_outPointer == 5) {
						_outPointer = 0;
					}
					if (_outPointer == _inPointer) {
						_isEmpty = true;
					}
				}
			}
			return data;
		}
		public void Dispose()
		{
			if (_hardware != null)
			{
				_hardware.DataReady -= _hardware_DataReady;
			}
		}
	}
}
