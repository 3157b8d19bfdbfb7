/*
 * Every frame, and in edit mode too, this pushes power and yBase into the _Power and _Base
 * material values of both curtain images, so changes show at once.
 */
using UnityEngine;

namespace Pelvazo.Map.Ui {
	[ ExecuteInEditMode ]
	public class UiCurtain : MonoBehaviour {

		[SerializeField] UnityEngine.UI.Image left;
		[SerializeField] UnityEngine.UI.Image right;

		public float power;
		public float yBase;

		void Start()
		{
			this.SetCurtainWave( power, yBase );
		}

		void Update()
		{
			this.SetCurtainWave( power, yBase );
		}

		void SetCurtainWave( float power, float yBase )
		{
			left.material.SetFloat( "_Power", power );
			right.material.SetFloat( "_Power", power );
			left.material.SetFloat( "_Base", yBase );
			right.material.SetFloat( "_Base", yBase );
		}
	}

}
