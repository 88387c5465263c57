/*
 * Spawns a particle effect midway between two heights set from outside, then removes itself.
 * Update waits for both heights, averages them, removes ParticleID from
 * ParticleManager.ParticleList and loads the particle asset. SetParticle places the loaded object
 * at that height and schedules DeleteParticle. OnDestroy destroys the loaded object and releases
 * the asset, cancelling the load by ID if it is still pending.
 */
using UnityEngine;

public class ParticleCtrl : MonoBehaviour
{
    public float SenderHeight;
    public float ReceiverHeight;
    public PARTICLE_TYPE Particle;
    public int ParticleID;
    private float m_middleHeight;

    private ABInfo m_loadingAsset;
    private int m_loadingAssetID;
    private ABInfo m_loadedAsset;
    private GameObject m_loadedObj;


    void OnDestroy() {
        if (m_loadedObj) {
            GameObject.Destroy(m_loadedObj);
        }

        if (m_loadingAsset != null) {
            AssetBundleLoader.Inst.SetUnload(m_loadingAssetID, m_loadingAsset.Path);
        }
        if (m_loadedAsset != null) {
            AssetBundleLoader.Inst.UnloadAsset(m_loadedAsset);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Zero means unset, so creation waits until both heights are non-zero. It runs once,
        // because both heights are reset to zero afterwards.
        if (SenderHeight != 0 && ReceiverHeight != 0) {
            CalculateHeight();
            CreateParticle();
            ParticleManager.ParticleList.Remove(ParticleID);

            SenderHeight = ReceiverHeight = 0f;
        }
    }

    /// <summary>
    /// Both branches give the average: sender 2 and receiver 6 give 2 + 4 / 2 = 4.
    /// </summary>
    private void CalculateHeight() {
        if (ReceiverHeight >= SenderHeight) {
            m_middleHeight = SenderHeight + Mathf.Abs(ReceiverHeight - SenderHeight) / 2;
        }
        else {
            m_middleHeight = ReceiverHeight + Mathf.Abs(SenderHeight - ReceiverHeight) / 2;
        }
    }

    private void CreateParticle() {
        m_loadingAsset = ParticleManager.Inst.GetParticleInfo(Particle);
        m_loadingAssetID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadAsset(m_loadingAsset, m_loadingAssetID, SetParticle);
    }

    void SetParticle(GameObject obj, int id) {
        m_loadedObj = obj;
        CustomFunction.RefreshShader(m_loadedObj);

        obj.transform.localPosition = new Vector3(0, m_middleHeight, -2f);

        // Moves the asset from pending to loaded, so OnDestroy releases it with UnloadAsset
        // instead of cancelling it by ID.
        m_loadedAsset = m_loadingAsset;
        m_loadingAsset = null;
        ParticleSystem pt = obj.GetComponent<ParticleSystem>();
        // Destroys this object after the particle's full run. For example, duration 2, delay 0.5
        // and lifetime 1 give 3.5 seconds.
        Invoke("DeleteParticle", pt.duration + pt.startDelay + pt.startLifetime);
    }

    void DeleteParticle() {
        GameObject.Destroy(this.gameObject);
    }
}
