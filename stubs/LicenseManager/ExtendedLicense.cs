// Stand-in for SkyXoft.BusinessSolutions.LicenseManager.Protector (the licence service). It holds
// no licence and cannot get one: there is no serial, every check refuses and activation fails.
using System;

namespace SkyXoft.BusinessSolutions.LicenseManager.Protector
{
    public static class ExtendedLicenseManager
    {
        public static ExtendedLicense GetLicense(Type type, object instance, string publicKey) => new ExtendedLicense();
    }

    public class ExtendedLicense
    {
        internal ExtendedLicense() { }

        public string HardwareID => Environment.MachineName;

        public string SerialNumber => "";

        public bool IsActivated => false;

        public bool IsTrial => false;

        public bool Validate() => false;

        public bool IsGenuine() => false;

        public int TrialDaysRemaining() => 0;

        public TrialLimit GetTrialLimit() => new TrialLimit();

        public void Activate(string serialNumber)
        {
            throw new InvalidOperationException("The licence service is not available here; activation is refused.");
        }
    }

    public class TrialLimit
    {
        internal TrialLimit() { }

        public DateTime EndDate => DateTime.MinValue;
    }
}
