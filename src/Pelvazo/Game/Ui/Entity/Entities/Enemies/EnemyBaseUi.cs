/*
 * Base view for enemies that turns the logic entity's move, jump, teleport, damage, rotate and
 * undo events into tweens, animator flags and sound effects. Each action kills the current tween
 * held in tweener and builds a new one. When that tween ends, the view calls back into the entity
 * (Stop, JumpFinish, TeleportFinish) so the logic can go on. The dead flag is set once in Kill;
 * after that it stops tween cleanup and pins the sprites' sort order. Subclasses supply the
 * animator and sprites and may override SetAnimatorState and OnRotate.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities.Effectors;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Ui.TweenerUi;
using Pelvazo.Game.Ui.Audio;
using Pelvazo.Game.Logic.Board.Effects;
using SolnoTec;

namespace Pelvazo.Game.Ui.Entity.Entities.Enemies
{
	public class EnemyBaseUi : EntityUi
	{
		/// <summary>
		/// This is set only in Kill; once it is true, CleanTweener returns early and SetLayer uses
		/// the fixed order 1000.
		/// </summary>
		private bool dead = false;

		protected TweenerBase tweener;

		protected Animator animator;

		/// <summary>
		/// Subclasses fill this in; while it is null, SetLayer does nothing beyond the base call.
		/// </summary>
		protected SpriteRenderer[] sprites;

		public override void SetLayer()
		{
			base.SetLayer();

			if (sprites == null)
				return;

			// Each step down the Y axis lowers the order by 100, so Y = 3 gives 700 and Y = 2
			// gives 800, and higher-Y rows draw behind lower-Y ones.
			int layer = 1000 - Entity.Tile.Y * 100;

			if (dead)
				layer = 1000;

			foreach (var sprite in sprites)
				sprite.sortingOrder = layer + sprite.sortingOrder % 100;
		}

		protected virtual void SetAnimatorState(string state, bool value)
		{
			if (animator != null)
			{
				animator.SetBool(state, value);
			}
		}

		private void CleanTweener()
		{
			// After death, the current tween is no longer killed here.
			if (dead==true)
				return;

			if (tweener == null)
			{
				return;
			}

			tweener.Kill(false);

			tweener = null;
		}

		protected virtual void OnRotate(object sender, EventArgs e)
		{
		}

		private void Damaged(object sender, DamageEventArgs damageEvent)
		{
			Debug.Log(damageEvent);

			var enemy = Entity as EnemyBase;

			// The bump sound plays on every hit, lethal or not.
			AudioPlay("bump_01", AudioStructType.SFX);

			if (enemy.HP <= 0)
			{
				// The view is killed first, from the damage event, and then the logic entity.
				this.Kill (damageEvent);
				enemy.Kill();
			}
		}

		private void Kill (DamageEventArgs args)
		{
			if (dead==true)
				return;
			
			CleanTweener ();

			dead = true;
			SetLayer();

			// Only a MagnetEffect whose origin is a Magnet gets the pull-in animation; any other
			// attacker destroys the entity at once.
			var attacker = args.Attacker as MagnetEffect;

			if (attacker!=null && attacker.EffectOrigin is Magnet)
				KilledByMagnet (attacker);
			else
				Entity.Destroy (null);
		}

		private void KilledByMagnet(MagnetEffect effect)
		{
			CleanTweener ();

			AudioPlay ("blackhole_01", AudioStructType.SFX);

			var magnet = effect.EffectOrigin as Magnet;

			if (magnet==null)
			{
				Debug.LogWarning ("This magnet effect is not triggered by a magnet");
				return;
			}

			var magnetEffectTween = new MagnetEffectTween (transform, Entity, magnet.Tile);
			magnetEffectTween.SequenceStarted += MoveAnimationStarted;
			// When the pull tween ends, a 0.15 timer delays DestroyAfterDelay, which plays the
			// fall sound and destroys the entity.
			magnetEffectTween.SequenceFinished += (sender,e)=> 
			{
				Task timer = new TimerTask(0.15f);
				timer.Finished += DestroyAfterDelay;
				timer.Start();
			};

			tweener = magnetEffectTween;
			tweener.Start();
		}

		private void StartDestroyDelay (object sender, EventArgs e)
		{
			Task timer = new TimerTask(0.15f);
			timer.Finished += DestroyAfterDelay;
			timer.Start();
		}

		private void DestroyAfterDelay (bool manual)
		{
			AudioPlay ("pitfall_01", AudioStructType.SFX);

			Entity.Destroy(null);
		}

		private void OnGamePause()
		{
			// The tween is paused but kept, so OnGameResume can continue it.
			if (tweener != null)
			{
				tweener.Pause();
			}
		}
		private void OnGameResume()
		{
			if (tweener != null)
			{
				tweener.Resume();
			}
		}

		private void Move(object sender, MovedEventArgs e)
		{
			// Null arguments, a null list or an empty list all leave the current tween running.
			if (e == null || e.Moves == null || e.Moves.Count == 0)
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

			// The view snaps to the entity's tile at once, so tile (4, 1) becomes (4 * TILEWIDTH,
			// 1 * TILEHEIGHT, 0), and the walk then ends as if it had completed.
			var destination = new Vector3(Entity.Tile.X * BoardUi.TILEWIDTH, Entity.Tile.Y * BoardUi.TILEHEIGHT, 0);

			transform.DOLocalMove(destination, 0);

			MoveAnimationFinished(sender, EventArgs.Empty);
		}

		private void Stop(object sender, StoppedEventArgs e)
		{
			Pause(sender, e);
			// A stop is a pause followed by the stop sound.
			AudioPlay("stop_01", AudioStructType.SFX);
		}

		protected void MoveAnimationStarted(object sender, EventArgs e)
		{
			SetAnimatorState("Walk", true);
		}

		protected void MoveAnimationFinished(object sender, EventArgs e)
		{
			SetAnimatorState("Walk", false);

			var movable = Entity as IMovable;
			if (movable == null)
			{
				return;
			}

			// This tells the logic entity the walk is over; Pause also reaches here, so a paused
			// walk ends in Stop as well.
			movable.Stop();
		}

		private void Jump(object sender, JumpEventArgs e)
		{
			CleanTweener();

			JumpTween jump = null;
			// A full jump passes 1f to JumpTween and a short jump passes 0.5f. Each type has its
			// own start handler and finish handler, and the finish is tied to StepCompleted rather
			// than SequenceFinished.
			if (e.JumpType == JumpEventArgs.Type.Jump)
			{
				jump = new JumpTween(transform, Entity, e.Tile, e.Distance, 1f);
				jump.SequenceStarted += JumpAnimationStarted;
				jump.StepCompleted += JumpAnimationFinished;
			}
			else if (e.JumpType == JumpEventArgs.Type.JumpShort)
			{
				jump = new JumpTween(transform, Entity, e.Tile, e.Distance, 0.5f);
				jump.SequenceStarted += JumpShortAnimationStarted;
				jump.StepCompleted += JumpShortAnimationFinished;
			}

			tweener = jump;
			tweener.Start();
		}

		private void Jumped(object sender, EventArgs e)
		{
			CleanTweener();

			// Jumped ends any jump tween early by snapping to the tile and then running the
			// full-jump finish.
			var destination = new Vector3(Entity.Tile.X * BoardUi.TILEWIDTH, Entity.Tile.Y * BoardUi.TILEHEIGHT, 0);
			transform.DOLocalMove(destination, 0);

			JumpAnimationFinished(sender, EventArgs.Empty);
		}

		protected void JumpAnimationStarted(object sender, EventArgs e)
		{
			SetAnimatorState("Jump", true);
			AudioPlay("jump_01", AudioStructType.SFX);
		}

		protected void JumpShortAnimationStarted(object sender, EventArgs e)
		{
			if (animator != null)
			{
				// The short jump plays the animator at double speed, and
				// JumpShortAnimationFinished sets the speed back to 1.
				animator.speed = 2;
			}
			SetAnimatorState("JumpShort", true);
			AudioPlay("jump_01", AudioStructType.SFX);
		}

		protected void JumpAnimationFinished(object sender, EventArgs e)
		{
			SetAnimatorState("Jump", false);

			var jumpable = Entity as IJumpable;
			if (jumpable != null)
			{
				// This lets the logic entity go on after the landing.
				jumpable.JumpFinish();
			}
		}

		protected void JumpShortAnimationFinished(object sender, EventArgs e)
		{
			if (animator != null)
			{
				animator.speed = 1;
			}
			SetAnimatorState("JumpShort", false);

			var jumpable = Entity as IJumpable;
			if (jumpable != null)
			{
				jumpable.JumpFinish();
			}
		}


		private void Teleport(object sender, TeleportingEventArgs e)
		{
			CleanTweener();

			var teleport = new TeleportTween(transform, Entity, e.Tile);
			teleport.SequenceStarted += TeleportAnimationStarted;
			teleport.SequenceFinished += TeleportAnimationFinished;

			tweener = teleport;
			tweener.Start();
		}

		private void Teleported(object sender, EventArgs e)
		{
			CleanTweener();

			// The view snaps to the tile once the logic reports the teleport done; TeleportFinish
			// is called only from the tween's finish handler.
			var destination = new Vector3(Entity.Tile.X * BoardUi.TILEWIDTH, Entity.Tile.Y * BoardUi.TILEHEIGHT, 0);
			transform.DOLocalMove(destination, 0);

		}

		protected void TeleportAnimationStarted(object sender, EventArgs e)
		{
		}

		protected void TeleportAnimationFinished(object sender, EventArgs e)
		{
			var teleportable = Entity as ITeleportable;
			if (teleportable != null)
			{
				teleportable.TeleportFinish();
			}

		}

		private void Memento(object sender, DidMementoEventArgs e)
		{
			Debug.Log(ToString() + " recieved teleport event");

			CleanTweener();

			var mData = e.MementoData as MoveMemento;

			// On undo, the view moves to the restored tile with no animation and reports back with
			// the data cast to MoveMemento, which is null for any other kind.
			var destination = new Vector3(Entity.Tile.X * BoardUi.TILEWIDTH, Entity.Tile.Y * BoardUi.TILEHEIGHT, 0);

			transform.DOLocalMove(destination, 0);

			var memento = Entity as IMemento;
			memento.UndoFinished(mData);
		}

		/// <summary>
		/// Handlers are subscribed only for the interfaces the entity implements, and
		/// DeregisterInterfaces must remove the same set.
		/// </summary>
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

			var rotatable = Entity as IRotatable;
			if (rotatable != null)
			{
				rotatable.Rotated += OnRotate;
			}

			var teleportable = Entity as ITeleportable;
			if (teleportable != null)
			{
				teleportable.Teleporting += Teleport;
				teleportable.Teleported += Teleported;
			}
			var jumpable = Entity as IJumpable;
			if (jumpable != null)
			{
				jumpable.Jumping += Jump;
				jumpable.Jumped += Jumped;
			}

			var memento = Entity as IMemento;
			if (memento != null)
			{
				memento.Memento += Memento;
			}
		}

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

			var rotatable = Entity as IRotatable;
			if (rotatable != null)
			{
				rotatable.Rotated -= OnRotate;
			}

			var teleportable = Entity as ITeleportable;
			if (teleportable != null)
			{
				teleportable.Teleporting -= Teleport;
				teleportable.Teleported -= Teleported;
			}

			var jumpable = Entity as IJumpable;
			if (jumpable != null)
			{
				jumpable.Jumping -= Jump;
				jumpable.Jumped -= Jumped;
			}

			var memento = Entity as IMemento;
			if (memento != null)
			{
				memento.Memento -= Memento;
			}
		}

		public override string ToString()
		{
			return string.Format("[EnemyBaseUi]");
		}
	}
}
