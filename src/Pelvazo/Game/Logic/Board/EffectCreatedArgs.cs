/*
 * Carries what BoardManager.CreateEffect passes when it raises OnEffectCreated: the effect made,
 * the tile it lies on, and the requested type and variation, all fixed at construction.
 */
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board
{
    /// <summary>
    /// Event data for when an effect is laid on a tile.
    /// </summary>
    public class EffectCreatedArgs : System.EventArgs
    {
        public IEffect Effect { get; private set; }
        public TileBase Tile { get; private set; }
        /// <summary>
        /// The type as requested; any type other than Magnet stands beside an AttackEffect.
        /// </summary>
        public EffectType Type { get; private set; }
        public string Variation { get; private set; }

        public EffectCreatedArgs(IEffect effect, TileBase tile, EffectType type, string variation)
        {
            this.Effect = effect;
            this.Tile = tile;
            this.Type = type;
            this.Variation = variation;
        }
    }
}
