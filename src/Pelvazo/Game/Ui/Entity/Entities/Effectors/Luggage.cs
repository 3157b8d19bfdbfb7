/*
 * Drives the on-screen movement of a luggage entity from the logic entity's events.
 * RegisterInterfaces subscribes to move, pause, stop, damage and memento events. A move starts a
 * WalkTween that is kept in tweener, while pause, stop and undo kill that tween and snap the
 * transform to the entity's current tile. When a walk ends, whether it completes or is snapped,
 * Stop is called on the logic entity, and when a walk begins a dust cloud is spawned.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities.Effectors;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Ui.TweenerUi;
using Pelvazo.Game.Ui.Audio;

namespace Pelvazo.Game.Ui.Entity.Entities.Effectors
{
	public class Luggage : EntityUi
	{
		public GameObject dustCloudPrefab;

		/// <summary>
		/// Only one tween runs at a time; every handler that starts or snaps motion calls
		/// CleanTweener first.
		/// </summary>
		protected TweenerBase tweener;

		protected virtual void SetAnimatorState(string state, bool value)
		{
		}

		private void CleanTweener()
		{
			if (tweener == null)
			{
				return;
			}

			tweener.Kill(false);
			// Dropping the reference after the kill makes a second call return early.
			tweener = null;
		}

		private void Damaged(object sender, DamageEventArgs damageEvent)
		{
		}

		private void Move(object sender, MovedEventArgs e)
		{
			// An empty move list leaves any running tween untouched.
			if (e.Moves.Count == 0)
			{
				return;
			}

			CleanTweener();

			var walk = new WalkTween(transform, Entity, e.Moves);
			walk.SequenceStarted += MoveAnimationStarted;

			walk.SequenceFinished += MoveAnimationFinished;

			tweener = walk;
			tweener.Start();
		}

		private void Pause(object sender, StoppedEventArgs e)
		{
			CleanTweener();

			// Tile coordinates are scaled by tile size: tile (2, 3) gives (2 * TILEWIDTH, 3 *
			// TILEHEIGHT, 0).
			var destination = new Vector3(Entity.Tile.X * BoardUi.TILEWIDTH, Entity.Tile.Y * BoardUi.TILEHEIGHT, 0);

			// A zero duration makes the transform land at once instead of animating.
			transform.DOLocalMove(destination, 0);

			// Going through the finish handler makes a paused walk end the same way a completed
			// one does, including the Stop call on the entity.
			MoveAnimationFinished(sender, EventArgs.Empty);
		}

		private void Stop(object sender, StoppedEventArgs e)
		{
			Pause(sender, e);
		}

		protected void MoveAnimationStarted(object sender, EventArgs e)
		{
			SetAnimatorState("Walk", true);

			// The cloud is parented to the luggage's parent and placed at the luggage's world
			// position, so it does not move with the luggage.
			var dustCloud = UnityEngine.Object.Instantiate(dustCloudPrefab);
			dustCloud.transform.SetParent(this.transform.parent, false);
			dustCloud.transform.position = this.transform.position;

		}

		protected void MoveAnimationFinished(object sender, EventArgs e)
		{
			SetAnimatorState("Walk", false);

			var movable = Entity as IMovable;
			if (movable == null)
			{
				return;
			}

			movable.Stop();
		}

		private void Memento(object sender, DidMementoEventArgs e)
		{
			Debug.Log(ToString() + " recieved teleport event");

			CleanTweener();

			// The cast gives null if the memento data is some other kind.
			var mData = e.MementoData as MoveMemento;

			var destination = new Vector3(Entity.Tile.X * BoardUi.TILEWIDTH, Entity.Tile.Y * BoardUi.TILEHEIGHT, 0);

			// The view jumps to the restored tile with no animation, then reports back through
			// UndoFinished.
			transform.DOLocalMove(destination, 0);

			var memento = Entity as IMemento;
			memento.UndoFinished(mData);
		}

		protected override void RegisterInterfaces()
		{
			base.RegisterInterfaces();

			var move = Entity as IMovable;
			if (move != null)
			{
				move.Moved += Move;
				move.Paused += Pause;
				move.Stopped += Stop;
			}

			var damageable = Entity as IDamageable;
			if (damageable != null)
			{
				damageable.Damaged += Damaged;
			}

			var memento = Entity as IMemento;
			if (memento != null)
			{
				memento.Memento += Memento;
			}
		}

		/// <summary>
		/// This must stay the mirror of RegisterInterfaces, or the view keeps receiving the
		/// entity's events.
		/// </summary>
		protected override void DeregisterInterfaces()
		{
			base.DeregisterInterfaces();

			var move = Entity as IMovable;
			if (move != null)
			{
				move.Paused -= Pause;
				move.Moved -= Move;
				move.Stopped -= Stop;
			}

			var damageable = Entity as IDamageable;
			if (damageable != null)
			{
				damageable.Damaged -= Damaged;
			}

			var memento = Entity as IMemento;
			if (memento != null)
			{
				memento.Memento -= Memento;
			}
		}

		public override string ToString()
		{
			return string.Format("[LuggageUi]");
		}
	}
}
