/*
 * Runs the shared program setup, then builds the About window's view model by reflection with a
 * null argument and expects its activation code to read "Trial Version".
 */
using System;
using Xunit;

namespace Tests.Batch
{
    /// <summary>
    /// The About window's licence line.
    /// </summary>
    [Collection("Program")]
    public class AboutTests
    {
        [Fact]
        public void AboutShowsTrialVersionWithoutActivationKey()
        {
            ProgramHolders.Ensure();
            var about = Activator.CreateInstance(typeof(Editor.AppStart).Assembly.GetType("Aurora.About.ViewModels.AboutWindowViewModel"), new object[] { null });

            Assert.Equal("Trial Version", about.GetType().GetProperty("ActivationCode").GetValue(about));
        }
    }
}
