using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using System.Collections.Generic;

namespace Pelvazo.Game.Logic.Controllers.AI
{
public class AIWitchController : AIController
{
    /// <summary>
    /// Set on every pick; TileChangeFinished reads it to know whether to compare X or Y with the
    /// character.
    /// </summary>
    private Direction pickDirection;

    public AIWitchController(AIManager manager, EntityBase entity) : base(manager, entity)
    {

    }

    protected override void TileChangeFinished(object sender, TileChangedEventArgs e)
    {
        if (Entity is not IMovable entity) return;

        var charEntity = aiManager.CharacterEntity;

        //Witch stop shooting bolts when she's in the same line with the character
        if (pickDirection.GetXModifier() != 0)
        {
            int entityX = Entity.Tile.X;
            int characterX = charEntity.Tile.X;
            if (entityX == characterX)
            {
                entity.Stop();
            }
        }
        else
        {
            int entityY = Entity.Tile.Y;
            int characterY = charEntity.Tile.Y;
            if (entityY == characterY)
            {
                entity.Stop();
            }
        }
    }

    /*
     * To determine the witch's direction
     * compare the count of tiles she can move on each axis.
     */
    protected override Direction PickDirectionAtOffset(int offset = 0)
    {
        var soldier = Entity as Soldier;
        var mainEntity = aiManager.CharacterEntity;
        int selfX = Entity.Tile.X;
        int mainX = mainEntity.Tile.X;

        // Equal X still yields SOUTH_WEST, but WitchMoveTiles then returns an empty list, so this
        // axis counts as 0 tiles.
        var xDirection = (selfX >= mainX) ? Direction.SOUTH_WEST : Direction.NORTH_EAST;
        var xMoveTiles = WitchMoveTiles(xDirection);

        int selfY = Entity.Tile.Y;
        int mainY = mainEntity.Tile.Y;
        var yDirection = (selfY >= mainY) ? Direction.SOUTH_EAST : Direction.NORTH_WEST;
        var yMoveTiles = WitchMoveTiles(yDirection);

        // Ties go to the Y axis. Otherwise the axis with more reachable tiles wins, e.g. 2 on X
        // and 3 on Y picks yDirection.
        if (xMoveTiles.Count <= yMoveTiles.Count)
        {
            pickDirection = yDirection;
            return yDirection;
        }
        else
        {
            pickDirection = xDirection;
            return xDirection;
        }
    }

    public List<TileBase> WitchMoveTiles(Direction movement)
    {
        var soldier = Entity as Soldier;
        var mainEntity = aiManager.CharacterEntity;

        // If at main entity X on X and there is a move on the X axis - cancel!
        if (movement.GetXModifier() != 0 && soldier.Tile.X == mainEntity.Tile.X)
            return new List<TileBase>();

        // If at main entity Y on Y and there is a move on the Y axis - cancel!
        if (movement.GetYModifier() != 0 && soldier.Tile.Y == mainEntity.Tile.Y)
            return new List<TileBase>();

        var directionTiles = soldier.GetCanEnterTiles(movement);
        int finalTileIndex = 0;

        foreach (var final in directionTiles)
        {
            // If at main entity X and there is a move on this axis - cancel!
            if (movement.GetXModifier() != 0 && final.X == mainEntity.Tile.X)
            {
                finalTileIndex++;
                break;
            }

            // If at main entity Y and there is a move on this axis - cancel!
            if (movement.GetYModifier() != 0 && final.Y == mainEntity.Tile.Y)
            {
                finalTileIndex++;
                break;
            }

            // If too close to special tiles - cancel!
            if (final.Type == TileType.Pitfall
                || final.Type == TileType.Spring
                || final.Type == TileType.Tunnel
                || final.Type == TileType.MovingTunnel
                || final.Type == TileType.Switch
                || (final.Type == TileType.Wall && !(final as Wall).Passable))
            {
                break;
            }

            // Check entities on final tile
            bool blocked = false;
            foreach (var entity in final.Entities)
            {
                // If Luggage - cancel!
                if (entity.Type == EntityType.Luggage)
                {
                    blocked = true;
                    break;
                }
            }

            if (blocked)
            {
                break;
            }

            // Add final to sum of final tiles
            finalTileIndex++;
        }

        // If there are less final tiles then direction tiles
        if (finalTileIndex < directionTiles.Count)
        {
            // Get final tiles range
            directionTiles.RemoveRange(finalTileIndex, directionTiles.Count - finalTileIndex);
        }

        return directionTiles;
    }

    protected override void OnMoveFinished(bool manual = false)
    {
        if (Entity is IRotatable rotatable)
        {
            // Picking here also refreshes pickDirection, so later tile checks use the newly chosen
            // axis.
            rotatable.Rotate(PickDirectionAtOffset());
        }

        base.OnMoveFinished(manual);
    }
}
}
