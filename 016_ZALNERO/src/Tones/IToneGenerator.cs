/*
 * Declares a single operation that changes the generated frequency to an integer value.
 */
namespace Tones
{
    internal interface IToneGenerator
    {
        void ChangeFrequency(int frequency);
    }
}
