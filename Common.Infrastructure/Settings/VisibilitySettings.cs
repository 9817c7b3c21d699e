/*
 * Serializable panel visibility flags stored inside LoaderSettings; all three default to visible,
 * including flags missing from a loaded file.
 */
using System;

namespace Common.Infrastructure.Settings
{
    [Serializable]
    public class VisibilitySettings
    {
        public VisibilitySettings()
        {
            LeftPanelVisibility = true;
            RightPanelVisibility = true;
            PresetsPanelVisibility = true;
        }

        public bool RightPanelVisibility { get; set; }
        public bool LeftPanelVisibility { get; set; }
        public bool PresetsPanelVisibility { get; set; }
    }
}
