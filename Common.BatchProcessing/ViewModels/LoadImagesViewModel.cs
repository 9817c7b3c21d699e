/*
 * Drives the image-loading step of the batch. Files arrive from a browse dialog or by
 * drag-and-drop and are checked and loaded by LoadImagesModel. They appear either as a flat list
 * of previews or, when the RAW-develop setting is on, grouped into brackets. A preview can sit
 * both in Previews and in a bracket's Images, so removals keep the two in step. Drag handlers move
 * an image between brackets or split it into a new one. IsProcessing gates Browse and Continue,
 * and Continue writes the grouping and bracket flags into the shared BatchData before navigating
 * to the settings step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;

using Common.Infrastructure.Common;

using Common.Localizer.Helpers;
using Common.BatchProcessing.Enums;

using Prism.Commands;
using Common.BatchProcessing.Models;
using Common.MVVM;
using System.Windows.Controls;
using Common.BatchProcessing.ViewModels.Base;
using Common.BatchProcessing.DataModels;
using System.Linq;
using Common.Core.Containers;

namespace Common.BatchProcessing.ViewModels {
	public class LoadImagesViewModel : BatchBaseViewModel {
		private LoadImagesModel _model;

		/// <summary>
		/// Thumbnail size in pixels, exposed to the view through PreviewWidth and PreviewHeight.
		/// </summary>
		private System.Drawing.Size _previewSize;

		private bool _isProcessing;
		private bool _isBracketListVisible;
		private bool _isPreviewListVisible;
		private bool _isSingleImageHDR;
		private bool _isScrollTop;

		private ObservableCollection<PreviewViewModel> _previews;
		private ObservableCollection<BracketViewModel> _brackets;

		public DelegateCommand ContinueCommand {
			get {
				return _continueCommand ?? (_continueCommand = new DelegateCommand(RaiseNavigateToSettings, CanNavigateToSettings));
			}
		}
		private DelegateCommand _continueCommand;

		public DelegateCommand BrowseCommand {
			get {
				return _browseCommand ?? (_browseCommand = new DelegateCommand(Browse, () => !IsProcessing));
			}
		}
		private DelegateCommand _browseCommand;

		public DelegateCommand<PreviewViewModel> DeletePhotoCommand {
			get {
				return _deletePhotoCommand ?? (_deletePhotoCommand = new DelegateCommand<PreviewViewModel>(RemovePreview));
			}
		}
		private DelegateCommand<PreviewViewModel> _deletePhotoCommand;

		public DelegateCommand<BracketViewModel> DeleteBracketCommand {
			get {
				return _deleteBracketCommand ?? (_deleteBracketCommand = new DelegateCommand<BracketViewModel>(RemoveBracket));
			}
		}
		private DelegateCommand<BracketViewModel> _deleteBracketCommand;

		public DelegateCommand<DragEventArgs> DropFilesCommand {
			get {
				return _dropFilesCommand ?? (_dropFilesCommand = new DelegateCommand<DragEventArgs>(DropFilesCommandExecute));
			}
		}
		private DelegateCommand<DragEventArgs> _dropFilesCommand;

		public DelegateCommand<DragEventArgs> MoveImagePreviewCommand {
			get {
				return _moveImagePreviewCommand ?? (_moveImagePreviewCommand = new DelegateCommand<DragEventArgs>(MoveImagePreview));
			}
		}
		private DelegateCommand<DragEventArgs> _moveImagePreviewCommand;

		public DelegateCommand<DragEventArgs> AddNewBracketCommand {
			get {
				return _addNewBracketCommand ?? (_addNewBracketCommand = new DelegateCommand<DragEventArgs>(AddNewBracket));
			}
		}
		private DelegateCommand<DragEventArgs> _addNewBracketCommand;

		public LoadImagesViewModel(BatchData data) {
			this.Width = 700;
			this.Height = 437;

			this.IsShowHeader = true;

			_previewSize = new System.Drawing.Size(134, 90);

			_model = new LoadImagesModel(data, 448);

			_brackets = new ObservableCollection<BracketViewModel>();
			_previews = new ObservableCollection<PreviewViewModel>();

			Init();
		}

		public bool IsShowPlaceholder {
			get {
				// True only while both lists are empty, e.g. 0 brackets plus 0 previews gives 0,
				// which is below 1.
				return _brackets.Count + _previews.Count < 1;
			}
		}

		public int PreviewHeight {
			get {
				return _previewSize.Height;
			}
		}

		public int PreviewWidth {
			get {
				return _previewSize.Width;
			}
		}

		public ObservableCollection<BracketViewModel> Brackets {
			get {
				return _brackets;
			}
			set {
				_brackets = value;
				RaisePropertyChanged(() => Brackets);
			}
		}

		public ObservableCollection<PreviewViewModel> Previews {
			get {
				return _previews;
			}
			set {
				_previews = value;
				RaisePropertyChanged(() => Previews);
			}
		}

		public bool IsProcessing {
			get {
				return _isProcessing;
			}
			set {
				// Only a real change notifies. It also refreshes the spinner and re-evaluates both
				// commands' CanExecute, since all three depend on this flag.
				if (_isProcessing != value) {
					_isProcessing = value;
					RaisePropertyChanged(() => IsProcessing);
					RaisePropertyChanged(() => IsShowSpinner);
					ContinueCommand.RaiseCanExecuteChanged();
					BrowseCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public bool IsShowSpinner {
			get {
				// The spinner shows only while loading and before the first preview has been
				// added.
				return _isProcessing && _previews.Count == 0;
			}
		}

		public bool IsPreviewListVisible {
			get {
				return _isPreviewListVisible;
			}
			set {
				_isPreviewListVisible = value;
				RaisePropertyChanged(() => IsPreviewListVisible);
			}
		}

		public bool IsBracketListVisible {
			get {
				return _isBracketListVisible;
			}
			set {
				_isBracketListVisible = value;
				RaisePropertyChanged(() => IsBracketListVisible);
			}
		}

		public bool UseToneMapping {
			get {
				return _isSingleImageHDR;
			}
			set {
				_isSingleImageHDR = value;
				RaisePropertyChanged(() => UseToneMapping);
			}
		}

		public bool IsScrollTop {
			get {
				return _isScrollTop;
			}
			set {
				_isScrollTop = value;
				RaisePropertyChanged(() => IsScrollTop);
			}
		}

		/// <summary>
		/// Reads the app setting on every access, so each load follows the current setting.
		/// </summary>
		public override bool IsRawDevelopApply {
			get {
				return AppStorages.AppSettings.IsRawDevelopApplyInLoadImage;
			}
		}

		protected virtual void Browse() {
			var dialog = Infrastructure.Common.OpenFileDialogHelper.CreateMultiOpenFileDialog(string.Empty);
			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				ProcessFiles(dialog.FileNames);
			}
		}

		/// <summary>
		/// async void, so exceptions from checking or loading are caught here and written to debug
		/// output. IsProcessing is cleared in finally, so the commands are re-enabled even after a
		/// failure.
		/// </summary>
		private async void ProcessFiles(IEnumerable<string> FilePathes) {
			IsProcessing = true;
			try {
				
			// CheckPaths gets the current previews along with the new paths. When it returns none,
			// nothing is loaded.
			var preparedPaths = await _model.CheckPaths(FilePathes, _previews);
				
			if (preparedPaths.Any()) {
				// Progress<T> posts each reported preview to the synchronization context captured
				// here, so AddPeview updates the bound collection on that context.
				var progress = new Progress<PreviewViewModel>(AddPeview);
				if (IsRawDevelopApply) {
					// In bracket mode the whole Brackets collection is replaced by the model's
					// result, while previews still arrive through progress.
					Brackets = await _model.LoadBrackets(preparedPaths, _previews, progress);
				}
				else {
					await _model.LoadPreviews(preparedPaths, progress);
				}
				
			}
			}
			catch (Exception ex) {
				System.Diagnostics.Debug.WriteLine(ex);
			}
			finally {
				IsProcessing = false;
			}

			// Runs after finally, so the view is asked to scroll to the top whether or not loading
			// succeeded.
			this.IsScrollTop = true;
		}

		private void Init() {
			// Exactly one of the two lists is visible, chosen by the RAW-develop setting.
			this.IsBracketListVisible = AppStorages.AppSettings.IsRawDevelopApplyInLoadImage;
			this.IsPreviewListVisible = !this.IsBracketListVisible;

			this.IsProcessing = false;
		}

		private void AddPeview(PreviewViewModel preview) {
			// Equality is by Guid, so the same instance reported twice is added only once.
			if (Previews.Any(p => p.Equals(preview))) {
				return;
			}
			// Init starts the thumbnail load and wires the preview's own Delete menu item back to
			// RemovePreview.
			preview.Init(RemovePreview);
			Previews.Add(preview);
			RaisePropertyChanged(() => IsShowPlaceholder);
		}

		/// <summary>
		/// Reached both from DeletePhotoCommand and from each preview's RemoveAction.
		/// </summary>
		private void RemovePreview(PreviewViewModel preview) {
			if (Brackets.Any()) {
				// Drops the preview from the bracket that holds it, and removes that bracket once
				// it is empty.
				var exists = Brackets.FirstOrDefault(b => b.Images.Any(i => i.Equals(preview)));
				exists.Images.Remove(preview);

				if (exists.Images.Count == 0) {
					Brackets.Remove(exists);
				}
			}
			Previews.Remove(preview);
			if (Previews.Count < 1) {
				RaisePropertyChanged(() => IsShowPlaceholder);
			}

			// Continue may become disabled once both lists are empty.
			ContinueCommand.RaiseCanExecuteChanged();
		}

		private void RemoveBracket(BracketViewModel bracket) {
			// Also removes each of the bracket's images from the flat preview list, so the two
			// stay consistent.
			if (Previews.Count > 0) {
				foreach (var preview in bracket.Images) {
					Previews.Remove(preview);
				}
			}
			Brackets.Remove(bracket);
			if (Brackets.Count < 1) {
				RaisePropertyChanged(() => IsShowPlaceholder);
			}

			ContinueCommand.RaiseCanExecuteChanged();
		}

		private void DropFilesCommandExecute(DragEventArgs args) {
			string[] fileList = null;
			if (args.Data.GetDataPresent(DataFormats.FileDrop)) {
				fileList = args.Data.GetData(DataFormats.FileDrop, true) as string[];
				if (fileList != null) {
					ProcessFiles(fileList);
				}
			}
			args.Handled = false;
		}

		private void MoveImagePreview(DragEventArgs args) {
			// The dragged preview is looked up under the HDRPreviewViewModel type's full name as
			// its data format key.
			string formatName = typeof(HDRPreviewViewModel).FullName;
			if (args.Data.GetDataPresent(formatName)) {
				var previewModel = args.Data.GetData(formatName) as HDRPreviewViewModel;

				if (previewModel == null) {
					return;
				}

				// The source bracket is the one holding the dragged image. The target bracket is
				// the DataContext of the element it was dropped on.
				var parentBracket = Brackets.FirstOrDefault(b => b.Images.Any(i => i.Equals(previewModel)));

				if (parentBracket == null) {
					return;
				}

				var fe = args.Source as FrameworkElement;

				if (fe == null) {
					return;
				}


				var bracketModel = fe.DataContext as BracketViewModel;

				if (bracketModel == null) {
					return;
				}

				// A drop on the image's own bracket changes nothing but is still marked handled.
				// The image leaves its old bracket only if ManualAdd accepts it, and an emptied
				// bracket is removed.
				if (parentBracket != bracketModel) {
					bool isAdded = bracketModel.ManualAdd(previewModel);
					if (isAdded) {
						parentBracket.Images.Remove(previewModel);
						if (parentBracket.Images.Count == 0) {
							Brackets.Remove(parentBracket);
						}
					}
				}
				args.Handled = true;
			}
		}

		private void AddNewBracket(DragEventArgs args) {
			string formatName = typeof(HDRPreviewViewModel).FullName;
			if (args.Data.GetDataPresent(formatName)) {
				var previewModel = args.Data.GetData(formatName) as HDRPreviewViewModel;

				if (previewModel == null) {
					return;
				}

				var parentBracket = Brackets.FirstOrDefault(b => b.Images.Any(i => i.Equals(previewModel)));

				if (parentBracket == null) {
					return;
				}

				var fe = args.Source as FrameworkElement;

				if (fe == null) {
					return;
				}


				var bracketModel = fe.DataContext as BracketViewModel;

				if (bracketModel == null) {
					return;
				}

				// The new one-image bracket takes the target's index, so it lands just before the
				// target. E.g. dropping on the bracket at index 2 puts the new bracket at 2 and
				// shifts the target to 3.
				var currentBracketIndex = Brackets.IndexOf(bracketModel);

				var newBracket = new BracketViewModel();
				newBracket.Add(previewModel);

				Brackets.Insert(currentBracketIndex, newBracket);

				// Unlike MoveImagePreview, this also runs when the source and target are the same
				// bracket.
				parentBracket.Images.Remove(previewModel);
				if (parentBracket.Images.Count == 0) {
					Brackets.Remove(parentBracket);
				}

				args.Handled = true;
			}
		}

		private bool CanNavigateToSettings() {
			// Continue needs at least one preview or bracket and no load in progress.
			return _brackets.Count + _previews.Count > 0 && !IsProcessing;
		}

		private void RaiseNavigateToSettings() {
			// BracketSettings is created on first use, so the flags below always have a target.
			if (_model.Data.BracketSettings == null) {
				_model.Data.BracketSettings = new BracketSettings();
			}

			// Both flags are forced to false when RAW develop is off, whatever the view's toggles
			// hold.
			_model.Data.BracketSettings.IsBracketed = AppStorages.AppSettings.IsRawDevelopApplyInLoadImage ? IsBracketListVisible : false;
			_model.Data.BracketSettings.IsSingleImageHDR = AppStorages.AppSettings.IsRawDevelopApplyInLoadImage ? UseToneMapping : false;

			// In bracket mode the grouped brackets are passed on as they are. Otherwise each
			// preview is wrapped in its own one-image bracket, e.g. 3 previews become 3 brackets.
			// The Select is deferred, so those brackets are built whenever Brackets is enumerated.
			_model.Data.Brackets = (this.IsBracketListVisible && AppStorages.AppSettings.IsRawDevelopApplyInLoadImage) ? this.Brackets : this.Previews.Select(p => new BracketViewModel(p));

			// NavgateTo may be unset, hence the null-conditional call.
			NavgateTo?.Invoke(BatchNavigationEnum.Settings, _model.Data);
		}

		public override void OnNavigateTo(BatchData data) {
			_model.Data = data;
		}

		public override void OnClose() {

		}
	}
}
