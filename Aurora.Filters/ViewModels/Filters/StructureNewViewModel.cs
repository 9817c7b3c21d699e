/*
 * Holds a StructureNew model with no adjustable properties of its own and returns it through
 * GetModel for base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Prism.Events;

    public class StructureNewViewModel : BaseFilterViewModel {
        #region Fields

        private StructureNew _model;

        #endregion

        #region Constructors

        public StructureNewViewModel(StructureNew model) {
            _model = model;
        }

        #endregion

        public override FilterModel GetModel() {
            return _model;
        }
    }
}
