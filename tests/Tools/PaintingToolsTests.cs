using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Aurora.Core.Documents;
using Aurora.Filters.ViewModels;
using Aurora.Filters.ViewModels.Filters;
using Common.Brush.Models;
using Common.Brush.ViewModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.DodgeBurn.Models;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.UserControls.Controls;
using Aurora.Models;
using Editor;
using Prism.Commands;
using Tests.Filters;
using Tests.Render;
using Xunit;

namespace Tests.Tools
{
    /// <summary>
    /// The painting tools as the main window joins them: a module's drag callbacks paint through
    /// the document's brush service and end in the layer's or filter's mask.
    /// </summary>
    [Collection("Program")]
    public class PaintingToolsTests : IDisposable
    {
        private readonly FiltersGroupViewModel _filters;
        private readonly AuroraImageDocument _document;
        private readonly NavigationToViewEnum _module;

        /// <summary>
        /// The filters panel is made before the document, as the main window makes it.
        /// </summary>
        public PaintingToolsTests()
        {
            ProgramHolders.Ensure();
            _filters = new FiltersGroupViewModel();
            _document = ProgramSetup.NewDocument();
            _module = NavigationManager.Instance.GetCurrentModule();
        }

        public void Dispose()
        {
            NavigationManager.Instance.NavigateToModule(_module);
        }

        /// <summary>
        /// A drag in module Brush, as the image view hands it to the module, and the brush size
        /// command changing the brush the module paints with.
        /// </summary>
        [Fact]
        public void BrushStrokeReachesTheLayersMask()
        {
            var toolBar = new ToolBarBrushViewModel();
            var brush = new BrushMaskModel();
            ILayer layer = _document.LayersManager.CurrentLayer;
            Assert.Null(layer.Mask);

            brush.NavigateTo(_document);
            toolBar.BrushSettingsChanged = brush.SetBrushSettings;
            double size = toolBar.Size;
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands.IncreaseBrushSize.Execute();
            Assert.True(toolBar.Size > size);

            brush.StartStroke();
            brush.Stroke(new Point(40, 30));
            brush.Stroke(new Point(50, 30));
            brush.StopStroke();
            brush.NavigateFrom();

            ProgramSetup.WaitFor(() => layer.Mask != null, "the stroke reaches the layer's mask");
        }

        /// <summary>
        /// A drag in the painting module's image view (Common.ImageView's BrushModel, loaded with the control
        /// settings the main window gives it) over the 80x60 image shown at 1.5: the view points
        /// (30..60, 30) reach the brush as the image pixels (20..40, 20).
        /// </summary>
        [Fact]
        public void BrushDragInTheImageViewPaintsTheDraggedPixels()
        {
            var brush = new BrushMaskModel();
            ILayer layer = _document.LayersManager.CurrentLayer;
            ImageViewTests.LoadView(_document, 120, 170);
            brush.NavigateTo(_document);
            brush.SetBrushSettings(new ToolBarBrushViewModel { Size = 4 }.BrushSettings);
            var view = new BrushModel();
            view.LoadModel(PaintingViewSettings.Create(point => { brush.StartStroke(); brush.Stroke(point); }, brush.Stroke, brush.StopStroke), _document);

            view.RaiseStartDraw(new Point(30, 30));
            view.RaiseDrawing(new Point(45, 30));
            view.RaiseDrawing(new Point(60, 30));
            view.RaiseStopDraw();
            brush.NavigateFrom();

            ProgramSetup.WaitFor(() => layer.Mask != null, "the stroke reaches the layer's mask");
            foreach (int x in new[] { 20, 30, 40 })
            {
                Assert.Equal(1f, MaskAt(layer.Mask, x, 20));
            }
            Assert.Equal(0f, MaskAt(layer.Mask, 2, 2));
            Assert.Equal(0f, MaskAt(layer.Mask, 30, 40));
        }

        /// <summary>
        /// Enter (the main window's CloseModeExecute) in Brush and in Radial goes back to the
        /// editing module, which the main window shows after the module keeps its strokes.
        /// </summary>
        [Fact]
        public void EnterInBrushAndRadialReturnsToTheEditingModule()
        {
            new BrushMaskModel();
            var application = new System.Windows.Application();
            try
            {
                foreach (NavigationToViewEnum module in new[] { NavigationToViewEnum.Brush, NavigationToViewEnum.Radial })
                {
                    NavigationManager.Instance.NavigateToModule(module);
                    new MainWindowModel().CloseModeExecute();
                    Assert.Equal(NavigationToViewEnum.Workspace, NavigationManager.Instance.GetCurrentModule());
                }
            }
            finally
            {
                typeof(System.Windows.Application).GetProperty("Current").SetValue(null, null);
            }
        }

        [Fact]
        public void RadialDragReachesTheLayersMask()
        {
            var radial = new BrushMaskModel();
            ILayer layer = _document.LayersManager.CurrentLayer;

            radial.NavigateTo(_document);
            radial.StartRadial(new Point(40, 30));
            radial.DragRadial(new Point(60, 30));
            radial.StopRadial();
            radial.NavigateFrom();

            ProgramSetup.WaitFor(() => layer.Mask != null, "the gradient reaches the layer's mask");
            // Round the press, out to the pointer's distance, on a mask of the image's size.
            Assert.Equal(new[] { 1, 0.5, 0 }, new[] { 40, 50, 70 }.Select(x => Math.Round(MaskAt(layer.Mask, x, 30), 3)));
            Assert.Equal(0.5, Math.Round(MaskAt(layer.Mask, 40, 40), 3));
        }

        /// <summary>
        /// The gradient tool's drag over the 80x60 image shown at 2 in a 200x200 view (20 units of
        /// margin left and right), from image pixel (10, 30) to (30, 30), measured as the tool
        /// measures it over the image view's ZoomViewbox, sets the view model's centre, angle and
        /// width (the tool's bindings) and runs its command; Apply keeps the gradient once the
        /// tool is left. Subtract, chosen on the toolbar before the drag, takes it out of the
        /// filled mask instead.
        /// </summary>
        [Theory]
        [InlineData(false, new[] { 1, 1, 0.75, 0.5, 0.25, 0, 0 })]
        [InlineData(true, new[] { 0, 0, 0.25, 0.5, 0.75, 1, 1 })]
        public void LinearGradientIsKeptAfterApply(bool subtract, double[] ramp)
        {
            Type type = typeof(BrushMaskModel).Assembly.GetType("Common.LinearGradient.ViewModels.LinearGradientViewModel");
            // The view model builds the toolbar view of the program it runs in; no view is made
            // under Mono.
            ApplicationIDEnum program = ApplicationHelper.Instance.ApplicationID;
            ApplicationHelper.Instance.ApplicationID = ApplicationIDEnum.None;
            var gradient = (INavigateAware)Activator.CreateInstance(type, true);
            ApplicationHelper.Instance.ApplicationID = program;
            ILayer layer = _document.LayersManager.CurrentLayer;
            _document.MaskManager.FillMask(layer.ID);
            _document.LayersManager.LayerMaskUpdate(layer.ID);
            ProgramSetup.WaitFor(() => layer.Mask != null, "the layer's mask is filled");
            byte[] filled = layer.Mask.ToArray();

            gradient.OnNavigateTo(_document);
            ImageViewTests.LoadView(_document, 200, 200);
            var drag = GradientTool.Measure(_document.ImageStorage.ImageState, new Point(20, 60), new Point(60, 60));
            type.GetProperty("CenterPoint").SetValue(gradient, drag.Center);
            type.GetProperty("AngleRadians").SetValue(gradient, drag.Angle);
            type.GetProperty("BlendDistance").SetValue(gradient, drag.BlendDistance);
            object toolBar = type.GetProperty("ToolBarViewModel").GetValue(gradient);
            toolBar.GetType().GetProperty("IsSubtract").SetValue(toolBar, subtract);
            var changed = (DelegateCommand<bool?>)type.GetProperty("GradientChangedCommand").GetValue(gradient);
            changed.Execute(true);
            changed.Execute(false);
            ((DelegateCommand)toolBar.GetType().GetProperty("ApplyCommand").GetValue(toolBar)).Execute();
            gradient.OnNavigateFrom();

            ProgramSetup.WaitFor(() => !layer.Mask.SequenceEqual(filled), "the gradient stays in the layer's mask");
            // It ramps along the drag, from 1 at its first pixel to 0 at its last, or the other way
            // when subtracted from the filled mask.
            Assert.Equal(ramp, new[] { 5, 10, 15, 20, 25, 30, 40 }.Select(x => Math.Round(MaskAt(layer.Mask, x, 30), 3)));
            Assert.Equal(MaskAt(layer.Mask, 15, 5), MaskAt(layer.Mask, 15, 55));
        }

        /// <summary>
        /// The dodge and burn filter's paint button goes to its module, which the main window
        /// shows with the model it made at its start; a stroke there reaches the filter's mask.
        /// </summary>
        [Fact]
        public void DodgeBurnStartsAndPaints()
        {
            var dodgeBurn = new DodgeBurnModel();
            var panel = _filters;
            _document.FiltersService.AddFilter("DodgeBurnAdjustmentLayer", "DodgeBurnAdjustmentLayer");
            ProgramSetup.WaitFor(() => panel.Filters != null && panel.Filters.OfType<DodgeBurnViewModel>().Any(), "the panel shows dodge and burn");
            IFilterDTO filter = _document.LayersManager.CurrentLayer.FiltersGroup.Filters.Single(f => f.FilterType == Common.Infrastructure.Enums.Filters.DodgeAndBurnAdjustmentLayer);

            panel.Filters.OfType<DodgeBurnViewModel>().Single().StartPaintingCommand.Execute();
            Assert.Equal(NavigationToViewEnum.DodgeBurnLayerModule, NavigationManager.Instance.GetCurrentModule());
            ProgramSetup.WaitFor(() => typeof(DodgeBurnModel).GetField("_filterDodgeBurn", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dodgeBurn) != null, "the model hears of the filter");

            dodgeBurn.NavigateTo(_document);
            dodgeBurn.SetBrushSettings(new ToolBarBrushViewModel().BrushSettings);
            dodgeBurn.StartStroke();
            dodgeBurn.Stroke(new Point(40, 30));
            dodgeBurn.StopStroke();

            IFilterDTO black = _document.LayersManager.GetFilterDodgeBurn(filter);
            ProgramSetup.WaitFor(() => black.Mask != null, "the stroke reaches the filter's mask");
            dodgeBurn.NavigateFrom();
        }

        /// <summary>
        /// A value of a stored mask, read back by the engine stand-in (MaskData.Decompress).
        /// </summary>
        private static float MaskAt(List<byte> mask, int x, int y)
        {
            Type type = typeof(AppStart).Assembly.GetType("mipl.Engine.MaskData");
            object data = type.GetMethod("Decompress").Invoke(null, new object[] { mask });
            int width = (int)type.GetField("Width").GetValue(data);
            return ((float[])type.GetField("Values").GetValue(data))[y * width + x];
        }
    }
}
