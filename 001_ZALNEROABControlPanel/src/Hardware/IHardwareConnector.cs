/*
 * Contract for connecting a given hardware object asynchronously, with cancel support and events
 * for waiting and connected.
 */
using System;
using ZenveNo.GeneralHardware;

namespace ZALNERO.ABControlPanel.Hardware
{
    internal interface IHardwareConnector
    {
        void ConnectAsync(IGeneralHardware hardware);
        void CancelAsync();

        event EventHandler Connected;
        event EventHandler WaitingForHardware;
    }
}
