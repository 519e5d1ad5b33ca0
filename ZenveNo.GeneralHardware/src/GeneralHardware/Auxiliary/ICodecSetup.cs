using System.Collections.Generic;

namespace ZenveNo.GeneralHardware.Auxiliary
{
    /// <summary>Direct access to the codec's registers.</summary>
    public interface ICodecSetup
    {
        List<byte[]> ReadAll();
        void SetPage(int page);
        void SetSingleReg(int register, int data);
    }
}
