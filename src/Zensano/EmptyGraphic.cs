/*
 * A concrete Graphic subclass with no members of its own, so it uses the base Graphic behaviour
 * unchanged.
 */
using UnityEngine.UI;

namespace Zensano
{
	public class EmptyGraphic : Graphic
	{
	}
}
