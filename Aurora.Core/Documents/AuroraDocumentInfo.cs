/*
 * Fills a document-info record with fixed bundle metadata when it is constructed; only the short
 * version string comes from the running program, read from its entry assembly. The constructor
 * runs Init, which sets every property, and the public setters let callers change any value
 * afterwards.
 */
using System;
using System.Reflection;

using Common.Core.Interfaces;


namespace Aurora.Core.Documents
{
    public class AuroraDocumentInfo : IDocumentInfo
    {

        #region Properties

        public string CFBundleIdentifier { get; set; }
        public string CFBundleInfoDictionaryVersion { get; set; }
        public string CFBundleName { get; set; }
        public string CFBundlePackageType { get; set; }
        public string CFBundleShortVersionString { get; set; }
        public string CFBundleVersion { get; set; }
        public string MPMainBundleIdentifier { get; set; }

        #endregion


        #region Constructor

        public AuroraDocumentInfo()
        {
            Init();
        }

        #endregion


        #region Methods

        private void Init()
        {
            CFBundleIdentifier = "com.aurorahdr2018.mpaur2";
            CFBundleInfoDictionaryVersion = "6.0";
            CFBundleName = "documentbundle";
            CFBundlePackageType = "mpaur2";
            // Unlike the neighbouring values, this one follows the version of the entry assembly
            // that is running.
            CFBundleShortVersionString = GetApplicationVersion();
            CFBundleVersion = "1226";
            MPMainBundleIdentifier = "com.telmenia.aurorahdr2018";
        }

        private string GetApplicationVersion()
        {
            var version = Assembly.GetEntryAssembly().GetName().Version;

            return string.Format("{0}.", version.Major) +
                     string.Format("{0}.", version.Minor) +
                     string.Format("{0}", version.Build);
        }

        #endregion

    }
}
