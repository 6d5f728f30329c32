/*
 * Wraps a licence object from the licensing library and exposes its state as properties. A bypass
 * flag makes the status properties report a valid, activated, non-trial licence without consulting
 * it. The constructor loads the licence against the main form type and the embedded public key.
 * Activate reloads it after applying a key so later reads see the new state. Only IsValid turns
 * exceptions into a false result; the other members let library errors propagate.
 */
using System;
using SkyXoft.BusinessSolutions.LicenseManager.Protector;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop
{
    public class LicenseManager
    {
        private ExtendedLicense _license;
        private bool _bypassLicenceCheck;

        public LicenseManager(bool bypassLicenceCheck)
        {
            LoadLicense();
            // The licence is loaded before the flag is stored, so it exists even when bypassed;
            // HardwareID and SerialNumber read it either way.
            _bypassLicenceCheck = bypassLicenceCheck;
        }

        private void LoadLicense()
        {
            _license = ExtendedLicenseManager.GetLicense(typeof(frmMain), this, Properties.Resources.LicensePublicKey);
        }

        public bool IsValid
        {
            get
            {
                try
                {
                    if (_bypassLicenceCheck)
                    {
                        return true;
                    }

                    return _license.Validate();
                }
                catch (Exception ex)
                {
                    string source = "LicenceManager.IsValid()";
                    // Any failure, including one thrown by Validate, is logged and reported as an
                    // invalid licence rather than rethrown.
                    ErrorLogger.Instance.WriteLogEntry(source, ex);
                    return false;
                }
            }
        }

        public bool IsStillGenuine
        {
            get
            {
                if (_bypassLicenceCheck)
                {
                    return true;
                }

                return _license.IsGenuine();
            }
        }

        public bool IsActivated
        {
            get
            {
                if (_bypassLicenceCheck)
                {
                    return true;
                }

                return _license.IsActivated;
            }
        }

        public bool IsTrial
        {
            get
            {
                if (_bypassLicenceCheck)
                {
                    return false;
                }

                return _license.IsTrial;
            }
        }

        public DateTime TrialEndDate
        {
            get
            {
                if (_bypassLicenceCheck)
                {
                    // Under bypass the trial end is the current time, while TrialDaysRemaining
                    // reports 1.
                    return DateTime.Now;
                }

                return _license.GetTrialLimit().EndDate;
            }
        }

        public int TrialDaysRemaining
        {
            get
            {
                if (_bypassLicenceCheck)
                {
                    return 1;
                }

                return _license.TrialDaysRemaining();
            }
        }

        public void Activate(string LicenseKey)
        {
            try
            {
                _license.Activate(LicenseKey);
                // Reloading replaces the cached licence so IsActivated and IsTrial reflect the
                // applied key.
                LoadLicense();
            }
            catch (Exception ex)
            {
                string source = "LicenceManager.Activate()";
                ErrorLogger.Instance.WriteLogEntry(source, ex);
                // The bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public string HardwareID
        {
            // These two properties have no bypass branch and always read the loaded licence.
            get { return _license.HardwareID; }
        }

        public string SerialNumber
        {
            get { return _license.SerialNumber; }
        }
    }
}
