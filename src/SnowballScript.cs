/*
 * Moves one snowball rigidbody from touch input. For the leader, dragging from the touch start
 * moves a direction cube in world x. Every ball is pulled sideways toward that cube, and followers
 * also match the forward speed the leader publishes on the camera's GameManagerScript. That
 * component is the shared state: it holds Leader, LeaderVelocity and LeaderHorizontal, and the
 * static max_size and all_obj. A ball grows while it rolls fast on the ground and lays skid marks
 * and trail particles. It is destroyed when it falls behind the camera or hits an obstacle fast.
 * Entering a portal changes the biome.
 */
using System;
using UnityEngine;

public class SnowballScript : MonoBehaviour
{
	private void Awake()
	{
		this.skidmarksController = GameObject.Find("Skidmarks").GetComponent<Skidmarks>();
		// The prefab reference is replaced by the spawned instance. trail_settings is a handle to
		// that instance's main module, so setting its startColor changes the live particle system.
		this.TrailFX = Instantiate(this.TrailFX, transform.position, Quaternion.identity);
		GameManagerScript.all_obj.Add(this.TrailFX);
		this.trail_settings = this.TrailFX.GetComponent<ParticleSystem>().main;
	}

	private void Start()
	{
		// Random per ball, from 0.5 to 0.8. It slows how fast a follower's velocity converges, so
		// the followers spread out instead of moving in lockstep.
		this.decalage = UnityEngine.Random.Range(0.5f, 0.8f);
		this.rb = transform.GetComponent<Rigidbody>();
		// A ball that starts under a held finger does not take that finger as a new press.
		this.mouse_held = Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
		if (!this.isLeader)
		{
			this.rb.velocity = new Vector3(this.horizontal, this.rb.velocity.y, Camera.main.GetComponent<GameManagerScript>().LeaderVelocity.z);
		}
	}

	private void Update()
	{
		// The trail sits 1.2 half-heights below the centre, just under the ball's bottom, and
		// scales with the ball.
		this.TrailFX.transform.position = new Vector3(transform.position.x, transform.position.y - transform.GetComponent<Collider>().bounds.extents.y * 1.2f, transform.position.z);
		this.TrailFX.transform.localScale = transform.localScale * 0.75f;
		// A ball that drops within 6 units of the camera's z is removed through GameManagerScript.
		if (transform.position.z < Camera.main.transform.position.z + 6f)
		{
			Camera.main.GetComponent<GameManagerScript>().DestroySnowball(gameObject, false);
		}
		if (this.real_speed > 5f && this.IsGrounded() && this.ScaleFactor > 0f && 
			transform.localScale.x < this.MaxSize)
		{
			// Each axis grows by real_speed / (100000 - ScaleFactor × 10000) per frame. For
			// example, ScaleFactor 5 and real_speed 25 give 25 / 50000 = 0.0005 per frame.
			this.transform.localScale = new Vector3(this.transform.localScale.x + this.real_speed / (100000f - this.ScaleFactor * 10000f), this.transform.localScale.y + this.real_speed / (100000f - this.ScaleFactor * 10000f), this.transform.localScale.z + this.real_speed / (100000f - this.ScaleFactor * 10000f));
			if (this.transform.localScale.x > GameManagerScript.max_size)
			{
				GameManagerScript.max_size = this.transform.localScale.x;
			}
		}
		// Whichever ball gets ahead of the current leader in z takes over the lead.
		if (Camera.main.GetComponent<GameManagerScript>().Leader != null && Camera.main.GetComponent<GameManagerScript>().Leader.position.z < transform.position.z)
		{
			Camera.main.GetComponent<GameManagerScript>().NewLeader(gameObject);
		}
		// real_speed is a smoothed speed that trails the rigidbody's speed at rate 2 × deltaTime.
		// The growth, thrust and crash checks use it.
		this.real_speed = Mathf.Lerp(this.real_speed, this.rb.velocity.magnitude, Time.deltaTime * 2f);
	}

	private void FixedUpdate()
	{
		// Mouse button events are paired with Input.touches[0], so these paths need at least one
		// active touch. A press or release is taken from the held state against the last physics
		// step, since a frame may run no physics step and its button-down or -up would be missed.
		if (Input.GetMouseButton(0) && !this.mouse_held)
		{
			if (this.last_mousepos == Vector3.zero)
			{
				// last_mousepos is zero only before its first use. It is set to the screen centre
				// divided by amplitude, so that multiplying by amplitude later restores the
				// centre.
				this.last_mousepos = new Vector2(Screen.width / 2f, Screen.height / 2f) * (1f / this.amplitude);
			}
			this.StartPos = Input.touches[0].position;
		}
		if (!Input.GetMouseButton(0) && this.mouse_held)
		{
			this.last_mousepos = new Vector2(Screen.width / 2f, Screen.height / 2f) * (1f / this.amplitude);
		}
		this.mouse_held = Input.GetMouseButton(0);
		if (Input.GetMouseButton(0))
		{
			this.first_touch = true;
			Vector3 touchPosition = Input.touches[0].position;
			// The target is the centre plus the drag since the press. On screen this is centre +
			// drag × amplitude: with amplitude 1.5, a 100 px drag on a 1080-wide screen lands at
			// 540 + 150 = 690.
			this.Newpos = this.last_mousepos + (touchPosition - this.StartPos);
			// Depth is set to the ball's distance from the camera, so ScreenToWorldPoint projects
			// the point at the ball's depth.
			this.Newpos.z = Vector3.Distance(Camera.main.transform.position, transform.position);
			if (this.isLeader)
			{
				float x = Camera.main.ScreenToWorldPoint(new Vector3(this.Newpos.x * this.amplitude, this.Newpos.y * this.amplitude, this.Newpos.z)).x;
				if (x > 115f)
				{
					x = 115f;
				}
				if (x < -115f)
				{
					x = -115f;
				}
				this.direction_cube.position = new Vector3(x, this.direction_cube.position.y, transform.position.z);
			}
			// Thrust exists only while the screen is held. Releasing it sets thrust to 0 and
			// bleeds off planar velocity and spin.
			this.thrust = this.speed;
		}
		else
		{
			this.rb.velocity = Vector3.Lerp(this.rb.velocity, new Vector3(0f, this.rb.velocity.y, 0f), Time.deltaTime * this.deceleration_speed);
			this.rb.angularVelocity = Vector3.Lerp(this.rb.angularVelocity, Vector3.zero, Time.deltaTime * this.deceleration_speed);
			this.thrust = 0f;
			if (this.first_touch)
			{
				this.last_mousepos.z = Mathf.Lerp(this.last_mousepos.z, 0f, Time.deltaTime * 2f);
				if (this.isLeader)
				{
					// After release, the leader's cube eases back to local x 0.
					this.direction_cube.localPosition = Vector3.Lerp(this.direction_cube.localPosition, new Vector3(0f, this.direction_cube.localPosition.y, this.direction_cube.localPosition.z), Time.deltaTime * 2f);
				}
			}
		}
		// The sideways pull is proportional to the gap to the cube. For example, a cube 10 units
		// to the right with horizontal_speed 25 gives 10 × 2.5 = 25.
		this.horizontal = (this.direction_cube.position.x - transform.position.x) * (this.horizontal_speed / 10f);
		RaycastHit raycastHit;
		if (this.IsGrounded())
		{
			this.skidmarksController.MARK_WIDTH = transform.localScale.x * 1.5f;
			if (Physics.Raycast(transform.position, -Vector3.up, out raycastHit, 50f))
			{
				Debug.DrawLine(transform.position, raycastHit.point, Color.black);
				if (raycastHit.transform.gameObject.tag == "Ground" && this.CanSkid)
				{
					// Intensity is 0.3 when the ball touches the ground and drops as the gap
					// grows, with a floor of 0.2. A 0.05 gap gives 0.25. The trail's alpha is
					// twice this value, so it ranges from 0.4 to 0.6.
					this.intensity = 0.3f - (Vector3.Distance(raycastHit.point, transform.position) - transform.GetComponent<Collider>().bounds.extents.y);
					if (this.intensity < 0.2f)
					{
						this.intensity = 0.2f;
					}
					// Passing lastSkid links the new mark to the previous one. A value of -1, set
					// whenever skidding stops, starts a new strip.
					this.lastSkid = this.skidmarksController.AddSkidMark(raycastHit.point, raycastHit.normal, this.intensity, this.lastSkid);
					this.trail_settings.startColor = new Color(this.TrailFX.GetComponent<ParticleSystem>().main.startColor.color.r, this.TrailFX.GetComponent<ParticleSystem>().main.startColor.color.g, this.TrailFX.GetComponent<ParticleSystem>().main.startColor.color.b, this.intensity * 2f);
				}
				else
				{
					this.lastSkid = -1;
				}
			}
			else
			{
				this.lastSkid = -1;
			}
		}
		else
		{
			// An airborne ball gets five times gravity on top of the normal gravity, its trail
			// turns invisible, and horizontal_inertia is set to 0.1.
			GetComponent<Rigidbody>().AddForce(Physics.gravity * 5f);
			this.horizontal_inertia = 0.1f;
			this.trail_settings.startColor = new Color(this.TrailFX.GetComponent<ParticleSystem>().main.startColor.color.r, this.TrailFX.GetComponent<ParticleSystem>().main.startColor.color.g, this.TrailFX.GetComponent<ParticleSystem>().main.startColor.color.b, 0f);
			this.lastSkid = -1;
		}
		if (Physics.Raycast(transform.position, -Vector3.up, out raycastHit, 50f))
		{
			Debug.DrawLine(transform.position, raycastHit.point, Color.black);
			// Steering strength falls with height above the hit point and is clamped to 0–25.
			// Grounded at 2 units: 50 - 20 = 30, clamped to 25. Airborne at 3 units: 50 - 45 = 5.
			// If nothing is within 50 units, horizontal_speed keeps its value.
			float targetHorizontalSpeed = 50f - 15f * Vector3.Distance(transform.position, raycastHit.point);
			if (this.IsGrounded())
			{
				targetHorizontalSpeed = 50f - 10f * Vector3.Distance(transform.position, raycastHit.point);
			}
			if (targetHorizontalSpeed < 0f)
			{
				targetHorizontalSpeed = 0f;
			}
			if (targetHorizontalSpeed > 25f)
			{
				targetHorizontalSpeed = 25f;
			}
			this.horizontal_speed = Mathf.Lerp(this.horizontal_speed, targetHorizontalSpeed, Time.deltaTime * 2f);
		}
		if (Input.GetMouseButton(0))
		{
			if (this.isLeader)
			{
				// The lerp rate is deltaTime / horizontal_inertia, so a smaller inertia makes the
				// ball respond faster. Followers also pull their z speed toward the leader's,
				// scaled by decalage.
				this.rb.velocity = Vector3.Lerp(this.rb.velocity, new Vector3(this.horizontal, this.rb.velocity.y, this.rb.velocity.z), Time.deltaTime / this.horizontal_inertia);
			}
			else
			{
				this.rb.velocity = Vector3.Lerp(this.rb.velocity, new Vector3(this.horizontal, this.rb.velocity.y, Camera.main.GetComponent<GameManagerScript>().LeaderVelocity.z), Time.deltaTime / this.horizontal_inertia * this.decalage);
			}
			if (this.rb.velocity.magnitude < this.max_speed && this.IsGrounded())
			{
				// Above 60% of max_speed, forward thrust is cut to one seventh. With max_speed 50,
				// that happens once real_speed passes 30.
				if (this.real_speed > this.max_speed * 0.6f)
				{
					this.rb.AddForce(this.horizontal, 0f, 1f * this.thrust / 7f);
				}
				else
				{
					this.rb.AddForce(this.horizontal, 0f, 1f * this.thrust);
				}
			}
			if (this.isLeader)
			{
				// These values are published only while the screen is held, so followers keep
				// reading the last values from the most recent held step.
				Camera.main.GetComponent<GameManagerScript>().LeaderVelocity = this.rb.velocity;
				Camera.main.GetComponent<GameManagerScript>().LeaderHorizontal = this.horizontal;
				Camera.main.GetComponent<GameManagerScript>().Leader = transform;
			}
		}
		if (Input.GetKeyUp(KeyCode.A))
		{
			// Each release of the A key adds 0.1 to amplitude, which scales how far a drag moves
			// the target.
			this.amplitude += 0.1f;
		}
	}

	/// <summary>
	/// The centre ray reaches half-height + 0.1. If it hits nothing, four rays offset 1 unit
	/// forward, back, left and right reach half-height + 0.3. Any hit, on any collider, counts as
	/// grounded.
	/// </summary>
	private bool IsGrounded()
	{
		float halfHeight = transform.GetComponent<Collider>().bounds.extents.y;
		bool result = false;
		RaycastHit raycastHit;
		if (Physics.Raycast(transform.position, -Vector3.up, out raycastHit, halfHeight + 0.1f))
		{
			Debug.DrawLine(transform.position, raycastHit.point, Color.red);
			result = true;
		}
		else if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y, transform.position.z + 1f), -Vector3.up, out raycastHit, halfHeight + 0.3f))
		{
			Debug.DrawLine(transform.position, raycastHit.point, Color.blue);
			result = true;
		}
		else if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y, transform.position.z - 1f), -Vector3.up, out raycastHit, halfHeight + 0.3f))
		{
			Debug.DrawLine(transform.position, raycastHit.point, Color.green);
			result = true;
		}
		else if (Physics.Raycast(new Vector3(transform.position.x - 1f, transform.position.y, transform.position.z), -Vector3.up, out raycastHit, halfHeight + 0.3f))
		{
			Debug.DrawLine(transform.position, raycastHit.point, Color.magenta);
			result = true;
		}
		else if (Physics.Raycast(new Vector3(transform.position.x + 1f, transform.position.y, transform.position.z), -Vector3.up, out raycastHit, halfHeight + 0.3f))
		{
			Debug.DrawLine(transform.position, raycastHit.point, Color.yellow);
			result = true;
		}
		return result;
	}

	private void OnCollisionEnter(Collision col)
	{
		// A slower hit on an obstacle only goes through normal physics. The ball survives.
		if (col.gameObject.tag == "Obstacle" && this.real_speed > 20f)
		{
			EventManager.Instance.CallOnRockHitExplosion();
			Camera.main.GetComponent<GameManagerScript>().DestroySnowball(gameObject, true);
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "PrePortal")
		{
			Camera.main.GetComponent<BiomeManager>().PrePortalEffects(col.transform.parent.GetComponent<PortalIndex>().PrePortalEffect);
		}
		if (col.gameObject.tag == "Portal")
		{
			// The portal's collider is switched off, so one portal changes the biome only once.
			// The biome index passed is the portal index minus one.
			col.enabled = false;
			Camera.main.GetComponent<BiomeManager>().ChangeBiome(col.gameObject.GetComponent<PortalIndex>().index - 1);
		}
	}

	public bool CanSkid = true;

	public float real_speed;

	public float speed;

	public int max_speed;

	public float horizontal_speed;

	public float deceleration_speed;

	public float horizontal_inertia;

	public float ScaleFactor;

	public float MaxSize;

	public Transform direction_cube;

	public bool isLeader;

	public GameObject TrailFX;

	private Skidmarks skidmarksController;

	/// <summary>
	/// -1 means there is no previous skid mark to connect to.
	/// </summary>
	private int lastSkid = -1;

	private float intensity;

	private float horizontal;

	private float thrust;

	private Rigidbody rb;

	private Vector3 last_mousepos = Vector3.zero;

	private bool first_touch;

	private ParticleSystem.MainModule trail_settings;

	private ParticleSystem.EmissionModule trail2_settings;

	public float amplitude = 1f;

	private Vector3 StartPos;

	private Vector3 Newpos;

	/// <summary>
	/// The held state at the last physics step. Presses and releases are found by comparing against
	/// it.
	/// </summary>
	private bool mouse_held;

	private float decalage;
}
