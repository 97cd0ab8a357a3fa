/*
 * Base class for scrolling world objects. Update moves the object down by its own speed plus the
 * rocket's speed divided by depth, so a larger depth scrolls more slowly. Once the object drops
 * below y -200 it is deactivated. Nothing moves while the game is stopped, and noMove suppresses
 * movement but not the fall-off check.
 */
using UnityEngine;
using System.Collections;

public class ObjectBase : MonoBehaviour
{
	private GameController m_gameController;
	protected Vector3 speed = Vector3.zero;
	protected float depth = 1f;
	protected bool noMove = false;

	public void SetNoMove(bool b)
	{
		noMove = b;
	}
	
	protected GameController gameController
	{
		get
		{
			// Found by name on first use and then cached.
			if (m_gameController == null)
			{
				m_gameController = GameObject.Find("GameController").GetComponent<GameController>();
			}
            return m_gameController;
		}
	}

	public virtual void Reset()
	{
		noMove = false;
		// Rotation and velocities are cleared only for a non-kinematic rigidbody; noMove is
		// cleared in every case.
		if (rigidbody != null && !rigidbody.isKinematic)
		{
	        transform.eulerAngles = Vector3.zero;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
	}

	public virtual void AfterActive()
	{
	}

	public virtual void SetSpeed(Vector3 speed)
	{
		this.speed = speed;
	}

	public void SetSpriteByName(string name)
	{
		exSprite sprite = GetComponent<exSprite>();
		sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(name), false);
	}

	protected virtual void Update()
	{
		if (gameController.isStop == true)
			return;

		if (!noMove)
			this.transform.position -= (speed + new Vector3(0f, gameController.rocketSpeed / depth, 0f)) * Time.deltaTime; 

		// 落っこちた
		if (transform.position.y < -200f)
			gameObject.SetActive(false);
	}
	
	public void DelayDeactivate( float sec)
	{
		// The coroutine is started by its string name.
		StartCoroutine("DelayDeactivateInternal", sec);
	}

	private IEnumerator DelayDeactivateInternal( float sec)
	{
		yield return new WaitForSeconds(sec);
		this.gameObject.SetActive( false);
	}

}
