/*
 * A destructible block built for both the Block and RisaBlock cases; it keeps its construction
 * properties and sets DisplayEffect only when "characterType" is exactly "Risa".
 */
using System;
using Pelvazo.Game.Data;

namespace Pelvazo.Game.Logic.Board.Entities.Items
{
    public class Block : DestructableBase
    {
        public GameProperties InitGameProperties { get; private set; }

        public bool DisplayEffect;
        
        public Block(string variation, GameProperties properties) : base(variation, properties)
		{
			Type = EntityType.Block;
            InitGameProperties = properties;
            DisplayEffect = properties["characterType"] == "Risa";
		}

        public override string ToString()
		{
			return string.Format("[Block]");
		}
    }
}
