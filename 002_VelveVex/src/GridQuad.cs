using UnityEngine;

/// <summary>
/// The build grid laid on the ground under a building that is being placed in a battle: width x
/// height tiles of tileSize, each showing the grid texture, green where the building may go and
/// red where it may not (SetGridTable, indexed [x][z]), at GridAlpha. SetParent puts it under the
/// building, centred on its footprint.
/// </summary>
public class GridQuad
{
	private static readonly Color ColorBuild = new Color(0f, 1f, 0f);
	private static readonly Color ColorNotBuild = new Color(1f, 0f, 0f);

	private int m_iWidth;
	private int m_iHeight;
	private float m_fTileSize;
	private float m_fAlpha = 1f;
	private GameObject m_kRoot;
	private Renderer[,] m_kTiles;
	private bool[,] m_bBuild;

	public GridQuad(int width, int height, float tileSize)
	{
		m_iWidth = width;
		m_iHeight = height;
		m_fTileSize = tileSize;
		m_kTiles = new Renderer[width, height];
		m_bBuild = new bool[width, height];

		m_kRoot = new GameObject("GridQuad");
		for (int x = 0; x < width; ++x)
		{
			for (int z = 0; z < height; ++z)
			{
				GameObject tile = new GameObject(string.Format("tile_{0}_{1}", x, z));
				tile.transform.parent = m_kRoot.transform;
				tile.transform.localPosition = new Vector3((x - width / 2) * tileSize, 0.05f, (z - height / 2) * tileSize);
				tile.transform.localScale = new Vector3(tileSize, 1f, tileSize);
				m_kTiles[x, z] = tile.AddComponent<MeshRenderer>();
			}
		}
		ShowGrid(false);
	}

	public float GridAlpha
	{
		get { return m_fAlpha; }
		set
		{
			m_fAlpha = value;
			UpdateColors();
		}
	}

	public void SetGridTexture(Texture texture)
	{
		foreach (Renderer tile in m_kTiles)
		{
			tile.material.mainTexture = texture;
		}
	}

	/// <summary>Colours each tile by whether the building may stand there (table[x][z]).</summary>
	public void SetGridTable(bool[][] table)
	{
		for (int x = 0; x < m_iWidth && x < table.Length; ++x)
		{
			for (int z = 0; z < m_iHeight && z < table[x].Length; ++z)
			{
				m_bBuild[x, z] = table[x][z];
			}
		}
		UpdateColors();
	}

	public void ShowGrid(bool show)
	{
		if (m_kRoot != null)
		{
			m_kRoot.SetActive(show);
		}
	}

	/// <summary>Puts the grid under parent, moved by offset cells so it centres on the footprint.</summary>
	public void SetParent(GameObject parent, int offset)
	{
		if (m_kRoot == null)
			return;

		m_kRoot.transform.parent = (parent != null) ? parent.transform : null;
		m_kRoot.transform.localPosition = new Vector3(offset * m_fTileSize, 0f, offset * m_fTileSize);
		m_kRoot.transform.localRotation = Quaternion.identity;
	}

	private void UpdateColors()
	{
		for (int x = 0; x < m_iWidth; ++x)
		{
			for (int z = 0; z < m_iHeight; ++z)
			{
				Color c = m_bBuild[x, z] ? ColorBuild : ColorNotBuild;
				c.a = m_fAlpha;
				m_kTiles[x, z].material.color = c;
			}
		}
	}
}
