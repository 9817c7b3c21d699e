/*
 * Exports each bracket of the batch on a worker task and returns the brackets left unprocessed.
 * Brackets come from a queue: empty ones are dropped and ones still loading are requeued. A ready
 * bracket gets an output size from the resize settings, export parameters from the export settings
 * and a file name from the naming mask. Name clashes are settled through a dialog on the UI
 * thread. The shared processing model then renders the bracket's images, and the EXIF data of its
 * first image is copied to the result. Whatever is left in the queue when the loop ends, is
 * cancelled or hits an access violation is returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Helpers;
using Common.BatchProcessing.Models.Base;
using Common.BatchProcessing.ViewModels;
using Common.BatchProcessing.Views;
using Common.Core.Containers;
using Common.Core.Models.BatchProcessing;
using Common.Core.Models.Export;
using Common.Core.Processing;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using Size = System.Drawing.Size;

namespace Common.BatchProcessing.Models
{
	public class ProcessingModel : BatchBaseModel
	{
		/// <summary>
		/// Receives the progress callback; its ResetEvent is reset before every bracket is
		/// rendered.
		/// </summary>
		private BatchProcessingProcessingModel _processingModel;

		private ExifToolWrapper _exifToolWrapper;

		public ProcessingModel(BatchData data, TaskScheduler uiSyncContext, IProgress<int> updateProgress)
			: base(data)
		{
			_processingModel = new BatchProcessingProcessingModel(updateProgress);
			_exifToolWrapper = new ExifToolWrapper();
		}

		/// <summary>
		/// The attribute lets the AccessViolationException catch below receive that corrupted-state
		/// exception, so the run can return the remaining queue.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		public Task<IEnumerable<BracketViewModel>> Process(Size previewSize, CancellationToken cancel, CancellationToken exit)
		{
			// If cancel is already set before the task starts, Task.Run cancels the task without
			// running this body.
			return Task.Run(delegate
			{
				// A copy of the bracket list. Processed brackets leave it and are never put back,
				// so what remains in it is the result.
				Queue<BracketViewModel> queue = new Queue<BracketViewModel>(_data.Brackets.ToList());
				try
				{
					// The flags are read as bits: Overwrite skips the existence check, Skip skips the file,
					// KeepBoth picks a new name, and ApplyAll keeps the choice for the rest of the run. Starting
					// at Overwrite and ApplyAll means overwriting everything without asking.
					FileOverwriteEnum overwriteChoice = _data.Settings.NamingSettings.IsOverwriteWithoutWarning ? FileOverwriteEnum.Overwrite | FileOverwriteEnum.ApplyAll : 0;
					do
					{
						exit.ThrowIfCancellationRequested();
						cancel.ThrowIfCancellationRequested();
						BracketViewModel bracketViewModel = queue.Dequeue();
						// The first image stands for the whole bracket: its size drives the output
						// size, and its name and path drive naming and metadata.
						PreviewViewModel previewViewModel = bracketViewModel.Images.FirstOrDefault();
						if (previewViewModel == null)
						{
							// An empty bracket is dropped here and is neither exported nor
							// returned.
							continue;
						}
						exit.ThrowIfCancellationRequested();
						// A group whose images are not all loaded yet goes to the back of the
						// queue and is tried again after a short wait. A group with an image that
						// could not be read stays there, and the run ends when only such groups
						// are left; they are returned as not processed.
						if (bracketViewModel.Images.Any((PreviewViewModel i) => !i.IsLoaded || i.Image == null))
						{
							queue.Enqueue(bracketViewModel);
							Thread.Sleep(100);
							continue;
						}
						exit.ThrowIfCancellationRequested();
						ResizeSettings resizeSettings = _data.Settings.ResizeSettings;
						Size size = ImageResizer.Resize(resizeSettings.ResizeType, previewViewModel.Size, resizeSettings.Width, resizeSettings.Height, resizeSettings.IsSuppressEnlarge);
						exit.ThrowIfCancellationRequested();
						ExportParameters exportParameters = GetExportParameters(size);
						exportParameters.FilePathOriginalMiddle = previewViewModel.FullName;
						string withoutExtension = Path.GetFileNameWithoutExtension(previewViewModel.FullName);
						// The output name is the first image's name without extension, run through
						// the naming mask for the chosen format.
						string exportFilePath = _data.Settings.NamingSettings.GetMaskedFullName(withoutExtension, exportParameters.FileFormat);
						exit.ThrowIfCancellationRequested();
						if (File.Exists(exportFilePath) && (overwriteChoice & FileOverwriteEnum.Overwrite) == 0)
						{
							// The dialog is shown only while no earlier answer carried ApplyAll.
							// For example, answering Skip with ApplyAll stores that choice, and
							// every later clash is skipped without asking.
							FileOverwriteEnum conflictChoice = (overwriteChoice & FileOverwriteEnum.ApplyAll) == 0 ? GetOverwritePermission(_data.Settings.NamingSettings.GetMaskedName(withoutExtension, exportParameters.FileFormat)) : overwriteChoice;
							if ((conflictChoice & FileOverwriteEnum.ApplyAll) != 0)
							{
								overwriteChoice = conflictChoice;
							}
							if ((conflictChoice & FileOverwriteEnum.Skip) != 0)
							{
								// A skipped bracket does not advance the naming counter, because
								// the increment comes after this point.
								continue;
							}
							if ((conflictChoice & FileOverwriteEnum.KeepBoth) != 0)
							{
								exportFilePath = _data.Settings.NamingSettings.GetNewMaskedFullName(withoutExtension, exportParameters.FileFormat);
							}
						}
						exit.ThrowIfCancellationRequested();
						// The counter moves on only for files about to be written, after their
						// name has been fixed.
						_data.Settings.NamingSettings.IncrementCounter();
						exportParameters.ExportFilePath = exportFilePath;
						// A new Processing instance for each bracket, disposed when that bracket
						// is done.
						using (Common.Core.Processing.Processing processing = new Common.Core.Processing.Processing(ProcessingTypeEnum.Batch, AppStorages.AppSettings.ProcessingSettings, new FlipRotateInfo()))
						{
							exit.ThrowIfCancellationRequested();
							_processingModel.ResetEvent.Reset();
							// When the output path equals the first source path, ignoring case,
							// the source is about to be overwritten. Its EXIF data is therefore
							// first saved to tempExif.mie in the same folder and copied from there
							// after rendering.
							if (string.Equals(exportParameters.FilePathOriginalMiddle, exportParameters.ExportFilePath, StringComparison.OrdinalIgnoreCase))
							{
								exit.ThrowIfCancellationRequested();
								string tempExifPath = Path.Combine(Path.GetDirectoryName(exportParameters.ExportFilePath), "tempExif.mie");
								_exifToolWrapper.CopyExifData(exportParameters.FilePathOriginalMiddle, tempExifPath, false);
								// All images of the bracket are passed, in the bracket's order.
								_processingModel.Process(bracketViewModel.Images.Select((PreviewViewModel i) => i.FullName), processing, _data.Preset, exportParameters, previewViewModel.IsRaw, _data.Settings.HDRSettings, exit);
								_exifToolWrapper.CopyExifDataFromFile(tempExifPath, exportParameters.ExportFilePath);
							}
							else
							{
								exit.ThrowIfCancellationRequested();
								_processingModel.Process(bracketViewModel.Images.Select((PreviewViewModel i) => i.FullName), processing, _data.Preset, exportParameters, previewViewModel.IsRaw, _data.Settings.HDRSettings, exit);
								// Otherwise the metadata is copied straight from the first source
								// to the finished file.
								_exifToolWrapper.CopyExifData(exportParameters.FilePathOriginalMiddle, exportParameters.ExportFilePath, true);
							}
						}
						exit.ThrowIfCancellationRequested();
						cancel.ThrowIfCancellationRequested();
					}
					while (queue.Any((BracketViewModel b) => !b.Images.Any((PreviewViewModel i) => i.IsLoaded && i.Image == null)));
				}
				catch (AccessViolationException)
				{
					// Cancellation and access violations both end the run quietly: the task
					// completes normally with the remaining queue rather than faulting or being
					// cancelled.
					return from b in queue
					select b;
				}
				catch (OperationCanceledException)
				{
					return from b in queue
					select b;
				}
				// On a normal end the queue is empty or holds only brackets with an unreadable
				// image.
				return from b in queue
				select b;
			}, cancel);
		}

		/// <summary>
		/// Builds export parameters from the export settings and the computed size. Jpeg and Tiff
		/// get 240 pixels per inch and other formats get 96. The quality setting is mapped onto 20
		/// to 100: a setting of 80 gives 84, 70 gives 76, and 0 gives 20.
		/// </summary>
		private ExportParameters GetExportParameters(Size size)
		{
			return new ExportParameters
			{
				ColorDepth = _data.Settings.ExportSettings.ColorDepth,
				ColorSpace = _data.Settings.ExportSettings.ColorSpace,
				CompressionType = _data.Settings.ExportSettings.CompressionType,
				FileFormat = _data.Settings.ExportSettings.FileFormat,
				Height = size.Height,
				Width = size.Width,
				ResizeType = _data.Settings.ResizeSettings.ResizeType,
				Resolution = ((_data.Settings.ExportSettings.FileFormat == Common.Infrastructure.DataModels.Export.Enums.FileFormats.Jpeg || _data.Settings.ExportSettings.FileFormat == Common.Infrastructure.DataModels.Export.Enums.FileFormats.Tiff) ? 240 : 96),
				ResolutionUnit = Common.Infrastructure.DataModels.Export.Enums.ResolutionUnits.Inch,
				Quality = (_data.Settings.ExportSettings.Quality * 0.8 + 20.0)
			};
		}

		/// <summary>
		/// Shows the overwrite dialog modally on the UI thread and blocks the worker until it
		/// closes. The answer stays Overwrite if the dialog closes without the view model calling
		/// OnDialogResult.
		/// </summary>
		private FileOverwriteEnum GetOverwritePermission(string fileName)
		{
			FileOverwriteEnum result = FileOverwriteEnum.Overwrite;
			Application.Current.Dispatcher.Invoke(delegate
			{
				FileOverwriteViewModel fileOverwriteViewModel = new FileOverwriteViewModel
				{
					Message = string.Format(TranslatorExtension.Translate("\"{0}\" already exists. Do you want to replace it?"), fileName)
				};
				FileOverwriteDialog fileOverwriteDialog = new FileOverwriteDialog();
				Application current = Application.Current;
				fileOverwriteDialog.DataContext = fileOverwriteViewModel;
				fileOverwriteDialog.Owner = current.MainWindow;
				fileOverwriteDialog.Topmost = true;
				// The callback stores the answer and then closes the dialog, which lets ShowDialog
				// and the Invoke return.
				fileOverwriteViewModel.OnDialogResult = delegate(FileOverwriteEnum r)
				{
					result = r;
					if (fileOverwriteDialog != null)
					{
						fileOverwriteDialog.Close();
					}
				};
				fileOverwriteDialog.ShowDialog();
			});
			return result;
		}
	}
}
