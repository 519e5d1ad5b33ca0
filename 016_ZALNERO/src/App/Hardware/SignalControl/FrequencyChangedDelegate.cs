/*
 * Signature for handlers told the new frequency, as an integer, when it changes.
 */
namespace App.Hardware.SignalControl
{
    public delegate void FrequencyChangedDelegate(int frequency);
}
