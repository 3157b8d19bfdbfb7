// Namespaces that files only name in a `using` line; nothing in them is used.
namespace Constants { }
namespace Pelvazo.Game.Logic.Board.World { }
namespace Pelvazo.Game.Logic.Board.Games { }
namespace Pelvazo.Game.Logic.Board.Entities.Heroes { }
namespace Pelvazo.Game.Logic.Board.Entities.Props { }
namespace Weltanix { }
namespace Messaging { }
namespace Pelvazo.Common.Message { }
namespace Pelvazo.Data { }
namespace Pelvazo.LoadScene.Ui { }
namespace Pelvazo.Master { }
namespace Pelvazo.TryMoveDevice.Ui { }
namespace Pelvazo.Utils { }
namespace UnityEngine.UI.Extensions { }
namespace UniRx.Triggers { }
