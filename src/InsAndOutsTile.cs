using UnityEngine;

/// <summary>
/// Board tile that shows its target and reports whether its current in/out status matches that
/// target.
/// </summary>
public class InsAndOutsTile : MonoBehaviour
{
    public enum TileStatus
    {
        /// <summary>
        /// Out is -1 so the enum follows the sign of tileValue: negative means Out, zero Either,
        /// positive In.
        /// </summary>
        Out = -1,
        Either,
        In
    }

    public TextMesh debugText;
    InsAndOutsGrid grid;
    [SerializeField]
    public TileStatus currentStatus = 0;

    int tileValue = 0;

    public MeshRenderer rend;
    Collider col;

    public int xpos, ypos;
    Material inMaterial;
    Material outMaterial;
    Material blankMaterial;
    void Awake()
    {
        rend = GetComponent<MeshRenderer>();
        col = GetComponent<Collider>();

        // Materials load once per tile from Resources; a missing asset leaves the field null
        // because of the "as Material" cast.
        if(inMaterial == null)
        {
            inMaterial = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_BlockIn") as Material;
        }
        if (outMaterial == null)
        {
            outMaterial = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_BlockOut") as Material;
        }
        if (blankMaterial == null)
        {
            blankMaterial = Resources.Load("Games/InsAndOuts/Materials/InsAndOuts_BlockEmpty") as Material;
        }
    }

    public void SetGridReference(InsAndOutsGrid grid)
    {
        this.grid = grid;
    }

    public int GetTileValue()
    {
        return tileValue;
    }

    /// <summary>
    /// Only the sign of tileValue matters here; its magnitude picks the fruit texture.
    /// </summary>
    public TileStatus GetTargetStatus()
    {
        if(tileValue < 0)
        {
            return TileStatus.Out;
        }
        else if (tileValue > 0)
        {
            return TileStatus.In;
        }
        else
        {
            return TileStatus.Either;
        }
    }

    /// <summary>
    /// Needs SetGridReference first, because nonzero values index the grid's texture arrays.
    /// </summary>
    public void Initialize(int x, int y, int tileValue)
    {
        xpos = x;
        ypos = y;
        Vector3 newPosition = new Vector3(x, y, 0);
        transform.position = newPosition;

        this.tileValue = tileValue;

        Color matColor = Color.gray;

        // Magnitude 1 maps to texture 0, so -3 and 3 both use index 2 in their own array; a
        // magnitude beyond the array length throws.
        int textureIndex = Mathf.Abs(tileValue) - 1;
        if(tileValue < 0)
        {
            
            // Setting rend.material gives this renderer its own material instance, so changing
            // mainTexture affects only this tile.
            rend.material = outMaterial;
            rend.material.mainTexture = grid.outFruitTextures[textureIndex];
        }
        else if(tileValue > 0)
        {
            rend.material = inMaterial;
            rend.material.mainTexture = grid.inFruitTextures[textureIndex];
        }
        else
        {
            rend.material = blankMaterial;
        }
    }

    public void SetDebugText(string s)
    {
    }
    /// <summary>
    /// A zero tile accepts any status and always counts as solved.
    /// </summary>
    public bool Evalulate()
    {
        if(tileValue == 0)
        {
            return true;
        }
        return currentStatus == GetTargetStatus();
    }

    public void ToggleCollider(bool on)
    {
        if (col)
        {
            col.enabled = on;
        }
    }

    public void OnMouseDown()
    {
        // Clicks only move the editor reticle in editor mode and do nothing during play.
        if (InsAndOutsGameManager.editorMode)
        {
            if (grid)
            {
                grid.SetEditorReticle(this);
            }
        }
    }
}
