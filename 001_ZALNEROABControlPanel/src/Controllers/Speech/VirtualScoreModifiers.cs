namespace ZALNERO.ABControlPanel.Controllers.Speech
{
	/// <summary>
	/// Word scores for SpeechLogic.AddWordScore, whose scale runs from 0 (correct) to 3 (incorrect).
	/// </summary>
	internal static class VirtualScoreModifiers
	{
		public const int WordsCorrectIncreseRight = 0;
		public const int WordsIncorrectIncreseLeft = 3;
	}
}
