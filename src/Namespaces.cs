// Namespaces that src files name in a `using` but take nothing from; declared empty so those directives bind.
namespace Brateto.Network.Response {}
namespace Brateto.UI {}
namespace Brateto.ErrorHandler {}
namespace Brateto.Linq {}
namespace BratetoUnity.Network.Packet {}
namespace BratetoUnity.Jarvis {}
namespace Protocol {}
namespace GameResource {}
namespace p31.chart {}
namespace p31.character {}
namespace p31.contents {}
namespace p31.global {}
