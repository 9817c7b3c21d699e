/*
 * Web addresses and file names for two products and a partner edition: purchase, trial and
 * activation landing pages, statistics endpoints, store purchase and upgrade pages, update servers
 * with their installer and metadata file names, and preset download pages. The first-trial and
 * activation pages reuse each purchase short link, adding a c_url query value of 1 or 2.
 */
namespace Common.Infrastructure.Consts
{
    internal static class OnlineUrl
    {
        public const string BuyAurora = "http://links.example/BU";
        public const string BuyLuminar = "http://links.example/C8";

        public const string TreyRatcliffBuyAurora = "http://links.example/C0";

        public const string OnFirstTrialAurora = "http://links.example/BU?c_url=1";
        public const string OnFirstTrialLuminar = "http://links.example/C8?c_url=1";
        public const string TreyRatcliffOnFirstTrialAurora = "http://links.example/C0?c_url=1";
        
        public const string OnActivatedAurora = "http://links.example/BU?c_url=2";
        public const string OnActivatedLuminar = "http://links.example/C8?c_url=2";
        public const string TreyRatcliffOnActivatedAurora = "http://links.example/C0?c_url=2";

        /// <summary>
        /// The statistics endpoints are shared by every product, unlike the landing pages above.
        /// </summary>
        public const string StatisticOnActivation = "http://statistics.example/trial/activate";
        public const string StatisticOnFirstTrial = "http://statistics.example/trial/start";

        /// <summary>
        /// Both end in uid=, so the caller's identifier is appended directly after them.
        /// </summary>
        public const string PurchaseAurora = "https://store.example/splash/buy/hdr-win-in-app?uid=";
        public const string PurchaseLuminar = "https://store.example/splash/buy/editor-in-app-win?product=editor_main_win_imageedit_buy?uid=";

        /// <summary>
        /// This has the same value as the partner purchase short link above, without any uid
        /// suffix.
        /// </summary>
        public const string TreyRatcliffPurchaseAurora = "http://links.example/C0";
        
        public const string UpgradeAurora = "https://store.example/upgrade";
        public const string UpgradeLuminar = "https://store.example/editor-discount?product=editor_main_win_imageedit_buy";
        
        /// <summary>
        /// One update base address per product and edition, paired by edition with the installer
        /// names below.
        /// </summary>
        public const string UpdateServerAurora = "https://updates-hdr.example";
        public const string UpdateServerAuroraExpress = "https://updates-hdr-express.example";
        public const string UpdateServerLuminar = "https://updates-editor.example";
        public const string UpdateServerLuminarExpress = "https://updates-editor-express.example";

        public const string UpdateInstallerAurora = "Aurora_Setup.exe";
        public const string UpdateInstallerAuroraExpress = "Aurora_Express_Setup.exe";
        public const string UpdateInstallerLuminar = "Luminar_2018_Setup.exe";
        public const string UpdateInstallerLuminarExpress = "Luminar_2018_Express_Setup.exe";
        /// <summary>
        /// There is a single version file name and a single description file name, not one per
        /// product.
        /// </summary>
        public const string UpdateVersionFile = "version.txt";
        public const string UpdateDescriptionFile = "description.txt";

        public const string GetMorePresetsAurora = "http://links.example/BM";
        public const string GetMorePresetsLuminar = "http://links.example/C6";
    }
}
