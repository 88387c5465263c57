/*
 * Drives one bomb's visuals: SetTeam turns the model to one of two facings, SetBomb and SetPower
 * pick one of three textures by power, and Bomb hides the model while playing its particles.
 */
using UnityEngine;

public class BombEffect : MonoBehaviour
{
	public ParticleSystem m_Particle;
	public GameObject m_Bomb;
	public Transform m_TR;
	public MeshRenderer m_Render;
    public Texture[] m_TexList;
    /// <summary>
    /// Per-renderer material taken in Awake, so texture swaps affect only this bomb; SetBomb and
    /// SetPower need it set first.
    /// </summary>
    private Material m_Mat;

	public void Bomb()
	{
		m_Particle.Play();
		m_Bomb.SetActive(false);
	}

	void Awake()
	{
		m_Mat = m_Render.material;
	}

	void Update()
	{
		// Keeps m_TR at world identity rotation every frame, whatever its parents do.
		m_TR.rotation = Quaternion.identity;
	}

	public void SetTeam(TEAM _team)
	{
		if(_team == TEAM.TEAM_A)
		{
			m_Bomb.transform.localRotation = Quaternion.Euler(-90f, 160f, 0f);
		}
		else
		{
			m_Bomb.transform.localRotation = Quaternion.Euler(-90f, -160f, 0f);
		}
	}

	public void SetBomb(bool _isActive, byte _power)
	{
		m_Bomb.SetActive(_isActive);

        switch (_power)
        {
            // Powers outside 1 to 3 leave the current texture unchanged.
            case 1: m_Mat.mainTexture = m_TexList[0]; break;
            case 2: m_Mat.mainTexture = m_TexList[1]; break;
            case 3: m_Mat.mainTexture = m_TexList[2]; break;
        }
	}

	public void SetPower(byte _power)
	{
		switch (_power)
		{
			case 1 : m_Mat.mainTexture = m_TexList[0]; break;
			case 2 : m_Mat.mainTexture = m_TexList[1]; break;
			case 3 : m_Mat.mainTexture = m_TexList[2]; break;
		}
	}
}
