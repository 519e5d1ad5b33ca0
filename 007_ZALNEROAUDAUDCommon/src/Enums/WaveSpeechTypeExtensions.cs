using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.Logic.Tools;
using ZALNERO.AUD.AUDCommon.Properties;
using System.Runtime.CompilerServices;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    /// <summary>
    /// Extensions the WaveSpeechType enumeration 
    /// </summary>
    public static class WaveSpeechTypeExtensions
    {

        /// <summary>
        /// Runs once before the first use of this class, so EnumWrapper&lt;WaveSpeechType&gt; text
        /// comes from this assembly's resources.
        /// </summary>
        static WaveSpeechTypeExtensions()
        {
            EnumWrapper<WaveSpeechType>.SetResourceManager(Resources.ResourceManager);
        }
		
		/// <summary>
        /// Returns the value description.
        /// </summary>
        /// <param name="waveSpeechType">The wave speech type.</param>
        public static string EnumWrapperString(this WaveSpeechType waveSpeechType)
        {
            // A new wrapper is built on every call; its text relies on the registration in the
            // static constructor.
            return new EnumWrapper<WaveSpeechType>(waveSpeechType).ToString();
        }

        /// <summary>
        /// Gets the enum value description as EnumWrapper.
        /// </summary>
        /// <param name="waveSpeechType">The wave speech type.</param>
        public static EnumWrapper<WaveSpeechType> GetEnumWrapper(this WaveSpeechType waveSpeechType)
        {
            return new EnumWrapper<WaveSpeechType>(waveSpeechType);
        }
    }
}
