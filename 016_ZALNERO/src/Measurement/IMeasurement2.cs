/*
 * Declares a measurement source that lists devices, initializes by device name or by serial and
 * channel, starts on a wait handle, and stops. It also reports status and progress, returns a
 * buffered result stream and raises DataReady.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Measurement
{
    internal interface IMeasurement2
    {
        IList<string> AvailableDevices();
        void Initialize(string deviceName);
        void Initialize(long serial, int channel);
        void Measure();
        void Start(EventWaitHandle startSignal, bool continuous);
        void Stop();
        int ReadStatus();
        bool IsMeasuring();
        int Progress();
        global::BufferedSampleStream Result();
        int Delay { get; }

        event BRX8YZculvQqgXaxx5.DataReadyHandler DataReady;
    }
}
