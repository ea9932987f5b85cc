/*
 * Wraps a registry key and reads its value names once at construction. Lookups match those cached
 * names case-insensitively and fall back to a caller default. Dispose closes the key.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Dazzle.Logger
{
    public class CachedRegistryKey : IDisposable
    {
        private RegistryKey key;

        /// <summary>
        /// These names are a snapshot, so values added after construction are never found.
        /// </summary>
        private IList<String> names;

        public override String ToString()
        {
            return "CachedRegistryKey(" + key + ")";
        }

        public CachedRegistryKey(RegistryKey key)
        {
            this.key = key;
            if (key != null)
            {
                try
                {
                    this.names = key.GetValueNames();
                }
                catch (Exception)
                {
                    // If listing the names fails, the key is dropped, so every lookup returns the
                    // default and Dispose does nothing.
                    this.key = null;
                }
            }
        }

        public RegistryKey Key
        {
            get { return key; }
        }

        public object GetValue(String valuename, Object defaultValue)
        {
            if (key != null)
            {
                foreach (String name in names)
                {
                    // Only the stored name is trimmed: " Path " matches "path", but "path " does
                    // not.
                    if (name.Trim().Equals(valuename, StringComparison.OrdinalIgnoreCase))
                    {
                        // The untrimmed stored name is passed so the registry gets its exact
                        // spelling.
                        return key.GetValue(name, defaultValue);
                    }
                }
            }

            return defaultValue;
        }

        public void Dispose()
        {
            if (key != null)
            {
                key.Close();
                // Clearing the field makes a second Dispose a no-op.
                key = null;
            }
        }
    }

}
