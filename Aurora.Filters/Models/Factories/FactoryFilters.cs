/*
 * Builds the view model for one filter DTO by switching on its FilterType. It creates the matching
 * model with the owning group and the DTO, then wraps it in its view model. Each call makes new
 * objects, so two calls with the same DTO give two unrelated view models. Only the Curves filter
 * also receives the image document. Some enum values reuse another filter's classes, and an
 * unlisted value throws NotSupportedException.
 */
using System;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels;
using Aurora.Filters.ViewModels.Filters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Aurora.Filters.Models.Factories
{
    internal static class FactoryFilters
    {
        /// <summary>
        /// document is read only in the Curves branch; every other branch ignores it.
        /// </summary>
        public static BaseFilterViewModel GetFilter(FiltersGroupModel parent, IFilterDTO filter, IImageDocument document)
        {
            // Filters is written with its full namespace because a bare Filters here would resolve
            // to the Aurora.Filters namespace.
            switch (filter.FilterType)
            {
                // Each case follows one pattern: the model takes the parent group and the DTO, and
                // the view model takes the model. A new filter type needs its own case here.
                case Common.Infrastructure.Enums.Filters.AdjustableGradient:
                    return new AdjustableGradientViewModel(new AdjustableGradient(parent, filter));
                case Common.Infrastructure.Enums.Filters.AdvancedContrast:
                    return new AdvancedContrastViewModel(new AdvancedContrast(parent, filter));
                case Common.Infrastructure.Enums.Filters.BiColorToning:
                    return new BiColorToningViewModel(new BiColorToning(parent, filter));
                case Common.Infrastructure.Enums.Filters.BrightnessContrast:
                    return new BrightnessContrastViewModel(new BrightnessContrast(parent, filter));
                case Common.Infrastructure.Enums.Filters.BWConversion:
                    return new BWConversionViewModel(new BWConversion(parent, filter));
                case Common.Infrastructure.Enums.Filters.ChannelMixer:
                    return new ChannelMixerViewModel(new ChannelMixer(parent, filter));
                case Common.Infrastructure.Enums.Filters.Clarity:
                    return new ClarityViewModel(new Clarity(parent, filter));
                case Common.Infrastructure.Enums.Filters.ColorBalance:
                    return new ColorBalanceViewModel(new ColorBalance(parent, filter));
                case Common.Infrastructure.Enums.Filters.ColorContrast:
                    return new ColorContrastViewModel(new ColorContrast(parent, filter));
                case Common.Infrastructure.Enums.Filters.ColorTemperature:
                    return new ColorTemperatureViewModel(new ColorTemperature(parent, filter));
                case Common.Infrastructure.Enums.Filters.CrossProcessing:
                    return new CrossProcessingViewModel(new CrossProcessing(parent, filter));
                // Curves is the only model whose constructor also takes the image document, so it
                // can read the image the filter works on.
                case Common.Infrastructure.Enums.Filters.Curves:
                    return new CurvesViewModel(new Curves(parent, filter, document));
                case Common.Infrastructure.Enums.Filters.Dehaze:
                    return new DehazeViewModel(new Dehaze(parent, filter));
                case Common.Infrastructure.Enums.Filters.DetailsEnhancer:
                    return new DetailsEnhancerViewModel(new DetailsEnhancer(parent, filter));
                case Common.Infrastructure.Enums.Filters.Dramatic:
                    return new DramaticViewModel(new Dramatic(parent, filter));
                // Case order does not matter: each enum value matches only its own case, so
                // Exposure and DynamicContrast can sit out of alphabetical order.
                case Common.Infrastructure.Enums.Filters.Exposure:
                    return new ExposureViewModel(new Exposure(parent, filter));
                case Common.Infrastructure.Enums.Filters.DynamicContrast:
                    return new DynamicContrastViewModel(new DynamicContrast(parent, filter));
                case Common.Infrastructure.Enums.Filters.Fog:
                    return new FogViewModel(new Fog(parent, filter));
                case Common.Infrastructure.Enums.Filters.FoliageEnhancer:
                    return new FoliageEnhancerViewModel(new FoliageEnhancer(parent, filter));
                case Common.Infrastructure.Enums.Filters.GoldenHour:
                    return new GoldenHourViewModel(new GoldenHour(parent, filter));
                case Common.Infrastructure.Enums.Filters.Grain:
                    return new GrainViewModel(new Grain(parent, filter));
                case Common.Infrastructure.Enums.Filters.HighKey:
                    return new HighKeyViewModel(new HighKey(parent, filter));
                case Common.Infrastructure.Enums.Filters.HighlightsShadows:
                    return new HighlightsShadowsViewModel(new HighlightsShadows(parent, filter));
                case Common.Infrastructure.Enums.Filters.HSL:
                    return new HSLViewModel(new HSL(parent, filter));
                case Common.Infrastructure.Enums.Filters.ImageRadiance:
                    return new ImageRadianceViewModel(new ImageRadiance(parent, filter));
                case Common.Infrastructure.Enums.Filters.Microstructure:
                    return new MicrostructureViewModel(new Microstructure(parent, filter));
                case Common.Infrastructure.Enums.Filters.OrtonEffect:
                    return new OrtonEffectViewModel(new OrtonEffect(parent, filter));
                case Common.Infrastructure.Enums.Filters.PhotoFilter:
                    return new PhotoFilterViewModel(new PhotoFilter(parent, filter));
                case Common.Infrastructure.Enums.Filters.PolarizingFilter:
                    return new PolarizingFilterViewModel(new PolarizingFilter(parent, filter));
                case Common.Infrastructure.Enums.Filters.RemoveColorCast:
                    return new RemoveColorCastViewModel(new RemoveColorCast(parent, filter));
                case Common.Infrastructure.Enums.Filters.SaturationVibrance:
                    return new SaturationVibranceViewModel(new SaturationVibrance(parent, filter));
                case Common.Infrastructure.Enums.Filters.Sharpening:
                    return new SharpeningViewModel(new Sharpening(parent, filter));
                case Common.Infrastructure.Enums.Filters.SoftFocus:
                    return new SoftFocusViewModel(new SoftFocus(parent, filter));
                case Common.Infrastructure.Enums.Filters.SoftGlow:
                    return new SoftGlowViewModel(new SoftGlow(parent, filter));
                case Common.Infrastructure.Enums.Filters.SplitColorWarmth:
                    return new SplitColorWarmthViewModel(new SplitColorWarmth(parent, filter));
                case Common.Infrastructure.Enums.Filters.SplitToning:
                    return new SplitToningViewModel(new SplitToning(parent, filter));
                case Common.Infrastructure.Enums.Filters.Structure:
                    return new StructureViewModel(new Structure(parent, filter));
                case Common.Infrastructure.Enums.Filters.TextureOverlay:
                    return new TextureOverlayViewModel(new TextureOverlay(parent, filter));
                case Common.Infrastructure.Enums.Filters.Tone:
                    return new ToneViewModel(new Tone(parent, filter));
                case Common.Infrastructure.Enums.Filters.TopBottomLighting:
                    return new TopBottomLightingViewModel(new TopBottomLighting(parent, filter));
                case Common.Infrastructure.Enums.Filters.Vignette:
                    return new VignetteViewModel(new Vignette(parent, filter));
                // The lens filters follow the same model-plus-view-model pattern as the tone
                // filters above.
                case Common.Infrastructure.Enums.Filters.LensCorrection:
                    return new LensCorrectionViewModel(new LensCorrection(parent, filter));
                case Common.Infrastructure.Enums.Filters.LensVignette:
                    return new LensVignetteViewModel(new LensVignette(parent, filter));
                case Common.Infrastructure.Enums.Filters.HDRToneLayer:
                    return new HDRToneLayerViewModel(new HDRToneLayer(parent, filter));
                case Common.Infrastructure.Enums.Filters.ColorFilter:
                    return new ColorFilterViewModel(new ColorFilter(parent, filter));
                // StructureNew and StructureLayer each get their own model and view model,
                // separate from Structure.
                case Common.Infrastructure.Enums.Filters.StructureNew:
                    return new StructureNewViewModel(new StructureNew(parent, filter));
                case Common.Infrastructure.Enums.Filters.StructureLayer:
                    return new StructureLayerViewModel(new StructureLayer(parent, filter));
                case Common.Infrastructure.Enums.Filters.QuickDenoise:
                    return new QuickDenoiseViewModel(new QuickDenoise(parent, filter));
                case Common.Infrastructure.Enums.Filters.DenoiseLaplacian:
                    return new DenoiseLaplacianViewModel(new DenoiseLaplacian(parent, filter));
                // DetailsEnhancerNew builds the same DetailsEnhancer model and view model as
                // DetailsEnhancer. Any difference must come from the DTO passed in.
                case Common.Infrastructure.Enums.Filters.DetailsEnhancerNew:
                    return new DetailsEnhancerViewModel(new DetailsEnhancer(parent, filter));
                case Common.Infrastructure.Enums.Filters.DodgeBurn:
                    return new DodgeBurnViewModel(new DodgeBurn(parent, filter));
                case Common.Infrastructure.Enums.Filters.HDRBasic:
                    return new HDRBasicViewModel(new HDRBasic(parent, filter));
                // HDRBasicSlayer reuses the HDRBasic model and view model, so the two share all
                // behavior apart from their DTO data.
                case Common.Infrastructure.Enums.Filters.HDRBasicSlayer:
                    return new HDRBasicViewModel(new HDRBasic(parent, filter));
                // Any FilterType without a case, including values added to the enum later, ends
                // here and throws instead of returning null.
                default:
                    throw new System.NotSupportedException();
            }
        }
    }
}
