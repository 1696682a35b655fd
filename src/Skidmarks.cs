using UnityEngine;

/// <summary>
/// Keeps the latest skid marks in a fixed ring. A mark that continues another is joined to it by a
/// quad MARK_WIDTH wide across the direction of travel, its alpha the intensity, and the quads are
/// put in the mesh of the MeshFilter on this object.
/// </summary>
public class Skidmarks : MonoBehaviour
{
	public float MARK_WIDTH = 0.3f;

	private const int MAX_MARKS = 1024;

	// The two triangles of a quad, as corners of lastl, lastr, posl, posr.
	private static readonly int[] QUAD_CORNERS = { 0, 2, 1, 2, 3, 1 };

	private struct MarkSection
	{
		public Vector3 pos;
		public Vector3 posl;
		public Vector3 posr;
		public float intensity;
		public bool joined;
		// The edges of the mark it continues, kept here so an overwritten slot never bends the quad.
		public Vector3 lastl;
		public Vector3 lastr;
		public float lastIntensity;
	}

	private MarkSection[] skidmarks = new MarkSection[MAX_MARKS];
	private int markCount;
	private bool updated;
	private Mesh marksMesh;

	private void Awake()
	{
		this.marksMesh = new Mesh();
		base.GetComponent<MeshFilter>().mesh = this.marksMesh;
	}

	/// <summary>
	/// Adds a mark and returns its index, to be passed back as lastIndex by the next mark of the same
	/// strip; -1 starts a new strip.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
	{
		int index = this.markCount % MAX_MARKS;
		MarkSection mark = new MarkSection();
		mark.pos = pos;
		mark.intensity = intensity;
		if (lastIndex != -1)
		{
			MarkSection last = this.skidmarks[lastIndex];
			Vector3 across = Vector3.Cross(pos - last.pos, normal).normalized * (this.MARK_WIDTH * 0.5f);
			if (!last.joined && last.posl == last.posr)
			{
				// The first mark of a strip takes its edges from the direction of the second.
				last.posl = last.pos + across;
				last.posr = last.pos - across;
			}
			mark.posl = pos + across;
			mark.posr = pos - across;
			mark.joined = true;
			mark.lastl = last.posl;
			mark.lastr = last.posr;
			mark.lastIntensity = last.intensity;
			this.skidmarks[lastIndex] = last;
		}
		this.skidmarks[index] = mark;
		this.markCount++;
		this.updated = true;
		return index;
	}

	private void LateUpdate()
	{
		if (!this.updated)
		{
			return;
		}
		this.updated = false;
		int quads = 0;
		for (int i = 0; i < MAX_MARKS; i++)
		{
			if (this.skidmarks[i].joined)
			{
				quads++;
			}
		}
		Vector3[] vertices = new Vector3[quads * 4];
		Color[] colors = new Color[quads * 4];
		int[] triangles = new int[quads * 6];
		int q = 0;
		for (int i = 0; i < MAX_MARKS; i++)
		{
			MarkSection mark = this.skidmarks[i];
			if (!mark.joined)
			{
				continue;
			}
			vertices[q * 4] = mark.lastl;
			vertices[q * 4 + 1] = mark.lastr;
			vertices[q * 4 + 2] = mark.posl;
			vertices[q * 4 + 3] = mark.posr;
			colors[q * 4] = colors[q * 4 + 1] = new Color(1f, 1f, 1f, mark.lastIntensity);
			colors[q * 4 + 2] = colors[q * 4 + 3] = new Color(1f, 1f, 1f, mark.intensity);
			for (int c = 0; c < 6; c++)
			{
				triangles[q * 6 + c] = q * 4 + QUAD_CORNERS[c];
			}
			q++;
		}
		this.marksMesh.vertices = vertices;
		this.marksMesh.colors = colors;
		this.marksMesh.triangles = triangles;
	}
}
