/// <summary>Messages of the signal sources (plain resource keys).</summary>
internal static class strings
{
    internal const string Unknown_parameter_ = "Unknown parameter.";
    internal const string Level_of_an_Auxiliary_signal_cannot_be_greater_than_ = "Level of an Auxiliary signal cannot be greater than ";
    internal const string HITREM__signal__mode_is_not_supported_ = "HITREM {0} mode is not supported.";
}
