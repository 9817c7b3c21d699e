using System.Collections.Generic;

namespace CyraTo
{
	public partial class MiplAdjustmentLayer
	{
		/// <summary>
		/// An adjustment layer with no effects yet; the id names it in the processor.
		/// </summary>
		public unsafe MiplAdjustmentLayer(uint id)
		{
			_adjustmentLayer = new AdjustmentLayerHandle((global::mipl.AdjustmentLayer*)MiplNative.CreateLayer(id, null));
			_effects = new List<MiplEffect>();
			_id = id;
		}

		internal unsafe global::mipl.BaseLayer* GetNativeLayer()
		{
			return (global::mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection();
		}

		public void AddEffect(MiplEffect effect)
		{
			_effects.Add(effect);
		}

		/// <summary>
		/// Removes and disposes the effect; false when the layer does not hold it.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool RemoveEffect(MiplEffect effect)
		{
			if (!_effects.Remove(effect))
			{
				return false;
			}
			effect.Dispose();
			return true;
		}

		/// <summary>
		/// A layer of its own with the same values, a copy of the mask and copies of the effects.
		/// </summary>
		internal unsafe MiplAdjustmentLayer Copy()
		{
			MiplAdjustmentLayer copy = new MiplAdjustmentLayer(new AdjustmentLayerHandle((global::mipl.AdjustmentLayer*)MiplNative.CopyLayer(GetNativeLayer())), _id);
			foreach (MiplEffect effect in _effects)
			{
				copy._effects.Add(effect.Copy());
			}
			return copy;
		}

		private MiplAdjustmentLayer(AdjustmentLayerHandle adjustmentLayer, uint id)
		{
			_adjustmentLayer = adjustmentLayer;
			_effects = new List<MiplEffect>();
			_id = id;
		}
	}
}
