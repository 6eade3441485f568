// Stand-in for TextMesh Pro (Unity Technologies): a 3D text holding its text, alpha and shared font material; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : Component
	{
		public string text;
		public float alpha = 1;
		// The font's material: copies of the text keep sharing it, as TMP's texts share their font's
		public Material fontSharedMaterial = new Material();
	}
}
