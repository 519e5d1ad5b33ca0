/*
 * Wraps the hardware monitor interface, keeping level, input index and on/off state locally and
 * pushing them to the device only while the monitor is started. Start copies the kept state to the
 * device. Stop clears the started flag and, if the hardware is connected, turns the device off and
 * resets its input index and level. Between Start and Stop, Active and Level write through at
 * once, and SetInputIndex restarts the device to apply the new index.
 */
using ZenveNo.HardwareControl;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HitRemCore;
using HitRemMeasurement;
using RGcISo0peWOKE2NTT8;

namespace HitRemMonitoring
{
	internal class HitRemMonitor : IMonitor, IAuxiliaryChannel
	{
		readonly IHitRemMonitor m_Monitor;
		/// <summary>
		/// True between Start and Stop; it gates every write to m_Monitor outside Start and Stop.
		/// </summary>
		bool m_AutoMonitor;
		/// <summary>
		/// The on/off choice, kept while stopped and applied on the next Start.
		/// </summary>
		bool m_ManualMonitor;
		double m_Level;
		readonly IHardwareControl m_Control;
		int m_InputIndex = -1;
		readonly int m_CurrentInput;
		readonly int m_CurrentOutput;
        private HitRemMeasurementBase m_Measurement;
        public HitRemMonitor(MainHitRemLogic logic, int currentInput, int currentOutput)
		{
			m_Control = logic.GetHardware();
			m_Monitor = m_Control.GetControlInterface<IHitRemMonitor>();
			m_InputIndex = -1;
			m_CurrentInput = currentInput;
			m_CurrentOutput = currentOutput;
		}

		public int GetInputIndex()
		{
			return m_InputIndex;
		}

		public void SetInputIndex(int value)
		{
			m_InputIndex = value;
			if (m_AutoMonitor)
			{
				Stop();
				Start();
			}
		}

		public bool Active
		{
			get { return m_ManualMonitor; }
			set
			{
				m_ManualMonitor = value;
                if (m_AutoMonitor)
                {
                    if (m_ManualMonitor)
                    {
                        // Turning on selects the current input and output pair; turning off leaves
                        // the indices untouched and only deactivates.
                        m_Monitor.MonitorInputIndex = m_CurrentInput;
                        m_Monitor.MonitorOutputIndex = m_CurrentOutput;
                    }
                    m_Monitor.Active = m_ManualMonitor;
                }
			}
		}

		public double Level
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{
				return m_Level;
			}
			set
			{
				m_Level = value;
				if (m_AutoMonitor)
					m_Monitor.Level = value;
			}
		}

		public HitRemMeasurementBase GetMeasurement()
		{
			return m_Measurement;
		}

		public void SetMeasurement(HitRemMeasurementBase measurement)
		{
			m_Measurement = measurement;
		}

        public void Setup()
		{
		}

        public void Start()
		{
			m_AutoMonitor = true;
            if (m_ManualMonitor)
            {
                m_Monitor.MonitorInputIndex = m_CurrentInput;
                m_Monitor.MonitorOutputIndex = m_CurrentOutput;
            }
            else
            {
                // While the monitor is switched off, both channel indices are set to -1.
                m_Monitor.MonitorInputIndex = -1;
                m_Monitor.MonitorOutputIndex = -1;
            }
			m_Monitor.Level = m_Level;
			m_Monitor.InputIndex = m_InputIndex;
			m_Monitor.Active = m_ManualMonitor;
		}

        public void AfterStart()
		{
		}

        public void Stop()
		{
			m_AutoMonitor = false;
			// Device writes are skipped when disconnected; the started flag is cleared either way.
			if (m_Control.Connected)
			{
				m_Monitor.Active = false;
				m_Monitor.InputIndex = -1;
				m_Monitor.Level = 0;
			}
		}
	}
}
