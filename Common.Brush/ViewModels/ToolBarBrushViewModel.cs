/*
 * Keeps one brush settings object and exposes its radius as Size and its softness and opacity as
 * whole percents, while the object stores fractions. The constructor points the size commands
 * (both plain and DnB) and the softness commands at this instance, so a later instance takes them
 * over. Every setter, whether called by a binding or by a command, goes through
 * OnBrushSettingsChanged. That method hands the same shared object to the listener each time,
 * never a new one.
 */
using System;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Modes;
using Common.MVVM;
using CyraTo;

namespace Common.Brush.ViewModels
{
    /// <summary>
    /// The brush toolbar: size, softness and opacity of the brush, which the brush size and
    /// softness commands (menu, [ and ] keys) change too. Each change is handed to
    /// BrushSettingsChanged, set by the painting module that is shown.
    /// </summary>
    public class ToolBarBrushViewModel : ObservableItem
    {
        private const int SizeStep = 10;
        private const double SoftnessStep = 10;

        /// <summary>
        /// Defaults read back as Size 50, Softness 50 and Opacity 100.
        /// </summary>
        private readonly BrushSettingWrapper _brushSettings = new BrushSettingWrapper { Radius = 50, Softness = 0.5f, Opacity = 1f };

        public Action<BrushSettingWrapper> BrushSettingsChanged;

        public ToolBarBrushViewModel()
        {
            ModesCommandManager modesCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;
            modesCommands.IncreaseBrushSize.ActionExecute = IncreaseSize;
            modesCommands.IncreaseBrushSizeDnB.ActionExecute = IncreaseSize;
            modesCommands.DescreaseBrushSize.ActionExecute = DescreaseSize;
            modesCommands.DescreaseBrushSizeDnB.ActionExecute = DescreaseSize;
            // Each step moves softness by 10 percent, clamped to 0 to 100, so 95 becomes 100
            // rather than 105.
            modesCommands.IncreaseBrushSoftness.ActionExecute = () => Softness = Math.Min(Softness + SoftnessStep, 100);
            modesCommands.DescreaseBrushSoftness.ActionExecute = () => Softness = Math.Max(Softness - SoftnessStep, 0);
        }

        public BrushSettingWrapper BrushSettings => _brushSettings;

        public double Size
        {
            get { return _brushSettings.Radius; }
            set
            {
                _brushSettings.Radius = (float)value;
                OnBrushSettingsChanged(nameof(Size));
            }
        }

        /// <summary>
        /// In percent; the brush takes a fraction.
        /// </summary>
        public double Softness
        {
            // Reads round to a whole percent, so a stored 0.333 reads as 33.
            get { return Math.Round(_brushSettings.Softness * 100); }
            set
            {
                _brushSettings.Softness = (float)(value / 100);
                OnBrushSettingsChanged(nameof(Softness));
            }
        }

        /// <summary>
        /// In percent; the brush takes a fraction.
        /// </summary>
        public double Opacity
        {
            get { return Math.Round(_brushSettings.Opacity * 100); }
            set
            {
                _brushSettings.Opacity = (float)(value / 100);
                OnBrushSettingsChanged(nameof(Opacity));
            }
        }

        private void IncreaseSize()
        {
            // The radius is cut to an int before stepping, so a radius of 50.7 steps from 50.
            Size = BrushSizeHelper.IncreaseBrushSize((int)Size, SizeStep);
        }

        private void DescreaseSize()
        {
            Size = BrushSizeHelper.DescreaseBrushSize((int)Size, SizeStep);
        }

        private void OnBrushSettingsChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
            // The binding is updated first. When no module has set the listener, only the binding
            // sees the change.
            BrushSettingsChanged?.Invoke(_brushSettings);
        }
    }
}
