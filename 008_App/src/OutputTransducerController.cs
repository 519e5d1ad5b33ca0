/*
 * Keeps a table that maps each output transducer to a signal and to the port bits it drives, and
 * sends only the hardware commands needed to move the cached port state to that transducer's
 * wanted bits. Connect puts the pins, switch and light route into a known baseline and clears the
 * cache, so it should run before UpdateOutput for the cache to match the hardware. UpdateOutput
 * reads the entry, compares the bits it owns with the cache, sends pin, switch and route commands
 * on a mismatch, updates the cache and returns the entry's signal.
 */
using System.Collections.Generic;
using ZenveNo.HardwareControl.Hardware;

internal partial class OutputTransducerController : ControlBase
{
    /// <summary>
    /// One entry per transducer, read by UpdateOutput, so a transducer with no entry makes it throw
    /// KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<OutputTransducer, TransducerEntry> transducers;
    /// <summary>
    /// Cached image of the port bits last sent; bits outside an entry's ClearMask survive each
    /// update, such as the Bank bit that the OutBit entries reuse.
    /// </summary>
    private PortMask currentMask;
    private SignalId currentSignal;

    public SignalId GetCurrentSignal()
    {
        return this.currentSignal;
    }

    /// <summary>
    /// productId only decides which of LedGreen1 and LedRed1 gets the Bank bit in its SetMask; the
    /// other entries are the same for every product.
    /// </summary>
    public OutputTransducerController(ControlHost host, int productId) : base(host)
    {
        this.transducers = new Dictionary<OutputTransducer, TransducerEntry>();
        // Indexer assignment, so a key written twice keeps its last entry instead of throwing.
        // Entries with an empty ClearMask never trigger commands and only yield their signal.
        this.transducers[OutputTransducer.None] = new TransducerEntry(SignalId.None, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.LightA] = new TransducerEntry(SignalId.LightOutA, PortMask.RouteAB | PortMask.RouteCD, PortMask.None);
        this.transducers[OutputTransducer.LightB] = new TransducerEntry(SignalId.LightOutB, PortMask.RouteAB | PortMask.RouteCD, PortMask.None);
        this.transducers[OutputTransducer.LightAB] = new TransducerEntry(SignalId.LightOutA, PortMask.RouteAB | PortMask.RouteCD, PortMask.RouteAB);
        this.transducers[OutputTransducer.LightBA] = new TransducerEntry(SignalId.LightOutB, PortMask.RouteAB | PortMask.RouteCD, PortMask.RouteAB);
        this.transducers[OutputTransducer.LightC] = new TransducerEntry(SignalId.LightOutC, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.LightD] = new TransducerEntry(SignalId.LightOutD, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.LightCD] = new TransducerEntry(SignalId.LightOutA, PortMask.RouteAB | PortMask.RouteCD, PortMask.RouteCD);
        this.transducers[OutputTransducer.LightDC] = new TransducerEntry(SignalId.LightOutB, PortMask.RouteAB | PortMask.RouteCD, PortMask.RouteCD);
        this.transducers[OutputTransducer.Door1Unlock] = new TransducerEntry(SignalId.Door1Lock, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.Door2Unlock] = new TransducerEntry(SignalId.Door2Lock, PortMask.None, PortMask.None);
        if (productId == 40961)
        {
            // With ClearMask Pin1|Pin2|Bank and this SetMask, UpdateOutput takes the Secondary
            // bank from the SetMask and sends Pin1High and Pin2High there; the LedRed1 entry below
            // drives both pins high on Primary instead.
            this.transducers[OutputTransducer.LedGreen1] = new TransducerEntry(SignalId.Output1, PortMask.Pin1 | PortMask.Pin2 | PortMask.Bank, PortMask.Pin1 | PortMask.Pin2 | PortMask.Bank);
            this.transducers[OutputTransducer.LedRed1] = new TransducerEntry(SignalId.Output1, PortMask.Pin1 | PortMask.Pin2 | PortMask.Bank, PortMask.Pin1 | PortMask.Pin2);
        }
        else
        {
            this.transducers[OutputTransducer.LedGreen1] = new TransducerEntry(SignalId.Output1, PortMask.Pin1 | PortMask.Pin2 | PortMask.Bank, PortMask.Pin1 | PortMask.Pin2);
            this.transducers[OutputTransducer.LedRed1] = new TransducerEntry(SignalId.Output1, PortMask.Pin1 | PortMask.Pin2 | PortMask.Bank, PortMask.Pin1 | PortMask.Pin2 | PortMask.Bank);
        }
        this.transducers[OutputTransducer.AmbholdlightOut1] = new TransducerEntry(SignalId.HoldLight1, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.AmbholdlightOut2] = new TransducerEntry(SignalId.HoldLight2, PortMask.None, PortMask.None);
        // Only Pin1 is owned, so the pin goes low on whatever bank the cached Bank bit names, and
        // Pin2 and Bank stay as they are.
        this.transducers[OutputTransducer.OutBit0] = new TransducerEntry(SignalId.Output0, PortMask.Pin1, PortMask.None);
        this.transducers[OutputTransducer.OutBit1] = new TransducerEntry(SignalId.Output1, PortMask.Pin1, PortMask.None);
        this.transducers[OutputTransducer.OutBit0Latched] = new TransducerEntry(SignalId.Output0, PortMask.Pin1 | PortMask.Pin2, PortMask.Pin1);
        this.transducers[OutputTransducer.OutBit1Latched] = new TransducerEntry(SignalId.Output1, PortMask.Pin1 | PortMask.Pin2, PortMask.Pin1);
        this.transducers[OutputTransducer.Door1Motor1AOutputOn] = new TransducerEntry(SignalId.DoorMotorAOn, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.Door1Motor1AOutputOff] = new TransducerEntry(SignalId.DoorMotorAOff, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.Door1Motor1BOutputOn] = new TransducerEntry(SignalId.DoorMotorBOn, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.Door1Motor1BOutputOff] = new TransducerEntry(SignalId.DoorMotorBOff, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.Door2Motor1AOutputOn] = new TransducerEntry(SignalId.DoorMotorAOn, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.Door2Motor1AOutputOff] = new TransducerEntry(SignalId.DoorMotorAOff, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.Door2Motor1BOutputOn] = new TransducerEntry(SignalId.DoorMotorBOn, PortMask.None, PortMask.None);
        this.transducers[OutputTransducer.Door2Motor1BOutputOff] = new TransducerEntry(SignalId.DoorMotorBOff, PortMask.None, PortMask.None);
        // Both shutter entries share one signal and own only the Switch bit; LaserShutter turns it
        // off and ControlAirPressure turns it on.
        this.transducers[OutputTransducer.LaserShutter] = new TransducerEntry(SignalId.Shutter, PortMask.Switch, PortMask.None);
        this.transducers[OutputTransducer.ControlAirPressure] = new TransducerEntry(SignalId.Shutter, PortMask.Switch, PortMask.Switch);
        // The audio outputs of the output control drive the device receiver and own no port bits.
        foreach (OutputTransducer output in App.Outputs.OutputController.supportedOutputs)
            this.transducers[output] = new TransducerEntry(SignalId.DEVICE_RECEIVER, PortMask.None, PortMask.None);
    }

    public override void Connect()
    {
        // Resets the hardware and the cache together: direct route, both primary pins low, switch
        // off, then a mask of None that matches those commands.
        this.currentSignal = SignalId.None;
        CommandBus.Send(CommandCode.SetLightRoute, new object[] { LightRoute.Direct });
        CommandBus.Send(CommandCode.SetOutputPin, new object[] { OutputPin.Pin1Low, PinBank.Primary });
        CommandBus.Send(CommandCode.SetOutputPin, new object[] { OutputPin.Pin2Low, PinBank.Primary });
        CommandBus.Send(CommandCode.SetSwitch, new object[] { SwitchState.Off });
        this.currentMask = PortMask.None;
    }

    public SignalId UpdateOutput(OutputTransducer transducer)
    {
        TransducerEntry entry = this.transducers[transducer];
        // Skips every command when the owned bits already hold the wanted values. Example: from
        // None, LightAB gives None != RouteAB, so it sends route AB and caches RouteAB; a second
        // LightAB call then matches and sends nothing.
        if ((this.currentMask & entry.ClearMask) != entry.SetMask)
        {
            if ((entry.ClearMask & (PortMask.Pin1 | PortMask.Pin2 | PortMask.Bank)) != 0)
            {
                PortMask bankBit;
                // The bank comes from the entry when it owns the Bank bit, otherwise from the
                // cache, so pin writes of entries that do not own Bank stay on the current bank.
                if ((entry.ClearMask & PortMask.Bank) != 0)
                {
                    bankBit = entry.SetMask & PortMask.Bank;
                }
                else
                {
                    bankBit = (this.currentMask & PortMask.Bank);
                }
                // Bank is never sent by itself; it only selects which PinBank the pin commands
                // below address.
                PinBank bank = (bankBit == PortMask.Bank) ? PinBank.Secondary : PinBank.Primary;
                if ((entry.ClearMask & PortMask.Pin1) != 0)
                {
                    if ((entry.SetMask & PortMask.Pin1) == 0)
                    {
                        CommandBus.Send(CommandCode.SetOutputPin, new object[] { OutputPin.Pin1Low, bank });
                    }
                    else
                    {
                        CommandBus.Send(CommandCode.SetOutputPin, new object[] { OutputPin.Pin1High, bank });
                    }
                }
                if ((entry.ClearMask & PortMask.Pin2) != 0)
                {
                    if ((entry.SetMask & PortMask.Pin2) == 0)
                    {
                        CommandBus.Send(CommandCode.SetOutputPin, new object[] { OutputPin.Pin2Low, bank });
                    }
                    else
                    {
                        CommandBus.Send(CommandCode.SetOutputPin, new object[] { OutputPin.Pin2High, bank });
                    }
                }
            }
            if ((entry.ClearMask & PortMask.Switch) != 0)
            {
                if ((entry.SetMask & PortMask.Switch) == 0)
                {
                    CommandBus.Send(CommandCode.SetSwitch, new object[] { SwitchState.Off });
                }
                else
                {
                    CommandBus.Send(CommandCode.SetSwitch, new object[] { SwitchState.On });
                }
            }
            if ((entry.ClearMask & (PortMask.RouteAB | PortMask.RouteCD)) != 0)
            {
                // The route bits map to one route command: none gives Direct, RouteAB gives AB and
                // RouteCD gives CD.
                switch ((entry.SetMask & (PortMask.RouteAB | PortMask.RouteCD)))
                {
                    case PortMask.None:
                        CommandBus.Send(CommandCode.SetLightRoute, new object[] { LightRoute.Direct });
                        break;
                    case PortMask.RouteAB:
                        CommandBus.Send(CommandCode.SetLightRoute, new object[] { LightRoute.AB });
                        break;
                    case PortMask.RouteCD:
                        CommandBus.Send(CommandCode.SetLightRoute, new object[] { LightRoute.CD });
                        break;
                }
            }
            // Clear the owned bits before setting the wanted ones; in the other order the clear
            // would erase the new values.
            this.currentMask = this.currentMask & ~entry.ClearMask;
            this.currentMask |= entry.SetMask;
        }
        return entry.Signal;
    }

    #region "nested structures"
    /// <summary>
    /// ClearMask lists the port bits an entry controls and SetMask the values they should take;
    /// SetMask must be a subset of ClearMask, or the test in UpdateOutput never matches and the
    /// commands are resent on each call.
    /// </summary>
    private struct TransducerEntry
    {
        public readonly SignalId Signal;
        public readonly PortMask ClearMask;
        public readonly PortMask SetMask;

        public TransducerEntry(SignalId signal, PortMask clearMask, PortMask setMask)
        {
            this.Signal = signal;
            this.ClearMask = clearMask;
            this.SetMask = setMask;
        }
    }
    #endregion
}
