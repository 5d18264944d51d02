/*
 * Snapshots, restores and edits the materials of every renderer under a GameObject, including
 * inactive children. Keep stores each renderer's shared material array keyed by its GameObject
 * instance ID, and Recover writes those arrays back, so Keep has to run on a hierarchy before
 * Recover can restore it. ChangeShader and the static ChangeColor work on per-renderer material
 * instances. Recover therefore replaces their edits with the kept shared materials. SetHPMaterial
 * keeps one tinted material per colour for the lifetime of the controller.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// 메터리얼 정보를 잠시 보관하는 클래스입니다.
public class MaterialController{
    /// <summary>
    /// Holds the first shared material of each renderer. Recover reads it only for its count and
    /// its keys, and restores from SharedMaterialsCache.
    /// </summary>
    private Dictionary<int, Material> SharedMaterialCache = new Dictionary<int, Material>();
    /// <summary>
    /// Keyed by GameObject instance ID. Holds every shared material slot of each renderer.
    /// </summary>
    private Dictionary<int, Material[]> SharedMaterialsCache = new Dictionary<int, Material[]>();
    /// <summary>
    /// Keyed by exact Color value, so colours that differ in any component get separate materials.
    /// </summary>
    private Dictionary<Color, Material> HPMaterials = new Dictionary<Color, Material>();

    #region Shader-------------------------------------------------

    /// <summary>
    /// Swaps the shader on slots whose current shader name equals baseTarget exactly. Nothing
    /// happens if go or baseTarget is null or no shader named change can be found.
    /// </summary>
    public void ChangeShader(GameObject go, string baseTarget, string change)
    {
        if (go == null || baseTarget == null)
            return;

        Shader shader = null;

        shader = Shader.Find(change);

        if (shader == null)
            return;

        Renderer[] renders = go.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer rend in renders)
        {

            for (int i = 0; i < rend.sharedMaterials.Length; i++)
            {
                // An exception in one slot is logged, and the loop goes on with the next slot.
                try
                {
                    if (rend.sharedMaterials[i] != null)
                    {
                        if (rend.sharedMaterials[i].shader != null && rend.sharedMaterials[i].shader.name == baseTarget)
                        {
                            // Reading materials gives this renderer its own material instances, so
                            // the change reaches those instances and leaves the shared material
                            // asset as it was.
                            rend.materials[i].shader = shader;
                        }
                    }
                    else
                    {
                        if (rend.materials[i].shader != null && rend.materials[i].shader.name == baseTarget)
                        {
                            rend.materials[i].shader = shader;
                        }

                    }
                }
                catch (Exception e)
                {
                    NDebug.Log("Shade name = " + change + e.Message);
                }

            }
        }
    }

    /// <summary>
    /// Both caches are cleared first, so only the most recent hierarchy is kept. If go is null or
    /// an Add fails, the exception is logged and the caches keep whatever was added before it.
    /// </summary>
    public void Keep(GameObject go)
    {
        try
        {
            SharedMaterialCache.Clear();
            SharedMaterialsCache.Clear();
            Renderer[] renders = go.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer rend in renders)
            {
                SharedMaterialCache.Add(rend.gameObject.GetInstanceID(), rend.sharedMaterial);
                SharedMaterialsCache.Add(rend.gameObject.GetInstanceID(), rend.sharedMaterials);
            }
        }
        catch (Exception e)
        {
            NDebug.Log(e.Message);
            return;
        }
    }

    /// <summary>
    /// Renderers that were not present when Keep ran are skipped.
    /// </summary>
    public void Recover(GameObject go)
    {
        if (SharedMaterialCache.Count <= 0 || go == null)
            return;

        try
        {
            Renderer[] renders = go.GetComponentsInChildren<Renderer>(true);

            for (int i = 0; i < renders.Length; i++)
            {
                int instanceId = renders[i].gameObject.GetInstanceID();

                if (!SharedMaterialCache.ContainsKey(instanceId))
                    continue;

                // Puts back the whole kept array, which discards instanced materials set by
                // ChangeShader or ChangeColor on this renderer.
                renders[i].sharedMaterials = SharedMaterialsCache[instanceId];
            }
        }
        catch (Exception e)
        {
            NDebug.Log(e.Message);
        }
    }
    #endregion Shader
    /// <summary>
    /// GameObject의 Material의 Color 변수의 값을 변경한다
    /// </summary>
    public static void ChangeColor(GameObject a_goTarget, string a_strVariableName, Color a_cColor)
    {
        // 상위 오브젝트를 포함한 모든 랜더러를 가져온다
        Renderer[] aRenderers = a_goTarget.transform.GetComponentsInChildren<Renderer>(true);
        // Only the first material slot is checked and tinted. Writing through material gives each
        // matching renderer its own instance.
        for (int i = 0; i < aRenderers.Length; i++)
        {
            if (aRenderers[i].sharedMaterial == null)
            {
                continue;
            }

            // 프로퍼티가 없는 메터리얼도 있다.
            if (aRenderers[i].sharedMaterial.HasProperty(a_strVariableName))
            {
                aRenderers[i].material.SetColor(a_strVariableName, a_cColor);
            }
        }

    }

    /// <summary>
    /// The cache is keyed only by colour. A later renderer asking for a cached colour gets the copy
    /// made from the first renderer's material, not from its own.
    /// </summary>
    public void SetHPMaterial(Renderer renderer, Color headupColor)
    {
        if (HPMaterials.ContainsKey(headupColor))
        {
            renderer.material = HPMaterials[headupColor];
        }
        else
        {
            // The first request for a colour creates a new copy of this renderer's material, tints it
            // and caches it. Later requests with the same colour reuse it.
            Material mat = new Material(renderer.sharedMaterial);
            // Sets the material's "_Color" property on the new copy.
            mat.SetColor("_Color", headupColor);
            renderer.sharedMaterial = mat;
            HPMaterials.Add(headupColor, mat);
        }
    }
}
