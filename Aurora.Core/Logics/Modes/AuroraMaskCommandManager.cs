/*
 * Hands out the seven mask commands (clear, invert, fill, copy, paste, show and hide), each backed
 * by its own Aurora mask model rather than a bare mediator. The fields are typed CommandMediator,
 * so the protected setters accept any mediator, not only a mask model. The paste and show models
 * read AuroraImageDocumentContainer.Instance.CurrentImageDocument on every GetCurrentDocument
 * call, so a cached model keeps following document switches.
 */
using System.Windows;
using Aurora.Core.Models.Mask;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    /// <summary>
    /// Mask commands are created lazily and cached, so one model instance serves every binding to
    /// the same command.
    /// </summary>
    public class AuroraMaskCommandManager : MaskCommandManager
    {
        /// <summary>
        /// Each field stays null until its first read. Because construction runs Init, that setup
        /// cost falls on whichever caller reads the property first.
        /// </summary>
        private CommandMediator _clearMask;
        private CommandMediator _invertMask;
        private CommandMediator _fillMask;
        private CommandMediator _copyMask;
        private CommandMediator _pasteMask;
        private CommandMediator _showMask;
        private CommandMediator _hideMask;
        /// <summary>
        /// Each getter builds its Aurora mask model on first access; the model's constructor calls
        /// Init before it is handed out.
        /// </summary>
        public override CommandMediator ClearMask
        {
            get { return _clearMask ?? (_clearMask = new AuroraMaskClearModel()); }
            protected set { _clearMask = value; }
        }

        public override CommandMediator InvertMask
        {
            get { return _invertMask ?? (_invertMask = new AuroraMaskInvertModel()); }
            protected set { _invertMask = value; }
        }

        public override CommandMediator FillMask
        {
            get { return _fillMask ?? (_fillMask = new AuroraMaskFillModel()); }
            protected set { _fillMask = value; }
        }

        public override CommandMediator CopyMask
        {
            get { return _copyMask ?? (_copyMask = new AuroraMaskCopyModel()); }
            protected set { _copyMask = value; }
        }

        public override CommandMediator PasteMask
        {
            get { return _pasteMask ?? (_pasteMask = new AuroraMaskPasteModel()); }
            protected set { _pasteMask = value; }
        }

        /// <summary>
        /// ShowMask and HideMask are separate model instances, so showing and hiding go through
        /// different objects even though both concern mask visibility.
        /// </summary>
        public override CommandMediator ShowMask
        {
            get { return _showMask ?? (_showMask = new AuroraMaskShowModel()); }
            protected set { _showMask = value; }
        }

        public override CommandMediator HideMask
        {
            // Storing null through the setter makes the next read build a new model and run its
            // Init again.
            get { return _hideMask ?? (_hideMask = new AuroraMaskHideModel()); }
            protected set { _hideMask = value; }
        }
    }
}
