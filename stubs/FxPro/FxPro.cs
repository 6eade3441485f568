// Stand-in for FxPro (bloom camera effect): holds the bloom tint; nothing is rendered, so Init has no material to build.
using UnityEngine;

public class FxPro : MonoBehaviour
{
	public FxProNS.BloomHelperParams BloomParams = new FxProNS.BloomHelperParams();

	public void Init(bool searchForNonDepthmapAlphaObjects)
	{
	}
}

namespace FxProNS
{
	public class BloomHelperParams
	{
		public Color BloomTint = Color.white;
	}
}
