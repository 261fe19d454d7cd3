/*
 * Reads and writes the named preferences kept as string values under
 * HKCU\Software\Zalrotor\BeltaraVisa\Preferences, the key the other programs share.
 */
using Microsoft.Win32;

namespace TekVRAPI
{
    public class CRemoteAPI
    {
        private const string PREFERENCES_KEY = "Software\\Zalrotor\\BeltaraVisa\\Preferences";

        /// <summary>
        /// A missing key or value reads as null.
        /// </summary>
        public void TekVGetPreferences(string name, out string value)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(PREFERENCES_KEY))
            {
                value = key == null ? null : key.GetValue(name) as string;
            }
        }

        /// <summary>
        /// Creates the key when it is missing.
        /// </summary>
        public void TekVSetPreferences(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PREFERENCES_KEY))
            {
                key.SetValue(name, value);
            }
        }
    }
}
