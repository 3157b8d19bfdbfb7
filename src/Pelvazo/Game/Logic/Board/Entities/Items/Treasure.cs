/*
 * A destructible treasure that keeps its construction properties and shows a notification only
 * when "characterType" is "Pierrot". ResetProperties swaps in new properties and recomputes that
 * flag, but HP and Spawns keep the values the base constructor read.
 */
using System;
using Pelvazo.Game.Data;

namespace Pelvazo.Game.Logic.Board.Entities.Items
{
    public class Treasure : DestructableBase
    {
        public GameProperties InitGameProperties { get; private set; }

        public bool DisplayNotification;

        public Treasure(string variation, GameProperties properties) : base(variation, properties)
		{
			Type = EntityType.Treasure;
            InitGameProperties = properties;
            DisplayNotification = properties["characterType"] == "Pierrot";
		}

        public void ResetProperties(GameProperties properties)
        {
            InitGameProperties = properties;
            DisplayNotification = properties["characterType"] == "Pierrot";
        }

        public override string ToString()
		{
			return string.Format("[Treasure]");
		}
    }
}
