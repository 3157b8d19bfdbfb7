/*
 * Turns left-mouse or touch swipes into one-step direction commands for a single board entity, and
 * watches that entity's movement to decide when input opens again. SetEntity subscribes to the
 * entity's move, teleport, jump and kill events. Start events clear IsAcceptingInput and cancel
 * any pending MoveFinish task, while pause, stop, teleported and jumped events start a new one.
 * When that task finishes, OnMoveFinished raises MoveFinished and ActionFinished and sets
 * IsAcceptingInput again. Update must be called each frame, and a swipe made while input is closed
 * is held briefly for replay.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using SolnoTec;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Interfaces;


namespace Pelvazo.Game.Logic.Controllers.Player
{
	public class PlayerController : IController, IControllerManager
	{
		/// <summary>
		/// Minimum drag length in Input.mousePosition pixels; the swipe must be strictly longer
		/// than this to count.
		/// </summary>
		const int SWIPETHRESHOLD = 32;
		const float TIMEMOVEFINISHED = 0.15f;

		/// <summary>
		/// Deadline in Time.time for the buffered swipe in inputVec; -1 means nothing is buffered.
		/// </summary>
		float inputTime = -1;
		Vector2 inputVec = Vector2.zero;

		bool isMouseDown = false;
		Vector3 swipeStart;

		/// <summary>
		/// Only one pending finish task is kept; every handler stops the previous one before
		/// replacing or dropping it.
		/// </summary>
		Task MoveFinish;

		public PlayerController() : base()
		{

		}
	

		public event EventHandler<ControllerMovedIssuedArgs> MoveIssued;
		public event EventHandler MoveFinished;
		public event EventHandler ActionFinished;
	
		public bool Enable { get; set; }
	
		public bool IsEnemyTurn { get; set; }
		public bool IsAcceptingInput { get; set; }

		public EntityBase Entity { get; private set; }
		public bool SetEntity(EntityBase entity)
		{
			// A swipe in progress would otherwise be issued to a different entity than the one it
			// started on.
			if (isMouseDown) {
				Debug.Log("In middle of swipe can not change entity");
				return false;
			}

		
			if ((entity as IControllable) == null || (entity as IMovable) == null) {
				return false;
			}
		
			// The old entity's handlers are removed first so its events can no longer reopen input
			// for the new one.
			if (Entity != null) {
				DeregisterEvents();
			}

			Entity = entity;
			RegisterEvents();
		
			return true;
		}
			
		private void RegisterEvents()
		{
			if (Entity is IDamageable) {
				(Entity as IDamageable).Killed += Killed;
			}
		
			if (Entity is IMovable) {
				(Entity as IMovable).Moved += Moving;
				(Entity as IMovable).Paused += Paused;
				(Entity as IMovable).Stopped += Stopped;
			}
		
			if (Entity is ITeleportable) {
				(Entity as ITeleportable).Teleporting += Teleporting;
				(Entity as ITeleportable).Teleported += Teleported;
			}
		
			if (Entity is IJumpable) {
				(Entity as IJumpable).Jumping += Jumping;
				(Entity as IJumpable).Jumped += Jumped;
			}

			// The destroy handler is never removed, so each SetEntity call on the same entity adds
			// another one; it deregisters only while its entity is still the controlled one.
			Entity.Destroyed += ((sender, e) => {
				if (sender == Entity)
					DeregisterEvents();
			});
		}
		
		private void DeregisterEvents()
		{
			if (Entity is IDamageable) {
				(Entity as IDamageable).Killed -= Killed;
			}
		
			if (Entity is IMovable) {
				(Entity as IMovable).Moved -= Moving;
				(Entity as IMovable).Paused -= Paused;
				(Entity as IMovable).Stopped -= Stopped;
			}
		
			if (Entity is ITeleportable) {
				(Entity as ITeleportable).Teleporting -= Teleporting;
				(Entity as ITeleportable).Teleported -= Teleported;
			}
		
			if (Entity is IJumpable) {
				(Entity as IJumpable).Jumping -= Jumping;
				(Entity as IJumpable).Jumped -= Jumped;
			}
		}
		
		public void Update()
		{
			if (!Enable) {
				return;
			}
		
			// Pointer id 0 is the first touch and -1 the left mouse button; a press over UI skips
			// the frame, including the buffered replay below.
			if (EventSystem.current.IsPointerOverGameObject(0) || EventSystem.current.IsPointerOverGameObject(-1)) {
				return;
			}
		
			OnKeyboardInteraction();
			OnMouseInteraction();


			// A swipe made while input was locked is buffered and replayed once, on the first
			// unlocked frame before its deadline; the buffer is cleared either way so a stale swipe
			// never fires later.
			if (inputTime > 0 && IsAcceptingInput && !IsEnemyTurn) {
				if (inputTime > Time.time) {
					inputTime = -1;
					OnSwipe(inputVec);
					return;
				} else {
					inputTime = -1;
					inputVec = Vector2.zero;
				}
			}

		}

		void OnKeyboardInteraction()
		{
		}

		void OnMouseInteraction()
		{
			if (Input.GetMouseButtonDown(0)) {
				swipeStart = Input.mousePosition;
				isMouseDown = true;
			}
		
			if (Input.GetMouseButtonUp(0)) {
				isMouseDown = false;
			}
		
			if (isMouseDown) {
				Vector3 swipe = Input.mousePosition - swipeStart;
				// Example: a drag of (40, -10) has magnitude about 41.2, above 32; |x| wins, so
				// delta is (1, 0). On equal axes the vertical branch is taken.
				if (swipe.magnitude > SWIPETHRESHOLD) {
					Vector2 delta;

					if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y)) {
						delta = new Vector2(Mathf.Sign(swipe.x), 0);
					} else {
						delta = new Vector2(0, Mathf.Sign(swipe.y));
					}
				
					OnSwipe(delta);
					// Clearing the flag makes each press issue at most one swipe, even if the
					// button stays held.
					isMouseDown = false;
				}
			}
		}

		void OnSwipe(Vector2 delta)
		{
			if (!IsAcceptingInput || IsEnemyTurn) {
				// Only the latest swipe is kept; each locked swipe overwrites the vector and
				// restarts its window of 0.2 s on the enemy's turn or 0.3 s otherwise.
				inputTime = Time.time + (IsEnemyTurn ? 0.2f : 0.3f);
				inputVec = delta;
				return;
			}

			if (Entity == null) {
				Debug.Log("Entity = null");
				return;
			}

			Direction direction;

			if (delta.x == 0) {
				direction = delta.y > 0 ? Direction.Up : Direction.Down;
			} else {
				direction = delta.x > 0 ? Direction.Right : Direction.Left;
			}
		
			IControllable entity = Entity as IControllable;

			// MoveIssued fires only when the entity accepts the direction, so rejected moves raise
			// no event.
			if (entity.HandleMoveDirection(direction) && MoveIssued != null) {
				MoveIssued(this, new ControllerMovedIssuedArgs(direction));
			}
		}

		void OnMoveFinished(bool manual = false)
		{
			// A manual finish only ends the task; input stays closed and no events are raised.
			if (manual)
				return;

			// Turning the entity to face Down happens before listeners hear that the move
			// finished.
			if (Entity != null && Entity is IRotatable) {
				(Entity as IRotatable).Rotate(Direction.Down);
			}

			if (MoveFinished != null) {
				MoveFinished(this, EventArgs.Empty);
			}

			if (ActionFinished != null) {
				ActionFinished(this, EventArgs.Empty);
			}

			IsAcceptingInput = true;
		}

		void Killed(object sender, EventArgs e)
		{
			IsAcceptingInput = false;

			// Cancelling the pending finish keeps OnMoveFinished from reopening input after the
			// kill.
			if (MoveFinish != null) {
				MoveFinish.Stop();
			}
		}

		void OnRestoreMoveFinished(bool manual = false)
		{
			if (manual)
				return;
		
			if (Entity is IRotatable) {
				(Entity as IRotatable).Rotate(Direction.Down);
			}
		}

		void Moving(object sender, MovedEventArgs e)
		{
			IsAcceptingInput = false;

			// A new move cancels the earlier finish, so a chain of moves reopens input only after
			// the last one settles.
			if (MoveFinish != null) {
				MoveFinish.Stop();
			}
		}

		void Paused(object sender, StoppedEventArgs e)
		{
			if (MoveFinish != null) {
				MoveFinish.Stop();
			}

			MoveFinish = new TimerTask(TIMEMOVEFINISHED);
			MoveFinish.Finished += OnMoveFinished;
			MoveFinish.Start();
		}

		void Stopped(object sender, StoppedEventArgs e)
		{
			if (MoveFinish != null) {
				MoveFinish.Stop();
			}
			// A full stop waits just one frame, unlike a pause, which waits TIMEMOVEFINISHED.
			MoveFinish = new FrameTask(1);
			MoveFinish.Finished += OnMoveFinished;
			MoveFinish.Start();
		}

		void Teleporting(object sender, TeleportingEventArgs e)
		{
			IsAcceptingInput = false;

			if (MoveFinish != null) {
				MoveFinish.Stop();
			}
		}

		void Teleported(object sender, EventArgs e)
		{
			if (MoveFinish != null) {
				MoveFinish.Stop();
			}

			MoveFinish = new TimerTask(TIMEMOVEFINISHED);
			MoveFinish.Finished += OnMoveFinished;
			MoveFinish.Start();
		}

		void Jumping(object sender, JumpEventArgs e)
		{
			IsAcceptingInput = false;

			if (MoveFinish != null) {
				MoveFinish.Stop();
			}
		}

		void Jumped(object sender, EventArgs e)
		{
			if (MoveFinish != null) {
				MoveFinish.Stop();
			}

			MoveFinish = new TimerTask(TIMEMOVEFINISHED);
			MoveFinish.Finished += OnMoveFinished;
			MoveFinish.Start();
		}
	}
}
