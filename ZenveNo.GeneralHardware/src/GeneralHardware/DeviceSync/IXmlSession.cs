/*
 * Read-only view of a stored session: module, protocol name, creation time, ear side, result, test
 * names and test data, raw bytes, and ClearCache.
 */
using System;

namespace ZenveNo.GeneralHardware.DeviceSync
{
    /// <summary>A stored test session exchanged with a device.</summary>
    public interface IXmlSession
    {
        ModuleId ModuleId { get; }
        string ProtocolName { get; }
        DateTime CreateDate { get; }
        Side Side { get; }
        string Result { get; }
        string[] TestNames { get; }
        string[] TestData { get; }
        byte[] Data { get; }
        void ClearCache();
    }
}
