namespace Pelvazo.Game.Logic.Board
{
    /// <summary>
    /// Board steps per direction: Up is +Y and Right is +X, as in Floor.GetNeighbors.
    /// </summary>
    public static class DirectionExtensions
    {
        public static int GetXModifier(this Direction direction)
        {
            return direction == Direction.Right ? 1 : direction == Direction.Left ? -1 : 0;
        }

        public static int GetYModifier(this Direction direction)
        {
            return direction == Direction.Up ? 1 : direction == Direction.Down ? -1 : 0;
        }

        public static Direction Opposite(this Direction direction)
        {
            return (Direction)(((int)direction + 2) % 4);
        }

        /// <summary>
        /// The next direction clockwise: Up, Right, Down, Left, then Up again.
        /// </summary>
        public static Direction Next(this Direction direction)
        {
            return (Direction)(((int)direction + 1) % 4);
        }

        public static Direction Rand()
        {
            return (Direction)UnityEngine.Random.Range(0, 4);
        }
    }
}
