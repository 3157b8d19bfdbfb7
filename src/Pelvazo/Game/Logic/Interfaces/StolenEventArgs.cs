/*
 * Records a theft: the stealing entity, the entity stolen from, the item type and the tile where
 * the item lies. All four are set once in the constructor and are read-only afterwards.
 */
using System;

using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Interfaces
{
	public class StolenEventArgs : EventArgs
	{
        public StolenEventArgs(ISteal entityStealer, IStealable entityStealed, EntityType itemType, TileBase itemLocation) 
		{
			this.EntityStealer = entityStealer;
			this.EntityStealed = entityStealed;
            this.ItemType = itemType;
            this.ItemLocation = itemLocation;
		}

		public ISteal EntityStealer { get; private set;}

		public IStealable EntityStealed { get; private set;}

        public EntityType ItemType { get; private set;}

       public TileBase ItemLocation { get; private set;}

		/// <summary>
		/// Prints all four fields, for use in log messages.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[StealEventArgs: EntityStealer={0}, EntityStealed={1}, ItemType={2}, ItemLocation={3}]", EntityStealer, EntityStealed, ItemType, ItemLocation);
		}
	}
}
