using System.Xml;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;

namespace Tests.HitRem
{
    /// <summary>
    /// A HitRem calibration that stores nothing and has no pre-recorded levels.
    /// </summary>
    internal class EmptyCalibration : CalibrationBase
    {
        public EmptyCalibration() : base(null)
        {
        }

        public override void Load(XmlElement root)
        {
        }

        public override void Save(XmlElement root)
        {
        }

        public override int GetPreRecordedCalibrationLevel(SignalType signal)
        {
            return 0;
        }
    }
}
