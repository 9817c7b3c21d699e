/*
 * Pairs a layer ID with a name; the private setters keep both fixed after construction.
 */
namespace Common.Core.DataModels.Parameters
{
    public class LayerNameChangedParameters
    {
        public uint LayerId { get; private set; }
        public string Name { get; private set; }

        public LayerNameChangedParameters(
            uint layerId,
            string name)
        {
            LayerId = layerId;
            Name = name;
        }
    }
}
