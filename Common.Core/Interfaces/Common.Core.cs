/*
 * Declares contracts and no implementations. One contract is a disposable processing manager that
 * takes processing operations through several named enqueue methods, single and batch, and takes
 * render settings through matching add methods. Others cover render results and settings, a plist
 * serialization hook, effect and filter data objects with internal counterparts, and two small
 * enums. Warning 1591, missing XML documentation on public members, is switched off for the whole
 * file and restored after the last namespace.
 */
#pragma warning disable 1591

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Extends IDisposable, so whoever creates an implementation must dispose it.
    /// </summary>
    public interface IProcessingManager : System.IDisposable
    {
        void EnqueueOperationMainFitToScreenLow(Common.Core.Operations.ProcessingOperation operation);
        void EnqueueOperationFitToScreen(Common.Core.Operations.ProcessingOperation operation);
        void EnqueueOperationZoom(Common.Core.Operations.ProcessingOperation operation);
        void EnqueueOperationLow(Common.Core.Operations.ProcessingOperation operation);
        void EnqueueOperationCloneAndStamp(Common.Core.Operations.ProcessingOperation operation);
        /// <summary>
        /// The batch methods take IEnumerable, but no batch form is declared for
        /// EnqueueOperationFitToScreen or EnqueueOperationMain.
        /// </summary>
        void EnqueueOperationsMainFitToScreenLow(System.Collections.Generic.IEnumerable<Common.Core.Operations.ProcessingOperation> operations);
        void EnqueueOperationsZoom(System.Collections.Generic.IEnumerable<Common.Core.Operations.ProcessingOperation> operations);
        void EnqueueOperationsLow(System.Collections.Generic.IEnumerable<Common.Core.Operations.ProcessingOperation> operations);
        void EnqueueOperationsCloneAndStamp(System.Collections.Generic.IEnumerable<Common.Core.Operations.ProcessingOperation> operations);
        void EnqueueOperationMain(Common.Core.Operations.ProcessingOperation operation);
        /// <summary>
        /// Declared as a pair with StopAddRenderOperations; the interface alone sets no order
        /// between them and the AddRenderOperation methods.
        /// </summary>
        void StartAddRenderOperations();
        void StopAddRenderOperations();
        void AddRenderOperationLow(Common.Core.Processing.RenderSetting renderSetting);
        void AddRenderOperationZoom(Common.Core.Processing.RenderSetting renderSetting);
        void AddRenderOperationFitToScreen(Common.Core.Processing.RenderSetting renderSetting);
        void AddRenderOperationCloneAndStamp(Common.Core.Processing.RenderSetting renderSetting);
        /// <summary>
        /// Unlike the other add methods, this one also takes the IProcessing to copy from alongside
        /// the render setting.
        /// </summary>
        void AddRenderOperationCopyProcessing(Common.Core.Interfaces.IProcessing processing, Common.Core.Processing.RenderSetting renderSetting);
        void IsRenderZoom(bool isRenderZoom);
        void SetRenderMaskZoom(uint idLayout, bool isRenderMask);
        /// <summary>
        /// Takes the IProcessing to use in that mode, while ExitCloneAndStampMode takes no
        /// argument.
        /// </summary>
        void EnterCloneAndStampMode(Common.Core.Interfaces.IProcessing cloneAndStampProcessing);
        void ExitCloneAndStampMode();
        void SetImageProcessorUpdateCallback(System.Action action);
        void StopProcessings();
    }
    public interface IRenderResult
    {
        Common.Core.DataModels.ImageVary ImageOriginal { get; set; }
        Common.Core.DataModels.ImageVary ImageCurrent { get; set; }
        Common.Core.DataModels.ImageVary ImagePreview { get; set; }
        Common.Core.DataModels.HistogramImages HistogramImages { get; set; }
        Common.Infrastructure.Enums.ProcessingTypeEnum ProcessingType { get; set; }
        Common.Infrastructure.Enums.ProcessingRenderEnum ProcessingRender { get; set; }
        /// <summary>
        /// RenderID is the only read-only member here, so callers can set every image, histogram
        /// and type field but cannot assign the ID through this interface.
        /// </summary>
        ulong RenderID { get; }
    }

    public interface IRenderSetting
    {
        Common.Infrastructure.Enums.ProcessingRenderEnum ProcessingRender { get; set; }
        System.Drawing.Size ImageResultSize { get; set; }
}
    public interface ISerializeSpecific
    {
        /// <summary>
        /// Receives a PListNet DictionaryNode, so implementations work on a property-list node.
        /// </summary>
        void AdditionData(PListNet.Nodes.DictionaryNode node);
        string SerializeFilterIdentifier(Common.Infrastructure.Enums.Filters filterType);
    }
}

namespace Common.Core.Interfaces.Filters
{
    public interface IEffectDTO : System.ICloneable
    {
        string Name { get; }
        string ParamName { get; }
        string EffectName { get; }
        double MinValue { get; }
        double MaxValue { get; }
        double Default { get; }
        /// <summary>
        /// Value has no setter here, while the converter delegates below can be replaced by any
        /// caller.
        /// </summary>
        double Value { get;  }
        double DefaultForNonlinearRaw { get; }
        bool IsHidden { get; set; }
        bool IsNonLinearForRaw { get; set; }
        object OptionalData { get; set; }

        object OptionalDataDefault { get; set; }
        object OptionalDataInfo { get; set; }
        System.Guid State { get; }

        System.Collections.Generic.List<string> SliderBackgroundList { get; }

        void ChangeState();
        /// <summary>
        /// Takes a Guid, the same type as State, which has no setter of its own.
        /// </summary>
        void SetStateFromHistory(System.Guid guid);
        Common.Infrastructure.Enums.OptionalDataTypes OptionalDataType { get; }
        Common.Infrastructure.Enums.Effects EffectType { get; }
        System.TimeSpan ActionDelay { get; set; }

        /// <summary>
        /// Each converter passes the effect itself as an argument, so one delegate can read that
        /// effect's range or defaults. ConverterToMipl yields a float, and ConverterToModel goes
        /// from a float back to a double.
        /// </summary>
        System.Func<IEffectDTO, float> ConverterToMipl { get; set; }
        System.Func<double, IEffectDTO, double> ConverterToUI { get; set; }
        System.Func<double, IEffectDTO, double> ConverterFromUIToModel { get; set; }
        System.Func<float, IEffectDTO, double> ConverterToModel { get; set; }
        System.Func<double, string> GetHistoryValue { get; set; }
        bool IsEffectChanged();
        bool DoNotReset { get; }
    }

    internal interface IEffectMIPL
    {
        uint LayerID { get; }
        uint FilterID { get; }
        uint EffectID { get; }
        string ParamName { get; }
        string EffectName { get; }
        object OptionalData { get; }
        float GetValue();
    }

    public interface IEffectsService
    {
        void SetOptionalDataEffect(IEffectDTO effect);
        void UpdateEffect(IEffectDTO effect);
        void ClearDelayedEffects();
    }

    /// <summary>
    /// Inherits ILayout and ICloneable, and SubFilters lets a filter hold further IFilterDTO
    /// entries, so filters can nest to any depth.
    /// </summary>
    public interface IFilterDTO : ILayout, System.ICloneable
    {
        Common.Infrastructure.Enums.Filters FilterType { get; }
        System.Windows.Media.Imaging.BitmapSource ImageMask { get; set; }
        System.Collections.Generic.List<IEffectDTO> Effects { get; }

        System.Collections.Generic.List<IFilterDTO> SubFilters { get; set; }
        uint ParentLayerID { get; }
        bool IsFilterWrapped { get; }
        bool IsFilterUnchangeable { get; }
    }

    internal interface IFilterMIPL
    {
        /// <summary>
        /// Links each internal filter back to the group that holds it.
        /// </summary>
        IFiltersGroupMIPL Parent { get; }
        uint ID { get; }
    }

    public interface IFiltersGroupDTO
    {
        uint ID { get; }
        /// <summary>
        /// Exposes both a uint ID and an int IdGroup, two separate members of different types.
        /// </summary>
        int IdGroup { get; }
        string Name { get; set; }
        double Amount { get; set; }
        System.Collections.Generic.IList<IFilterDTO> Filters { get; }
        string Uuid { get; }

        bool IsFavorite { get; set; }
        string PresetFilePath { get; set; }
    }

    internal interface IFiltersGroupMIPL
    {
        uint LayerID { get; set; }
        string GroupIdentifier { get; }
        byte Priority { get; }
        string Uuid { get; }
    }
}

namespace Common.Core.Models.Email.MAPI
{
    /// <summary>
    /// Numbering starts at 1, so default(RecipientType), which is 0, matches no named member.
    /// </summary>
    public enum RecipientType
    {
        To = 1,
        CC = 2,
        BCC = 3
    }
}

namespace Common.Core.Models.Filters
{
    /// <summary>
    /// Values are implicit, so Normal is 0, Raw is 1 and Img is 2, and Normal is the default.
    /// </summary>
    internal enum EffectInfoTypeEnum
    {
        Normal,
        Raw,
        Img
    }
}

#pragma warning restore 1591
