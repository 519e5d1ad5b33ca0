/*
 * Recording from a named input picked from GetAvailebelInputs, with a level, Start and Stop, a
 * DataStream for the data, and VU meter events switched by VuMeterActivated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZenveNo.StandardCommunication;

namespace ZenveNo.GeneralHardware.Auxiliary
{
    /// <summary>Records from one of the sound inputs.</summary>
    public interface IRecorder
    {
        Stream DataStream { get; }
        string Input { get; set; }
        int Level { get; set; }
        bool VuMeterActivated { get; set; }
        IList<String> GetAvailebelInputs();
        void Start();
        void Stop();
        event VuMeterDataDelegate VuMeterDataReady;
    }
}
