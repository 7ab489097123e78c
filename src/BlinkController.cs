/*
 * Turns the start of the first touch into a blink on the Controller2D. It does this only when the
 * controller touches something above or below, its gravity is nonzero, and
 * UIRaycaster.IsPointerOverUIObject returns false.
 */
using UnityEngine;

namespace QuavaRa
{
	public class BlinkController : IInputController 
	{
		#region Constructors
		
		public BlinkController()
		{
		}
		
		#endregion

		#region Methods from Base Class
		
		public void Update(Controller2D controller)
		{
			if(Input.touchCount > 0)
			{
				var touch = Input.GetTouch(0);
				if(touch.phase == TouchPhase.Began)
				{
					if(controller.Collisions.below || controller.Collisions.above)
					{
						if(controller.Gravity != 0 && !UIRaycaster.IsPointerOverUIObject())
						{
							controller.Blink();
						}
					}
				}
			}
		}
		
		#endregion
	}
}
