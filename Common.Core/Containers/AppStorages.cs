/*
 * Static holder for app-wide objects that every caller shares. LoaderApp.InitAppStorages fills
 * most of the settable slots at start-up. PresetsStorage is built lazily from two of those slots.
 * Reassigning a slot replaces the object for every later reader.
 */
using Common.Core.Models.Filters;
using Common.Core.Services;
using SharpGL.WPF;
using Common.Core.Containers.Interfaces;
using Common.Core.Interfaces;
using Common.Core.Storages;
using Common.Core.Containers.Models;

namespace Common.Core.Containers
{
	public static class AppStorages
	{
		#region static fields

		private static PresetsStorage _presetsStorage;

		#endregion

		#region static properties

		public static ILoaderApp LoaderApp { get; set; }

		public static AppSettings AppSettings { get; set; }

		public static FiltersPreviewCollection FiltersPreviewCollection { get; set; }

		public static IGroupPresetDataProvider GroupPresetDataProvider { get; set; }

		public static OpenGLContext OpenGLContext { get; set; }

		public static FiltersInfo FiltersInfo { get; set; }

		public static WorkspacesList WorkspacesList { get; set; }

		public static PresetsStorage PresetsStorage
		{
			get
			{
				// The instance is built on first read only. GroupPresetDataProvider and
				// AppSettings must already be assigned, or evaluating the constructor arguments
				// throws NullReferenceException. Once built, later changes to those properties do
				// not reach the cached instance.
				if (_presetsStorage == null)
				{
					_presetsStorage = new PresetsStorage(new NumberGeneratorService(),
						GroupPresetDataProvider.GetGroupPresetNamesCollection(), AppSettings.ProcessingSettings);
					// Presets are loaded once, right after construction; later reads return the
					// same instance without reloading.
					_presetsStorage.LoadPresetsFromStorage();
				}
				return _presetsStorage;
			}
		}

		#endregion

	}
}
