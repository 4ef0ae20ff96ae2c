/*
 * Profile for a SNES device with 8 × 1024 × 1024 bytes of memory. Of the feature flags only
 * BlockEraseSupport is true, so multi-game, both loaders and the onboard programmer are reported
 * as unsupported. The firmware version is whatever the constructor was given.
 */
using System;

namespace everdrive3x.Hardware
{
    class ProfileSN64 : DeviceProfile
    {
        int firmware_version;

        public ProfileSN64(int firm_ver)
        {
            firmware_version = firm_ver;
        }

        public String Name
        {
            get { return DeviceList.NAME_SNES_64; }
        }

        public int MemorySize 
        {
            get { return (1024 * 1024 * 8); }
        }

        public String PlatformName
        {
            get { return PlatformList.NAME_SNES; }
        }

        public int PlatformID
        {
            get { return PlatformList.ID_SNES; }
        }

        public int FirmwareVersion
        {
            get { return firmware_version; }
        }

        public int ID
        {
            get { return DeviceList.ID_SNES64; }
        }

        public bool MultiGameSupport
        {
            get { return false; }
        }

        public bool ResetLoaderSupport
        {
            get { return false; }
        }

        public bool SoftLoaderSupport
        {
            get { return false; }
        }

        /// <summary>
        /// The one feature flag this profile shares with the Sega profile.
        /// </summary>
        public bool BlockEraseSupport
        {
            get { return true; }
        }

        public bool OnboardProgrammer
        {
            get { return false; }
        }
    }
}
