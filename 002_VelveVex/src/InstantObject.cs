/*
 * Gives a spawned effect object a timed life. Set stores the cache flag, lifetime, prefab name and
 * end time, then either schedules Destroy or, when cached, a removeTime that Update checks before
 * calling Remove, which hands the object to InstantObjectManager. A positive end time plays an
 * "end" animation after the lifetime, so total life is lifetime plus end time; e.g. lifetime 2 and
 * end time 0.5 remove the object 2.5 seconds after Set.
 */
using UnityEngine;

public class InstantObject : MonoBehaviour {

    public bool useCache = true;
    public float lifeTime = 5.0f;
    public float endTime = 0f;
    public string prefName = string.Empty;

    float removeTime = 0f;

    Animator animator = null;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        animator = gameObject.GetComponentInChildren<Animator>();        
    }

    // Update is called once per frame
    void Update()
    {
        if (useCache == false)
        {
            return;
        }
        
        // When lifetime plus end time is not positive, a cached object is never removed here.
        if (lifeTime + endTime > 0.0f && Time.time >= removeTime)
        {
            Remove();
        }
    }

    public bool isEndAnimation()
    {
        if (endTime > 0.0f)
        {
            return true;
        }
        return false;
    }
    public void PlayEndAnimation()
    { 
        if (animator != null)
        {
            // With an inactive animator object the method returns before rescheduling removal,
            // leaving the time set by Set in place.
            if (animator.gameObject.activeInHierarchy == false)
                return;
            
            // 동작할때에만 한다. 
            if (endTime > 0.0f)
            {
                animator.Play("end", 0);
            }
        }

        if (useCache == false)
        {
            GameObject.Destroy(this.gameObject, endTime);
        } else {
            // Recomputed from now, which normally matches the lifetime-plus-end-time moment set by
            // Set.
            removeTime = Time.time + endTime;
        }
    }
    public void Set(bool _useCache, float _lifeTime, string _prefname, float _endTime = 0.0f)
    {
        useCache = _useCache;
        lifeTime = _lifeTime;
        prefName = _prefname;
        endTime = _endTime;
        if (endTime > 0.0f)
        {
            // The end animation starts once the lifetime has passed.
            Invoke("PlayEndAnimation", _lifeTime);
        }

        if (useCache == false)
        {
            GameObject.Destroy(this.gameObject, lifeTime + endTime);
        }
        else {
            removeTime = Time.time + lifeTime + endTime;
        }
    }

    public void Remove()
    {
        InstantObjectManager.Remove(prefName, this.gameObject);
    }

    public void Delete()
    {
        InstantObjectManager.Delete(prefName, this.gameObject);
    }
}
