// The wrapper's namespaces of engine entities and presets; the files of Common.Core name them in
// using directives, and nothing of them is called.
namespace CyraTo.Entities
{
}

namespace CyraTo.Entities.Presets
{
}
