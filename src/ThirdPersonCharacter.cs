using UnityEngine;

/// <summary>
/// Moves the character along the move it is given, faces it, and jumps and falls under gravity.
/// </summary>
public class ThirdPersonCharacter : MonoBehaviour {

	public bool swimming = false;
	public bool playingAnimation = false;
	public bool m_Crouching = false;
	public bool m_Sprinting = false;
	public float m_MoveSpeed = 2f;
	public LayerMask m_GroundLayers;
	float m_VerticalSpeed;
	bool m_IsGrounded = true;

	/// <summary>
	/// move is not normalised, so sprint's x4 makes the character four times as fast.
	/// </summary>
	public void Move(Vector3 move, bool crouch, bool jump, float jumpPower) {
		m_Crouching = crouch;
		move.y = 0f;
		if (move.magnitude > 0.1f) {
			transform.rotation = Quaternion.LookRotation(move);
		}
		if (jump && m_IsGrounded) {
			m_VerticalSpeed = jumpPower;
		}
		m_VerticalSpeed += Physics.gravity.y * Time.deltaTime;
		Vector3 step = move * m_MoveSpeed * Time.deltaTime;
		step.y = m_VerticalSpeed * Time.deltaTime;
		// Falling stops on the ground within this step's reach.
		RaycastHit hit;
		m_IsGrounded = false;
		if (step.y <= 0f && Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out hit, 0.6f - step.y, m_GroundLayers)) {
			m_IsGrounded = true;
			m_VerticalSpeed = 0f;
			step.y = hit.point.y - transform.position.y;
		}
		transform.position += step;
	}
}
