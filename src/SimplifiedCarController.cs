/*
 * Drives a car along world z at constant full throttle. Update forces vertical to 1 and reads A
 * and D into an Inputer as steering. FixedUpdate accelerates toward maxSpeed and writes the
 * rigidbody velocity directly. The nested Wheel, Engine, BreakSystem, Handling and Speedometer
 * classes hold upgradeable stats and helpers, but the movement code reads only the Inputer and the
 * three speed fields.
 */
using UnityEngine;
using System; 
//THIS IS A LINEAR CAR CONTROLLER
public class SimplifiedCarController : MonoBehaviour
{ 

    [SerializeField]
    ePlayerCarType _carType;
    [SerializeField]
    Material[] _pinturas;
    [SerializeField]
    Material _pinturaIACarRace;
    [SerializeField]
    GameObject _body;


	[Serializable]
	public class Wheel
	{
		public Transform transform;
		public WheelCollider collider;

		public float rotationValue;
        public float skidmarkTime;

		public ParticleSystem psSmoke;
		public bool isFront, isLeft;
		
		GameObject _skidmark;
		
		public GameObject getSkidmark ()
		{
			return _skidmark;
		}

		/// <summary>
		/// The skidmark shares the wheel's parent and sits lower by the collider radius minus 0.2:
		/// a 0.4 radius puts it 0.2 below the wheel centre.
		/// </summary>
		public void setSkidmark ()
		{
			_skidmark = PrefabsList.instance.getSkidMark ();
			_skidmark.transform.parent = transform.parent;
			_skidmark.transform.position = transform.position - new Vector3(0, collider.radius - 0.2f, 0);
		}

	}
	
	[Serializable]
	public class Engine
	{
		public float[] gearRatios;
		public int currentGear;

        [SerializeField]
        private float _force;
		public float minRPM;
		private int upgradeLevel;

        [SerializeField]
		private float _maxRPM;
		
		public float RPM;
		
		/// <summary>
		/// Each upgrade level adds 5%: _maxRPM 6000 at level 2 gives 6600, which getLevel reports
		/// as 66.
		/// </summary>
		public float maxRPM { 
            get { 
                return _maxRPM * (1 + (0.05f * upgradeLevel));
            }
        }
		public float force { 
            get { 
                return _force * (1 + (0.05f * upgradeLevel));
            }
        }
		
		public void upgrade (int pLevel)
		{
			upgradeLevel = pLevel;
		}
		
		public float getLevel ()
		{
			return (maxRPM) * 0.01f;
		}
		
		public float getOriginalLevel ()
		{
			return (_maxRPM) * 0.01f;
		}
		
		public float getMaxLevel ()
		{
			return (_maxRPM * 1.15f) * 0.01f;
		}
		
		/// <summary>
		/// Level 3 is treated as the top, so the next level after 3 is still 3, giving 69 for
		/// _maxRPM 6000. upgrade does not clamp, so a level above 3 exceeds getMaxLevel.
		/// </summary>
		public float getNextLevel ()
		{
            int level;
            if (upgradeLevel == 3)
            {
                level = upgradeLevel;
            }
            else
            {
                level = upgradeLevel + 1;
            }

			return (_maxRPM * (1 + (0.05f * level))) * 0.01f;
		}
	}

	[Serializable]
	public class BreakSystem
	{
        [SerializeField]
        private float _breakForce;
		private int upgradeLevel;
		
		/// <summary>
		/// Adds a flat 2.5 per level, reaching getMaxLevel's base + 7.5 at level 3. Handling
		/// follows the same rule.
		/// </summary>
		public float breakForce { 
            get { 
                return _breakForce + (2.5f * upgradeLevel);
            }
        }

		public void upgrade (int pLevel)
		{
			upgradeLevel = pLevel;
		}
		
		public float getLevel ()
		{
			return (breakForce) * 1f;
		}
		
		public float getOriginalLevel ()
		{
			return (_breakForce) * 1f;
		}
		
		public float getMaxLevel ()
		{
			return (_breakForce) + 7.5f;
		}
		
		public float getNextLevel ()
		{
            int level;
            if (upgradeLevel == 3)
            {
                level = upgradeLevel;
            }
            else
            {
                level = upgradeLevel + 1;
            }

			return (_breakForce + (2.5f * level));
		}
	}
	
	[Serializable]
	public class Handling
	{
        [SerializeField]
        private float _handlingForce;
		private int upgradeLevel;
        public float handlingForce
        {
            get
            {
                return _handlingForce + (2.5f * upgradeLevel);
            }
        }

		public void upgrade (int pLevel)
		{
			upgradeLevel = pLevel;
		}
		
		public float getLevel ()
		{
			return (handlingForce) * 1f;
		}
		
		public float getOriginalLevel ()
		{
			return (_handlingForce) * 1f;
		}
		
		public float getMaxLevel ()
		{
			return (_handlingForce)  + 7.5f;
		}
		
		public float getNextLevel ()
		{
            int level;
            if (upgradeLevel == 3)
            {
                level = upgradeLevel;
            }
            else
            {
                level = upgradeLevel + 1;
            }

			return (_handlingForce + (2.5f * level));
		}
	}

	public class Inputer
	{
		public bool handbreak;

		public float vertical;
		public float horizontal;

		public bool horn;
		public bool fire;

		public bool leftEnabled = true;
		public bool rightEnabled = true;

		/// <summary>
		/// A blocked direction leaves horizontal at its previous value rather than zeroing it. With
		/// rightEnabled false, SetAxis(1, 0.5) sets vertical to 1 and keeps the old horizontal.
		/// </summary>
		public void SetAxis(float pVertical, float pHorizontal)
		{
			vertical = pVertical;

			if (pHorizontal > 0 && !rightEnabled)
			{
				return;
			}
			if (pHorizontal < 0 && !leftEnabled)
			{
				return;
			}
			
			horizontal = pHorizontal;

		}

		public void SetHorn (bool isPressed)
		{
			horn = isPressed;
		}

		public void SetFire (bool isPressed)
		{
			fire = isPressed;
		}
	}
	
	public class Speedometer
	{
		private Vector3 lastPos;

        public float KPH;
        public float MPH;
        public float Distance;
		
		/// <summary>
		/// Only z movement counts, because x and y are zeroed first. The first call measures from
		/// the origin, since lastPos starts at zero. KPH is pVelocity doubled, and MPH divides that
		/// by kilometres per mile.
		/// </summary>
		public void CalcSpeed (Vector3 currentPosition, float pVelocity)
		{
			currentPosition.x = 0;
			currentPosition.y = 0;
			
			Distance = Vector3.Distance (lastPos, currentPosition);
			lastPos = currentPosition;

			KPH = pVelocity * 2;
			MPH = KPH / 1.609344f;
		}
	}

	/// <summary>
	/// Returns null until Start has created the Inputer.
	/// </summary>
	public Inputer getInputer()
	{
		return inputer;
	}

	Inputer inputer;

	void Start () 
	{
		inputer = new Inputer();

	}

	/// <summary>
	/// Writes the Inputer fields directly, so leftEnabled and rightEnabled do not block keyboard
	/// steering. A wins when both keys are held.
	/// </summary>
	void Update ()
	{
		inputer.vertical = 1;
		inputer.horizontal = 0;

		if (Input.GetKey(KeyCode.A))
		{
			Debug.Log("A Pressed");
			inputer.horizontal = -1;
		}
		else if (Input.GetKey(KeyCode.D))
		{
			Debug.Log("D Pressed");
			inputer.horizontal = 1;
		}
		
	}

	private float currentSpeed;
    public float maxSpeed = 120;
    public float _acceleration = 5;
	public float handlingSpeed = 10;

	void FixedUpdate()
	{
		// With _acceleration 5 and a 0.02 s step, speed rises 0.1 per step and reaches 120 after
		// 24 seconds.
		currentSpeed += inputer.vertical * _acceleration * Time.fixedDeltaTime;
        if (currentSpeed > maxSpeed)
        {
            currentSpeed = maxSpeed;
        }

        // Steering is scaled by the fixed step before becoming a velocity: handlingSpeed 10 at
        // 0.02 s gives 0.2 units per second sideways.
        float xVelocity = inputer.horizontal * handlingSpeed * Time.fixedDeltaTime;

        rigidbody.velocity = currentSpeed * Vector3.forward + xVelocity * Vector3.right;
	}

	

}
