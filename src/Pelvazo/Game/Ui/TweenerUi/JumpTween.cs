/*
 * Moves an entity's transform in a straight line to a destination tile and tells the entity about
 * the tile change in three phases. CreateJump builds one linear local-move tween whose callbacks
 * call StartChangeTile at the start, ChangeTile once partway through and FinishChangeTile at the
 * end, interleaved with the inherited step callbacks. Entities that do not implement IMovable get
 * a warning and no tween.
 */
using DG.Tweening;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Ui.TweenerUi {
    public class JumpTween : TweenerBase
    {
        private Transform transform;
        private EntityBase entity;
        private TileBase destination;
        private int distance;
        private float duration;

        public JumpTween(Transform transform, EntityBase entity, TileBase destination, int distance, float duration)
        {
            this.transform = transform;
            this.entity = entity;
            this.destination = destination;
            this.distance = distance;
            this.duration = duration;
        }

        public override void Start()
        {
            currentSequence.Append(CreateJump(destination, distance, duration));
        }

        private Tweener CreateJump(TileBase tile, int distance, float duration)
        {
            // Grid coordinates become a local position by multiplying them by BoardUi's tile width
            // and height.
            Vector3 pos = new Vector3(tile.X * BoardUi.TILEWIDTH, tile.Y * BoardUi.TILEHEIGHT, 0f);
            IMovable movableEntity = entity as IMovable;
            if(movableEntity == null)
            {
                Debug.LogWarning("Try to move a not movable entity");
                return null;
            }

            TileBase previousTile = null;
            bool alreadyTriggered = false;
            float dT = 0f;
            // The switch point is scaled by the jump length: a duration of 0.6 over a distance of
            // 2 gives 0.4, while a distance of 0 gives 0, so the switch happens on the first
            // update.
            float middleDuration = (duration * distance) / (distance + 1);

            return transform.DOLocalMove(pos, duration).SetEase(Ease.Linear)
                .OnStart(() => {
                    // Read when the tween starts, not when it is built, so it reflects the tile
                    // the entity occupies at play time.
                    previousTile = entity.Tile;
                    movableEntity.StartChangeTile(previousTile, tile);
                    OnStepStarted();
                })
                .OnUpdate(() => {
                    dT += Time.deltaTime;
                    if (dT >= middleDuration && !alreadyTriggered)
                    {
                        movableEntity.ChangeTile(previousTile, tile);
                        OnStepUpdated();
                        alreadyTriggered = true;
                    }
                })
                .OnComplete(() => {                    
                    OnStepCompleted();
                    movableEntity.FinishChangeTile(previousTile, tile);
                });
        }
    }

}
