// Stand-in for the 2D Toolkit plug-in (a renderer, not rebuilt): sprites, their animator, clipped
// sprites and text meshes only hold what the game sets on them; nothing is drawn.
using UnityEngine;

public class tk2dSprite : Component
{
	public Color color = new Color(1f, 1f, 1f, 1f);
}

public class tk2dSpriteAnimator : Component
{
	public bool Playing { get; private set; }
	public string CurrentClip { get; private set; }

	public void Play(string clipName)
	{
		CurrentClip = clipName;
		Playing = true;
	}
}

public class tk2dClippedSprite : Component
{
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
	public Color color = new Color(1f, 1f, 1f, 1f);
}

public class tk2dTextMesh : Component
{
	public string text = "";
}

namespace tk2dRuntime.TileMap
{
	internal class Placeholder
	{
	}
}
