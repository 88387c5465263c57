/*
 * Shows the average frames per second in a colored label, refreshed every FPSInterval seconds; a
 * coroutine can also total the scene's vertices and triangles.
 */
using UnityEngine;
using System.Collections;

public class FPS : MonoBehaviour
{
	public float FPSInterval = 0.5f;
	public float m_TrisInterval = 3f;
	private float accum = 0;
	private int frames = 0;
	private float timeLeft; 

	private int m_Vertices;
	private int m_Tris;
	private float m_Timeterm;

	public UILabel m_Label;

	// Use this for initialization
	void Start () 
	{
		timeLeft = FPSInterval;
		m_Timeterm = m_TrisInterval;
	}

	// Update is called once per frame
	void Update ()
	{
		timeLeft -= Time.deltaTime;
		// timeScale/deltaTime is the instant frame rate: at 60 fps with timeScale 1, each frame
		// adds about 60, so about 30 frames over 0.5 seconds average out to 60.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		if( timeLeft <= 0.0 )
		{
			float fps = accum/frames;
			string format = string.Format("FPS : {0:F2}", fps);
			m_Label.text = format;

			// Red below 10 fps, yellow from 10 to just under 30, green at 30 and above.
			if( fps < 10)
				m_Label.color = Color.red;
			else if( fps < 30)
				m_Label.color = Color.yellow;
			else
				m_Label.color = Color.green;

			timeLeft = FPSInterval; 
			accum = 0; 
			frames = 0;
		}
	}

	//Debug
	IEnumerator CheckTris() 
	{
		while( true )
		{
			m_Vertices = 0;
			m_Tris = 0;
			MeshFilter[] allMeshFilters = FindObjectsOfType ( typeof(MeshFilter) )as MeshFilter [];
			SkinnedMeshRenderer[] allSkinnedMeshes = FindObjectsOfType ( typeof(SkinnedMeshRenderer) )as SkinnedMeshRenderer[];
			
			for( int ii = 0 ; ii < allMeshFilters.Length ; ++ii )
			{
				//예외처리
				if( allMeshFilters[ii].sharedMesh == null)
					continue;
				
				m_Vertices += allMeshFilters[ii].sharedMesh.vertexCount;
				// A triangle index array holds three indices per triangle, hence the division by
				// 3.
				m_Tris += allMeshFilters[ii].sharedMesh.triangles.Length / 3;
			}

			for( int ii = 0 ; ii < allSkinnedMeshes.Length ; ++ii )
			{
				m_Vertices += allSkinnedMeshes[ii].sharedMesh.vertexCount;
				m_Tris += allSkinnedMeshes[ii].sharedMesh.triangles.Length / 3;
			}
			
			// The interval is m_Timeterm, which Start copies once, so later changes to
			// m_TrisInterval are not picked up.
			yield return new WaitForSeconds(m_Timeterm);
		}
	}
}
