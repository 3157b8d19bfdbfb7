using UnityEngine;

namespace Pelvazo.Common.Ui
{
	/// <summary>Base of the loading animations LoadingView shows.</summary>
	public abstract class UiLoading : MonoBehaviour
	{
		public virtual void StartLoading() { }
	}
}
