/*
 * Places a minimap alarm effect at a map point and registers it with QuestManager, from which
 * PvPAction_RemoveMiniMapEffect later clears it. Init loads and instantiates the effect prefab,
 * adds a FOWRevealer with range set to zero, and parents the effect under the instant-object root
 * at the world position. It then attaches a PvpMiniMapUnitPosition holding that position with the
 * prefab's original rotation and scale.
 */
using EventTriggerSystem;
using System;

public class PvPAction_ShowMiniMapEffect : EventTriggerSystem.Action
{
    public int Pos_x = 0;
    public int Pos_y = 0;

    public override void OnActive()
    {
    }

    public override void Init()
    {
        // Pos_y becomes the world Z with Y fixed at 0; for example, (30, 45) gives (30, 0, 45).
        UnityEngine.Vector3 pos = new UnityEngine.Vector3(Pos_x, 0, Pos_y);


        string path = "eff_ui_PvpMinimap_alarm01";
        UnityEngine.Object loadObject = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
        UnityEngine.GameObject eff_ui_minimap = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(loadObject);

        FOWRevealer revealer = eff_ui_minimap.AddComponent<FOWRevealer>();
        revealer.SetRange(0, 0, 0);

        // Captured before the parent change, because assigning transform.parent keeps the world
        // transform and can alter the local rotation and scale.
        UnityEngine.Quaternion temp_Quaternion = eff_ui_minimap.transform.localRotation;
        UnityEngine.Vector3 temp_Vector = new UnityEngine.Vector3(eff_ui_minimap.transform.localScale.x, eff_ui_minimap.transform.localScale.y, eff_ui_minimap.transform.localScale.z);
        eff_ui_minimap.transform.parent = InstantObjectManager.GetRoot().transform;
        eff_ui_minimap.transform.position = pos;

        PvpMiniMapUnitPosition minimapPos = eff_ui_minimap.AddComponent<PvpMiniMapUnitPosition>();
        minimapPos.SetData(pos, temp_Quaternion, temp_Vector);
        NrTSingleton<QuestManager>.Instance.Add_MiniMap_EffectObj(eff_ui_minimap);
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format(" X:{0} Y:{1}에 미니맵 이펙트를 출력한다", Pos_x, Pos_y);
    }
}
