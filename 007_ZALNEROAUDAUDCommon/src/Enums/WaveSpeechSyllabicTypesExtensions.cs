using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.Logic.Tools;
using ZALNERO.AUD.AUDCommon.Properties;
using System.Runtime.CompilerServices;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    /// <summary>
    /// Extensions the WaveSpeechSyllabicTypes enumeration 
    /// </summary>
    public static class WaveSpeechSyllabicTypesExtensions
    {

        /// <summary>
        /// Runs once before the first use of this class, so
        /// EnumWrapper&lt;WaveSpeechSyllabicTypes&gt; text comes from this assembly's resources.
        /// </summary>
        static WaveSpeechSyllabicTypesExtensions()
        {
            EnumWrapper<WaveSpeechSyllabicTypes>.SetResourceManager(Resources.ResourceManager);
        }

        /// <summary>
        /// Returns the value description.
        /// </summary>
        /// <param name="waveSpeechSyllabicTypes">The wave speech syllabic types.</param>
        public static string EnumWrapperString(this WaveSpeechSyllabicTypes waveSpeechSyllabicTypes)
        {
            // A new wrapper is built on every call; its text relies on the registration in the
            // static constructor.
            return new EnumWrapper<WaveSpeechSyllabicTypes>(waveSpeechSyllabicTypes).ToString();
        }

        /// <summary>
        /// Gets the enum value description as EnumWrapper.
        /// </summary>
        /// <param name="waveSpeechSyllabicTypes">The wave speech syllabic types.</param>
        public static EnumWrapper<WaveSpeechSyllabicTypes> GetEnumWrapper(this WaveSpeechSyllabicTypes waveSpeechSyllabicTypes)
        {
            return new EnumWrapper<WaveSpeechSyllabicTypes>(waveSpeechSyllabicTypes);
        }
    }
}
