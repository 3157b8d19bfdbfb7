/*
 * Contract for jumping to or onto an IInteractable tile, with a finish call for each kind of jump
 * and an IsJumping flag.
 */
using System;

using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IJumpable
	{
		event EventHandler<JumpEventArgs> Jumping;
		event EventHandler Jumped;

		bool IsJumping { get; }

		void Jump(IInteractable tile);
		void JumpOn(IInteractable tile);
		void JumpFinish();
		void JumpOnFinish();
	}
}
