using System.Collections.Generic;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDLogic.FeatureStrategies
{
    /// <summary>
    /// Which features the connected hardware offers, and the outputs and inputs a test offers on a
    /// channel before calibration is taken into account.
    /// </summary>
    public interface IAvailability
    {
        bool FeatureSupported(FeatureType featureType);
        IEnumerable<OutputChannel> BaseOutputs(TestType testType, Channel channel);
        IEnumerable<InputChannel> BaseInputs(TestType testType, Channel channel);
    }
}
