using UnityEngine;

/// <summary>
/// Reads input only for the local player's character and feeds it to ThirdPersonCharacter; remote
/// copies are only synced.
/// </summary>
[RequireComponent(typeof(ThirdPersonCharacter))]
public class ThirdPersonUserControl : MonoBehaviour
{
	private ThirdPersonCharacter m_Character;      
	private Transform m_Cam;                
	private Vector3 m_CamForward;           
	private Vector3 m_Move;
	private bool m_Jump;
	private bool crouch;
	private float jumppower;

	// Photon
	private Photon.Pun.PhotonView photonView;

	float h;
	float v;
    // Use this for initialization
    public void Start()
	{
		photonView = GetComponent<Photon.Pun.PhotonView>();

		// If this is our own player, let the camera follow it
		if (photonView != null)
		{

			if (photonView.IsMine)
			{
				if (Camera.main != null)
					Camera.main.GetComponent<PlayerCamera>().target = transform;
			}
			else
			{
				// Characters owned by other clients are tagged "Enemy".
				gameObject.tag="Enemy";

			}
		}
		else if (Camera.main != null)
			Camera.main.GetComponent<PlayerCamera>().target = transform;

		if (Camera.main != null)
		{
			// get the transform of the main camera
			m_Cam = Camera.main.transform;
		}
		else
		{
			Debug.LogWarning(
				"Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
			// we use world-relative controls in this case
		}
		// get the third person character ( this should never be null due to require component )
		m_Character = GetComponent<ThirdPersonCharacter>();
	}
	// Update is called once per frame
	public void Update()
	{
		//Another player's character: no control
		if (photonView != null)
		{
			if (!photonView.IsMine)
			{
				return;
			}
		}
			
		// Crouch input
		if (Input.GetButtonDown ("Crouch"))
			crouch = !crouch;

		// read inputs
		if (!m_Jump)
		{
			
			// Charged jump: pressing starts at 3 and holding adds 60 per second. At 18 (about 0.25
			// s held) the jump fires, or earlier on release.
			if (Input.GetButtonDown("Jump"))
				jumppower = 3;
			
			// Jump input
			if (Input.GetButton ("Jump"))
				jumppower += (Time.deltaTime * 60);

			if (jumppower >= 18)
				m_Jump = true;
			if (Input.GetButtonUp("Jump"))
				m_Jump = true;
			
		}
	}
	// Fixed update is called in sync with physics
	public void FixedUpdate()
	{
		//Another player's character: no control, its only synced
		if (photonView != null)
		{
			if (!photonView.IsMine)
			{
				return;
			}
		}
			
		// read inputs
		if (!GameManager.lockControls) {
			h = Input.GetAxis("Horizontal");
			v = Input.GetAxis("Vertical");
		} else {
			// Locked controls zero movement only; jump, crouch and sprint input still pass
			// through.
			h = 0;
			v = 0;
		}

		// Calculate move direction to pass to character
		if (m_Cam != null)
		{
			// Camera forward is flattened so looking up or down doesn't tilt or slow movement.
			m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
			m_Move = (v * m_CamForward + h * m_Cam.right);
		}
		else
		{
			// we use world-relative directions in the case of no main camera
			m_Move = (v * Vector3.forward + h * Vector3.right);
		}

		if (Input.GetButton("Sprint"))
		{
			// A full stick (length 1) becomes length 4 while sprinting.
			m_Move *= 4;
			m_Character.m_Sprinting = true; 
		}
		else
		{
			m_Character.m_Sprinting = false;
		}
		// Pass all parameters to the character control script
		m_Character.Move(m_Move, crouch, m_Jump, jumppower);
		// Jump is set in Update and consumed here once, so it is reset after being passed.
		if (m_Jump)
		{
			jumppower = 0;
			m_Jump = false;
		}
	}

	private void OnTriggerStay(Collider col)
	{
		switch (col.tag)
		{
			case "Cover":
				// Cover forces crouch every step while inside, and leaving always clears it,
				// whatever the toggle was.
				crouch = true;
				break;
			
		}

		// Drains 20 health per second. The check runs before subtracting, so health can end
		// slightly below zero.
		if (col.tag=="Fire" && GameManager.Health > 0)
		{
			GameManager.Health -= (Time.deltaTime*20);
		}
	}

	private void OnTriggerExit(Collider col)
	{
		switch (col.tag)
		{
			case "Cover":
				crouch = false;
				break;

		}
	}
		
}
