// Namespaces that the entity files name in using lines only; nothing in them is used.
namespace Constants
{
    internal static class NamespaceHolder { }
}

namespace Pelvazo.Game.Logic.Board.World
{
    internal static class NamespaceHolder { }
}

namespace Pelvazo.Game.Logic.Board.Games
{
    internal static class NamespaceHolder { }
}

namespace Pelvazo.Game.Logic.Board.Entities.Heroes
{
    internal static class NamespaceHolder { }
}

namespace Pelvazo.Game.Logic.Board.Entities.Props
{
    internal static class NamespaceHolder { }
}
