/*
 * Describes one device model: its name, memory size, target platform, firmware version, ID and the
 * features it supports, each as a read-only property.
 */
using System;

namespace everdrive3x.Hardware
{
    internal interface DeviceProfile
    {
        String Name { get; }

        int MemorySize { get; }

        String PlatformName { get; }

        int PlatformID { get; }

        int FirmwareVersion { get; }

        int ID { get; }

        bool MultiGameSupport { get; }

        bool ResetLoaderSupport { get; }

        bool SoftLoaderSupport { get; }

        bool BlockEraseSupport { get; }

        bool OnboardProgrammer { get; }
    }
}
