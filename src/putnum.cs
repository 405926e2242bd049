/*
 * Draws a floating number as a mesh with one textured quad per character, picks a material by
 * type, plays a pop-up animation, and destroys itself when that animation stops. CreateMesh has to
 * run first. Every frame after that, Update copies the public alpha and position fields onto the
 * material (or a UIWidget) and onto the transform. OnDestroy frees the mesh and the renderer's
 * material, then calls _onDestory if it is set.
 */
using UnityEngine;
using System.Collections.Generic;


public class putnum : MonoBehaviour {

    public enum PutnumType
    {
        Default,
        DemageType,
        HealType,
        HitType,
        GoldType,
        SkillHitType,
        SkillHitTypeMe,
        CriticalSkillHitType,
        CriticalSkillHitTypeMe,
		MpHeal,
    }

    public delegate void delegateDestroy();

    private Mesh _mesh;
	/// <summary>
	/// Width of each glyph as a fraction of one atlas cell. Indices 0–9 are digits, 10 stands for a
	/// non-digit in ordinary types and 11 for a non-digit in GoldType. The same widths space the
	/// quads and crop their UV rectangles.
	/// </summary>
	private static float[] numwidth = {0.578125f,0.421875f,0.609375f,0.578125f,0.640625f,0.75f,0.640625f,0.765625f,0.578125f,0.640625f,0.734375f,0.75f};

    /// <summary>
    /// Total mesh width and glyph height in local units, filled in by CreateMesh.
    /// </summary>
    public float _width = 0.0f;
    public float _height = 0.0f;

    /// <summary>
    /// Called once from OnDestroy if set.
    /// </summary>
    public delegateDestroy _onDestory = null;

    public Vector3 position;
    public float alpha = 0.0f;

    public void CreateMesh(int num, PutnumType type = PutnumType.DemageType)
    {
        // Only the magnitude is drawn; no minus sign is shown.
        if (num < 0)
        {
            num = -num;
        }
        
        string numstring = num.ToString();
        if (type == PutnumType.GoldType)
        {
            // Gold gets a leading "+", which maps to glyph 11.
            numstring = "+" + numstring;
        }

        // Any earlier MeshFilter is removed at once so a repeated CreateMesh starts fresh; a new
        // filter is added further down.
        if (GetComponent<MeshFilter>() != null)
            DestroyImmediate(GetComponent<MeshFilter>());

        _mesh = new Mesh();
        _mesh.name = "Plane";
        float w,h;
        // Glyph cell size: 18.75 for critical hits, 10.5 for gold and 12.5 for everything else.
        if (type == PutnumType.CriticalSkillHitType || type == PutnumType.CriticalSkillHitTypeMe)
        {
            w = 18.75f;
            h = 18.75f;
        }
        else if (type == PutnumType.GoldType)
        {
            w = 10.5f;
            h = 10.5f;
        }
        else
        {
            w = 12.5f;
            h = 12.5f;
        }
   
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();     
        List<int> triangles = new List<int>();

        int i;
        float width = 0.0f;
        // This first pass only sums glyph widths so the string can be centred. For example, 25 as
        // DemageType gives (0.609375 + 0.75) * 12.5 = 16.9921875, so the first quad starts at x =
        // -8.49609375.
        for (i = 0; i < numstring.Length; ++i)
        {
            int curchar = 10;
            // Parsing one character yields its digit; anything else falls back to glyph 10, or 11
            // for gold.
            if (int.TryParse(string.Empty + numstring[i], out curchar) == false)
            {
                if (type == PutnumType.GoldType)
                {
                    curchar = 11;
                }
                else
                {
                    curchar = 10;
                }
            }
            width += numwidth[curchar];
        }
        width *= w;
        _width = width;
        _height = h;
        float curx = -width * 0.5f;
      
        for (i = 0; i < numstring.Length; ++i)
        {
            int curchar = 10;
            if (int.TryParse(string.Empty + numstring[i], out curchar) == false)
            {
                if (type == PutnumType.GoldType)
                {
                    curchar = 11;
                }
                else
                {
                    curchar = 10;
                }
            }
            // Four vertices per character, in the order top-left, top-right, bottom-left,
            // bottom-right. Each quad is as wide as its glyph and h tall, centred vertically on
            // the origin.
            vertices.Add(new Vector3(curx, h * 0.5f, 0.0f));
            vertices.Add(new Vector3(curx + w * numwidth[curchar], h * 0.5f, 0.0f));
            vertices.Add(new Vector3(curx, -h * 0.5f, 0.0f));
            vertices.Add(new Vector3(curx + w * numwidth[curchar], -h * 0.5f, 0.0f));
            curx += w * numwidth[curchar];
        }
        _mesh.vertices = vertices.ToArray();
       
        // The texture is read as a 4x4 grid, so each cell spans 0.25 in UV.
        float x = 1.0f / 4.0f;
        float y = 1.0f / 4.0f;
        for (i = 0; i < numstring.Length; ++i)
        {
            float left;
            float top;
            int curchar = 10;
            if (int.TryParse(string.Empty + numstring[i], out curchar) == false)
            {
                if (type == PutnumType.GoldType)
                {
                    curchar = 11;
                }
                else
                {
                    curchar = 10;
                }
            }
            // Glyph n sits in column n % 4 and row n / 4 counted from the top, and its UV
            // rectangle is narrowed to the glyph width and centred in the cell. For example, glyph
            // 5 is column 1, row 1: left = 0.25 + 0.125 - 0.75 * 0.125 = 0.28125, top = 1 - 2 *
            // 0.25 = 0.5.
            left = (curchar % 4) * x + x * 0.5f - numwidth[curchar] * x * 0.5f;
            top = 1.0f - (curchar / 4 + 1) * y;
            uv.Add(new Vector2(left, top + y));
            uv.Add(new Vector2(left + numwidth[curchar] * x, top + y));
            uv.Add(new Vector2(left, top));
            uv.Add(new Vector2(left + numwidth[curchar] * x, top));
        }
        _mesh.uv = uv.ToArray();

        for (i = 0; i < numstring.Length; ++i)
        {
            // Two triangles per quad, (0,1,2) and (2,1,3), offset by 4 for each character to match
            // the vertex order above.
            triangles.Add(i * 4);
            triangles.Add(i * 4 + 1);
            triangles.Add(i * 4 + 2);
            triangles.Add(i * 4 + 2);
            triangles.Add(i * 4 + 1);
            triangles.Add(i * 4 + 3);
        }

        _mesh.triangles = triangles.ToArray();
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();
        _mesh.Optimize();

        if (GetComponent<MeshFilter>() == null)
        gameObject.AddComponent<MeshFilter>();
        GetComponent<MeshFilter>().mesh = _mesh;

        // A material is chosen only when the renderer is newly added; a renderer already present
        // keeps its material. SkillHitTypeMe shares the damage material, while SkillHitType shares
        // the hit material.
        if (GetComponent<MeshRenderer>() == null)
        {
            gameObject.AddComponent<MeshRenderer>();
            if (type == PutnumType.HealType)
            {
                gameObject.GetComponent<MeshRenderer>().material = Resources.Load("nummaterialHeal") as Material;
            }
			else if( type == PutnumType.MpHeal )
			{
                gameObject.GetComponent<MeshRenderer>().material = Resources.Load("nummaterialMP") as Material;
			}
            else if (type == PutnumType.DemageType || type == PutnumType.SkillHitTypeMe)
            {
                gameObject.GetComponent<MeshRenderer>().material = Resources.Load("nummaterialDamage") as Material;
            }
            else if (type == PutnumType.HitType || type == PutnumType.SkillHitType)
            {
                gameObject.GetComponent<MeshRenderer>().material = Resources.Load("nummaterialHit") as Material;
            }
            else if (type == PutnumType.GoldType)
            {
                gameObject.GetComponent<MeshRenderer>().material = Resources.Load("nummaterialGold") as Material;
            }
            else if (type == PutnumType.CriticalSkillHitType || type == PutnumType.CriticalSkillHitTypeMe)
            {
                gameObject.GetComponent<MeshRenderer>().material = Resources.Load("nummaterialSkillDamageCritical") as Material;
            }
            else if (type == PutnumType.Default)
            {
                gameObject.GetComponent<MeshRenderer>().material = Resources.Load("nummaterialdefault") as Material;
            }
            else
            {
                gameObject.GetComponent<MeshRenderer>().material = Resources.Load("nummaterialdefault") as Material;
            }
        }

        // Heal, MP heal and gold play HealAni01. Every other type plays HitAni01, HitAni02 or
        // HitAni03 at random, because the integer Random.Range excludes its upper bound 4.
        if (type == PutnumType.HealType || type == PutnumType.GoldType || type == PutnumType.MpHeal)
        {
            animation.Play("HealAni01");
        }
        else
        {
            int rnd = UnityEngine.Random.Range(1, 4);
            animation.Play("HitAni0" + rnd);
        }

	}


	// Update is called once per frame
	void Update ()
    {
        // The object lives exactly as long as its animation is playing.
        if (animation.isPlaying == false)
        {
            Destroy(gameObject);
        }
        else
        {
            // Alpha goes to the material's _Alpha property when a MeshRenderer exists; otherwise
            // it goes to a UIWidget's colour, if the object has one.
            if (gameObject.GetComponent<MeshRenderer>() != null)
            {
                gameObject.GetComponent<MeshRenderer>().material.SetFloat("_Alpha", alpha);
            }
            else
            {
                UIWidget widget = gameObject.GetComponent<UIWidget>();
                if (widget != null)
                {
                    widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, alpha);
                }
            }
            // Position is reapplied from the public field every frame, so moving the transform
            // directly does not last.
            transform.localPosition = position;
        }
	}

    void OnDestroy()
    {
        if (_mesh != null)
        {
            Destroy(_mesh);
        }

        if (gameObject.GetComponent<MeshRenderer>() != null)
        {
            // Reading .material gives the renderer its own material instance; it is detached and
            // then destroyed here along with the mesh.
            Material mat = gameObject.GetComponent<MeshRenderer>().material;
            gameObject.GetComponent<MeshRenderer>().material = null;
            if (mat != null)
            {
                Destroy(mat);
            }
        }

        if (_onDestory != null)
        {
            _onDestory();
        }
    }
}
