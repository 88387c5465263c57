using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so calls made during other Awake methods still see null.
    /// </summary>
    public static ParticleManager Inst;
    private static int m_particleID;

    /// <summary> Particle 데이타를 담고있는 딕셔너리 </summary>
    private Dictionary<string, ABInfo> m_ParticleInfo = new Dictionary<string, ABInfo>();

    /// <summary> 현재 사용중인 파티클 캐싱 리스트 </summary>
    public static Dictionary<int, ParticleCtrl> ParticleList = new Dictionary<int, ParticleCtrl>();

    /// <summary>
    /// 파티클 인스턴스 Getter
    /// </summary>
    public static int ParticleID
    {
        // Pre-increment, so the first ID handed out is 1 and 0 is never issued; every read
        // consumes an ID.
        get { return ++m_particleID; }
    }

    private void Start()
    {
        Inst = this;
    }

    public void LoadTable()
    {
        // Replaces the default empty dictionary; until this runs every lookup fails.
        m_ParticleInfo = BinaryDataReader.ParticleTable;
    }

    /// <summary>
    /// Get Particle Info From AssetBundle Ref Info
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public ABInfo GetParticleInfo(PARTICLE_TYPE type)
    {
        // Keys are the enum names; a type missing from the table throws KeyNotFoundException.
        return m_ParticleInfo[type.ToString()];
    }
}
