/*
 * Base for the batch wizard pages: each page exposes layout hints, a NavgateTo callback that the
 * navigation model sets to move to another step with the shared BatchData, and hooks for re-entry
 * and closing.
 */
using System;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.MVVM;

namespace Common.BatchProcessing.ViewModels.Base
{
    public abstract class BatchBaseViewModel : ObservableItem
    {
        #region Properties

        public bool IsShowHeader { get; set; }

        public int Height { get; set; }

        public int Width { get; set; }

        public Action<BatchNavigationEnum, BatchData> NavgateTo { get; set; }

        public abstract bool IsRawDevelopApply { get; }          

        #endregion Properties

        #region Methods

        public abstract void OnNavigateTo(BatchData data);

        public abstract void OnClose();

        #endregion Methods
    }
}
