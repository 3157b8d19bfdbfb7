/*
 * Builds the walk as one linear local move per path tile, appended to the base sequence so the
 * steps play in path order. Each step tells the entity about the tile change as it goes, passing
 * the tile left, the tile reached and the following tile. An entity that is not IMovable gets a
 * warning and no steps.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Ui.TweenerUi {
    /// <summary>
    /// Walks the entity along its path one tile at a time, driving the logic's tile change for each
    /// step: StartChangeTile on start, ChangeTile halfway, FinishChangeTile on completion.
    /// </summary>
    public class WalkTween : TweenerBase
    {
        private Transform transform;
        private EntityBase entity;
        private List<TileBase> moves;

        public WalkTween(Transform transform, EntityBase entity, List<TileBase> moves)
        {
            this.transform = transform;
            this.entity = entity;
            this.moves = moves;
        }

        public override void Start()
        {
            var movableEntity = entity as IMovable;
            if (movableEntity == null)
            {
                Debug.LogWarning("Try to move a not movable entity");
                return;
            }
            // One step takes 1 / (Speed * SpeedBoost) s; a zero boost counts as none.
            float boost = movableEntity.SpeedBoost > 0 ? movableEntity.SpeedBoost : 1f;
            // For example, Speed 2 with a boost of 0 gives 1 / (2 * 1) = 0.5 s per step.
            float duration = 1f / (movableEntity.Speed * boost);
            for (int i = 0; i < moves.Count; i++)
            {
                // The following path tile is passed along, or null for the last step.
                currentSequence.Append(CreateStep(movableEntity, moves[i], i + 1 < moves.Count ? moves[i + 1] : null, duration));
            }
        }

        private Tweener CreateStep(IMovable movableEntity, TileBase tile, TileBase next, float duration)
        {
            Vector3 pos = new Vector3(tile.X * BoardUi.TILEWIDTH, tile.Y * BoardUi.TILEHEIGHT, 0f);
            TileBase previousTile = null;
            bool alreadyTriggered = false;
            float dT = 0f;

            return transform.DOLocalMove(pos, duration).SetEase(Ease.Linear)
                .OnStart(() => {
                    // Read when the step starts, not when it is built, because earlier steps have
                    // changed entity.Tile by then.
                    previousTile = entity.Tile;
                    movableEntity.StartChangeTile(previousTile, tile, next);
                    OnStepStarted();
                })
                .OnUpdate(() => {
                    // Frame time is summed per step; with a 0.5 s step, ChangeTile fires once dT
                    // reaches 0.25, and alreadyTriggered keeps it to once.
                    dT += Time.deltaTime;
                    if (dT >= duration / 2 && !alreadyTriggered)
                    {
                        movableEntity.ChangeTile(previousTile, tile, next);
                        OnStepUpdated();
                        alreadyTriggered = true;
                    }
                })
                .OnComplete(() => {
                    // A step too short for an update still changes the tile before it finishes.
                    if (!alreadyTriggered)
                    {
                        movableEntity.ChangeTile(previousTile, tile, next);
                        OnStepUpdated();
                        alreadyTriggered = true;
                    }
                    OnStepCompleted();
                    // FinishChangeTile comes after the StepCompleted listeners have run.
                    movableEntity.FinishChangeTile(previousTile, tile, next);
                });
        }
    }
}
