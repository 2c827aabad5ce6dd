using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InsAndOutsPath : MonoBehaviour
{	
	/// <summary>
	/// The integer values index the shared materials array, so the order must match
	/// LoadStaticMaterials.
	/// </summary>
	public enum Section
	{
		BLCorner,
		BRCorner,
		TLCorner,
		TRCorner,
		horizontal,
		vertical,
		top,
		bottom,
		left,
		right,
		none
	}

	private InsAndOutsGrid grid;

	public TextMesh debugText;
	public int xpos, ypos;
	public Section sectionType = Section.none;
	public static Color pathColor;
	private Color color,colorFadeStartColor;
	/// <summary>
	/// Shared across all nodes. Recolouring in SetPathColor changes every node using these
	/// materials.
	/// </summary>
	private static Material[] materials;
	public  MeshRenderer rend;
	private Collider col;

	public static void SetPathColor(Color col)
    {
		pathColor = col;
		if (materials == null)
		{
			LoadStaticMaterials();
		}
		for(int i=0;i< materials.Length; i++)
        {
			// A null entry is only logged, and the next line still dereferences it.
			if(materials[i]==null)
            {
				Debug.LogWarning("Material is null");
            }
			materials[i].color = pathColor;
        }
    }

	public void SetDebugText(string s)
    {
		debugText.gameObject.SetActive(true);
		debugText.text = s;
    }

	private static Material GetMaterial(Section s)
    {
		return materials[(int)s];
    }

	public void SetGridReference(InsAndOutsGrid grid)
    {
		this.grid = grid;
    }

	private static void LoadStaticMaterials()
    {
		// Sized from the enum so every Section value has a slot.
		materials = new Material[Enum.GetNames(typeof(Section)).Length];
		materials[(int)Section.BLCorner] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_BLCorner") as Material;
		materials[(int)Section.BRCorner] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_BRCorner") as Material;
		materials[(int)Section.TLCorner] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_TLCorner") as Material;
		materials[(int)Section.TRCorner] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_TRCorner") as Material;
		materials[(int)Section.vertical] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_Vertical") as Material;
		materials[(int)Section.horizontal] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_Horizontal") as Material;
		materials[(int)Section.top] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_Top") as Material;
		materials[(int)Section.bottom] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_Bottom") as Material;
		materials[(int)Section.left] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_Left") as Material;
		materials[(int)Section.right] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_Right") as Material;
		materials[(int)Section.none] = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_Empty") as Material;
	}
	void Start()
	{
		rend = gameObject.GetComponent<MeshRenderer>();
		col = GetComponent<Collider>();
		rend.material.color = pathColor;
		if (materials == null)
		{
			LoadStaticMaterials();
		}
	}


    /// <summary>
    /// Dragging over a node extends the path only while the manager reports the button is held. A
    /// click (OnMouseDown) starts the path without that check.
    /// </summary>
    public void OnMouseEnter()
	{
		if (InsAndOutsGameManager.mouseDown && !InsAndOutsGameManager.paused && !InsAndOutsGameManager.levelComplete &&grid!=null && grid.readyForInput)
        {
			grid.UpdatePath(this);
        }
	}

	public void OnMouseDown()
    {
		if (!InsAndOutsGameManager.paused && !InsAndOutsGameManager.levelComplete && grid!=null && grid.readyForInput)
        {
			grid.UpdatePath(this);
        }
    }

	/// <summary>
	/// The instanced copy is replaced by the shared material at the end, so the node ends up
	/// rendered with the shared material for its section.
	/// </summary>
	private void FadeInColor()
	{
		rend.material = GameObject.Instantiate(GetMaterial(sectionType));
		rend.material.color = colorFadeStartColor;
		rend.material.color = pathColor;
		rend.material = GetMaterial(sectionType);

	}

	public void Set(Section s)
	{
		sectionType = s;
		color = pathColor;
		colorFadeStartColor = new Color(color.r, color.g, color.b, 0f);
		FadeInColor();
	}

	public void ToggleCollider(bool on)
    {
		if(col)
        {
			col.enabled = on;
        }
    }

	public bool IsConnectedTop(InsAndOutsPath other)
    {
		return other.xpos == xpos && other.ypos == ypos + 1;
    }
	public bool IsConnectedBottom(InsAndOutsPath other)
	{
		return other.xpos == xpos  && other.ypos == ypos - 1;
	}
	public bool IsConnectedLeft(InsAndOutsPath other)
	{
		return other.xpos == xpos - 1 && other.ypos == ypos;
	}
	public bool IsConnectedRight(InsAndOutsPath other)
	{
		return other.xpos == xpos + 1 && other.ypos == ypos;
	}

}
