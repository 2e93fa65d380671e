// Stand-in for the 2D Toolkit's text mesh and progress bar: they hold what the scripts set and draw nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text;
	public Color color;
}

public class tk2dUIProgressBar : MonoBehaviour {
	public float Value;
}
