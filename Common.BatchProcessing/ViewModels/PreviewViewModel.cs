/*
 * Represents one image file in a batch list. The constructor records the path, a new Guid used for
 * equality and the file's original size. The thumbnail loads asynchronously once Init is called.
 * When it arrives, the image, RAW flag and loaded state are set, and the context menu gains Delete
 * and Reveal in folder entries. Delete calls back into whichever owner passed its removal action
 * to Init.
 */
using System;
using System.Collections.ObjectModel;

using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models;
using Common.Infrastructure.Common;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;

using Prism.Commands;

using Common.BatchProcessing.DataModels;

namespace Common.BatchProcessing.ViewModels {
	public class PreviewViewModel : ObservableItem, IEquatable<PreviewViewModel> {
		protected bool _isLoaded;
		protected Guid _guid;

		protected System.Windows.Media.Imaging.BitmapSource _image;
		protected PreviewModel _model;
		private int _previewWidth;


		private ObservableCollection<CommonMenuItem> _previewPopupMenu;

		public DelegateCommand ShowInFolderCommand {
			get {
				return _showInFolderCommand ?? (_showInFolderCommand = new DelegateCommand(ShowInFolder));
			}
		}
		private DelegateCommand _showInFolderCommand;

		public DelegateCommand RemovePreviewCommand {
			get {
				return _removePreviewCommand ?? (_removePreviewCommand = new DelegateCommand(RemovePreview));
			}
		}
		private DelegateCommand _removePreviewCommand;

		public PreviewViewModel(string fullPath, int previewWidth) {
			FullName = fullPath;
			// A new Guid per instance means two previews of the same file still differ for Equals.
			_guid = Guid.NewGuid();
			_previewWidth = previewWidth;

			_model = new PreviewModel();

			// The original size is read during construction, before any thumbnail exists.
			Size = _model.GetOriginalSize(FullName);

			_previewPopupMenu = new ObservableCollection<CommonMenuItem>();
		}

		public ObservableCollection<CommonMenuItem> PreviewPopupMenu {
			get {
				return _previewPopupMenu;
			}
			set {
				_previewPopupMenu = value;
				RaisePropertyChanged(() => PreviewPopupMenu);
			}
		}

		public Action<PreviewViewModel> RemoveAction { get; private set; }

		public string FullName { get; private set; }

		public Guid Guid {
			get {
				return _guid;
			}
		}

		public System.Drawing.Size Size { get; private set; }

		public bool IsRaw { get; private set; }

		public bool IsLoaded {
			get {
				return _isLoaded;
			}
			private set {
				_isLoaded = value;
				RaisePropertyChanged(() => IsLoaded);
			}
		}

		public System.Windows.Media.Imaging.BitmapSource Image {
			get {
				return _image;
			}
			private set {
				_image = value;
				RaisePropertyChanged(() => Image);
			}
		}

		/// <summary>
		/// Identity is the Guid alone, not the path.
		/// </summary>
		public bool Equals(PreviewViewModel other) {
			if (other == null) return false;
			return this.Guid == other.Guid;
		}

		public void Init(Action<PreviewViewModel> removeAction) {
			// Once a thumbnail has been set, later calls change nothing.
			if (_image != null) {
				return;
			}

			this.RemoveAction = removeAction;

			// Progress<T> posts UpdateImage to the context captured here, so Image is set on the
			// caller's context.
			_model.GetPreviewImage(FullName, _previewWidth, new Progress<PreviewData>(UpdateImage));
		}

		private void UpdateImage(PreviewData result) {
			this.Image = result.Image;
			this.IsRaw = result.IsRaw;
			this.IsLoaded = true;

			// The menu is filled only after the thumbnail loads, so it stays empty until then.
			_previewPopupMenu.Add(new CommonMenuItem(TranslatorExtension.Translate("Delete"), RemovePreviewCommand, MenuItemTypeEnum.Command));
			_previewPopupMenu.Add(new CommonMenuItem(TranslatorExtension.Translate("Reveal in folder"), ShowInFolderCommand, MenuItemTypeEnum.Command));
		}

		private void ShowInFolder() {
			FileSystemHelper.FileSelect(this.FullName);
		}

		private void RemovePreview() {
			// Without an Init call there is no action, and Delete does nothing.
			if (RemoveAction != null) {
				RemoveAction(this);
			}
		}
	}
}
