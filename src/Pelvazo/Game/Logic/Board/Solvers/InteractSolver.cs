/*
 * Notifies the tiles involved in a move that an entity is passing, if they are IInteractable. The
 * direction runs from TileFrom towards TileTo. The source tile is notified before the destination,
 * each with a trigger type derived from the change type. The result is always false, and nothing
 * runs while the entity is being undone.
 */
using System;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Solvers
{
    public class InteractSolver : ISolver
    {
        InteractionTriggerType GetInteractionType (TileBase tile, TileChangeType type, TileBase tileFrom, TileBase tileTo)
        {
            // Enter, OnChange and OnFinish map to Move, Moving and Moved, with From or To chosen
            // by which tile is asked. The From check comes first, so it wins when both tiles are
            // the same tile. Any other change type logs a warning and falls back to MovedTo.
            if (type == TileChangeType.Enter && tileFrom == tile)
                return InteractionTriggerType.MoveFrom;

            if (type == TileChangeType.Enter && tileTo == tile)
                return InteractionTriggerType.MoveTo;

            if (type == TileChangeType.OnChange && tileFrom == tile)
                return InteractionTriggerType.MovingFrom;

            if (type == TileChangeType.OnChange && tileTo == tile)
                return InteractionTriggerType.MovingTo;

            if (type == TileChangeType.OnFinish && tileFrom == tile)
                return InteractionTriggerType.MovedFrom;

            if (type == TileChangeType.OnFinish && tileTo == tile)
                return InteractionTriggerType.MovedTo;

            Debug.LogWarning("This type of interaction is unknown");
            return InteractionTriggerType.MovedTo;
        }

        public bool Solve(EntityBase entity, TileChangedEventArgs e)
        {
            IMemento memento = entity as IMemento;
            if(memento != null){
                if(memento.IsMemento){
                    return false;
                }
            }
            
            // e.TileFrom must be non-null here, since it is dereferenced without a check.
            Direction movement = e.TileFrom.GetDirection(e.TileTo);

            InteractionTriggerType interactionTypeFrom = GetInteractionType(e.TileFrom, e.Type, e.TileFrom, e.TileTo);
            IInteractable sourceFrom = e.TileFrom as IInteractable;

            if (sourceFrom != null)
                sourceFrom.Interact(entity, movement, interactionTypeFrom);

            InteractionTriggerType interactionTypeTo = GetInteractionType(e.TileTo, e.Type, e.TileFrom, e.TileTo);
            IInteractable sourceTo = e.TileTo as IInteractable;

			if (sourceTo != null)
				sourceTo.Interact(entity, movement, interactionTypeTo);

			return false;
        }
    }
}
