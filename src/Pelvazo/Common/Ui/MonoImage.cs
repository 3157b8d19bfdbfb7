using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// An Image drawn desaturated through its own material's "_Amount" (1 fully grey, 0 full colour).
	/// </summary>
	public class MonoImage : Image
	{
		Material monoMaterial;

		public void SetMono(bool mono)
		{
			SetAmount(mono ? 1 : 0);
		}

		public void SetAmount(float amount)
		{
			if (monoMaterial == null)
			{
				material = monoMaterial = new Material(material);
			}
			monoMaterial.SetFloat("_Amount", amount);
		}
	}
}
