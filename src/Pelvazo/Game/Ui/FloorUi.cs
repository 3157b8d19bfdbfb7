using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Floors;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Ui.Effect;
using Pelvazo.Game.Ui.Entity.Entities;
using Pelvazo.Game.Ui.Tile.Tiles;

namespace Pelvazo.Game.Ui
{
    /// <summary>
    /// The visualization for a floor
    /// </summary>
    public class FloorUi : MonoBehaviour
    {
        [Tooltip("Container that holds all the entities in the game")]
        public GameObject entityContainer;

        [Tooltip("Container that holds all the tiles in the game")]
        public GameObject tileContainer;

        [Tooltip("Container that holds all the effect in the game")]
        public GameObject effectContainer;
        private Dictionary<TileBase, TileUi> tiles;

        private Dictionary<EntityBase, EntityUi> entities;

        private Dictionary<IEffect, EffectUi> effects;
        /// <summary>
        /// Initializes the specified floor.
        /// </summary>
        /// <param name="floor">The floor to initialize with.</param>
        public void Init(Floor floor)
        {
            // Init must run before any Add or Remove, because the dictionaries start out null.
            this.tiles = new Dictionary<TileBase, TileUi>();
            this.entities = new Dictionary<EntityBase, EntityUi>();
            this.effects = new Dictionary<IEffect, EffectUi>();
            this.Floor = floor;
		}

		public Floor Floor { get; private set; }
		/// <summary>
		/// Adds the specified tile to this floor
		/// </summary>
		/// <param name="tile">The tile to add to this floor</param>
		public void Add(TileUi tile)
		{
            // SetParent with false keeps the prefab's local position and scale under the
            // container.
            tile.transform.SetParent(tileContainer.transform, false);

            // Dictionary.Add throws if the same tile is added twice; each logic object maps to
            // exactly one view.
            this.tiles.Add(tile.Tile, tile);
		}

		public void Remove(TileUi tile)
		{
			// Remove only drops the mapping; the caller still owns the GameObject and destroys it.
			this.tiles.Remove(tile.Tile);
		}

		/// <summary>
		/// Adds the specified entity to this floor
		/// </summary>
		/// <param name="entity">The entity to add to this floor</param>
		public void Add(EntityUi entity) 
        {
            entity.transform.SetParent(entityContainer.transform, false);
            this.entities.Add(entity.Entity, entity);
		}

		public void Remove (EntityUi entity)
		{
			// Removing an entity that is not registered does nothing.
			this.entities.Remove (entity.Entity);
		}

		/// <summary>
		/// Adds the specified effect to this floor
		/// </summary>
		/// <param name="effect">The effect to add to this floor</param>
		public void Add(EffectUi effect)
        {
            effect.transform.SetParent(effectContainer.transform, false);
            // Effects are keyed by their IEffect, so two views cannot share one effect.
            this.effects.Add(effect.Effect, effect);
        }
        

		public void Remove (EffectUi effect)
		{
			this.effects.Remove (effect.Effect);
		}
	}
}
