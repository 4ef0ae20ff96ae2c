/*
 * Profile for the ED64R2 device: Sega platform, 8 × 1024 × 1024 bytes of memory, and true for all
 * five feature flags. Name, MemorySize and ID are virtual, so a smaller variant can override them
 * and keep the platform, firmware and feature answers.
 */
using System;

namespace everdrive3x.Hardware
{
    class ProfileED64R2 : DeviceProfile
    {
        /// <summary>
        /// Protected so that subclasses built through base(firm_ver) return the same stored value.
        /// </summary>
        protected int firmware_version;

        public ProfileED64R2(int firm_ver)
        {
            firmware_version = firm_ver;
        }

        public virtual String Name
        {
            get { return DeviceList.NAME_ED64R2; }
        }

        public virtual int MemorySize 
        {
            get { return (1024 * 1024 * 8); }
        }

        public String PlatformName
        {
            get { return PlatformList.NAME_SEGA; }
        }

        public int PlatformID
        {
            get { return PlatformList.ID_SEGA; }
        }

        public int FirmwareVersion
        {
            get { return firmware_version; }
        }

        public virtual int ID
        {
            get { return DeviceList.ID_ED64R2; }
        }

        public bool MultiGameSupport
        {
            get { return true; }
        }

        public bool ResetLoaderSupport
        {
            get { return true; }
        }

        public bool SoftLoaderSupport
        {
            get { return true; }
        }

        public bool BlockEraseSupport
        {
            get { return true; }
        }

        public bool OnboardProgrammer
        {
            get { return true; }
        }
    }
}
