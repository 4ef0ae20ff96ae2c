/*
 * DeviceProfile for the device named DeviceList.NAME_NUS_PROG on the N64 platform. Every property
 * is a constant except FirmwareVersion, which returns the value given to the constructor.
 */
using System;

namespace everdrive3x.Hardware
{
    class ProfileNUS_PROG : DeviceProfile
    {
        private int firmware_version;

        public ProfileNUS_PROG(int firm_ver)
        {
            firmware_version = firm_ver;
        }

        public string Name
        {
            get
            {
                return DeviceList.NAME_NUS_PROG;
            }
        }

        public int MemorySize
        {
            get
            {
                // 0x4000000 bytes is 64 MiB.
                return 0x4000000;
            }
        }

        public string PlatformName
        {
            get
            {
                return PlatformList.NAME_N64;
            }
        }

        public int PlatformID
        {
            get
            {
                return PlatformList.ID_N64;
            }
        }

        public int FirmwareVersion
        {
            get
            {
                return firmware_version;
            }
        }

        public int ID
        {
            get
            {
                return DeviceList.ID_NUS_PROG;
            }
        }

        /// <summary>
        /// Of the capability flags only BlockEraseSupport is true. Multi-game, both loaders and the
        /// onboard programmer are reported as unsupported.
        /// </summary>
        public bool MultiGameSupport
        {
            get
            {
                return false;
            }
        }

        public bool ResetLoaderSupport
        {
            get
            {
                return false;
            }
        }

        public bool SoftLoaderSupport
        {
            get
            {
                return false;
            }
        }

        public bool BlockEraseSupport
        {
            get
            {
                return true;
            }
        }

        public bool OnboardProgrammer
        {
            get
            {
                return false;
            }
        }
    }
}
