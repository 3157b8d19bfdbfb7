/*
 * Two enums naming the scene layers and the user-interface layers.
 */
using UnityEngine;
using Pelvazo.Game.Logic;

namespace Pelvazo.Common.Scene
{
	public enum GameLayer 
	{
		Application,
		Interface,
		Environment,
		Custom
	}

	public enum UILayer
	{
		Dialog,
		UI,
		Hud,
		Popup,
		Fade
	}
}
