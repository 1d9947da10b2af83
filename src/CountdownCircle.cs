/*
 * Builds two flat ring meshes at runtime: a grey full ring on circle01 and a white arc on circle02
 * that covers a ratio of the ring. init must run first, since it adds the MeshFilter components
 * that both draw methods fetch. Vertices come in pairs, one on the inner radius and one on the
 * outer radius at the same angle, and each step between pairs becomes a quad of two triangles.
 */
using UnityEngine;

public class CountdownCircle : MonoBehaviour {

	public GameObject circle01;
	public GameObject circle02;
	
	/// <summary>
	/// Both radii are overwritten by init before any drawing.
	/// </summary>
	public float innerRadius = 300;
	public float outerRadius = 250;
	/// <summary>
	/// Number of angular steps in a full turn; each step spans 2π divided by this value.
	/// </summary>
	int sections = 100;
	
	public void init(float innerRadius, float outerRadius, int sections)
	{
		this.innerRadius = innerRadius;
		this.outerRadius = outerRadius;
		this.sections = sections;

		circle01.AddComponent<MeshFilter>();
		circle02.AddComponent<MeshFilter>();
		
		drawBackgroundCircle();	
		drawSegment(1f);
	}
	
	public void forceUpdate(float ratio)
	{
	}
	
	void drawBackgroundCircle()
	{
		MeshFilter filter = circle01.GetComponent<MeshFilter>();
		Mesh mesh = new Mesh();

	    float doublePI = 2f * Mathf.PI;
	    int n = sections;
        Color color = Color.grey;

        // One inner and outer pair per step. No extra pair is made at 2π, because the ring closes
        // back onto pair 0.
        Vector3[] vertices = new Vector3[n * 2];
        Vector3[] normals = new Vector3[n * 2];	
		Color[] colors = new Color[n * 2];
        
	    // put the org on the first vertex of variable length
        vertices[0] = new Vector3(0, innerRadius, 0);
        normals[0] = -Vector3.forward;
		colors[0] = color;

		int i = 0;
        for (i = 0; i < n; ++i)
        {
            // The angle starts at the top (sin 0, cos 1) and moves toward +X. With 100 sections, i
            // = 25 gives t = π/2 and a vertex at (innerRadius, 0).
            float t = doublePI * ((float)i / (float)sections);

            vertices[2*i] = new Vector3(Mathf.Sin(t)*innerRadius,  Mathf.Cos(t)*innerRadius, 0f);
            vertices[2*i + 1] = new Vector3(Mathf.Sin(t)*outerRadius,  Mathf.Cos(t)*outerRadius, 0f);
            
			normals[2*i] = -Vector3.forward;
			normals[2*i + 1] = -Vector3.forward;

            colors[2*i] = color;
            colors[2*i + 1] = color;
        }
		
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.colors = colors;
		
		//Now add the faces
        int[] triangles = new int[6 * n];
        // Joins pair i to pair i+1 for every pair except the last; i equals n - 1 when the loop
        // exits.
        for (i = 0; i < n - 1; ++i)
        {
            triangles[6 * i] = 2 * i;
            triangles[6 * i + 1] = 2 * i + 1;
            triangles[6 * i + 2] = 2 * i + 2;

            triangles[6 * i + 3] = 2 * i + 2;
            triangles[6 * i + 4] = 2 * i + 1;
            triangles[6 * i + 5] = 2 * i + 3;
        }

		// Closing quad from the last pair back to pair 0. With n = 100, it uses vertices 198, 199,
		// 0 and 0, 199, 1.
		triangles[6 * i] = 2 * i;
        triangles[6 * i + 1] = 2 * i + 1;
        triangles[6 * i + 2] = 0;

        triangles[6 * i + 3] = 0;
        triangles[6 * i + 4] = 2 * i + 1;
        triangles[6 * i + 5] = 1;
		
		mesh.triangles = triangles;

		filter.mesh = mesh;
		mesh = null;	
		Destroy(mesh);
	}
	
	void drawSegment(float ratio)
	{
		MeshFilter filter = circle02.GetComponent<MeshFilter>();
		Mesh mesh = new Mesh();

	    float doublePI = 2f * Mathf.PI;
	    // Number of steps in the arc, e.g. 100 sections at ratio 0.37 gives 37, and ratio 1 gives
	    // 100.
	    int n = Mathf.RoundToInt(sections * ratio);
        Color color = Color.white;

        // The arc needs n + 1 pairs because both ends are drawn. At ratio 1, the pair at i = n
        // lands at 2π, on top of pair 0.
        Vector3[] vertices = new Vector3[n * 2 + 2];
        Vector3[] normals = new Vector3[n * 2 + 2];	
		Color[] colors = new Color[n * 2 + 2];
        
	    // put the org on the first vertex of variable length
        vertices[0] = new Vector3(0, innerRadius, 0);
        normals[0] = -Vector3.forward;
		colors[0] = color;

		int i = 0;
        for (i = 0; i <= n; ++i)
        {
            // Divides by sections rather than n, so the step angle stays fixed and the ratio only
            // sets where the arc stops; 0.5 stops at t = π.
            float t = doublePI * ((float)i / (float)sections);

            vertices[2*i] = new Vector3(Mathf.Sin(t)*innerRadius,  Mathf.Cos(t)*innerRadius, 0f);
            vertices[2*i + 1] = new Vector3(Mathf.Sin(t)*outerRadius,  Mathf.Cos(t)*outerRadius, 0f);
            
			normals[2*i] = -Vector3.forward;
			normals[2*i + 1] = -Vector3.forward;

            colors[2*i] = color;
            colors[2*i + 1] = color;
        }
        
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.colors = colors;
		
		//Now add the faces
        int[] triangles = new int[6 * n + 6];
        for (i = 0; i < n; ++i)
        {
            triangles[6 * i] = 2 * i;
            triangles[6 * i + 1] = 2 * i + 1;
            triangles[6 * i + 2] = 2 * i + 2;

            triangles[6 * i + 3] = 2 * i + 2;
            triangles[6 * i + 4] = 2 * i + 1;
            triangles[6 * i + 5] = 2 * i + 3;
        }
		
		mesh.triangles = triangles;

		filter.mesh = mesh;
		mesh = null;	
		Destroy(mesh);
	}
}
