using UnityEngine;


public class TouchSteeringWheel : MonoBehaviour
{
	
	public MainGameplay main;
	public bool		visible = true;		
	public Texture2D	wheelTexture;			// Texture for the wheel
	public float		maximumAngle = 500f;		// Maximum angle the wheel can turn

	private float		wheelAngle;				// Current angle of the wheel (local Z-rotation)
	private bool		wheelBeingHeld;			// Whether or not the wheel is being held in it's current position
	private Rect		wheelPosition;			// Boundaries of the wheel in 2d space
	private Vector2		wheelCenter;			// Center of the wheel as Vector2 rather than Rect
	private float		wheelTempAngle;			// Temporary angle before wheel has been committed

	private float		wheelSize = 256f;		// Size of the wheel on screen (X and Y)
	public Vector2		deltaPivot = Vector2.zero;		// Relative position of the pivot of the wheel. New pivot = center + deltaPivot
	public float		wheelFreeSpeed = 200f;		// How fast the wheel will rotate back to center when released.
		
	[HideInInspector]
	public bool swheel_mode;

	private int touchId = -1;						// Current id of finger being tracked.

	private void Start()
	{	
		if(Level.GetDrivingMode()==2)
		{
			swheel_mode = true;
		}
		
		wheelSize = 285*Screen.width/1280;
		
		wheelBeingHeld = false;
		
		wheelPosition = new Rect(10, Screen.height-wheelSize-10, wheelSize, wheelSize);
		
		wheelCenter = new Vector2(wheelPosition.x+wheelPosition.width*0.5f, Screen.height-wheelPosition.y-wheelPosition.height*0.5f);
		
		wheelAngle = 0f;
	}

	public float GetAngle()
	{
		return wheelAngle;
	}
	
	private void Update()
	{
		if(swheel_mode && main.go)
		{
			if(wheelBeingHeld)
			{
				InputController.sWheelPressed = true;
				Vector2 currentPosition;
				
				currentPosition = new Vector2();
				
				foreach( Touch touch in Input.touches )
				{					
					if( touch.fingerId == touchId )
					{
						currentPosition = touch.position;
						if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
						{
							wheelBeingHeld = false;
						}
					}
				}
					
				float tempAngle = Vector2.Angle(Vector2.up, currentPosition - wheelCenter);					

				if(Vector2.Distance(currentPosition, wheelCenter)>20)	// Don't rotate the wheel if held in the center
				{
					if(currentPosition.x > wheelCenter.x)	// Left/right check
					{
						wheelAngle -= tempAngle-wheelTempAngle;
					}
					else
					{
						wheelAngle += tempAngle-wheelTempAngle;
					}
				}

				// Keep the wheel in bounds.
				if(wheelAngle > maximumAngle)
				{
					wheelAngle = maximumAngle;
				}
				else if(wheelAngle < -maximumAngle)
				{
					wheelAngle = -maximumAngle;
				}
				
				wheelTempAngle = tempAngle;
			}
			else
			{
				InputController.sWheelPressed =false;

				//pick some touch
				foreach( Touch touch in Input.touches )
				{
					//Touch is a "Began" touch, and the wheel hasn't been selected yet.
					if( touch.phase == TouchPhase.Began )
					{			
						if( wheelPosition.Contains( new Vector2(touch.position.x, Screen.height-touch.position.y) ) )
						{
							// New finger on the steering wheel.
							wheelBeingHeld = true;				
							wheelTempAngle = Vector2.Angle(Vector2.up, touch.position - wheelCenter);
							touchId = touch.fingerId;		
						}
					}
				}

				//free spin
				if( !Mathf.Approximately(0, wheelAngle) )
				{
					float deltaAngle = wheelFreeSpeed * Time.deltaTime;
					
					if(Mathf.Abs(deltaAngle) > Mathf.Abs(wheelAngle))						// Prevent Overrun/Jitter
					{
						wheelAngle = 0f;
						return;
					}
					else
					{
						if(wheelAngle>0)
						{
							wheelAngle-=deltaAngle;
						}
						else
						{
							wheelAngle+=deltaAngle;
						}
					}
				}
			}

			//apply steering
			if(main.vehicles[main.currVehicle].vehicleController!=null)
			{
				//vehicle moving
				if(main.vehicles[main.currVehicle].vehicleController.vehicleSpeed>=0 && main.vehicles[main.currVehicle].vehicleController.vehicleSpeed<25)
				{
					main.vehicles[main.currVehicle].vehicleController.steer =-(wheelAngle*1f/(maximumAngle))*1f;
				}
				else
					if(main.vehicles[main.currVehicle].vehicleController.vehicleSpeed>=25 && main.vehicles[main.currVehicle].vehicleController.vehicleSpeed<50)
				{
					main.vehicles[main.currVehicle].vehicleController.steer =-(wheelAngle*1f/(maximumAngle))*(0.9f);
				}
					else
						if(main.vehicles[main.currVehicle].vehicleController.vehicleSpeed>=50 && main.vehicles[main.currVehicle].vehicleController.vehicleSpeed<80)
					{
						main.vehicles[main.currVehicle].vehicleController.steer =-(wheelAngle*1f/(maximumAngle))*(0.8f);
					}
						else
							if(main.vehicles[main.currVehicle].vehicleController.vehicleSpeed>=80)
						{
							main.vehicles[main.currVehicle].vehicleController.steer =-(wheelAngle*1f/(maximumAngle))*(0.7f);
						}
			}
		}
	}
	
	private void OnGUI()
	{
		if(visible)
		{
			Matrix4x4 backup = GUI.matrix;
			GUIUtility.RotateAroundPivot(-wheelAngle, wheelPosition.center+deltaPivot);
			GUI.DrawTexture(wheelPosition, wheelTexture);
			GUI.matrix = backup;
		}
	}
}
