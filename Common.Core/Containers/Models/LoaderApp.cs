/*
 * Default ILoaderApp: the flags are plain properties. InitAppStorages puts new instances into four
 * AppStorages slots and stores the given provider. It must run before AppStorages.PresetsStorage
 * is first read, which also needs AppSettings set elsewhere.
 */
using Common.Core.Containers.Interfaces;
using Common.Core.Interfaces;
using Common.Core.Models.Filters;
using Common.Core.Storages;
using SharpGL.WPF;

namespace Common.Core.Containers.Models
{
	public class LoaderApp : ILoaderApp
	{
		public bool IsMiplLoaded { get; set; }
		public bool IsOpenGLSupported { get; set; }
		public bool IsOpenGLLoaded { get; set; }

		public void InitAppStorages(IGroupPresetDataProvider iGroupPresetDataProvider)
		{
			AppStorages.FiltersPreviewCollection = new FiltersPreviewCollection();
			AppStorages.OpenGLContext = new OpenGLContext();
			AppStorages.FiltersInfo = new FiltersInfo();
			AppStorages.WorkspacesList = new WorkspacesList();
			AppStorages.GroupPresetDataProvider = iGroupPresetDataProvider;
		}
	}
}
