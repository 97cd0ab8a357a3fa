/*
 * PowerUp places the part at a random point 150 to 199 units away, in a 45°–135° arc around the
 * given position. Update then moves it linearly to 10 units above the "Rocket" object over 0.5 s.
 * An m_startTime of zero marks the part as idle.
 */
using UnityEngine;

public class RocketPart : MonoBehaviour {

	GameObject m_rocket;

	float m_startTime;
	Vector3 m_startPos;
	void Awake() {
		m_rocket = GameObject.Find("Rocket");
	}

	public void PowerUp(Vector3 rocketPos) {
		m_startTime = Time.time;
		var rad = Mathf.PI * Random.Range(0.25f, 0.75f);
		var r = Random.Range(150,200);
		m_startPos = rocketPos + new Vector3(Mathf.Cos(rad) * r, Mathf.Sin(rad) * r, 0);
		transform.position = m_startPos;
	}

	void Update() {
		if (m_startTime <= 0) {
			return;
		}
		var time = (Time.time - m_startTime) * 2;
		if (time > 1) {
			time = 1;
			m_startTime = 0;
		}
		var rocketPos = m_rocket.transform.position;
		transform.position = (m_startPos + (rocketPos + Vector3.up * 10 - m_startPos) * time);
	}

}
