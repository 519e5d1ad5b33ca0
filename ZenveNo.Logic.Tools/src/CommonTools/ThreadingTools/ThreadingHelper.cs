using System.Threading;

namespace ZenveNo.CommonTools.ThreadingTools
{
    public static class ThreadingHelper
    {
        /// <summary>
        /// Sets the calling thread's priority from a Win32 priority level (-15 idle ... 15 time
        /// critical).
        /// </summary>
        public static void SetThreadPriority(int priority)
        {
            ThreadPriority value;
            if (priority >= 2)
                value = ThreadPriority.Highest;
            else if (priority == 1)
                value = ThreadPriority.AboveNormal;
            else if (priority == 0)
                value = ThreadPriority.Normal;
            else if (priority == -1)
                value = ThreadPriority.BelowNormal;
            else
                value = ThreadPriority.Lowest;
            Thread.CurrentThread.Priority = value;
        }
    }
}
