// Namespaces that the game's files name in a `using` but that hold none of the types the game
// uses (those are in the global namespace). An empty declaration is all a `using` needs.
namespace AE.Platform { }
namespace AirportEntities { }
namespace AssetManagerPackage { }
namespace BlueSquareRALTAVEL { }
namespace BRAROZA.Callbacks { }
namespace BRAROZA.Datastore.Data { }
namespace DictonaryExtensions { }
namespace FenviTro.Patterns.Memento { }
namespace GameplayLayers { }
namespace GRP { }
namespace JalteVex.Garvavik.UI { }
namespace JalteVex.Garvavik.Util { }
namespace RALTAVEL.Sim.RenderToTexture { }
namespace Story { }
