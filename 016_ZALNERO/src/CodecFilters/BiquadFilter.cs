/*
 * Holds six biquad coefficients and turns five of them into a list of codec register writes, three
 * bytes per coefficient. GenerateSetup picks a starting page and register from the direction,
 * channel and filter index. addCoefficient then walks the registers and switches pages at the end
 * of one, while toCodecBytes packs each value into 24 bits.
 */
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;
using System;
using System.Collections.Generic;

namespace CodecFilters
{
    /// <summary>
    /// biquad filter whose coefficients are written into codec registers
    /// </summary>
    internal class BiquadFilter : ICodecFilter
    {
        /// <summary>
        /// coefficients in order a0, a1, a2, b0, b1, b2
        /// </summary>
        private double[] coefficients;

        /// <summary>
        /// creates biquad filter using given coefficients array, a0 is set to 1
        /// </summary>
        /// <param name="coefficients">coefficients array</param>
        public BiquadFilter(double[] coefficients)
        {
            // The caller's array is kept, not copied, and a0 is set to 1 in it. The properties and
            // GetCoefficients all act on that same array, which must hold at least six elements.
            this.coefficients = coefficients;
            coefficients[0] = 1d;
        }

        public double a0
        {
            get
            {
                return coefficients[0];
            }
            set
            {
                coefficients[0] = value;
            }
        }

        public double a1
        {
            get
            {
                return coefficients[1];
            }
            set
            {
                coefficients[1] = value;
            }
        }

        public double a2
        {
            get
            {
                return coefficients[2];
            }
            set
            {
                coefficients[2] = value;
            }
        }

        public double b0
        {
            get
            {
                return coefficients[3];
            }
            set
            {
                coefficients[3] = value;
            }
        }

        public double b1
        {
            get
            {
                return coefficients[4];
            }
            set
            {
                coefficients[4] = value;
            }
        }

        public double b2
        {
            get
            {
                return coefficients[5];
            }
            set
            {
                coefficients[5] = value;
            }
        }

        /// <summary>
        /// returns coefficients array
        /// </summary>
        public double[] GetCoefficients()
        {
            return coefficients;
        }

        /// <summary>
        /// generates register setup for the codec
        /// </summary>
        /// <param name="filterIndex">filter index inside channel</param>
        /// <param name="channel">channel index</param>
        /// <param name="isInput">determines if filter applied to input</param>
        public CodecSetupBlock[] GenerateSetup(int filterIndex, int channel, bool isInput)
        {
            // The codec has six output and five input biquads per channel, and two channels.
            if (filterIndex < 0 || filterIndex > (isInput ? 4 : 5))
            {
                throw new ArgumentOutOfRangeException("filterIndex");
            }
            if (channel < 0 || channel > 1)
            {
                throw new ArgumentOutOfRangeException("channel");
            }
            List<CodecSetupBlock> setup = new List<CodecSetupBlock>();
            byte register;
            byte page;
            // Each filter takes 20 registers (five coefficients at four registers apiece), hence
            // the stride of 20; for example, input channel 0 filter 2 starts at page 8, register
            // 76.
            if (isInput)
            {
                if (channel == 0)
                {
                    page = 8;
                    register = (byte)(36 + 20 * filterIndex);
                }
                else
                {
                    page = 9;
                    register = (byte)(44 + 20 * filterIndex);
                }
            }
            else if (channel == 0)
            {
                page = 44;
                register = (byte)(12 + 20 * filterIndex);
            }
            else
            {
                page = 45;
                register = (byte)(20 + 20 * filterIndex);
            }
            // Register 0 receives the page number, which is the same write addCoefficient uses to
            // move to the next page.
            setup.Add(new CodecSetupBlock(0, page));
            // Only five values are sent: a0 is not written, b1 and a1 are halved, and both a terms
            // are negated.
            addCoefficient(setup, b0, ref register, ref page);
            addCoefficient(setup, b1 / 2d, ref register, ref page);
            addCoefficient(setup, b2, ref register, ref page);
            addCoefficient(setup, -a1 / 2d, ref register, ref page);
            addCoefficient(setup, -a2, ref register, ref page);
            return setup.ToArray();
        }

        private void addCoefficient(List<CodecSetupBlock> setup, double coefficient, ref byte register, ref byte page)
        {
            byte[] bytes = toCodecBytes(coefficient);
            setup.Add(new CodecSetupBlock(register++, bytes[0]));
            setup.Add(new CodecSetupBlock(register++, bytes[1]));
            setup.Add(new CodecSetupBlock(register++, bytes[2]));
            // Three registers are written and a fourth is skipped, and reaching 128 selects the
            // next page and continues at register 8. For example, input channel 0 filter 4 starts
            // at 116, and its third coefficient, written at 124 to 126, triggers the switch to
            // page 9.
            if (++register == 128)
            {
                setup.Add(new CodecSetupBlock(0, ++page));
                register = 8;
            }
        }

        private byte[] toCodecBytes(double coefficient)
        {
            byte[] bytes = new byte[3];
            // The value is scaled by 8388607 and truncated toward zero. Subtracting 2^24 leaves
            // the low 24 bits unchanged, so the bytes are the 24-bit two's complement, high byte
            // first. For example, 0.5 gives 4194303, bytes 3F FF FF, and -0.5 gives C0 00 01; bits
            // above 24 are dropped.
            int value = (int)(coefficient * 8388607.0) - 16777216;
            bytes[0] = (byte)(value >> 16 & 255);
            bytes[1] = (byte)(value >> 8 & 255);
            bytes[2] = (byte)(value & 255);
            return bytes;
        }
    }
}
