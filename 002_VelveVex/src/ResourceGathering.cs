/*
 * Animates resource icons flying from a world object to the matching HUD counter, and applies the
 * counter change once each flight ends. Add converts the source position into the HUD camera's
 * space and spawns an icon prefab there. It records the old and new totals on a
 * ResourceGatheringObject and starts the move with that component's OnFinish as the callback.
 * OnFinish only raises a flag; the singleton's Update then destroys flagged objects and pushes
 * their totals to ResourceUIManager, so Update must be called regularly for the counters to
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Teldetec.Framework.Stage;
using VelveVex;

/// <summary>
/// Carries the scene, resource type and before/after totals for one flying icon until Update
/// applies them.
/// </summary>
public class ResourceGatheringObject : MonoBehaviour
{
    public Scene.Type _scene_type;
    public ResourceUIManager.eResourceType _resource_type;
    public int value_old;
    public int value_new;

    public bool _remove = false;

    public void OnFinish()
    {
        // Only flags the object; destruction and the counter update happen in the next
        // CResourceGathering.Update.
        _remove = true;
        return;
    }
};

public class ResourceGatheringEffect : MonoBehaviour
{
    public bool _remove = false;

    public void OnFinish()
    {
        _remove = true;
        return;
    }
};

public class CResourceGathering : NrTSingleton<CResourceGathering>
{
    // Objects
    public List<ResourceGatheringObject> objs = new List<ResourceGatheringObject>();
    public List<ResourceGatheringEffect> effects = new List<ResourceGatheringEffect>();

    private CResourceGathering() { }

    public bool Initialize()
    {
        return true;
    }

    public void Update()
    {
        // Flagged items are collected first and removed afterwards, because removing from a List
        // inside its own foreach throws.
        List<ResourceGatheringObject> removeObjs = new List<ResourceGatheringObject>();
        List<ResourceGatheringEffect> removeEffects = new List<ResourceGatheringEffect>();

        // 이미 완료된 것을 제외 시킨다.
        foreach (ResourceGatheringObject obj in objs)
        {
            if (obj._remove)
            {
                removeObjs.Add(obj);
            }
        }
        foreach (ResourceGatheringEffect eff in effects)
        {
            if (eff._remove)
            {
                removeEffects.Add(eff);
            }
        }

        // 완료된 것을 제거
        foreach (ResourceGatheringObject rgo in removeObjs)
        {
            // Object.Destroy is deferred to the end of the frame, so the component's fields are
            // still readable in the counter loop below.
            UnityEngine.Object.Destroy(rgo.gameObject);
            objs.Remove(rgo);
        }

        // 완료된 것을 제거
        foreach (ResourceGatheringEffect rge in removeEffects)
        {
            UnityEngine.Object.Destroy(rge.gameObject);
            effects.Remove(rge);
        }

        // 숫자 변경
        foreach (ResourceGatheringObject rgo in removeObjs)
        {
            // Only RICE and TREE objects change a counter; objects of other types are just
            // destroyed.
            if (rgo._resource_type == ResourceUIManager.eResourceType.RICE)
                NrTSingleton<ResourceUIManager>.Instance.SetRice(rgo.value_old, rgo.value_new);
            else if (rgo._resource_type == ResourceUIManager.eResourceType.TREE)
                NrTSingleton<ResourceUIManager>.Instance.SetTree(rgo.value_old, rgo.value_new);
        }
        removeObjs.Clear();
        removeEffects.Clear();
    }

    // 회전
    Vector3 _rotate(Vector3 _target, Vector3 _center, float degree)
    {
        // Rotates _target about _center in the XY plane by degree degrees and keeps _target's z.
        // Example: target (1,0), center (0,0) and 90 degrees give cos 0 and sin 1, so x = 1*0 -
        // 0*1 = 0 and y = 0*0 + 1*1 = 1, which yields (0,1).
        Vector3 rt = new Vector3();
        rt.z = _target.z;
        double _rad = (degree * Math.PI) / (double)180;
        float cos = (float)Math.Cos(_rad);
        float sin = (float)Math.Sin(_rad);

        float x = _target.x - _center.x;
        float y = _target.y - _center.y;

        rt.x = x * cos - y * sin;
        rt.y = y * cos + x * sin;

        rt.x += _center.x;
        rt.y += _center.y;

        return rt;
    }

    /// <summary>
    /// Returns without queuing anything when the resource has no HUD entry for the scene, or a
    /// camera or prefab cannot be found, so the counter is not updated through this path.
    /// </summary>
    public void Add(Scene.Type _scene, ResourceUIManager.eResourceType _resource, GameObject _src, int value_old, int value_new)
    {
        // UI
        ResourceUIData resourceUIData = NrTSingleton<ResourceUIManager>.Instance.GetResourceUIData(_scene, _resource);
        if (resourceUIData == null) return;
        var _dest = resourceUIData.icon.gameObject;

        if (null == _dest)
        {
            NDebug.LogError("_dest is null. scene:{0}, resource:{1}", _scene, _resource);
            return;
        }
        Camera _src_cam = NGUITools.FindCameraForLayer(_src.layer);
        if (null == _src_cam)
        {
            NDebug.LogError("_src_cam is null");
            return;
        }
        Camera _dest_cam = NGUITools.FindCameraForLayer(_dest.layer);
        if (null == _dest_cam)
        {
            NDebug.LogError("_dest_cam is null");
            return;
        }

        // 복사될 쌀 생성 및 연계
        var _obj_src = _dest_cam.ScreenToWorldPoint(_src_cam.WorldToScreenPoint(_src.transform.position));
        _obj_src.z = _dest.transform.position.z;

        string _path = "Interface/";
        // RICE uses the rice icon and TREE the tree icon; every other resource type falls back to
        // the prison icon prefab.
        if (_resource == ResourceUIManager.eResourceType.RICE)
            _path += "RiceIcon";
        else if (_resource == ResourceUIManager.eResourceType.TREE)
            _path += "TreeIcon";
        else
            _path += "PrisonIcon";

        UnityEngine.Object _object = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_path, "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null == _object)
        {
            NDebug.LogError("Can't find obj prefab " + _path);
            return;
        }
        GameObject _movingobj = UnityEngine.Object.Instantiate(_object) as GameObject;
        if (null == _movingobj)
        {
            NDebug.LogError("movingobj is null.");
            return;
        }

        _movingobj.transform.position = _obj_src;
        _movingobj.transform.parent = _dest.transform.parent;
        _movingobj.transform.localScale = _dest.transform.localScale;
        _movingobj.layer = _dest.layer;

        ResourceGatheringObject resourceMovingObj = _movingobj.AddComponent<ResourceGatheringObject>();
        resourceMovingObj._scene_type = _scene;
        resourceMovingObj._resource_type = _resource;
        resourceMovingObj.value_old = value_old;
        resourceMovingObj.value_new = value_new;
        objs.Add(resourceMovingObj);

        Vector3 _src_1 = _movingobj.transform.position;
        Vector3 _dest_1 = _dest.transform.position;

        Vector3 _src_dest = _dest_1 - _src_1;
        _src_dest.Normalize();
        // Offsets the midpoint sideways by the normalized src-to-dest direction rotated 90 degrees
        // and scaled to 0.1. Example: src (0,0) and dest (2,0) give direction (1,0), offset
        // (0,0.1), midpoint (1,0) and center (1,0.1).
        _src_dest = new Vector3(-_src_dest.y, _src_dest.x) * 0.1f;

        Vector3 _mb = (_dest_1 + _src_1) / 2;
        Vector3 _center = _mb + _src_dest;

        Vector3[] _path_2 = new Vector3[2];
        _path_2[0] = _center;
        _path_2[1] = _dest_1;

        // The move runs from _src_1 to _dest_1 with the HUD camera and is handed OnFinish, whose
        // flag lets the next Update destroy the copy and apply value_old to value_new.
        VelveVex.Helper.ItemMoveTo(_movingobj, _dest_cam, "Drain", _src_1, _dest_1, resourceMovingObj.OnFinish);
    }

    /// <summary>
    /// 모두 제거
    /// </summary>
    public void Clear()
    {
        // 초기화
        foreach (ResourceGatheringObject rgo in objs)
        {
            // Only objs are destroyed and emptied, so their pending counter changes are dropped;
            // effects is left as it is.
            UnityEngine.Object.Destroy(rgo.gameObject);
        }

        objs.Clear();
    }
};
