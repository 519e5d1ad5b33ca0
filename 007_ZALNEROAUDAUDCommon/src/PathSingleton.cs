/*
 * Keeps the current audiogram path in a static field shared by every instance: constructing with a
 * string stores the path, and Instance, created lazily through the parameterless constructor,
 * reads it back through Path, which stays null until a constructor call has stored one.
 */
namespace ZALNERO.AUD.AUDCommon
{
    public class PathSingleton
    {
        private static PathSingleton myInstance = null;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private PathSingleton()
        {}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PathSingleton(string stringPath)
        {
            stringPathOfCurrentAudiogram = stringPath;
        }

        /// <summary>
        /// Static, so a later new PathSingleton(path) replaces the value seen through Instance.
        /// </summary>
        private static string stringPathOfCurrentAudiogram;

        public static PathSingleton Instance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (myInstance == null)
                {
                    myInstance = new PathSingleton();
                }
                return myInstance;
            }
        }

        public string Path { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return stringPathOfCurrentAudiogram; } }
    }
}
