using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Tells which application and edition runs (set once by the start) and which features that
    /// edition allows.
    /// </summary>
    public class ApplicationHelper
    {
        private static readonly Lazy<ApplicationHelper> _instance = new Lazy<ApplicationHelper>(() => new ApplicationHelper());

        /// <summary>
        /// Features the Express editions leave out; the other editions allow every feature.
        /// </summary>
        private static readonly HashSet<PermissionEnum> _notInExpress = new HashSet<PermissionEnum>
        {
            PermissionEnum.LoadRAWImages,
            PermissionEnum.Load32bitImages,
            PermissionEnum.LoadMore3ImgesToHDR,
            PermissionEnum.LightroomPlugin,
            PermissionEnum.PhotoshopPlugin,
            PermissionEnum.PluginLightroom,
            PermissionEnum.PluginPhotoshop,
            PermissionEnum.EnablePluginsMenu,
            PermissionEnum.LuminosityMask,
            PermissionEnum.LumisoityMask,
            PermissionEnum.LuminosityMode,
            PermissionEnum.LuminosityMaskEnabled,
            PermissionEnum.LinearGradientMask,
            PermissionEnum.RadialGradientMask,
            PermissionEnum.GradientMask,
            PermissionEnum.RadialMask,
            PermissionEnum.GradientMode,
            PermissionEnum.RadialMode,
            PermissionEnum.GradientMaskEnabled,
            PermissionEnum.RadialMaskEnabled,
            PermissionEnum.EnableLGM,
            PermissionEnum.EnableRGM,
            PermissionEnum.ChromaticAbberationReduction,
            PermissionEnum.ChromaticAberrationRemoval,
            PermissionEnum.Transform,
            PermissionEnum.FilterTransform,
            PermissionEnum.LensCorrection,
            PermissionEnum.FilterLensCorrection,
            PermissionEnum.Layers,
            PermissionEnum.EnableLayers,
            PermissionEnum.LayersPanelAvailable,
            PermissionEnum.CommandImageLayerCreate,
            PermissionEnum.LoadBracketsAsNewLayer,
            PermissionEnum.TreyRatcliffPresets,
            PermissionEnum.CaptainKimoPresets,
            PermissionEnum.SergeRamelliPresets,
            PermissionEnum.PermittedToTreyPreasets,
            PermissionEnum.PermittedToCaptainKimoPreasets,
            PermissionEnum.PermittedToSergioPreasets,
            PermissionEnum.ExportNotOnlysRGB,
            PermissionEnum.ColorSpaceForExport,
            PermissionEnum.ResizeOnExport,
            PermissionEnum.ResizeForExport,
            PermissionEnum.SharpenOnExport,
            PermissionEnum.SharpenForExport,
            PermissionEnum.BatchProcessing,
            PermissionEnum.EnableBatchProcessing,
            PermissionEnum.Batch,
            PermissionEnum.ShowCloneStampOrTransformation,
            PermissionEnum.RawFeature,
            PermissionEnum.SaveLoadRaw,
            PermissionEnum.LoadHDRImageFormats,
        };

        public static ApplicationHelper Instance => _instance.Value;

        private ApplicationHelper()
        {
        }

        /// <summary>
        /// The running application; the start sets it before the first window opens.
        /// </summary>
        public ApplicationIDEnum ApplicationID { get; set; }

        /// <summary>
        /// The running edition; the start sets it before the first window opens.
        /// </summary>
        public ApplicationVersionEnum ApplicationVersion { get; set; }

        public bool IsAurora => ApplicationID == ApplicationIDEnum.Aurora;

        public bool IsLuminar => ApplicationID == ApplicationIDEnum.Luminar;

        public bool IsExpress => ApplicationVersion == ApplicationVersionEnum.Express;

        /// <summary>
        /// The application's name, as its assembly states it (product name, else assembly name).
        /// </summary>
        public string AppName
        {
            get
            {
                var assembly = typeof(ApplicationHelper).Assembly;
                var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
                return string.IsNullOrEmpty(product?.Product) ? assembly.GetName().Name : product.Product;
            }
        }

        /// <summary>
        /// The folder under the user's application data where settings, presets and workspaces
        /// are kept; the same folder the settings loaders use (named after the assembly).
        /// </summary>
        public string AppSettingsFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), typeof(ApplicationHelper).Assembly.GetName().Name);

        public bool IsEnabled(PermissionEnum permission)
        {
            return !IsExpress || !_notInExpress.Contains(permission);
        }
    }
}
