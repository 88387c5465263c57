using UnityEngine;

public class ParticleLooper : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		//파티클 루프 반복
		ParticleSystem[] obj = GetComponentsInChildren<ParticleSystem>();
		
		// Only children active at Awake are found and set to loop.
		for(int i = 0; i<obj.Length; i++)
			obj[i].loop = true;
	}
}
