/*
 * Contract for a target that is damaged by an IAttack or killed, raising Damaged or Killed.
 */
using System;
using UnityEngine;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IDamageable
	{
		event EventHandler<DamageEventArgs> Damaged;
		event EventHandler Killed;

		void Damage(IAttack attack, int damage);
		void Kill();
	}
}
