/*
 * Extends the hardware wave file control with GUID-keyed registration for input or output, plus
 * per-id data and count reads. It also syncs one registered id to a master id.
 */
using System;
using ZenveNo.HardwareControl.Hardware;

namespace wJSPqcfJGUCovV0GNOw
{
    #region internal interface IWaveFileControl
    internal interface IWaveFileControl : ZenveNo.HardwareControl.Hardware.IWaveFileControl
    {
        Guid Registre(bool isInput);
        void Unregistre(Guid id);
        double[] GetData(Guid id);
        int GetDataCount(Guid id);
        void SyncData(Guid id, Guid masterId);
    }
    #endregion internal interface IWaveFileControl
}
