/*
 * Immutable pairing of one input transducer with one output transducer, both fixed at
 * construction.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace TransducerPairs
{
    internal struct TransducerPair
    {
        public readonly InputTransducer Input;
        public readonly OutputTransducer Output;

        public TransducerPair(InputTransducer input, OutputTransducer output)
        {
            Input = input;
            Output = output;
        }
    }
}
