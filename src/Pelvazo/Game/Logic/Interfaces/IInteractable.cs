using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IInteractable
	{
		event EventHandler Interacted;

		/// <summary>
		/// This is the method which the Entity will be calling on the Tile to figure out what to do for any specific event
		/// </summary>
		/// <param name="entity">The Entity that is currently interacting with it.</param>
		/// <param name="direction">The direction that the Entity is currently moving.</param>
		/// <param name="trigger">What triggered the Interaction</param>
		void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger);
	}
}
