/*
 * Tree node pairing a layer with its child nodes.
 */
using System.Collections.Generic;

namespace CyraTo
{
	public class LayerWrapper
	{
		public List<LayerWrapper> Child;

		public IMiplBaseLayer Layer;
	}
}
