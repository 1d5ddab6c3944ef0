// Stand-in for UnityEngine.UI layout groups and mesh effects (LayoutGroup, HorizontalLayoutGroup,
// Shadow, Outline): they hold the values the game sets; no layout or mesh is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
