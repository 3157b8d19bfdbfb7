/*
 * A destructible item with no behaviour beyond DestructableBase: it blocks movement, takes its HP
 * from "hp" and reports EntityType.BlackBox.
 */
using Pelvazo.Game.Data;

namespace Pelvazo.Game.Logic.Board.Entities.Items
{
    public class BlackBox : DestructableBase
    {
        public BlackBox (string variation, GameProperties properties) : base(variation, properties)
        {
            Type = EntityType.BlackBox;
        }

        public override string ToString()
		{
			return string.Format("[BlackBox]");
		}
    }
}
