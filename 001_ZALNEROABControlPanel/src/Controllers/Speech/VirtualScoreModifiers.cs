namespace ZALNERO.ABControlPanel.Controllers.Speech
{
	/// <summary>
	/// Word scores for SpeechLogic.AddWordScore, whose scale runs from 0 (incorrect) to 3 (correct).
	/// </summary>
	internal static class VirtualScoreModifiers
	{
		public const int WordsCorrectIncreseRight = 3;
		public const int WordsIncorrectIncreseLeft = 0;
	}
}
