// Outside namespaces the game's files import but use nothing from (plug-ins of the Unity project
// that are not needed here): declared empty so the `using` lines compile.
namespace Kakera { }
namespace igaworks { }
namespace com.jaltano.net { }
namespace Ticker { }
namespace ProtocolEnums { }
namespace MaxyGames { }
namespace Loader { }
namespace I2.Loc { }
namespace ExcelInfo { }
namespace CookLib { }
