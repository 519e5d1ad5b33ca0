using System;
using System.Collections.Generic;

namespace ZenveNo.HardwareControl
{
    /// <summary>The device's hardware: connects it and hands out its control interfaces.</summary>
    public interface IHardwareControl
    {
        void Connect();
        void Disconnect();
        bool Connected { get; }
        IEnumerable<Type> GetSupportedInterfaces();
        T GetControlInterface<T>();
        object ActiveMeasurement { get; set; }
        void AddCalibrationsTypes(IEnumerable<Type> types);
        event Action<IHardwareControl> ConnectionEstablished;
    }
}
