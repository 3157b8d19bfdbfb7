/*
 * Carries the attacker and damage amount of a hit, both set once; ToString prints them for
 * logging.
 */
using System;
namespace Pelvazo.Game.Logic.Interfaces
{
	public class DamageEventArgs : EventArgs
	{
		public DamageEventArgs (IAttack attacker, int damage)
		{
			Attacker = attacker;
			Damage = damage;
		}
		
		public IAttack Attacker {get; private set;}
		public int Damage {get; private set;}

		public override string ToString ()
		{
			return string.Format ("[DamageEventArgs: Attacker={0}, Damage={1}]", Attacker, Damage);
		}
	}
}
