/*
 * Tests drive the layers panel's view model, an internal type made through reflection, against a
 * freshly opened document. They execute its menu entries and commands as clicks would, then check
 * both the panel's rows and the document's layer manager. The panel updates its rows through
 * subscribers that run later, so every change the panel shows is awaited with ProgramSetup.WaitFor
 * rather than asserted at once. Properties are read by name through Get, so a renamed property
 * fails only at run time. The "Program" collection keeps these tests from running in parallel with
 * others that share the program's singletons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Aurora.Core.Documents;
using Aurora.Layers.Commands;
using Aurora.Layers.DataModels;
using Aurora.Layers.Helpers;
using Aurora.Layers.ViewModels;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM.DataModels;
using CyraTo;
using Prism.Commands;
using Prism.Events;
using Xunit;

namespace Tests.Filters
{
    /// <summary>
    /// The layers panel (an internal class, made as its view makes it) over a document opened
    /// after it, as in the program.
    /// </summary>
    [Collection("Program")]
    public class LayersPanelTests
    {
        /// <summary>
        /// Looked up by full name because the type is not public; if the name does not match,
        /// GetType gives null and every constructor call fails.
        /// </summary>
        private static readonly Type PanelType = typeof(LayerViewModel).Assembly.GetType("Aurora.Layers.ViewModels.LayersViewModel");

        private readonly object _panel;
        private readonly AuroraImageDocument _document;

        public LayersPanelTests()
        {
            ProgramHolders.Ensure();
            // The true argument lets Activator use the non-public constructor.
            _panel = Activator.CreateInstance(PanelType, true);
            _document = ProgramSetup.NewDocument();
            // The panel is made before the document is opened. It is ready only when its row count
            // equals the document's visible layers and its current row has the document's current
            // layer ID.
            ProgramSetup.WaitFor(() => Layers != null && Layers.Count == Shown && CurrentLayer?.Id == _document.LayersManager.CurrentLayer.ID, "the panel shows the document's layers");
        }

        private T Get<T>(string property)
        {
            // GetProperty gives null for an unknown name, so a wrong name ends in a
            // NullReferenceException here; the cast throws if the property has another type.
            return (T)PanelType.GetProperty(property).GetValue(_panel);
        }

        private ObservableCollection<LayerViewModel> Layers => Get<ObservableCollection<LayerViewModel>>("Layers");

        /// <summary>
        /// Hidden layers are left out, because the panel's row count is compared with this number.
        /// </summary>
        private int Shown => _document.LayersManager.Layers.Count(l => !l.IsHidden);

        private LayerViewModel CurrentLayer => Get<LayerViewModel>("CurrentLayer");

        private CommonMenuItem BlendItem(BlendModeEnum mode)
        {
            // Single throws unless exactly one entry of the panel's blend list carries the
            // requested mode in its item data.
            return Get<CommonMenuItem[]>("BlendModeList").Single(i => ((MenuItemBlendModeCommandParameters)i.ItemData).BlendMode == mode);
        }

        [Fact]
        public void AdjustmentLayerIsAddedTakesBlendModeAndOpacityAndIsDeleted()
        {
            int count = Shown;
            // The first entry of the main context menu is used as the add entry; its command takes
            // the panel as parameter.
            CommonMenuItem add = Get<ObservableCollection<CommonMenuItem>>("LayersMainContextMenu").First();
            add.Command.Execute(_panel);
            // Both the document and the panel must show one more layer, and the new layer must be
            // current, before the layer object is taken below.
            ProgramSetup.WaitFor(() => Shown == count + 1 && Layers.Count == count + 1
                && CurrentLayer.Id == _document.LayersManager.CurrentLayer.ID, "the adjustment layer is added and current");
            // The document's layer object is kept so later checks read the layer itself, and it
            // can still be identified after deletion.
            var layer = _document.LayersManager.CurrentLayer;

            CommonMenuItem blend = BlendItem(BlendModeEnum.SubtractSat);
            // A blend entry's command takes the entry itself as parameter.
            blend.Command.Execute(blend);
            Assert.Equal(BlendModeEnum.SubtractSat, layer.BlendMode);

            // Opacity is set on the row in percent and pushed by the command; 40 arrives on the
            // layer as 0.4, compared to six decimals.
            CurrentLayer.Opacity = 40;
            Get<DelegateCommand>("OpacityChangedCommand").Execute();
            Assert.Equal(0.4, layer.Opacity, 6);

            // The delete command is static and acts on the panel passed to it, so it removes the
            // current layer.
            LayersMenuStaticCommands.DeleteLayerCommand.Execute(_panel);
            ProgramSetup.WaitFor(() => Shown == count && Layers.Count == count, "the layer is deleted");
            Assert.DoesNotContain(_document.LayersManager.Layers, l => l.ID == layer.ID);
        }

        /// <summary>
        /// The panel's own blend command takes an entry of its blend list, whose item data carries
        /// the mode.
        /// </summary>
        [Fact]
        public void SetBlendModeCommandTakesAnEntryOfTheBlendList()
        {
            // The panel-level command receives the blend list entry as a plain object, and the
            // mode reaches the document's current layer.
            Get<DelegateCommand<object>>("SetBlendModeCommand").Execute(BlendItem(BlendModeEnum.SubtractSat));

            Assert.Equal(BlendModeEnum.SubtractSat, _document.LayersManager.CurrentLayer.BlendMode);
        }

        /// <summary>
        /// A blend mode chosen in one row's menu stays with that row: the other row keeps its own
        /// and can then take the same mode.
        /// </summary>
        [Fact]
        public void BlendModeOfOneRowLeavesTheOtherRows()
        {
            int count = Shown;
            CommonMenuItem add = Get<ObservableCollection<CommonMenuItem>>("LayersMainContextMenu").First();
            add.Command.Execute(_panel);
            add.Command.Execute(_panel);
            ProgramSetup.WaitFor(() => Layers.Count == count + 2, "two layers are added");
            // The test takes the first two rows to be the two layers just added.
            LayerViewModel first = Layers[0], second = Layers[1];

            // Each row has its own blend list. Using the first row's list must change only that
            // row, which the next two assertions check.
            CommonMenuItem blend = first.BlendModeList.Single(i => ((MenuItemBlendModeCommandParameters)i.ItemData).BlendMode == BlendModeEnum.SubtractSat);
            blend.Command.Execute(blend);
            Assert.Equal(BlendModeEnum.SubtractSat, first.BlendMode);
            Assert.Equal(BlendModeEnum.Normal, second.BlendMode);

            blend = second.BlendModeList.Single(i => ((MenuItemBlendModeCommandParameters)i.ItemData).BlendMode == BlendModeEnum.SubtractSat);
            blend.Command.Execute(blend);
            // The second row's change is checked on the document's layer, found by the row's ID.
            Assert.Equal(BlendModeEnum.SubtractSat, _document.LayersManager.Layers.Single(l => l.ID == second.Id).BlendMode);
        }

        /// <summary>
        /// Rows dragged over one another, renamed in their name box and hidden by their button
        /// change the document's layers.
        /// </summary>
        [Fact]
        public void RowsAreReorderedRenamedAndHidden()
        {
            int count = Shown;
            CommonMenuItem add = Get<ObservableCollection<CommonMenuItem>>("LayersMainContextMenu").First();
            add.Command.Execute(_panel);
            add.Command.Execute(_panel);
            ProgramSetup.WaitFor(() => Layers.Count == count + 2, "two layers are added");
            LayerViewModel top = Layers[0], below = Layers[1];

            // The move command takes the dragged row and the row it is dropped on.
            Get<DelegateCommand<ItemsReorderCommandParameters>>("MoveLayerCommand").Execute(new ItemsReorderCommandParameters(top, below));
            // The reorder is awaited in the panel before the document's order is read.
            ProgramSetup.WaitFor(() => Layers[1] == top, "the row moves down");
            var layers = _document.LayersManager.Layers.ToList();
            // In the document's list the moved layer now comes before the other one, while the
            // panel shows it second.
            Assert.True(layers.FindIndex(l => l.ID == top.Id) < layers.FindIndex(l => l.ID == below.Id));

            // Rename only opens the row's name box.
            LayersMenuStaticCommands.RenameLayerCommand.Execute(top);
            Assert.True(top.IsEditing);
            // Sending a name through the name-change command also closes the box.
            top.LayerNameChangeCommand.Execute("Sky");
            Assert.False(top.IsEditing);
            // The row's displayed name changes later, so it is awaited before the document's layer
            // name is checked.
            ProgramSetup.WaitFor(() => top.Name == "Sky", "the row shows the new name");
            Assert.Equal("Sky", _document.LayersManager.Layers.Single(l => l.ID == top.Id).Name);

            // Hiding goes through a static command that takes the row.
            LayersMenuStaticCommands.ChangeLayerEnabledCommand.Execute(below);
            // Only a change away from Enabled is required, not one particular disabled state.
            ProgramSetup.WaitFor(() => below.LayerEnabled != LayerEnabledEnum.Enabled, "the row is hidden");
            Assert.NotEqual(LayerEnabledEnum.Enabled, _document.LayersManager.Layers.Single(l => l.ID == below.Id).LayerEnabled);
        }

        /// <summary>
        /// A row's Mask > Show Mask, then the same entry again: the menu is told of the entry's
        /// new command, which hides the mask.
        /// </summary>
        [Fact]
        public void MaskMenuEntryShowsThenHidesTheMask()
        {
            // The row's popup menu entry whose children include the fill-mask command is taken as
            // the Mask submenu; its first child is the Show Mask entry.
            CommonMenuItem entry = CurrentLayer.PopupMenuLayer.Single(i => i.Children != null && i.Children.Any(c => c.Command == LayersMenuHelper.LayerMenuCommands.FillMaskCommand)).Children[0];
            var changed = new List<string>();
            entry.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            var shown = new List<bool>();
            // Subscribing on the publisher thread with the subscriber kept alive means each
            // ShowMask value lands in the list during Execute, so no waiting is needed.
            SubscriptionToken token = EventContainer.EventInstance.EventAggregator.GetEvent<ShowMask>().Subscribe(shown.Add, ThreadOption.PublisherThread, true);
            try
            {
                // The first run shows the mask and replaces the entry's Command, which the entry
                // announces through PropertyChanged.
                entry.Command.Execute(null);
                Assert.Contains(nameof(CommonMenuItem.Command), changed);
                // Reading entry.Command again gets the replacement command, so this run publishes
                // false.
                entry.Command.Execute(null);
                Assert.Equal(new[] { true, false }, shown);
            }
            finally
            {
                // The subscription is held strongly, so it is removed even if an assertion fails,
                // leaving the shared aggregator as it was.
                EventContainer.EventInstance.EventAggregator.GetEvent<ShowMask>().Unsubscribe(token);
            }
        }
    }
}
