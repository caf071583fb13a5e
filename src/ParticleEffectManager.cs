/*
 * Plays particle effects from prefabs and reuses their instances through pools keyed by name.
 * CreateEffect pops a pooled instance or builds a new one. InitializeEffect then places it under a
 * parent, gives it a new sequence id and adds it to the active list; once effectMaxNum entries are
 * active, it first evicts the lowest-priority one. While not paused, LateUpdate returns finished
 * effects to their pools, and an optional alive time returns an effect after a delay. EffectData
 * exposes read access publicly and leaves its setters to the manager through the protected
 * IEffectData interface.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ParticleEffectManager : ElveVia.CMNBehaviour
{
    /// <summary>
    /// Bookkeeping for one effect instance. Its explicit IEffectData members let the manager set
    /// the id, name and state, while outside code sees only isAlive, isLoop, gameObject, Stop and
    /// Close.
    /// </summary>
    public class EffectData : IEffectData
    {
        private int m_Id;
        int IEffectData.id { get { return m_Id; } set { m_Id = value; } }

        private int m_Priority;
        int IEffectData.priority { get { return m_Priority; } set { m_Priority = value; } }

        private bool m_Alive;
        bool IEffectData.alive { get { return m_Alive; } set { m_Alive = value; } }
        public bool isAlive { get { return m_Alive; } }
        public void setAlive(bool enable) { m_Alive = enable; }

        private bool m_Loop;
        bool IEffectData.loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isLoop { get { return m_Loop; } }

        private string m_Name;
        string IEffectData.name { get { return m_Name; } set { m_Name = value; } }

        private GameObject m_GameObject;
        GameObject IEffectData.gameObject { set { m_GameObject = value; } }
        public GameObject gameObject { get { return m_GameObject; } }

        private Vector3 m_OriginalScale;
        Vector3 IEffectData.originalScale { get { return m_OriginalScale; } set { m_OriginalScale = value; } }

        private ParticleSystem m_ParticleSystem;
        ParticleSystem IEffectData.particleSystem { get { return m_ParticleSystem; } set { m_ParticleSystem = value; } }

        private ParticleEffectManager m_Manager;
        ParticleEffectManager IEffectData.manager { get { return m_Manager; } set { m_Manager = value; } }

        /// <summary>
        /// Halts and clears the particles at once and marks the effect dead. The entry stays in the
        /// active list until a LateUpdate sweep finds its particle system no longer alive and pools
        /// it.
        /// </summary>
        public void Stop()
        {
            if (m_Alive)
            {
                if (null != m_ParticleSystem)
                {
                    m_ParticleSystem.Stop();
                    m_ParticleSystem.Clear();
                }

                m_Alive = false;
            }
        }

        public void Close()
        {
            // Stops emission but lets the live particles run out. The coroutine runs on the
            // manager because EffectData is not a MonoBehaviour and cannot start one itself.
            if (m_Alive)
            {
                if (null != m_ParticleSystem)
                {
                    m_ParticleSystem.Stop();
                    m_Manager.StartCoroutine(yieldClose());
                }
            }
        }

        public IEnumerator yieldClose()
        {
            ParticleSystem[] partSysList = m_ParticleSystem.GetComponentsInChildren<ParticleSystem>();
            bool loopEnable = true;

            // With no particle system under the effect, it is marked dead at once.
            if(partSysList.Length <= 0)
            {
                m_Alive = false;
                yield break;
            }

            while (loopEnable)
            {
                // Waits a frame before each check, so even an effect with no particles left stays
                // alive for at least one frame.
                yield return 0;

                bool closeEnable = true;
                foreach(ParticleSystem partSys in partSysList)
                {
                    if(partSys.IsAlive())
                    {
                        closeEnable = false;
                        break;
                    }
                }

                if (closeEnable)
                {
                    m_Alive = false;
                    break;
                }
            }
        }
    }

    protected interface IEffectData
    {
        int id { get; set; }
        int priority { get; set; }
        bool alive { get; set; }
        bool loop { get; set; }
        string name { get; set; }
        GameObject gameObject { set; }
        Vector3 originalScale { get; set; }
        ParticleSystem particleSystem { get; set; }
        ParticleEffectManager manager { get; set; }
    }

    private enum State
    {
        Play,	// 再生中
        Pause,	// 一時停止
    }

    //------------------------------------------------------------
    [DisplayName("同時に出現可能なエフェクト最大数")]
    public int effectMaxNum = 20;
    [DisplayName("リソース読み込み時のルートパス")]
    public string effectResourceRoot = "Prefabs/Battle/Effect/";

    /// <summary>
    /// Starts at 1 and rises on every InitializeEffect, recycled effects included, so ids order
    /// effects by when they were last started.
    /// </summary>
    private int m_SequenceId = 1;

    private List<EffectData> m_EffectData;
    private State m_State;

    /// <summary>
    /// Keyed by effect name; each stack holds inactive instances parented under m_PoolRoot.
    /// </summary>
    private Dictionary<string, Stack<EffectData>> m_EffectPool;
    private Transform m_PoolRoot;

    //============================================================
    // Unity Functions
    private void Awake()
    {
        m_EffectData = new List<EffectData>(effectMaxNum);
        m_State = State.Play;

        m_EffectPool = new Dictionary<string,Stack<EffectData>>();

        GameObject poolRoot = new GameObject("EffectPool");

        // The pool root is a child of the manager, so pooled instances move with it and are
        // destroyed with it.
        poolRoot.transform.parent = transform;

        m_PoolRoot = poolRoot.transform;
    }

    private void LateUpdate()
    {
        if( m_State == State.Play )
        {
            // Skipped while paused, so a paused effect is not pooled even if its particle system
            // reports nothing alive.
            m_EffectData.RemoveAll(RemoveByEffectAlive);
        }
    }

    /// <summary>
    /// 再生しているすべてのエフェクトを必要に応じて一時停止します。
    /// 
    /// 一時停止中なら何もしない
    /// </summary>
    public void PauseEffect()
    {
        // Only effects with a particle system are paused; the state flag makes a second call do
        // nothing until ResumeEffect.
        if(m_State == State.Play)
        {
            foreach( EffectData data in m_EffectData )
            {
				if( ((IEffectData)data).particleSystem != null )
				{
					((IEffectData)data).particleSystem.Pause();
				}
            }

            m_State = State.Pause;
        }
    }

    /// <summary>
    /// 一時停止しているすべてのエフェクトを再開します。
    /// </summary>
    public void ResumeEffect()
    {
        if( m_State == State.Pause )
        {
            foreach( EffectData data in m_EffectData )
            {
				if( ((IEffectData)data).particleSystem != null )
				{
					((IEffectData)data).particleSystem.Play();
				}
            }

            m_State = State.Play;
        }
    }

    /// <summary>
    /// エフェクトを生成します。
    /// </summary>
    /// <param name='prefab'>
    /// エフェクトのprefab
    /// </param>
    /// <param name='parent'>
    /// エフェクトのRoot
    /// </param>
    /// <param name='localPos'>
    /// エフェクトの座標
    /// </param>
    /// <param name='localRotation'>
    /// エフェクトの回転
    /// </param>
    /// <param name='priority'>
    /// 描画優先度
    /// 描画優先度は範囲数に達した時に先に消えていくproirityとして使用されます
    /// </param>
    /// <param name='layer'>
    /// エフェクトのレイヤーIndexを指定します。
    /// </param>
    /// <return>
    /// 生成エフェクトデータ
    /// </return>
    public EffectData CreateEffect(GameObject prefab, Transform parent, Vector3 localPos, Quaternion localRotation, int priority = 0, int layer = -1, float aliveSec = 0f)
    {
        // The pool key is the prefab's name, so different prefabs with the same name share one
        // pool.
        string effectName = prefab.name;

        bool recycle = true;
        EffectData data = GetEffectDataFromPool(effectName);
        if (data == null)
        {
            IEffectData effectData = data = new EffectData();
            effectData.name = effectName;
            effectData.gameObject = CMNUtil.InstantiatePrefub(prefab, prefab.name);
            effectData.originalScale = data.gameObject.transform.localScale;
            effectData.particleSystem = data.gameObject.GetComponentInChildren<ParticleSystem>();
            effectData.loop = CheckLoopEffect(data.gameObject);
            effectData.manager = this;

            recycle = false;
        }

        return InitializeEffect(data, recycle, parent, localPos, localRotation, priority, layer, aliveSec);
    }

    public EffectData CreateEffect(string prefabPath, Transform parent, Vector3 localPos, Quaternion localRotation, int priority = 0, int layer = -1, float aliveSec = 0f)
    {
        // The key is only the file name: "Hit/Spark" and "Fire/Spark" both use the pool "Spark",
        // and so does a prefab object named Spark passed to the other overload.
        string filename = Path.GetFileName(prefabPath);

        bool recycle = true;
        EffectData data = GetEffectDataFromPool(filename);
        if (data == null)
        {
            IEffectData effectData = data = new EffectData();
            effectData.name = filename;
            // The resource path is effectResourceRoot followed by the given path, for example
            // "Prefabs/Battle/Effect/" + "Hit/Spark".
            effectData.gameObject = CMNUtil.InstantiatePrefub(effectResourceRoot + prefabPath, Path.GetFileName(prefabPath));
            effectData.originalScale = data.gameObject.transform.localScale;
            effectData.particleSystem = data.gameObject.GetComponentInChildren<ParticleSystem>();
            effectData.loop = CheckLoopEffect(data.gameObject);
            effectData.manager = this;

            recycle = false;
        }

        return InitializeEffect(data, recycle, parent, localPos, localRotation, priority, layer, aliveSec);
    }

    private EffectData InitializeEffect(EffectData data, bool recycle, Transform parent, Vector3 localPos, Quaternion localRotation, int priority, int layer = -1, float aliveSec = 0f)
    {
        // Only positive layers are applied; the default -1 and layer 0 both keep the prefab's
        // layer.
        if (0 < layer)
        {
            data.gameObject.layer = layer;
        }

        // Without a parent the effect is not placed or added to the active list, and the caller
        // gets null.
        if (null == parent)
        {
            Debug.LogWarning("not assign parent. obj=" + data.gameObject.name);
            return null;
        }

        data.gameObject.transform.parent = parent;
        data.gameObject.transform.localPosition = localPos;
        data.gameObject.transform.localRotation = localRotation;

        IEffectData effectData = data;

        // A recycled instance gets its recorded scale back, is activated again, and has its
        // particles restarted from empty.
        if (recycle)
        {
            data.gameObject.transform.localScale = effectData.originalScale;
            data.gameObject.SetActive(true);

            if (effectData.particleSystem != null)
            {
                effectData.particleSystem.Stop();
                effectData.particleSystem.Clear();
                effectData.particleSystem.Play();
            }
        }
        else
        {
            // For a new instance the scale is recorded after reparenting, because assigning
            // transform.parent keeps the world scale and can change the local one; recycled
            // instances get this value back.
            effectData.originalScale = data.gameObject.transform.localScale;
        }

        effectData.id = m_SequenceId++;
        effectData.priority = priority;
        effectData.alive = true;

        // For example, id 7 with the name Spark gives the object name 0007_Spark.
        data.gameObject.name = string.Format("{0:D4}_{1}", effectData.id, effectData.name);

        // At the limit one entry is evicted before the new one is added. After SortByPriority, the
        // last entry has the lowest priority and, among equal priorities, the smallest id, which
        // is the one started earliest.
        if (effectMaxNum <= m_EffectData.Count)
        {
            m_EffectData.Sort(SortByPriority);

            int index = m_EffectData.Count - 1;
            EffectData removeData = m_EffectData[index];
            m_EffectData.RemoveAt(index);

            if (((IEffectData)removeData).particleSystem != null)
            {
                ((IEffectData)removeData).particleSystem.Stop();
                ((IEffectData)removeData).particleSystem.Clear();
            }

            SetEffectDataToPool(removeData);
        }

        m_EffectData.Add(data);

        if (0f < aliveSec)
        {
            // The timed return skips effects that were already pooled or reused by then, so the
            // same instance is not pooled twice.
            StartCoroutine(PreserveSetEffectDataToPool(data, aliveSec));
        }

        return data;
    }

    private IEnumerator PreserveSetEffectDataToPool(EffectData data, float aliveSec)
    {
        int id = ((IEffectData)data).id;
        yield return new WaitForSeconds(aliveSec);
        if (((IEffectData)data).id == id && m_EffectData.Remove(data))
        {
            data.setAlive(false);
            SetEffectDataToPool(data);
        }
    }

    private EffectData GetEffectDataFromPool(string effectName)
    {
        if(m_EffectPool.ContainsKey(effectName))
        {
            Stack<EffectData> pool = m_EffectPool[effectName];
            // An existing but empty stack counts as a miss, so the caller builds a new instance.
            if (0 < pool.Count)
            {
                return pool.Pop();
            }
        }

        return null;
    }

    private void SetEffectDataToPool(EffectData data)
    {
        // The local scale is saved and restored around the reparent, so moving the instance under
        // m_PoolRoot does not change it.
        Vector3 scale = data.gameObject.transform.localScale;

        data.gameObject.transform.parent = m_PoolRoot;
        data.gameObject.transform.localScale = scale;

        data.gameObject.SetActive(false);

        // The first instance returned under a name creates that name's stack.
        if (m_EffectPool.ContainsKey(((IEffectData)data).name))
        {
            m_EffectPool[((IEffectData)data).name].Push(data);
        }
        else
        {
            Stack<EffectData> pool = new Stack<EffectData>();
            pool.Push(data);
            m_EffectPool[((IEffectData)data).name] = pool;
        }
    }

    private bool CheckLoopEffect(GameObject go)
    {
        ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            // One looping child system is enough to mark the whole effect as looping.
            if (particle.loop)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Orders by priority, highest first, then by id, highest first. Priorities 5 (id 3), 0 (id 1)
    /// and 0 (id 2) sort to id 3, id 2, id 1, so eviction picks id 1.
    /// </summary>
    private int SortByPriority(IEffectData a, IEffectData b)
    {
        if (a.priority == b.priority)
        {
            return b.id - a.id;
        }

        return b.priority - a.priority;
    }

    private bool RemoveByEffectAlive(EffectData a)
    {
        bool remove = true;
        if(null != ((IEffectData)a).particleSystem)
        {
            // IsAlive(true) also counts child systems; an effect without any particle system is
            // removed on the first sweep.
            remove = !((IEffectData)a).particleSystem.IsAlive(true);
        }

        if(remove)
        {
            // Pooling happens inside the RemoveAll predicate, so each entry removed from the list
            // goes back to its pool in the same pass.
            SetEffectDataToPool(a);
        }

        if(remove)
        {
            a.setAlive(false);
        }

        return remove;
    }
}
