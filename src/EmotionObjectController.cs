/*
 * Hides every effect object on Awake, then SetType shows one by 1-based index and keeps its
 * EffectController so EffectPlay can trigger it.
 */
using UnityEngine;

public class EmotionObjectController : MonoBehaviour
{
	//이펙트 들
	public GameObject[] ObjTypes;

	private EffectController currentEffectController;

	void Awake()
	{
		//비활성화
		for(var i = 0; i < ObjTypes.Length; i++)
		{
			ObjTypes[i].SetActive(false);
		}
	}

	public void SetType( int type )
	{
		// Valid types run from 1 to ObjTypes.Length, so type 3 selects ObjTypes[2].
		if( ObjTypes.Length < type || type < 1 )
			return ;

		//활성화
		ObjTypes[type - 1].SetActive(true);
		currentEffectController = ObjTypes[type - 1].GetComponent<EffectController>();
	}

	public void EffectPlay()
	{
		if( currentEffectController != null )
			currentEffectController.Play();
	}
}
