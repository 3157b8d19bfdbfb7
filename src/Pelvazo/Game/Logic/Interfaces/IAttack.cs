/*
 * Contract for an attacker that attacks an IDamageable and raises Attacked.
 */
using System;
using UnityEngine;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IAttack
	{
		event EventHandler Attacked;

		void Attack(IDamageable damagable);
	}
}
