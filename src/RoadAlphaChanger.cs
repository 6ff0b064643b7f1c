using UnityEngine;

/// <summary>
/// Changes alpha of added sprites ( roads )
/// depening on their distance from CameraScroll
/// </summary>
public class RoadAlphaChanger : MonoBehaviour {
	//  distance for transparency to be 100%
	const float c_distanceToAlpha = 320;
	const float c_noRoadOnScreenCameraY = 320;

	[SerializeField] SpriteRenderer [] m_roads;

	float m_alphaTimer;
	const float c_alphaTime = 1;
	Color m_color;

	float m_alphafactor;
	public float AlphaFactor{ get{ return m_alphafactor; } }

	void Update () {
		// Only vertical distance between camera and road counts.
		float distFromCameraY = Mathf.Abs ( TowerSlider.Singleton.GetCameraPosition ().y - transform.position.y );
		if ( distFromCameraY < c_noRoadOnScreenCameraY ) {
			// alpha should decrease
			if ( m_alphafactor >= 1f ) {
				m_alphafactor = 1;
				return;
			}
			// Fades out over about one second near the camera and back in at twice that speed when
			// away; m_alphafactor is clamped to 0..1 on the next frame.
			m_alphafactor += Time.deltaTime;
			for ( int i = 0; i < m_roads.Length; i++ ) {
				m_color = m_roads [ i ].color;
				m_color.a = 1 - m_alphafactor;
				m_roads [ i ].color = m_color;
			}
		} else {
			// alpha should increase
			if ( m_alphafactor <= 0f ) {
				m_alphafactor = 0;
				return;
			}
			m_alphafactor -= Time.deltaTime * 2;
			for ( int i = 0; i < m_roads.Length; i++ ) {
				m_color = m_roads [ i ].color;
				m_color.a = 1 - m_alphafactor;
				m_roads [ i ].color = m_color;
			}
		}
	}
}
