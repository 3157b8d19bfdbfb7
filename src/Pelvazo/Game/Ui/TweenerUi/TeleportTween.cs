/*
 * Moves an entity's transform to a destination tile as a teleport, after a half-second delay and
 * over a fixed one-second linear move. The ITeleportable entity gets StartChangeTile when the move
 * starts, ChangeTile once at the halfway point, and FinishChangeTile after OnStepCompleted at the
 * end. Entities that do not implement ITeleportable get a warning and no tween.
 */
using DG.Tweening;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Ui.TweenerUi {
    public class TeleportTween : TweenerBase
    {
        private Transform transform;
        private EntityBase entity;
        private TileBase destination;

        public TeleportTween(Transform transform, EntityBase entity, TileBase destination)
        {
            this.transform = transform;
            this.entity = entity;
            this.destination = destination;
        }

        public override void Start()
        {
            currentSequence.Append(CreateTeleport(destination));
        }

        private Tweener CreateTeleport(TileBase tile)
        {
            Vector3 pos = new Vector3(tile.X * BoardUi.TILEWIDTH, tile.Y * BoardUi.TILEHEIGHT, 0f);
            ITeleportable teleportableEntity = entity as ITeleportable;
            if (teleportableEntity == null)
            {
                Debug.LogWarning("Try to teleport a not teleportable entity");
                return null;
            }

            TileBase previousTile = null;
            bool alreadyTriggered = false;
            float dT = 0f;
            // The duration is fixed regardless of distance, and the tile switch below happens once
            // 0.5 seconds of frame time have been summed.
            float duration = 1f;

            return transform.DOLocalMove(pos, duration).SetEase(Ease.Linear)
                .SetDelay(0.5f)
                .OnStart(() => {
                    // Captured at the start, so the tile is the one the entity occupies when the
                    // teleport begins rather than when it was queued.
                    previousTile = entity.Tile;
                    teleportableEntity.StartChangeTile(previousTile, tile);
                    OnStepStarted();
                })
                .OnUpdate(() => {
                    dT += Time.deltaTime;
                    if (dT >= duration / 2 && !alreadyTriggered)
                    {
                        teleportableEntity.ChangeTile(previousTile, tile);
                        OnStepUpdated();
                        alreadyTriggered = true;
                    }
                })
                .OnComplete(() => {
                    OnStepCompleted();
                    teleportableEntity.FinishChangeTile(previousTile, tile);
                });
        }
    }

}
