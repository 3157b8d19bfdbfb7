/*
 * Applies the effects on the destination tile to an entity once its move finishes. Effects run in
 * ascending Priority and magnet effects are always skipped. The first Apply that returns true ends
 * the loop with true; if none does, the result is false.
 */
using System;
using System.Linq;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Solvers
{
	public class EffectSolver : ISolver
	{
		public bool Solve(EntityBase entity, TileChangedEventArgs e)
		{
            // There is no need to check if the type of notification this is better,
            // and important it is check it before you go through the effects in the next tile
            if (e.Type != TileChangeType.OnFinish)
                return false;

			// OrderBy sorts ascending, so with effects of priority 2 and 1, the priority-1 effect
			// is tried first.
			var effects = e.TileTo.Effects.OrderBy(x => x.Priority).ToList();

			foreach (IEffect effect in effects)
			{
                if (effect is MagnetEffect)
                    continue;

                CharacterBase character = entity as CharacterBase;
                // For a character, a Wizard's AttackEffect is skipped in three cases: there is no
                // next tile, the next tile cannot be entered in the character's orientation, or
                // the next tile already holds a Wizard.
                if (
                    character!=null
					&& effect is AttackEffect
					&& effect.EffectOrigin is Wizard
                    && e.Type == TileChangeType.OnFinish
				)
				{
                    if(e.TileNext==null || (e.TileNext != null && !e.TileNext.CanEnter(character.Orientation))){
                        Debug.Log($" #### SKIP Apply effect 1 {effect} to entity {entity}");
                        continue;
                    }
                    if(e.TileNext != null){
                        bool hasWizard = false;
                        foreach(EntityBase nextEntity in e.TileNext.Entities){
                            if (nextEntity as Wizard != null)
                            {
                                hasWizard = true;
                                break;
                            }
                        }
                        if(hasWizard)
                        {
                            Debug.Log($" #### SKIP Apply effect 2 {effect} to entity {entity}");
                            continue;
                        }
                    }
				}

				Debug.Log($"Apply effect {effect} to entity {entity} , changetype = {e.Type}");

				// An Apply that returns false lets the loop go on to the next effect.
				if (effect.Apply(entity))
					return true;
			}

			return false;
		}
	}
}
