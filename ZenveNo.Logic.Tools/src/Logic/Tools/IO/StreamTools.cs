using System.IO;

namespace ZenveNo.Logic.Tools.IO
{
    public static class StreamTools
    {
        /// <summary>Copies the source from its current position to its end into the target.</summary>
        public static void Copy(Stream source, Stream target)
        {
            byte[] buffer = new byte[4096];
            int count;
            while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
                target.Write(buffer, 0, count);
        }
    }
}
