/*
 * LED control: groups by index, single and colored diodes set by index to a LedState (with a color
 * for colored ones), a shared intensity and flash rate, and Clear.
 */
using System.Collections.Generic;

namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface ILedControl
    {
        ILedGroup this[int index] { get; }
        int SingleDiodeCount { get; }
        IEnumerable<int> SingleDiodeIndexes { get; }
        IEnumerable<int> ColoredDiodeIndexes { get; }
        IEnumerable<int> SupportedColors { get; }
        short Intensity { get; set; }
        short FlashRate { get; set; }
        void SetSingleDiode(int index, LedState state);
        void SetSingleColoredDiode(int index, LedState state, int color);
        void Clear();
    }
}
