using System;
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
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Commands;
using Tests.Filters;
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
        }

        /// <summary>
        /// The gradient tool's drag sets the view model's centre, angle and width and runs its
        /// command; Apply keeps the gradient once the tool is left.
        /// </summary>
        [Fact]
        public void LinearGradientIsKeptAfterApply()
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
            type.GetProperty("CenterPoint").SetValue(gradient, new Point(0.5, 0.5));
            type.GetProperty("AngleRadians").SetValue(gradient, Math.PI / 2);
            type.GetProperty("BlendDistance").SetValue(gradient, 0.2);
            var changed = (DelegateCommand<bool?>)type.GetProperty("GradientChangedCommand").GetValue(gradient);
            changed.Execute(true);
            changed.Execute(false);
            object toolBar = type.GetProperty("ToolBarViewModel").GetValue(gradient);
            ((DelegateCommand)toolBar.GetType().GetProperty("ApplyCommand").GetValue(toolBar)).Execute();
            gradient.OnNavigateFrom();

            ProgramSetup.WaitFor(() => !layer.Mask.SequenceEqual(filled), "the gradient stays in the layer's mask");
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
    }
}
