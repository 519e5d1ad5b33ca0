/*
 * Queues sample blocks in arrival order, each paired with its overflow flag.
 */
using System.Collections.Generic;

namespace SampleQueues
{
    class SampleQueue : Queue<KeyValuePair<bool, double[]>>
    {
        public void EnqueueSamples(double[] samples, bool overflow)
        {
            Enqueue(new KeyValuePair<bool, double[]>(overflow, samples));
        }

        public double[] DequeueSamples(ref bool overflow)
        {
            var entry = Dequeue();
            // Count is read after the dequeue, so two or more blocks still waiting also set
            // overflow, and nothing here clears the flag.
            if (entry.Key || Count > 1)
            {
                overflow = true;
            }

            return entry.Value;
        }
    }
}
