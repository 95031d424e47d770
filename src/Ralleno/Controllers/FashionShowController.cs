using UnityEngine;

using Ralleno.Screens;

namespace Ralleno.Controllers
{
	public class FashionShowController : Singleton<FashionShowController>
	{

	}
}
