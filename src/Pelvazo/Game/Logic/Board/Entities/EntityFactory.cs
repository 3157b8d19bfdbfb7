/*
 * Maps an EntityType, a variation name and a GameProperties bag to a newly constructed board
 * entity. A null or empty variation is replaced by "default" before any constructor sees it. The
 * switch then picks one concrete class per type: Luggage, Shadow and Key are built from the
 * variation alone, and every other case also receives the properties. A type with no case throws
 * instead of returning null, so callers get either a new instance or an exception.
 */
using System;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Board.Entities.Collectables;
using Pelvazo.Game.Logic.Board.Entities.Effectors;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Board.Entities.Items;

namespace Pelvazo.Game.Logic.Board.Entities
{
    public static class EntityFactory
    {
        public static EntityBase CreateEntity(EntityType type, string variation, GameProperties properties)
        {
            // Normalizing here means no entity constructor is ever handed a null or empty
            // variation.
            if (string.IsNullOrEmpty(variation))
                variation = "default";

            switch (type)
            {
                case EntityType.Daniel:
                    return new Daniel(variation, properties);

                case EntityType.Emeralda:
                    return new Emeralda(variation, properties);

                case EntityType.Noa:
                    return new Noa(variation, properties);

                case EntityType.Pierrot:
                    return new Pierrot(variation, properties);

                case EntityType.Risa:
                    return new Risa(variation, properties);

                case EntityType.Luggage:
                    return new Luggage(variation);

				case EntityType.Magnet:
					return new Magnet(variation, properties);

				case EntityType.Shadow:
					return new Shadow(variation);

				case EntityType.Warp:
					return new Warp(variation, properties);

                case EntityType.Block:
                    return new Block(variation, properties);

                case EntityType.Treasure:
                    return new Treasure(variation, properties);

                case EntityType.BlackBox:
                    return new BlackBox(variation, properties);

                case EntityType.Key:
					return new Key(variation);

				case EntityType.Star:
					return new Star(variation, properties);

				case EntityType.MiniStar:
					return new MiniStar(variation, properties);

				case EntityType.Soldier:
                    return new Soldier(variation, properties);

                case EntityType.Thief:
                    return new Thief(variation, properties);

                case EntityType.Wizard:
					return new Wizard(variation, properties);

				case EntityType.RisaBlock:
                    // RisaBlock builds the same Items.Block class as the Block case, so the
                    // instance reports EntityType.Block. Its DisplayEffect flag is decided by the
                    // "characterType" property, not by this case.
                    return new Items.Block(variation, properties);

                default:
                    throw new Exception("Entity type not provided by entity factory");
            }
        }
    }
}
