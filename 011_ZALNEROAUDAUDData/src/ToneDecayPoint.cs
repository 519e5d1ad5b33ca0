/*
 * Plain mutable holder of one frequency with a left and a right ear result.
 */
namespace ZALNERO.AUD.AUDData
{
	public class ToneDecayPoint
	{
		private int frequency;

		private int _left;

		private int _right;

		public int Frequency
		{
			get
			{
				return frequency;
			}
			set
			{
				frequency = value;
			}
		}

		public int Left
		{
			get
			{
				return _left;
			}
			set
			{
				_left = value;
			}
		}

		public int Right
		{
			get
			{
				return _right;
			}
			set
			{
				_right = value;
			}
		}

		public ToneDecayPoint()
		{
			// All three start at int.MinValue, which AddValueType leaves in the ear it did not
			// set.
			frequency = int.MinValue;
			_left = int.MinValue;
			_right = int.MinValue;
		}
	}
}
