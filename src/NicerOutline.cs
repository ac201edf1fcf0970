/*
 * Draws an outline behind a UI graphic by adding eight offset copies of its triangles in the
 * effect colour: four diagonal and four along the axes. ModifyMesh reads the vertex stream, and
 * each ApplyShadow pass turns the current block of original vertices into one shadow and appends a
 * fresh copy of the originals. The originals therefore end up last and are drawn on top. Changing
 * a property marks the graphic's vertices dirty, so the mesh is rebuilt through ModifyMesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NicerOutline : BaseMeshEffect
{
	[SerializeField]
	private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

	[SerializeField]
	private Vector2 m_EffectDistance = new Vector2(1f, -1f);

	[SerializeField]
	private bool m_UseGraphicAlpha = true;

	public Color effectColor
	{
		get
		{
			return this.m_EffectColor;
		}
		set
		{
			this.m_EffectColor = value;
			if (base.graphic != null)
			{
				base.graphic.SetVerticesDirty();
			}
		}
	}

	public Vector2 effectDistance
	{
		get
		{
			return this.m_EffectDistance;
		}
		set
		{
			// Each axis is clamped to -600..600, so (900, -700) is stored as (600, -600). An
			// unchanged result returns early without a mesh rebuild.
			if (value.x > 600f)
			{
				value.x = 600f;
			}
			if (value.x < -600f)
			{
				value.x = -600f;
			}
			if (value.y > 600f)
			{
				value.y = 600f;
			}
			if (value.y < -600f)
			{
				value.y = -600f;
			}
			if (this.m_EffectDistance == value)
			{
				return;
			}
			this.m_EffectDistance = value;
			if (base.graphic != null)
			{
				base.graphic.SetVerticesDirty();
			}
		}
	}

	public bool useGraphicAlpha
	{
		get
		{
			return this.m_UseGraphicAlpha;
		}
		set
		{
			this.m_UseGraphicAlpha = value;
			if (base.graphic != null)
			{
				base.graphic.SetVerticesDirty();
			}
		}
	}

	/// <summary>
	/// For each index in [start, end) the untouched vertex is first appended to the end of the
	/// list, and then the slot is overwritten with the shifted, recoloured copy. With 6 vertices
	/// and start 0, end 6, indices 0-5 become shadow and 6-11 hold the originals.
	/// </summary>
	protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
	{
		UIVertex item;
		int neededCapacity = verts.Count * 2;
		if (verts.Capacity < neededCapacity)
		{
			verts.Capacity = neededCapacity;
		}
		for (int i = start; i < end; i++)
		{
			item = verts[i];
			verts.Add(item);
			Vector3 position = item.position;
			position.x += x;
			position.y += y;
			item.position = position;
			Color32 shadowColor = color;
			if (this.m_UseGraphicAlpha)
			{
				// The alpha is read from verts[i] before that slot is overwritten, so it comes
				// from the original vertex. Effect alpha 128 on a vertex with alpha 128 gives
				// 128*128/255 = 64.
				shadowColor.a = (byte)(shadowColor.a * verts[i].color.a / 255);
			}
			item.color = shadowColor;
			verts[i] = item;
		}
	}

	protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
	{
		int neededCapacity = verts.Count * 2;
		if (verts.Capacity < neededCapacity)
		{
			verts.Capacity = neededCapacity;
		}
		this.ApplyShadowZeroAlloc(verts, color, start, end, x, y);
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!this.IsActive())
		{
			return;
		}
		List<UIVertex> list = new List<UIVertex>();
		vh.GetUIVertexStream(list);
		Text component = base.GetComponent<Text>();
		float distanceScale = 1f;
		if (component && component.resizeTextForBestFit)
		{
			// The offset shrinks with the best-fit font size. A used size of 20 with
			// resizeTextMaxSize 41 gives 20/40 = 0.5, so a distance of (1, -1) becomes (0.5,
			// -0.5).
			distanceScale = (float)component.cachedTextGenerator.fontSizeUsedForBestFit / (float)(component.resizeTextMaxSize - 1);
		}
		float x = this.effectDistance.x * distanceScale;
		float y = this.effectDistance.y * distanceScale;
		int start = 0;
		int count = list.Count;
		// Each pass starts at the previous pass's count, so it works only on the copy of the
		// originals that was just appended. For a 6-vertex stream, eight passes leave 54 vertices:
		// 48 shadow vertices followed by the originals at indices 48-53.
		this.ApplyShadow(list, this.effectColor, start, list.Count, x, y);
		start = count;
		count = list.Count;
		this.ApplyShadow(list, this.effectColor, start, list.Count, x, -y);
		start = count;
		count = list.Count;
		this.ApplyShadow(list, this.effectColor, start, list.Count, -x, y);
		start = count;
		count = list.Count;
		this.ApplyShadow(list, this.effectColor, start, list.Count, -x, -y);
		start = count;
		count = list.Count;
		this.ApplyShadow(list, this.effectColor, start, list.Count, x, 0f);
		start = count;
		count = list.Count;
		this.ApplyShadow(list, this.effectColor, start, list.Count, -x, 0f);
		start = count;
		count = list.Count;
		this.ApplyShadow(list, this.effectColor, start, list.Count, 0f, y);
		start = count;
		count = list.Count;
		this.ApplyShadow(list, this.effectColor, start, list.Count, 0f, -y);
		vh.Clear();
		vh.AddUIVertexTriangleStream(list);
	}
}
