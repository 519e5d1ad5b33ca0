namespace ZALNERO.AUD.AUDCommon.PropertiesSystem
{
    /// <summary>
    /// Attribute names and values of a track element in the speech material's parameter.txt.
    /// </summary>
    public static class Components
    {
        public static readonly Component SPEECH_TRACK_NAME_ATTRIBUTE = new Component("name");

        public static readonly Component SPEECH_TRACK_TYPE_ATTRIBUTE = new Component("type");

        public static readonly Component SPEECH_TRACK_SYLLABIC_TYPE_ATTRIBUTE = new Component("syllabicType");

        public static readonly Component SPEECH_TRACK_SYLLABIC_TYPE_VALUE_3 = new Component("Multi");

        public static readonly Component SPEECH_TRACK_SYLLABIC_TYPE_VALUE_4 = new Component("Sentence");
    }
}
