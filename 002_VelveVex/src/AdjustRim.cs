using UnityEngine;

/// <summary>
/// The rim light of a general's model in the lobby: SetRimColor gives every material of the
/// model (that has a rim) the colour of a type: 0 the model's own colour, 1 the colour of the
/// general that is picked.
/// </summary>
public class AdjustRim : MonoBehaviour
{
	public Color selectRimColor = new Color(1f, 0.85f, 0.3f, 1f);

	private Renderer[] m_Renderers;
	private Color[] m_OrgColors;

	private void CollectRenderers()
	{
		if (m_Renderers != null)
			return;

		m_Renderers = GetComponentsInChildren<Renderer>(true);
		m_OrgColors = new Color[m_Renderers.Length];
		for (int i = 0; i < m_Renderers.Length; ++i)
		{
			Material mat = m_Renderers[i].material;
			m_OrgColors[i] = mat.HasProperty("_RimColor") ? mat.GetColor("_RimColor") : Color.black;
		}
	}

	public void SetRimColor(int type)
	{
		CollectRenderers();
		for (int i = 0; i < m_Renderers.Length; ++i)
		{
			Material mat = m_Renderers[i].material;
			if (!mat.HasProperty("_RimColor"))
				continue;

			mat.SetColor("_RimColor", (type == 1) ? selectRimColor : m_OrgColors[i]);
		}
	}
}
