using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDLogic
{
    /// <summary>
    /// The test logics the program drives, and the standard in force for a test type.
    /// </summary>
    public interface ILogicFacade
    {
        ToneLogic ToneTestLogic { get; }
        SpeechLogic SpeechTestLogic { get; }
        WeberLogic WeberTestLogic { get; }

        string GetStandard(TestType testType);
    }
}
