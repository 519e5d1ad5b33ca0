/*
 * Read-only contract that exposes a product version string.
 */
using System;

namespace ZALNERO.ABControlPanel.Configuration
{
    internal interface IApplicationInfo
    {
        String ProductVersion { get; }
    }


}
