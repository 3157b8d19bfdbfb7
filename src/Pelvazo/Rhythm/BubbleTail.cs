/*
 * Builds the mesh drawn behind a long note: a strip two units wide whose length scales with the
 * note's duration, with end caps of fixed size.
 */
using UnityEngine;

namespace Pelvazo.Rhythm
{
	public class BubbleTail : MonoBehaviour
	{
		private const float TAIL_END = 1.0f;

		public void CreateTail (int duration)
		{
			this.gameObject.SetActive (true);

			GetComponent<MeshRenderer> ().sortingLayerName = "Entity";
			MeshFilter filter = GetComponent<MeshFilter> ();
			Mesh mesh = new Mesh ();

			var vertices = new Vector3[8];
			var normals = new Vector3[8];
			var uv = new Vector2[8];
			var triangles = new int[18];

			// Uses the same scale as Bubble.Move, so the strip spans the distance the note travels
			// during Duration; a duration of 10000 gives d 1.4.
			float d = duration * Constants.SPEED;

			// Vertex rows run from the top down: the cap top at d+1, the body top at d, the body
			// bottom at 0 and the cap bottom at -1.
			vertices [0] = new Vector3 (-TAIL_END, d + TAIL_END, 0);
			vertices [1] = new Vector3 (TAIL_END, d + TAIL_END, 0);
			vertices [2] = new Vector3 (-TAIL_END, d, 0);
			vertices [3] = new Vector3 (TAIL_END, d, 0);
			vertices [4] = new Vector3 (-TAIL_END, 0, 0);
			vertices [5] = new Vector3 (TAIL_END, 0, 0);
			vertices [6] = new Vector3 (-TAIL_END, -TAIL_END, 0);
			vertices [7] = new Vector3 (TAIL_END, -TAIL_END, 0);

			for (var i = 0; i < normals.Length; i++)
				normals [i] = -Vector3.forward;

			// The UVs split the texture into thirds, so only the middle third stretches with d and
			// the caps keep their look.
			uv [0] = new Vector2 (0, 1);
			uv [1] = new Vector2 (1, 1);
			uv [2] = new Vector2 (0, 0.666f);
			uv [3] = new Vector2 (1, 0.666f);
			uv [4] = new Vector2 (0, 0.333f);
			uv [5] = new Vector2 (1, 0.333f);
			uv [6] = new Vector2 (0, 0.0f);
			uv [7] = new Vector2 (1, 0.0f);

			// Two triangles per band, six in all, each joining a pair of vertex rows.
			triangles [0] = 2;
			triangles [1] = 1;
			triangles [2] = 0;
			triangles [3] = 1;
			triangles [4] = 2;
			triangles [5] = 3;
			triangles [6] = 4;
			triangles [7] = 3;
			triangles [8] = 2;
			triangles [9] = 3;
			triangles [10] = 4;
			triangles [11] = 5;
			triangles [12] = 6;
			triangles [13] = 5;
			triangles [14] = 4;
			triangles [15] = 5;
			triangles [16] = 6;
			triangles [17] = 7;

			mesh.vertices = vertices;
			mesh.normals = normals;
			mesh.triangles = triangles;
			mesh.uv = uv;

			filter.mesh = mesh;
		}
	}
}
