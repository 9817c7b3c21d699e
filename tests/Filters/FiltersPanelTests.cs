using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Aurora.Core.Documents;
using Aurora.Filters.ViewModels;
using Aurora.Filters.ViewModels.Filters;
using Common.Core.Interfaces.Filters;
using Common.GLImageView.Models;
using CyraTo;
using Xunit;
using FilterType = Common.Infrastructure.Enums.Filters;

namespace Tests.Filters
{
    /// <summary>
    /// The filters panel as the main window builds it: made before the document, filled when the
    /// new document reaches it.
    /// </summary>
    [Collection("Program")]
    public class FiltersPanelTests
    {
        private readonly FiltersGroupViewModel _panel;
        private readonly AuroraImageDocument _document;

        public FiltersPanelTests()
        {
            ProgramHolders.Ensure();
            _panel = new FiltersGroupViewModel();
            _document = ProgramSetup.NewDocument();
            ProgramSetup.WaitFor(() => _panel.Filters != null && _panel.Filters.Count == _document.LayersManager.CurrentLayer.FiltersGroup.Filters.Count, "the panel shows the layer's filters");
        }

        private double EffectValue(FilterType filter, string parameter)
        {
            return _document.LayersManager.CurrentLayer.FiltersGroup.Filters.Single(f => f.FilterType == filter)
                .Effects.Single(e => e.ParamName == parameter).Value;
        }

        [Fact]
        public void SliderValueReachesTheDocumentsFilterParameters()
        {
            ExposureViewModel exposure = _panel.Filters.OfType<ExposureViewModel>().Single();

            // As the slider does when its drag ends.
            exposure.Exposure.UpdateValueCommand.Execute(1.5);

            Assert.Equal(1.5, EffectValue(FilterType.Exposure, "Exposure"), 6);
            Assert.True(exposure.IsFilterChanged);
        }

        [Fact]
        public void ResetAllBringsEveryFilterBackToItsDefault()
        {
            _panel.Filters.OfType<ExposureViewModel>().Single().Exposure.UpdateValueCommand.Execute(-2.0);
            _panel.Filters.OfType<DehazeViewModel>().Single().Amount.UpdateValueCommand.Execute(40.0);
            Assert.Equal(-2.0, EffectValue(FilterType.Exposure, "Exposure"), 6);

            _panel.ResetAllFiltersCommand.Execute();

            ProgramSetup.WaitFor(() => _document.LayersManager.CurrentLayer.FiltersGroup.Filters
                .All(f => f.Effects.All(e => Math.Abs(e.Value - e.Default) < 1e-6)), "every effect is at its default");
            Assert.Equal(0.0, EffectValue(FilterType.Dehaze, "Amount"), 6);
        }

        /// <summary>
        /// A click on the empty curve canvas (in unit coordinates, as CurveKnotsContainer sends
        /// it) adds a knot; the curve, power first and then x, y per knot, reaches the document's
        /// effect and the engine's.
        /// </summary>
        [Fact]
        public void CurveKnotAddedInTheEditorReachesTheDocumentAndTheEngine()
        {
            _document.FiltersService.AddFilter("CurveLayer", "Curves");
            ProgramSetup.WaitFor(() => _panel.Filters.OfType<CurvesViewModel>().Any(), "the curves panel is shown");

            _panel.Filters.OfType<CurvesViewModel>().Single().RGB.ContainerMouseDownCommand.Execute(new Point(0.5, 0.7));

            IEffectDTO rgb = _document.LayersManager.CurrentLayer.FiltersGroup.Filters.Single(f => f.FilterType == FilterType.Curves)
                .Effects.Single(e => e.ParamName == "RGB");
            List<float> curve = Assert.IsType<List<float>>(rgb.OptionalData);
            Assert.Contains(Enumerable.Range(0, curve.Count / 2), knot => curve[2 * knot + 1] == 0.5f && curve[2 * knot + 2] == 0.7f);
            ProgramSetup.WaitFor(() => curve.SequenceEqual(EngineOptionalData(rgb) as List<float> ?? new List<float>()), "the engine has the curve");
        }

        /// <summary>
        /// A knot dragged to just past its neighbour's gap, without crossing it, stays in X order
        /// in the curve that reaches the document.
        /// </summary>
        [Fact]
        public void CurveKnotDraggedNextToItsNeighbourKeepsTheKnotsInOrder()
        {
            _document.FiltersService.AddFilter("CurveLayer", "Curves");
            ProgramSetup.WaitFor(() => _panel.Filters.OfType<CurvesViewModel>().Any(), "the curves panel is shown");
            var editor = _panel.Filters.OfType<CurvesViewModel>().Single().RGB;

            editor.ContainerMouseDownCommand.Execute(new Point(0.3, 0.3));
            editor.KnotMouseUpCommand.Execute(new Point(0.3, 0.3));
            editor.ContainerMouseDownCommand.Execute(new Point(0.6, 0.6));
            editor.ContainerMouseMoveCommand.Execute(new Point(0.32, 0.6));
            editor.KnotMouseUpCommand.Execute(new Point(0.32, 0.6));

            IEffectDTO rgb = _document.LayersManager.CurrentLayer.FiltersGroup.Filters.Single(f => f.FilterType == FilterType.Curves)
                .Effects.Single(e => e.ParamName == "RGB");
            List<float> curve = Assert.IsType<List<float>>(rgb.OptionalData);
            List<float> xs = Enumerable.Range(0, curve.Count / 2).Select(knot => curve[2 * knot + 1]).ToList();
            Assert.Equal(new[] { 0f, 0.3f, 0.32f, 1f }, xs);
        }

        /// <summary>
        /// A filter dropped onto another, as the panel's reorder behaviour hands it to the move
        /// command, takes that filter's place in the document's order.
        /// </summary>
        [Fact]
        public void FilterDroppedOntoAnotherTakesItsPlace()
        {
            BaseFilterViewModel last = _panel.Filters.Last();
            BaseFilterViewModel target = _panel.Filters[_panel.Filters.Count - 2];
            string moved = last.Name;

            _panel.MoveFilterCommand.Execute(new Aurora.Layers.DataModels.ItemsReorderCommandParameters(last, target));

            var filters = _document.LayersManager.CurrentLayer.FiltersGroup.Filters.ToList();
            Assert.Equal(filters.Count - 2, filters.FindIndex(f => f.Name == moved));
            ProgramSetup.WaitFor(() => _panel.Filters[_panel.Filters.Count - 2].Name == moved, "the panel shows the new order");
        }

        /// <summary>
        /// The lens correction panel is enabled when the program reaches the editing module; its
        /// toggle shows the filter, its slider's value reaches the document and its Reset takes the
        /// value back.
        /// </summary>
        [Fact]
        public void LensCorrectionValueIsAppliedAndResetFromItsPanel()
        {
            ExtraFiltersViewModel extra = _panel.ExtraFiltersViewModel;
            extra.IsEnabledExtraFilters = false;
            AuroraImageDocument document = ProgramSetup.NewDocument();
            ProgramSetup.WaitFor(() => extra.IsEnabledExtraFilters && extra.IsCanShowExtraFilters, "the panel is enabled in the editing module");

            // As the toggle does: its IsChecked binding, then its command.
            extra.IsShowLensCorrection = true;
            extra.LensCorrectionFilterCommand.Execute();
            var lensCorrection = Assert.IsType<LensCorrectionViewModel>(extra.LensCorrectionViewModel);
            lensCorrection.Distortion.UpdateValueCommand.Execute(30.0);
            Func<double> distortion = () => document.LayersManager.Layers.SelectMany(l => l.FiltersGroup.Filters).Single(f => f.FilterType == FilterType.LensCorrection)
                .Effects.Single(e => e.ParamName == "Distortion").Value;
            Assert.Equal(30.0, distortion(), 6);

            extra.ResetCommand.Execute();
            ProgramSetup.WaitFor(() => Math.Abs(distortion()) < 1e-6, "the distortion is reset");
        }

        /// <summary>
        /// The filter's white-balance toggle hands the filter to the picker (of the picker image
        /// view); a pixel picked there, greener and warmer than grey, sets the filter's tint to
        /// magenta and its temperature lower in the document.
        /// </summary>
        [Fact]
        public void WhiteBalancePickedFromAPixelSetsTemperatureAndTint()
        {
            var picker = new PickerModel();
            picker.SetDocument(_document);
            _document.FiltersService.AddFilter("HDRBasicAdjustmentLayer", "HDRBasicAdjustmentLayer");
            ProgramSetup.WaitFor(() => _panel.Filters.OfType<HDRBasicViewModel>().Any(), "the filter is shown");
            HDRBasicViewModel whiteBalance = _panel.Filters.OfType<HDRBasicViewModel>().Single();
            double temperature = whiteBalance.Temperature.Value;

            whiteBalance.TogglePickerCommand.Execute();
            ProgramSetup.WaitFor(() => typeof(PickerModel).GetField("_filter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(picker) != null, "the picker has the filter");
            picker.SelectPixel(new PixelRGBFloat { R = 0.6f, G = 0.66f, B = 0.5f });

            IFilterDTO filter = _document.LayersManager.CurrentLayer.FiltersGroup.Filters.Single(f => f.FilterType == FilterType.HDRBasic);
            Assert.Equal(20.0, filter.Effects.Single(e => e.ParamName == "Tint").Value, 1);
            Assert.True(filter.Effects.Single(e => e.ParamName == "Temperature").Value < temperature);
        }

        /// <summary>
        /// The optional data of the effect in the document's main engine processor.
        /// </summary>
        private object EngineOptionalData(IEffectDTO effect)
        {
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            object processing = _document.ProcessingManager.GetType().GetField("_processingMain", Private).GetValue(_document.ProcessingManager);
            object wrapper = processing.GetType().GetProperty("ProcessorWrapper", Private).GetValue(processing);
            object processor = wrapper.GetType().GetField("_processor", Private).GetValue(wrapper);
            Func<string, object> id = name => effect.GetType().GetProperty(name).GetValue(effect);
            var layer = (MiplAdjustmentLayer)processor.GetType().GetMethod("FindLayer", Private).Invoke(processor, new[] { id("FilterID") });
            return layer?.GetOptionalData((uint)id("EffectID"), effect.ParamName);
        }

        /// <summary>
        /// A filter added by its identifier in EffectsInfo.plist gets the panel of its filter type.
        /// </summary>
        [Theory]
        [InlineData("ColorAdjustmentLayer", typeof(HSLViewModel))]
        [InlineData("CrossProcessingAdjustmentLayer", typeof(CrossProcessingViewModel))]
        [InlineData("TextureOverlayAdjustmentLayer", typeof(TextureOverlayViewModel))]
        [InlineData("HDRBasicAdjustmentLayer", typeof(HDRBasicViewModel))]
        [InlineData("DodgeBurnAdjustmentLayer", typeof(DodgeBurnViewModel))]
        public void AddedFilterGetsThePanelOfItsType(string identifier, Type panelType)
        {
            _document.FiltersService.AddFilter(identifier, identifier);

            ProgramSetup.WaitFor(() => _panel.Filters.Count == _document.LayersManager.CurrentLayer.FiltersGroup.Filters.Count, "the panel is rebuilt");
            Assert.IsType(panelType, _panel.Filters.Last());
        }
    }
}
