/*
 * Animates an entity's view sliding linearly to a destination tile's board position over 0.1
 * seconds, driving the entity's teleport-style tile change alongside. The change starts when the
 * tween starts, the logical switch fires once halfway through, and the change finishes on
 * completion, each phase raising the matching step callback. Start appends this single tween to
 * the inherited sequence.
 */
using DG.Tweening;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Ui.TweenerUi {
    public class RestoreTween : TweenerBase {
        private Transform transform;
        private EntityBase entity;
        private TileBase destination;
        
        public RestoreTween(Transform transform, EntityBase entity, TileBase destination) {
            this.transform = transform;
            this.entity = entity;
            this.destination = destination;
        }
        
        public override void Start() {
            currentSequence.Append(CreateRestore(destination));
        }
        
        private Tweener CreateRestore(TileBase tile) {
            var endPosition = new Vector3(tile.X * BoardUi.TILEWIDTH, tile.Y * BoardUi.TILEHEIGHT, 0);
            var teleportableEntity = entity as ITeleportable;

            // Entities that are not ITeleportable get no tween, and null is returned instead.
            if (teleportableEntity == null) {
                Debug.LogWarning("Try to teleport a not teleportable entity");
                return null;
            }

            TileBase previousTile = null;
            bool alreadyTriggered = false;

            float dT = 0;
            float duration = 0.1f;

            return transform.DOLocalMove(endPosition, duration, snapping: false)
                .SetEase(Ease.Linear)
                .OnStart(() => {
                        // Read when the tween starts, not at construction, so the source is the
                        // entity's tile at the moment the move begins.
                        previousTile = entity.Tile;
                        teleportableEntity.StartChangeTile(previousTile, tile, null);
                        OnStepStarted();
                    }
                )
                .OnUpdate(() => {
                        dT += Time.deltaTime;
                        // Elapsed frame time is summed, so the switch fires on the first frame at
                        // or past 0.05 seconds; the flag keeps it from repeating.
                        if (!alreadyTriggered && dT >= (duration / 2)) {
                            teleportableEntity.ChangeTile(previousTile, tile, null);
                            OnStepUpdated();
                            alreadyTriggered = true;
                        }
                    }
                )
                .OnComplete(() => {
                        OnStepCompleted();
                        teleportableEntity.FinishChangeTile(previousTile, tile, null);
                    }
                );
        }
    }
}
