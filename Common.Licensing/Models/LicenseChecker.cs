// Stands in for the licence service the program checks its activation with, which cannot be had
// here. The check stays in force: no key is made or accepted, and the program runs as an
// unlicensed trial.
namespace Common.Licensing.Models
{
    /// <summary>
    /// Tells whether the program runs as a trial and which activation key it was activated with.
    /// No activation exists here, so it always answers trial, with no key.
    /// </summary>
    public class LicenseChecker
    {
        private static LicenseChecker _instance;

        public static LicenseChecker Instance => _instance ?? (_instance = new LicenseChecker());

        private LicenseChecker()
        {
        }

        /// <summary>
        /// True while the program is not activated; always true here.
        /// </summary>
        public bool IsTrial => string.IsNullOrEmpty(ActivationCode);

        /// <summary>
        /// The key the program was activated with; empty, since no activation exists.
        /// </summary>
        public string ActivationCode => string.Empty;
    }
}
