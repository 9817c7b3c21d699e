/*
 * Backs the two-color toning panel: an amount slider, top and bottom color editors with enable
 * checkboxes, and blend, shift and rotation sliders, all built from the BiColorToning model.
 * Choosing a preset through the Preset property pushes its two colors into the color editors,
 * while a preset without a color box only flags custom mode. The two select-color commands open a
 * Windows Forms color dialog and, unless it is cancelled, convert the chosen color to a WPF color
 * and apply it to the top or bottom editor.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;
using Prism.Commands;
using WpfColor = System.Windows.Media.Color;
using DrawingColor = System.Drawing.Color;

namespace Aurora.Filters.ViewModels.Filters
{
    public class BiColorToningViewModel : BaseFilterViewModel
    {
        private BiColorToning _model;

        public SliderViewModel Amount { get; set; }
        public BiColorToningColorViewModel ColorTop { get; set; }
        public BiColorToningColorViewModel ColorBottom { get; set; }
        public CheckboxViewModel TopColorEnabled { get; set; }
        public CheckboxViewModel BottomColorEnabled { get; set; }
        public SliderViewModel Blend { get; set; }
        public SliderViewModel Shift { get; set; }
        public SliderViewModel Rotation { get; set; }

        private DelegateCommand _selectTopColorCommand;
        public DelegateCommand SelectTopColorCommand
        {
            // The command is created on first read and cached in the field, so every binding gets
            // the same instance.
            get { return _selectTopColorCommand ?? (_selectTopColorCommand = new DelegateCommand(SelectTopColorCommandExecute)); }
            private set
            {
                _selectTopColorCommand = value; 
                // The private setter raises a change notification so a replaced command reaches
                // the view; the lazy creation in the getter does not raise one.
                RaisePropertyChanged(() => SelectTopColorCommand);
            }
        }

        private DelegateCommand _selectBottomColorCommand;
        public DelegateCommand SelectBottomColorCommand
        {
            get { return _selectBottomColorCommand ?? (_selectBottomColorCommand = new DelegateCommand(SelectBottomColorCommandExecute)); }
            private set
            {
                _selectBottomColorCommand = value; 
                RaisePropertyChanged(() => SelectBottomColorCommand);
            }
        }

        /// <summary>
        /// Filled by Init; index 0 has to remain the Custom entry because Init selects Presets[0]
        /// as the starting preset.
        /// </summary>
        public List<BiColorToningPreset> Presets { get; set; }

        private BiColorToningPreset _preset;
        public BiColorToningPreset Preset
        {
            get { return _preset; }
            set
            {
                _preset = value; 
                RaisePropertyChanged(() => Preset);
                // SetColors runs after the notification and reads preset.DoShowColorBox straight
                // away, so assigning null throws here.
                SetColors(value);
            }
        }

        private bool _isCustomSelected;
        public bool IsCustomSelected
        {
            get { return _isCustomSelected; }
            set
            {
                _isCustomSelected = value;
                RaisePropertyChanged(() => IsCustomSelected);
            }
        }

        public BiColorToningViewModel(BiColorToning model)
        {
            _model = model;
            Init();
        }

        public override FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            Amount = new SliderViewModel(_model.Amount);
            // Each color editor starts from the model's hue, saturation and lightness for its
            // side.
            ColorTop = new BiColorToningColorViewModel(_model.HueTop, _model.SaturationTop, _model.LightnessTop);
            ColorBottom = new BiColorToningColorViewModel(_model.HueBottom, _model.SaturationBottom, _model.LightnessBottom);
            TopColorEnabled = new CheckboxViewModel(_model.TopColorEnabled);
            BottomColorEnabled = new CheckboxViewModel(_model.BottomColorEnabled);
            Blend = new SliderViewModel(_model.Blend);
            Shift = new SliderViewModel(_model.Shift);
            Rotation = new SliderViewModel(_model.Rotation);

            Presets = InitPresets();
            // The backing field is set directly instead of the Preset property, so SetColors does
            // not run and the editors keep the model's colors rather than the Custom entry's;
            // IsCustomSelected is set by hand to match.
            _preset = Presets[0]; // Set custom
            IsCustomSelected = true;
        }

        private List<BiColorToningPreset> InitPresets()
        {
            List<BiColorToningPreset> presets = new List<BiColorToningPreset>
                                                {
                                                    new BiColorToningPreset(WpfColor.FromRgb(255, 255, 255), WpfColor.FromRgb(000, 000, 000), "Custom", false),
                                                    new BiColorToningPreset(WpfColor.FromRgb(059, 000, 000), WpfColor.FromRgb(241, 215, 070), "Brown"),
                                                    new BiColorToningPreset(WpfColor.FromRgb(084, 025, 000), WpfColor.FromRgb(238, 202, 091)),
                                                    new BiColorToningPreset(WpfColor.FromRgb(191, 069, 000), WpfColor.FromRgb(255, 242, 013)),
                                                    new BiColorToningPreset(WpfColor.FromRgb(000, 091, 163), WpfColor.FromRgb(242, 196, 013), "Cool/Warm"),
                                                    new BiColorToningPreset(WpfColor.FromRgb(000, 075, 160), WpfColor.FromRgb(242, 150, 013)),
                                                    new BiColorToningPreset(WpfColor.FromRgb(000, 032, 070), WpfColor.FromRgb(219, 127, 013)),
                                                    new BiColorToningPreset(WpfColor.FromRgb(009, 061, 000), WpfColor.FromRgb(255, 211, 010), "Green/Brown"),
                                                    new BiColorToningPreset(WpfColor.FromRgb(033, 050, 000), WpfColor.FromRgb(242, 219, 080)),
                                                    new BiColorToningPreset(WpfColor.FromRgb(106, 113, 000), WpfColor.FromRgb(255, 219, 033)),
                                                    new BiColorToningPreset(WpfColor.FromRgb(002, 050, 000), WpfColor.FromRgb(185, 211, 091), "Moss"),
                                                    new BiColorToningPreset(WpfColor.FromRgb(145, 136, 000), WpfColor.FromRgb(240, 200, 053)),
                                                    new BiColorToningPreset(WpfColor.FromRgb(009, 060, 065), WpfColor.FromRgb(202, 217, 141)),
                                                    new BiColorToningPreset(WpfColor.FromRgb(090, 003, 083), WpfColor.FromRgb(188, 120, 105), "Violet/Pink"),
                                                    new BiColorToningPreset(WpfColor.FromRgb(104, 002, 042), WpfColor.FromRgb(187, 120, 105)),
                                                    new BiColorToningPreset(WpfColor.FromRgb(204, 051, 076), WpfColor.FromRgb(202, 105, 038))
                                                };
            return presets;
        }

        private void SelectTopColorCommandExecute()
        {
            Color? color = GetColor();

            // A cancelled dialog yields null and leaves the top color unchanged.
            if (!color.HasValue) return;

            ColorTop.SetColor(color.Value);
        }

        private void SelectBottomColorCommandExecute()
        {
            Color? color = GetColor();

            // Same cancel rule as the top command: without a chosen color the bottom editor is
            // left alone.
            if (!color.HasValue) return;

            ColorBottom.SetColor(color.Value);
        }

        private void SetColors(BiColorToningPreset preset)
        {
            // A preset whose DoShowColorBox is true is applied as fixed colors: custom mode is
            // switched off and both editors receive the preset's colors. Otherwise only the custom
            // flag is set and the current editor colors stay as they are.
            if (preset.DoShowColorBox)
            {
                IsCustomSelected = false;
                ColorTop.SetColor(preset.ColorTop);
                ColorBottom.SetColor(preset.ColorBottom);
            }
            else
            {
                IsCustomSelected = true;
            }
        }

        /// <summary>
        /// Shows a modal Windows Forms ColorDialog opened with its custom-color section expanded
        /// and any color allowed; returns null for any result other than OK, else the picked color
        /// as a WPF color.
        /// </summary>
        private Color? GetColor()
        {
            System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();

            dlg.AllowFullOpen = true;
            dlg.AnyColor = true;
            dlg.FullOpen = true;

            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return null;

            return DrawingColorToMediaColor(dlg.Color);
        }

        private WpfColor DrawingColorToMediaColor(DrawingColor color)
        {
            // FromRgb drops the dialog color's alpha and sets it to 255, so a pick of R=10, G=20,
            // B=30 becomes an opaque WPF color 10, 20, 30.
            return WpfColor.FromRgb(color.R, color.G, color.B);
        }
    }
}
