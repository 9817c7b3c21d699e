using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Preset commands; SetPreset takes the preset id and SelectGroup the group name.
    /// </summary>
    public abstract class PresetsCommandManager
    {
        public abstract ParametricCommandMediator<int> SetPreset { get; protected set; }
        public abstract ParametricCommandMediator<string> SelectGroup { get; protected set; }
    }
}
