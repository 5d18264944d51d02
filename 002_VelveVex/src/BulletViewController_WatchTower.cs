/*
 * Draws a tower's beam attack as three line renderers found under the "lightningtower_attack"
 * child, growing from a start transform toward a target over the time given by the hit table's
 * "START" parameter. Fire looks up the hit info, caches the line renderers and the start and
 * target effect transforms, and records the start time. Update then calls UpdateEffect every
 * frame, which stretches the beam, scrolls the textures of the first two lines and shows the
 * target effect once the beam reaches full length. FireEnd schedules removal half a second later,
 * and Remove passes the object to BulletViewManager under its hit code.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletViewController_WatchTower : BulletViewerControl
{
    /// <summary>
    /// Number of line renderers fetched by Fire, named line01 to LINE_NUM.
    /// </summary>
    private const int LINE_NUM = 3;

    public int hitCode;

    public BaseTable.NrHitInfo  bulletInfo ;

    public Transform targetPos;
    public Transform startPos;
    public bool disableObject;
    public float disableTime;
    public GameObject body;

    private Transform eff_start;
    private Transform eff_target;
    private bool show_watchtower_targeteffect;

    private float time_watchtower_start;
    private float time_watchtower_startAttack;
    private List<LineRenderer> lr_watchtower = new List<LineRenderer>();

    private void Start()
    {
    }

    public void OnDisable()
    {
        VelveVex.Helper.BulletStop(gameObject);        
    }

    public void Fire(Transform startPos, Transform targetPos, int hitCode)
    {
        this.hitCode = hitCode;
        bulletInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
        // Seconds the beam takes to reach the target; UpdateEffect divides elapsed time by it.
        time_watchtower_startAttack = bulletInfo.hitParam["START"];

        this.startPos = startPos;
        this.targetPos = targetPos;

        Transform lt_atk = NkUtil.GetChildNoRecursive(this.gameObject.transform, "lightningtower_attack");

        for (int i = 0; i < LINE_NUM; i++)
        {
            // The D2 format pads to two digits, so this yields "line01", "line02" and "line03".
            string lineName = string.Format("line{0:D2}", i+1);
            Transform child = NkUtil.GetChildNoRecursive(lt_atk, lineName);
            LineRenderer lr = child.GetComponent<LineRenderer>();
            lr_watchtower.Add(lr);
            // Both ends start at the start point, so the beam begins with zero length.
            lr.SetPosition(0, startPos.position);
            lr.SetPosition(1, startPos.position);
        }

        eff_start = NkUtil.GetChildNoRecursive(lt_atk, "start");
        eff_start.position = startPos.position;

        eff_target = NkUtil.GetChildNoRecursive(lt_atk, "target");
        eff_target.position = targetPos.position;
        // The target effect stays hidden until UpdateEffect sees the beam at full length.
        eff_target.gameObject.SetActive(false);
        show_watchtower_targeteffect = false;

        // Uses the real-time clock, so beam growth ignores Time.timeScale, unlike the removal
        // delay set by FireEnd.
        time_watchtower_start = Time.realtimeSinceStartup;
    }

    void UpdateEffect()
    {
        if (startPos == null || targetPos == null)
        {
            return;
        }

        float time = Time.realtimeSinceStartup - time_watchtower_start;
        // Fraction of the way to the target, clamped to 0.1 to 1 so some beam shows at once; e.g.
        // START 0.5 and 0.25 s elapsed gives 0.5.
        float per = (float)(time) / (float)(time_watchtower_startAttack);

        if (per < 0.1f) per = 0.1f;
        if (per > 1.0f) per = 1.0f;

        Vector3 startVec = this.startPos.position;
        Vector3 dirvec = (this.targetPos.position - startVec) * per;
        Vector3 targetVec = startVec + dirvec;

        eff_start.position = startVec;

        // The texture repeats once per 10 units of horizontal distance; e.g. a 25-unit beam gets a
        // scale of 2.5.
        float tx_len = NkArithmeticF.Distance2DFromVec3(startVec, targetVec) / 10.0f;

        // Offsets wrap in 0 to 1, the first line cycling twice per second and the second once;
        // they are negated when applied.
        float offsetX1 = (Time.realtimeSinceStartup * 2.0f) % 1.0f;
        float offsetX2 = (Time.realtimeSinceStartup * 1.0f) % 1.0f;

        Vector3 eff_target_pos = targetVec;

        for (int i = 0; i < lr_watchtower.Count; i++)
        {
            lr_watchtower[i].SetPosition(0, startVec);
            lr_watchtower[i].SetPosition(1, eff_target_pos);

            Renderer[] renderers = lr_watchtower[i].GetComponentsInChildren<Renderer>(true);

            // The third line only gets its end points; its textures are not scaled or scrolled.
            if (i < 2)
            {
                foreach (Renderer r in renderers)
                {
                    foreach (Material m in r.materials)
                    {
                        m.mainTextureScale = new Vector2(tx_len, m.mainTextureScale.y);
                        if (i == 0)
                            m.mainTextureOffset = new Vector2(-offsetX1, m.mainTextureOffset.y);
                        else
                            m.mainTextureOffset = new Vector2(-offsetX2, m.mainTextureOffset.y);
                    }
                }
            }
        }

        // The target effect is switched on once, on the first frame the beam is at full length.
        if (show_watchtower_targeteffect == false && per >= 1.0f)
        {
            show_watchtower_targeteffect = true;
            eff_target.gameObject.SetActive(true);
        }

        if (show_watchtower_targeteffect == true)
        {
            // Keeps the target effect on the beam's end, so it follows a moving target or one set
            // by ChangeTarget.
            eff_target.position = eff_target_pos;
        }
    }

    public void ChangeTarget(Transform target)
    { 
        // Growth keeps its original start time, so a new target is reached at the same fraction
        // rather than regrowing.
        targetPos = target;
    }
    public void FireEnd()
    {
        disableObject = true;
        // Measured on scaled game time; Update calls Remove once this moment passes.
        disableTime = Time.time + 0.5f;
    }

    private void Update()
    {
        UpdateEffect();
        if (disableObject && disableTime < Time.time)
        {
            Remove();
        }
    }

    private void HitAction()
    {
        // Spawns the hit effect at this object's position for 2 seconds unless the effect name is
        // "NONE".
        if (bulletInfo.hitEffectName != "NONE")
        {
            string path = string.Format("Prefabs/Effects/{0}", bulletInfo.hitEffectName);
            InstantObjectManager.Make(path, this.transform.position, 2.0f);
        }
    }

    public override void Remove()
    {
        NrTSingleton<BulletViewManager>.Instance.RemoveBullet(this.hitCode, this.gameObject);
        // Clearing the flag stops Update from calling Remove again on later frames.
        disableObject = false;
    }
}
