/*
 * Device handle: connect by a serial such as those in DetectedHardware, then create measurements
 * and fetch interfaces by type; ConnectionLost reports a dropped link.
 */
using System;
using System.Collections.Generic;

namespace ZenveNo.GeneralHardware
{
    /// <summary>A connected device: connection, measurements and the interfaces it hands out.</summary>
    public interface IGeneralHardware
    {
        bool Connect(long serial);
        void Disconnect();
        IList<long> DetectedHardware { get; }
        bool Connected { get; }
        long Serial { get; }
        string ProductName { get; }
        ConnectionType ConnectionType { get; }
        IMeasurement RunningMeasurement { get; }
        /// <summary>
        /// Both generic methods are chosen by their type argument, such as a HitRem measurement
        /// interface.
        /// </summary>
        T CreateMeasurement<T>();
        T GetInterface<T>();
        bool GetFeatureSupported(string className);
        event ConnectionLostDelegate ConnectionLost;
    }
}
