// Stands for the mutable Complex of the old MathNet library, which is not served; the
// functions hand on to System.Numerics.Complex.
namespace MathNet.Numerics
{
    internal struct Complex
    {
        public static readonly Complex I = new Complex(0, 1);

        public double Real;
        public double Imag;

        public Complex(double real, double imag)
        {
            Real = real;
            Imag = imag;
        }

        public double Modulus
        {
            get { return ToSystem().Magnitude; }
        }

        public double ModulusSquared
        {
            get { return Real * Real + Imag * Imag; }
        }

        public double Argument
        {
            get { return ToSystem().Phase; }
        }

        public Complex Exponential()
        {
            var value = System.Numerics.Complex.Exp(ToSystem());
            return new Complex(value.Real, value.Imaginary);
        }

        public static implicit operator Complex(double value)
        {
            return new Complex(value, 0);
        }

        public static Complex operator -(Complex value)
        {
            return new Complex(-value.Real, -value.Imag);
        }

        public static Complex operator *(Complex value, double factor)
        {
            return new Complex(value.Real * factor, value.Imag * factor);
        }

        private System.Numerics.Complex ToSystem()
        {
            return new System.Numerics.Complex(Real, Imag);
        }
    }
}
