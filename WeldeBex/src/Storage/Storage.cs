/*
 * Keeps the login hashes, the installation list, the selected installation, the language setting
 * and a service status, each cached in a static field in front of a persistent store. The two
 * hashes go to SecureStorage. Everything else goes to Application.Current.Properties, and the list
 * and the status are serialized to JSON. Readers use the cached field when it is set and otherwise
 * fall back to the store. Selecting an installation also starts a reload of available days in
 * VStorage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using WeldeBex.Models;

namespace WeldeBex.Storage
{
    public static class Storage
    {
        /// <summary>
        /// These are the keys into Properties and SecureStorage; changing one leaves the data saved
        /// under the old key unread.
        /// </summary>
        private const string kInstallations = "Installations";
        private const string kInstallationID = "kCurrentInstallationID";
        private const string kLocalize = "kLocalize";
        private const string kPASH = "pash";
        private const string kUASH = "uash";
        private const string kServiceStatus = "kServiceStatus";
        
        private static List<Installation> mInstallations = new List<Installation>();
        private static string mCurrentInstallationID = "";
        private static string mLocalize = "";
        private static string mCurrentPash = null;
        private static string mCurrentUash = null;
        private static ServiceStatus mServiceStatus = null;
        
        /// <summary>
        /// Clears both hashes from SecureStorage and from memory, and removes the saved
        /// installation list and selection along with their caches. Localization and service status
        /// are kept. mInstallations becomes null, which Installations() treats like an empty cache.
        /// </summary>
        public static void RemovePreferences()
        {
            SecureStorage.RemoveAll();
            mCurrentPash = null;
            mCurrentUash = null;
            mInstallations = null;
            if (Application.Current.Properties.ContainsKey(kInstallations))
                Application.Current.Properties.Remove(kInstallations);
            if (Application.Current.Properties.ContainsKey(kInstallationID))
            {
                Application.Current.Properties.Remove(kInstallationID);
                mCurrentInstallationID = "";
            }
        }
        
        public static async System.Threading.Tasks.Task<string> UserHashAsync()
        {
            try
            {
                // The ?? returns the cached hash when there is one. Otherwise the SecureStorage
                // value is awaited and cached. A missing key leaves the cache null, so the next
                // call reads storage again.
                return mCurrentUash ?? (mCurrentUash = await SecureStorage.GetAsync(kUASH));
            }
            catch (Exception ex)
            {
                // Possible that device doesn't support secure storage on device.
                return string.Empty;
            }
            finally
            {
                // Runs on every call, whether the hash came from the cache, from storage or from
                // the catch.
                Console.WriteLine(new System.Diagnostics.StackTrace().ToString());
            }
        }
        
        public static async System.Threading.Tasks.Task<string> PasswordHashAsync()
        {
            try
            {
                return mCurrentPash ?? (mCurrentPash = await SecureStorage.GetAsync(kPASH));
            }
            catch (Exception ex)
            {
                // Possible that device doesn't support secure storage on device.
                return string.Empty;
            }
        }
        
        public static async System.Threading.Tasks.Task<bool> SetHashedCredentialsAsync(string aUserHash, string aPasswordHash)
        {
            try
            {
                // The cache is set before writing, so callers see the new hashes even when a
                // SecureStorage write fails and false is returned.
                mCurrentUash = aUserHash;
                mCurrentPash = aPasswordHash;

                await SecureStorage.SetAsync(kUASH, aUserHash);
                await SecureStorage.SetAsync(kPASH, aPasswordHash);
                return true;
            }
            catch (Exception ex)
            {
                // Possible that device doesn't support secure storage on device.
                return false;
            }
        }
        
        public static void StoreInstallations(List<Installation> aInstallation)
        {
            var jsonInstallations = JsonConvert.SerializeObject(aInstallation);
            // The caller's list object itself is cached. Later changes to it show up in
            // Installations(), but not in Properties until it is stored again.
            mInstallations = aInstallation;
            Application.Current.Properties[kInstallations] = jsonInstallations;
        }
        
        public static List<Installation> Installations()
        {
            // An empty cache counts as missing, so the store is read again.
            if (mInstallations != null && mInstallations.Count > 0)
                return mInstallations;
            
            var lInstallations = new List<Installation>();
            if (Application.Current.Properties.TryGetValue(kInstallations, out var lResult))
            {
                var jsonInst = lResult.ToString();
                if (jsonInst != null) {
                    // Only a list read from Properties is cached; the placeholder below is not.
                    lInstallations = JsonConvert.DeserializeObject<List<Installation>>(jsonInst);
                    mInstallations = lInstallations;
                }
            }
            // When nothing is stored, a placeholder with ID -2 is returned so callers still get
            // one entry.
            if (lInstallations.Count() == 0)
            {
                // if nothing, plot enpty 'Installation'
                var lNullInstallation = new Installation
                {
                    ID = -2,
                    Name = "-",
                    GUID = "xxxx-xxxx-xxxx-xxxx"
                };
                lInstallations.Add(lNullInstallation);
            }
            return lInstallations;            
        }

        public static void SetCurrentInstallationID(string aInstallationID)
        {
            Application.Current.Properties[kInstallationID] = aInstallationID;
            mCurrentInstallationID = aInstallationID;
            // Not awaited: the reload of dates runs in the background and reads back the ID just
            // set.
            VStorage.GetAvailabilityDates();
        }
        
        public static string CurrentInstallationID()
        {
            var lResult = "";
            if (mCurrentInstallationID.Length > 0)
                lResult = mCurrentInstallationID;
            else
            {
                if (Application.Current.Properties.TryGetValue(kInstallationID, out var lValue))
                {
                    lResult = lValue.ToString();
                }
            }
            // The stored ID must parse as an integer and match an installation; otherwise the last
            // installation is used. Example: a stored "5" with installations 3 and 7 gives "7".
            // With nothing stored, the placeholder makes the result "-2".
            if (lResult.Length > 0 && Installations().Where(i => i.ID == Int32.Parse(lResult)).FirstOrDefault() == null)
                lResult = "";
            if (lResult.Length == 0 && Installations().Count() > 0)
            {
                var lInstallation = Installations().Last();
                lResult = lInstallation.ID.ToString();
            }
            return lResult;
        }
        
        public static void StoreLocalization(string aLocalize)
        {
            Application.Current.Properties[kLocalize] = aLocalize;
            // The save is not awaited; the cache is updated right after it starts.
            Application.Current.SavePropertiesAsync();
            mLocalize = aLocalize;
        }
        
        public static string CurrentLocalization()
        {
            var lResult = "";
            // Unlike the hashes and the installation list, a value read from Properties is not
            // cached here.
            if (mLocalize.Length > 0)
                lResult = mLocalize;
            else
            {
                if (Application.Current.Properties.TryGetValue(kLocalize, out var lValue))
                {
                    lResult = lValue.ToString();
                }
            }
            return lResult;
        }

        public static void CleanServiceStatus()
        {
            mServiceStatus = null;
            // An empty string stays under the key instead of the key being removed.
            Application.Current.Properties[kServiceStatus] = String.Empty;
        }

        public static void StoreServiceStatus(ServiceStatus status)
        {
            var lServiceStatus = JsonConvert.SerializeObject(status);
            mServiceStatus = status;
            Application.Current.Properties[kServiceStatus] = lServiceStatus;
        }

        public static ServiceStatus GetServiceStatus()
        {
            // Only a status set through StoreServiceStatus is cached; a value loaded from
            // Properties below is returned without being cached.
            if (mServiceStatus != null)
            {
                return mServiceStatus;
            }
            
            if (Application.Current.Properties.TryGetValue(kServiceStatus, out var lValues))
            {
                var jsonStatus = lValues.ToString();
                if (jsonStatus != null)
                {
                    ServiceStatus serviceStatus = JsonConvert.DeserializeObject<ServiceStatus>(jsonStatus);
                    // The null check covers stored text that deserializes to no object.
                    if (serviceStatus != null)
                    {
                        return serviceStatus;
                    }
                }
            }

            return null;

        }
    }
}
