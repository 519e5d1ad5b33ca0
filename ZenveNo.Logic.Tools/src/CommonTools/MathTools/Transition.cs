namespace ZenveNo.CommonTools.MathTools
{
    /// <summary>
    /// Blends linearly from a first value (at or below the start index) to a second value (at or
    /// above the end index).
    /// </summary>
    public class Transition
    {
        private readonly int start;
        private readonly int end;

        public Transition(int start, int end)
        {
            this.start = start;
            this.end = end;
        }

        public double CalculateValue(int index, double first, double second)
        {
            if (index <= start)
                return first;
            if (index >= end)
                return second;
            double weight = (index - start) / (double)(end - start);
            return first + weight * (second - first);
        }
    }
}
