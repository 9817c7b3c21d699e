/*
 * Supplies two lazily created parametric mediators for presets, one carrying an int and one
 * carrying a string group argument.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    public class AuroraPresetsCommandManager : PresetsCommandManager
    {
        private ParametricCommandMediator<int> _setPreset;
        public override ParametricCommandMediator<int> SetPreset
        {
            // Created on first read and reused afterwards; assigning null makes the next read
            // build a new one.
            get { return _setPreset ?? (_setPreset = new ParametricCommandMediator<int>()); }
            protected set { _setPreset = value; }
        }

        private ParametricCommandMediator<string> _selectGroup;
        public override ParametricCommandMediator<string> SelectGroup
        {
            get { return _selectGroup ?? (_selectGroup = new ParametricCommandMediator<string>()); }
            protected set { _selectGroup = value; }
        }
    }
}
