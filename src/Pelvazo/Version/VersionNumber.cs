/*
 * Supplies the version text shown by VersionDisplay, storing the fixed string in a static field on
 * first read and returning that field afterwards.
 */
using System;

namespace Pelvazo.Version
{
    public static class VersionNumber
    {
        /// <summary>
        /// The version number of the app.
        /// </summary>

        public static string Version
        {
            get
            {
                if (version != null) return version;
                version = @"UNITY_BUNDLE_VERSION";
                return version;
            }
        }
        static string version;
    }
}
