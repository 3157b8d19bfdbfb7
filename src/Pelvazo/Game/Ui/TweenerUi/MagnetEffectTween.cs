/*
 * Pulls an entity's transform to a destination tile while spinning it, as a magnet death
 * animation. The move is linear and its length grows with tile distance. During the move, the
 * entity's orientation advances to its next value at a fixed interval, and each turn calls
 * OnStepUpdated. It calls no tile-change methods on the entity, and entities that do not implement
 * IRotatable get a warning and no tween.
 */
using DG.Tweening;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Ui.TweenerUi {
        public class MagnetEffectTween : TweenerBase
        {
            private Transform transform;
            private EntityBase entity;
            private TileBase destination;

            public MagnetEffectTween(Transform transform, EntityBase entity, TileBase destination)
            {
                this.transform = transform;
                this.entity = entity;
                this.destination = destination;
            }

            public override void Start()
            {
                currentSequence.Append(CreateMagnetDeath(destination));
            }

            private Tweener CreateMagnetDeath(TileBase tile)
            {
                Vector3 pos = new Vector3(tile.X * BoardUi.TILEWIDTH, tile.Y * BoardUi.TILEHEIGHT, 0f);
                IRotatable rotatable = entity as IRotatable;
                if (rotatable == null)
                {
                    Debug.LogWarning("Try to rotate a not rotatable entity");
                    return null;
                }

                float dT = 0f;
                // The duration is the distance divided by 1.5, so a distance of 3 takes 2 seconds;
                // the distance is measured from the entity's tile when the tween is built.
                float relatedTimeDuration = entity.Tile.Distance(tile) / 1.5f;
                Debug.Log("Create Magnet Death Animation: " + entity.Tile.Distance(tile));
                return transform.DOLocalMove(pos, relatedTimeDuration).SetEase(Ease.Linear)
                    .OnStart(() => {
                        OnStepStarted();
                    })
                    .OnUpdate(() => {
                        dT += Time.deltaTime;
                        // Each time more than 0.1 seconds have accumulated, the timer resets to
                        // zero and the entity turns one orientation step. Any time past 0.1 in
                        // that frame is discarded, so turns come slightly less often than every
                        // 0.1 seconds.
                        if (dT > 0.1f) { dT = 0f; rotatable.Rotate(rotatable.Orientation.Next()); OnStepUpdated(); }

                    })
                    .OnComplete(() => {
                        OnStepCompleted();
                    });
            }
        }

}
