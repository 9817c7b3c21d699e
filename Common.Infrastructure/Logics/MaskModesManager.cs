using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Switches between the mask tools (brush, gradient, radial) and remembers the last one
    /// chosen, so selecting another layer can return to it. The luminosity mask is no tool: it is
    /// made at once on the given layer.
    /// </summary>
    public class MaskModesManager
    {
        private static readonly Lazy<MaskModesManager> _instance = new Lazy<MaskModesManager>(() => new MaskModesManager());

        private NavigationToViewEnum _actualMode = NavigationToViewEnum.None;

        public static MaskModesManager Instance => _instance.Value;

        private MaskModesManager()
        {
        }

        public void NavigateToMode(NavigationToViewEnum mode)
        {
            _actualMode = mode;
            NavigationManager.Instance.NavigateToModule(mode);
        }

        /// <summary>
        /// Goes back to the mask tool chosen last; does nothing while none was chosen.
        /// </summary>
        public void NavigateToActualMode()
        {
            if (_actualMode != NavigationToViewEnum.None)
            {
                NavigationManager.Instance.NavigateToModule(_actualMode);
            }
        }

        public void SetLuminocityMask(uint layoutId)
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<CreateLuminosityMaskEvent>().Publish(layoutId);
        }
    }
}
