/*
 * Start-up contract: three capability flags plus InitAppStorages, which fills the static
 * AppStorages slots.
 */
using Common.Core.Interfaces;

namespace Common.Core.Containers.Interfaces
{
	public interface ILoaderApp
	{
		bool IsMiplLoaded { get; set; }
		bool IsOpenGLSupported { get; set; }
		bool IsOpenGLLoaded { get; set; }
		void InitAppStorages(IGroupPresetDataProvider iGroupPresetDataProvider);
	}
}
