// Stand-in for Curved World (VacuumShaders): the controller keeps the bend its shaders would read; nothing is drawn.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
	public class CurvedWorld_Controller
	{
		public static readonly CurvedWorld_Controller get = new CurvedWorld_Controller();

		Vector2 _bend;

		public void SetBend(Vector2 bend)
		{
			_bend = bend;
		}
	}
}
