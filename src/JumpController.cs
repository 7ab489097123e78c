/*
 * Turns the start of the first touch into a jump on the Controller2D. It does this only when the
 * controller touches something above or below and UIRaycaster.IsPointerOverUIObject returns false.
 * Unlike the other controllers, it has no gravity check.
 */
using UnityEngine;

namespace QuavaRa
{
	public class JumpController : IInputController 
	{
		#region Constructors
		
		public JumpController()
		{
		}
		
		#endregion

		#region Methods from Implemeneted Interfaces
		
		public void Update(Controller2D controller)
		{
			if(Input.touchCount > 0)
			{
				var touch = Input.GetTouch(0);
				if(touch.phase == TouchPhase.Began)
				{
					if(controller.Collisions.below || controller.Collisions.above)
					{
						if(!UIRaycaster.IsPointerOverUIObject())
						{
							controller.Jump();
						}
					}
				}
			}
		}
		
		#endregion
	}
}
