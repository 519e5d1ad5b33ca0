using System;
using System.Text;

namespace ZenveNo.Logic.Tools
{
    /// <summary>
    /// Formats an exception, with its inner exceptions, as one text for the trace.
    /// </summary>
    public static class ErrorLogger
    {
        public static string GetError(Exception ex)
        {
            return GetError(null, ex);
        }

        public static string GetError(string message, Exception ex)
        {
            StringBuilder text = new StringBuilder();
            if (message != null)
                text.AppendLine(message);
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                text.AppendLine(e.GetType().FullName + ": " + e.Message);
                text.AppendLine(e.StackTrace);
            }
            return text.ToString();
        }
    }
}
