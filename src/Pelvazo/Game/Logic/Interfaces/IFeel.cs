using System;

using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Logic.Interfaces
{
	/// <summary>
	/// Sets the entity's mood and raises Felt.
	/// </summary>
	public interface IFeel
	{
		event EventHandler Felt;

		Feel Feeling { get; }
		/// <summary>
		/// Get the Feeling you want the Player to have
		/// </summary>
		void Feel(Feel feeling);
	}
}
