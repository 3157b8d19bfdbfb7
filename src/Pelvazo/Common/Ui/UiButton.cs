using UnityEngine;

namespace Pelvazo.Common.Ui
{
	/// <summary>A tappable button of the game's UI; its click handlers are wired in the prefabs.</summary>
	public class UiButton : MonoBehaviour
	{
		protected virtual void Start() { }
	}
}
