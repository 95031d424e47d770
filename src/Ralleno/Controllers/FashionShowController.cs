/*
 * Declares an empty controller deriving from a generic Singleton.
 */
using UnityEngine;


namespace Ralleno.Controllers
{
	public class FashionShowController : Singleton<FashionShowController>
	{

	}
}
