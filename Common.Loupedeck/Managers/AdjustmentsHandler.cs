/*
 * Routes Loupedeck control input by name. Crop-rotation and brush size or opacity inputs go to
 * mode commands; every other name is mapped to an effect parameter on the current layer's filters
 * and then changed or reset through a LoupedeckEffect wrapper. The single shared instance
 * subscribes to new-document and layer-change events, and both events empty the effect cache,
 * because cached wrappers belong to one layer's filters. An effect is looked up in order: the
 * last-used wrapper, then the cache list, then a search of the layer's filters and their
 * subfilters.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Loupedeck.DataModels;
using Common.Loupedeck.Dictionaries;
using Common.Loupedeck.Models;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Loupedeck.Managers
{
    using Filters = Common.Infrastructure.Enums.Filters;

    /// <summary>
    /// Uses a private constructor and the Instance property, so all callers share one cache and one
    /// set of subscriptions.
    /// </summary>
    internal class AdjustmentsHandler
    {
        #region Fields
        /// <summary>
        /// Fine-dial multiplier on the dial delta; a delta of 3 rotates by 3 * 0.02 = 0.06.
        /// </summary>
        private const double CROP_FINE_STEP = 0.02;
        /// <summary>
        /// Coarse-dial multiplier; a delta of 3 rotates by 3 * 0.8 = 2.4.
        /// </summary>
        private const double CROP_DEFAULT_STEP = 0.8;
        private IImageDocument _document;
        /// <summary>
        /// Most recently used wrapper, checked first so repeated turns of the same dial skip the
        /// list search.
        /// </summary>
        private LoupedeckEffect _cachedEffect;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Wrappers created so far for the current layer; entries are added and never removed until
        /// the layer or document changes.
        /// </summary>
        private List<LoupedeckEffect> _cachedEffects;
        private static readonly Object syncRoot = new Object();
        private static AdjustmentsHandler _instance;
        private ModesCommandManager _modesCommands;
        #endregion Fields

        #region Properties

        public static AdjustmentsHandler Instance
        {
			get
			{

				if (_instance == null)
				{
					// Double-checked locking: the outer test avoids the lock once the instance
					// exists, and the inner test stops two threads that both passed the outer test
					// from creating two instances.
					lock (syncRoot)
					{
						if (_instance == null)
                        {
                            _instance = new AdjustmentsHandler();
						}
					}
				}

				return _instance;
			}
		}
		#endregion Properties

		#region Constructor

		private AdjustmentsHandler()
        {
            Init();
        }

        #endregion Constructor

        #region Methods

        private void Init()
        {
            _cachedEffects = new List<LoupedeckEffect>();
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // Both handlers below drop cached wrappers, so a later lookup rebuilds them from the
            // new document or layer.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnDocumentCreated);
            _eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurentLayerChanged);
            var commandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _modesCommands = commandMediatorContainer.ModesCommands;
        }

        private void OnCurentLayerChanged(ILayer layer)
        {
            _cachedEffect = null;
            _cachedEffects.Clear();
        }

        private void OnDocumentCreated(IImageDocument newDocument)
        {
            _document = newDocument;
            _cachedEffect = null;
            _cachedEffects.Clear();
        }

        /// <summary>
        /// Special controls are handled first; only names they reject fall through to the effect
        /// path.
        /// </summary>
        internal void ProccessAdjustment(LoupedeckRecievedData data)
        {
            var wasSpecialPath = Update(data);
            if (wasSpecialPath)
                return;

            UpdateEffect(data);
        }

        /// <summary>
        /// Returns true when the name matched one of the four special controls and was handled,
        /// even if the command could not execute.
        /// </summary>
        private bool Update(LoupedeckRecievedData data)
        {
            if (data.Name == "CropRotation")
            {
                ProcessCrop(data);
                return true;
            }
            else if (data.Name == "CropRotationFine")
            {
                ProcessCropFine(data);
                return true;
            }
            else if (data.Name == "BrushSize")
            {
                ProcessBrushSize(data);
                return true;
            }
            else if (data.Name == "BrushOpacity")
            {
                ProcessBrushOpacity(data);
                return true;
            }

            return false;
        }

        private void ProcessCrop(LoupedeckRecievedData data)
        {
            // The command is skipped when it cannot execute, so a delta arriving outside crop mode
            // is dropped.
            if (_modesCommands.CropRotate.CanExecute())
                _modesCommands.CropRotate.Execute(data.DeltaValue * CROP_DEFAULT_STEP);
        }

        private void ProcessCropFine(LoupedeckRecievedData data)
        {
            if (_modesCommands.CropRotate.CanExecute())
                _modesCommands.CropRotate.Execute(data.DeltaValue * CROP_FINE_STEP);
        }

        private void ProcessBrushSize(LoupedeckRecievedData data)
        {
            // Only the sign of the delta counts: any negative delta gives one decrease step, and
            // zero or positive gives one increase step.
            if (data.DeltaValue < 0)
            {
                if (_modesCommands.DescreaseBrushSize.CanExecute())
                    _modesCommands.DescreaseBrushSize.Execute();
            }
            else
            {
                if (_modesCommands.IncreaseBrushSize.CanExecute())
                    _modesCommands.IncreaseBrushSize.Execute();
            }
        }

        private void ProcessBrushOpacity(LoupedeckRecievedData data)
        {
            if (data.DeltaValue < 0)
            {
                if (_modesCommands.DescreaseBrushOpacity.CanExecute())
                    _modesCommands.DescreaseBrushOpacity.Execute();
            }
            else
            {
                if (_modesCommands.IncreaseBrushOpacity.CanExecute())
                    _modesCommands.IncreaseBrushOpacity.Execute();
            }
        }

        private void UpdateEffect(LoupedeckRecievedData data)
        {
            // The mapped name is written back into data, so later steps and callers see the effect
            // name, not the control name.
            data.Name = EffectsMapping.GetEffectName(data.Name);

            if (_document?.LayersManager == null)
                return;

            // Input is ignored while the current layer is hidden.
            if (_document.LayersManager.CurrentLayer.IsHidden)
                return;

            // Fast path: the same parameter as the last call reuses the held wrapper and skips the
            // cache search.
            if (_cachedEffect?.ParamName == data.Name)
            {
                CheckHslMode(data.Name);
                _cachedEffect.SetValue(data.DeltaValue);
                return;
            }

            _cachedEffect = GetCachedLoupedeckEffect(data.Name);
            if (_cachedEffect == null)
            {
                // Adds a new wrapper only when the current layer has a filter exposing this
                // parameter; otherwise nothing is added.
                AddEffectToCache(data);
            }

            CheckHslMode(data.Name);
            // Looked up again because AddEffectToCache does not return the wrapper; if none was
            // found, _cachedEffect stays null and no value is set.
            _cachedEffect = GetCachedLoupedeckEffect(data.Name);
            _cachedEffect?.SetValue(data.DeltaValue);
        }

        /// <summary>
        /// Builds a wrapper from the current layer's filters and stores it; returns false and
        /// leaves the cache unchanged when no filter matches.
        /// </summary>
        private bool AddEffectToCache(LoupedeckRecievedData data)
        {
            var effect = GetLoupedeckEffect(data.Name);

            if (effect == null)
                return false;

            _cachedEffects.Add(effect);

            return true;
        }

        /// <summary>
        /// Handles names of the form "Reset" + control, for example "ResetX" becomes "X" before
        /// mapping; names without the prefix are ignored. The lookup then follows the same steps as
        /// UpdateEffect.
        /// </summary>
        public void ResetEffect(LoupedeckRecievedData data)
        {
            var preffix = "Reset";

            if (_document?.LayersManager == null)
                return;

            if (_document.LayersManager.CurrentLayer.IsHidden)
                return;

            // Checked after the hidden-layer test, so a hidden layer ignores reset input whatever
            // its name.
            if (!data.Name.StartsWith(preffix))
                return;

            var newName = data.Name.Replace(preffix, string.Empty);
            data.Name = EffectsMapping.GetEffectName(newName);
            if (_cachedEffect?.ParamName == data.Name)
            {
                _cachedEffect?.ResetValue();
                return;
            }

            _cachedEffect = GetCachedLoupedeckEffect(data.Name);
            if (_cachedEffect == null)
            {
                AddEffectToCache(data);
            }

            _cachedEffect = GetCachedLoupedeckEffect(data.Name);
            _cachedEffect?.ResetValue();
        }

        /// <summary>
        /// Polarize and HDRDenoise effects are matched by filter type plus the "Amount" parameter,
        /// whatever the requested name; every other effect matches on parameter name alone, and the
        /// first cached match wins.
        /// </summary>
        private LoupedeckEffect GetCachedLoupedeckEffect(string effectName)
        {
            LoupedeckEffect result;

            if (EffectsMapping.IsPolarizingEffect(effectName))
            {
                result = _cachedEffects.FirstOrDefault(effect => effect.FilterType == Filters.Polarize && effect.ParamName == "Amount");
            }
            else if (EffectsMapping.IsHDRDenoiseEffect(effectName))
            {
                result = _cachedEffects.FirstOrDefault(effect => effect.FilterType == Filters.HDRDenoise && effect.ParamName == "Amount");
            }
            else
            {
                result = _cachedEffects.FirstOrDefault(effect => effect.ParamName == effectName);
            }

            return result;
        }

        /// <summary>
        /// Switches the HSL view to the hue, saturation or luminance page that matches the
        /// parameter; other names leave the view unchanged.
        /// </summary>
        private void CheckHslMode(string paramName)
        {
            if (EffectsMapping.IsHueEffect(paramName))
            {
                CommandsHandler.Instance.HSLSetHueVisible();
            }
            else if (EffectsMapping.IsSaturationEffect(paramName))
            {
                CommandsHandler.Instance.HSLSetSaturationVisible();
            }
            else if (EffectsMapping.IsLuminanceEffect(paramName))
            {
                CommandsHandler.Instance.HSLSetLuminanceVisible();
            }
        }

        private LoupedeckEffect GetLoupedeckEffect(string effect)
        {
            // Only the current layer is searched; wrappers keep the document, filter name and
            // filter type so they can apply changes later.
            var filters = _document.LayersManager.CurrentLayer.FiltersGroup.Filters;
            IEffectDTO effectDTO = null;
            IFilterDTO filter;

            if (EffectsMapping.IsPolarizingEffect(effect))
            {
                filter = filters.FirstOrDefault(f => f.FilterType == Filters.Polarize);
                if (filter == null)
                    return null;

                effectDTO = GetEffectDTO(filter, "Amount");
                if (effectDTO == null)
                    return null;

                return new LoupedeckEffect(effectDTO, _document, filter.Name, filter.FilterType);
            }
            else if (EffectsMapping.IsHDRDenoiseEffect(effect))
            {
                filter = filters.FirstOrDefault(f => f.FilterType == Filters.HDRDenoise);
                if (filter == null)
                    return null;

                effectDTO = GetEffectDTO(filter, "Amount");
                if (effectDTO == null)
                    return null;

                return new LoupedeckEffect(effectDTO, _document, filter.Name, filter.FilterType);
            }
            else
            {
                // Filters are tried in list order, so when two filters expose the same parameter
                // name, the first one wins.
                foreach (var currentFilter in filters)
                {
                    effectDTO = GetEffectDTO(currentFilter, effect);

                    if (effectDTO != null)
                    {
                        return new LoupedeckEffect(effectDTO, _document, currentFilter.Name, currentFilter.FilterType);
                    }
                }
            }

            return null;
        }

        private List<IEffectDTO> GetFullListEffects(IFilterDTO filter)
        {
            // Copies the filter's own effects into a new list, so adding subfilter effects never
            // changes filter.Effects.
            var listEffects = new List<IEffectDTO>(filter.Effects);
            // A null subfilter list is allowed and gives only the top-level effects.
            if (filter.SubFilters != null)
            {
                filter.SubFilters.ForEach(sublayer =>
                {
                    listEffects.AddRange(sublayer.Effects);
                });
            }
            return listEffects;
        }

        /// <summary>
        /// Top-level effects come before subfilter effects, so a name found on both resolves to the
        /// top-level one; returns null when no effect matches.
        /// </summary>
        private IEffectDTO GetEffectDTO(IFilterDTO filter, string name)
        {
            return GetFullListEffects(filter).FirstOrDefault(e => e.ParamName == name);
        }
        #endregion Methods
    }
}
