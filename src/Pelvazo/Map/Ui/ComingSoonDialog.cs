/*
 * Dialog with no logic of its own, instantiated from a Resources prefab by Create.
 */
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Map.Ui
{
	public class ComingSoonDialog : UiDialog
	{
		public static ComingSoonDialog Create()
		{
			ComingSoonDialog prefab = Resources.Load<ComingSoonDialog>("ComingSoonDialog");
			return Instantiate(prefab);
		}
	}
}
