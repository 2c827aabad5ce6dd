using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using HexConnect;

public class ProcessHex : MonoBehaviour {
    /// <summary>
    /// Hexagon-Type (only changed in Init())
    /// 
    ///  1 = power source
    ///  2 = fixed power grid (light)
    ///  3 = line connect (LINE-CONNECTOR (CENTER LEFT) )
    ///  4 = line connect (LINE-CONNECTOR (FRONT LEFT) )
    ///  5 = line connect (STRAIGHT-CONNECTOR )
    ///  6 = line connect (LINE-CONNECTOR (FRONT RIGHT) )
    ///  7 = line connect (LINE-CONNECTOR (CENTER RIGHT) )
    ///  8 - 32 = combinations of the connectors above
    /// 
    /// </summary>
    public bool allConnected = false;
    public bool powerSource = false;
    public int hexType = 0;
    public int xPos = -1;           // actual pos on grid, index starts at zero
    public int yPos = -1;           // actual pos on grid, index starts at zero
    private bool isRaised = false;
    private bool hasPower = false;
    public List<int> outputEdge;    // the edge index  from which something is coming out
    /*
       edge indices:
         0 = top
         1 = upper right
         2 = lower right
         3 = bottom
         4 = lower left
         5 = upper left

       x  = xPos
       y  = -yPos
    */

    private Sprite poweredTopperBackground;
    private Sprite unpoweredTopperBackground;
    private Sprite poweredTopper;
    private Sprite unpoweredTopper;

    public void Init(int _hexType, bool _isRaised, int _xPos, int _yPos, string _rotation) {
        outputEdge = new List<int>();
        this.hexType = _hexType;
        this.isRaised = _isRaised;
        this.xPos = _xPos;
        this.yPos = _yPos;
        // Edge 3 is added for every type, so GetHexStringEnd only appends the extra edges; a type
        // with n edges ends with n entries in outputEdge.
        outputEdge.Add(3);              // every hex has primaryLine at edge 3
        if (hexType == 1) {
            powerSource = true;
        }

        // LoadAsync(...).asset is read at once, which blocks until the load finishes; a missing
        // texture leaves it null and the next line throws.
        Texture2D texture = (Texture2D)Resources.LoadAsync(GetTexturePath(hexType)).asset;
        transform.GetChild(0).GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        // set correct rotation 
        float rotation = float.Parse(_rotation);
        GetComponent<RotateHex>().SnapRotation( rotation);
        // make sure that every necessary edge fits to the initial loaded position
        int numRotation = (int)(rotation / RotateHex.rotAngle);
        if (numRotation > 0) {
            for (int i = 0; i < numRotation; i++) {
                OnRotate(1);
            }
        } else {
            // With no rotation OnRotate is never called, so allConnected has to be computed here
            // instead.
            UpdateAllConnected();
        }

        // Runs after the edges are set, because ProcessTopper only reads hexType.
        ProcessTopper();
    }


    /// <summary>
    /// Sets the topper (battery or light with its background) for the hex types that have one,
    /// hides the topper for all other types
    /// </summary>
    public void ProcessTopper() {
        // for every new Hextype, new case must be added
        if (hexType == 1 || hexType == 2) {
            // Both backgrounds are built before either branch below, because ShowPowered swaps
            // them later for lights.
            string tempPath = "Games/HexConnect/TopperBackground";          // change texture path here (first common part)
            Texture2D background = (Texture2D)Resources.LoadAsync(tempPath + "Powered").asset;
            Texture2D backgroundNoPow = (Texture2D)Resources.LoadAsync(tempPath + "Unpowered").asset;
            poweredTopperBackground = Sprite.Create(background, new Rect(0.0f, 0.0f, background.width, background.height), new Vector2(0.5f, 0.5f));
            unpoweredTopperBackground = Sprite.Create(backgroundNoPow, new Rect(0.0f, 0.0f, backgroundNoPow.width, backgroundNoPow.height), new Vector2(0.5f, 0.5f));
        }
        if (hexType == 1) {
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(1).GetComponent<Image>().sprite = poweredTopperBackground;      // set background
            Texture2D selectImage = (Texture2D)Resources.LoadAsync("Games/HexConnect/battery").asset;
            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Sprite.Create(selectImage, new Rect(0.0f, 0.0f, selectImage.width, selectImage.height), new Vector2(0.5f, 0.5f));        // set battery
            return;
        }

        if (hexType == 2) {    // light
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(1).GetComponent<Image>().sprite = poweredTopperBackground;
            string lightPath = "Games/HexConnect/light";
            Texture2D lightOff = (Texture2D)Resources.LoadAsync(lightPath + "Off").asset;
            unpoweredTopper = Sprite.Create(lightOff, new Rect(0.0f, 0.0f, lightOff.width, lightOff.height), new Vector2(0.5f, 0.5f));
            Texture2D lightOn = (Texture2D)Resources.LoadAsync(lightPath + "On").asset;
            poweredTopper = Sprite.Create(lightOn, new Rect(0.0f, 0.0f, lightOn.width, lightOn.height), new Vector2(0.5f, 0.5f));

            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = unpoweredTopper;
            return;
        }
        // Types other than 1 and 2 hide the topper child, so Init must be called on every hex to
        // leave no stale topper visible.
        transform.GetChild(1).gameObject.SetActive(false);
    }

    /// <summary>
    /// returns path which is needed to locate texture files (which hedge is needed for hextype)
    /// </summary>
    /// <returns>path</returns>
    string GetTexturePath(int _hexType) {
        string texturePath = "Games/HexConnect/HexagonDirections/Hex";
        // The count includes the fixed edge 3, so case 2 ("Single") is one extra connector plus
        // the primary line.
        switch (NumberOfEdges(_hexType)) {
            case(1):
                texturePath += "None";
                break;
            case(2):
                texturePath += "Single";
                break;
            case(3):
                texturePath += "Double";
                break;
            case(4):
                texturePath += "Triple";
                break;
            case(5):
                texturePath += "Quad";
                break;
            case(6):
                texturePath += "Full";
                break;
        }
        // Must run after the switch above, and it also fills outputEdge; calling GetTexturePath a
        // second time would add duplicate edges.
        texturePath += GetHexStringEnd(_hexType);
        return texturePath;
    }

    /// <summary>
    /// returns string which decides which direction(s) the hexagon has
    /// </summary>
    string GetHexStringEnd(int _hexType) {
        // Types 1, 2 and any unlisted type keep an empty suffix and only edge 3.
        string stringEnd = string.Empty;
        switch (_hexType) {
            case (3):   // single
                stringEnd = "CL";
                outputEdge.Add(4);
                break;
            case (4):
                stringEnd = "FL";
                outputEdge.Add(5);
                break;
            case (5):
                stringEnd = "S";
                outputEdge.Add(0);
                break;
            case (6):
                stringEnd = "FR";
                outputEdge.Add(1);
                break;
            case (7):
                stringEnd = "CR";
                outputEdge.Add(2);
                break;
            case (8):   // double
                stringEnd = "CL_FL";
                outputEdge.Add(4);
                outputEdge.Add(5);
                break;
            case (9):
                stringEnd = "CL_S";
                outputEdge.Add(4);
                outputEdge.Add(0);
                break;
            case (10):
                stringEnd = "CL_FR";
                outputEdge.Add(4);
                outputEdge.Add(1);
                break;
            case (11):
                stringEnd = "CL_CR";
                outputEdge.Add(4);
                outputEdge.Add(2);
                break;
            case (12):
                stringEnd = "FL_S";
                outputEdge.Add(5);
                outputEdge.Add(0);
                break;
            case (13):
                stringEnd = "FL_FR";
                outputEdge.Add(5);
                outputEdge.Add(1);
                break;
            case (14):
                stringEnd = "FL_CR";
                outputEdge.Add(5);
                outputEdge.Add(2);
                break;
            case (15):
                stringEnd = "S_FR";
                outputEdge.Add(0);
                outputEdge.Add(1);
                break;
            case (16):
                stringEnd = "S_CR";
                outputEdge.Add(0);
                outputEdge.Add(2);
                break;
            case (17):
                stringEnd = "FR_CR";
                outputEdge.Add(1);
                outputEdge.Add(2);
                break;
            case (18):  // triple
                stringEnd = "CL_FL_S";
                outputEdge.Add(4);
                outputEdge.Add(5);
                outputEdge.Add(0);
                break;
            case (19):
                stringEnd = "CL_FL_FR";
                outputEdge.Add(4);
                outputEdge.Add(5);
                outputEdge.Add(1);
                break;
            case (20):
                stringEnd = "CL_FL_CR";
                outputEdge.Add(4);
                outputEdge.Add(5);
                outputEdge.Add(2);
                break;
            case (21):
                stringEnd = "CL_S_FR";
                outputEdge.Add(4);
                outputEdge.Add(0);
                outputEdge.Add(1);
                break;
            case (22):
                stringEnd = "CL_S_CR";
                outputEdge.Add(4);
                outputEdge.Add(0);
                outputEdge.Add(2);
                break;
            case (23):
                stringEnd = "CL_FR_CR";
                outputEdge.Add(4);
                outputEdge.Add(1);
                outputEdge.Add(2);
                break;
            case (24):
                stringEnd = "FL_S_FR";
                outputEdge.Add(5);
                outputEdge.Add(0);
                outputEdge.Add(1);
                break;
            case (25):
                stringEnd = "FL_S_CR";
                outputEdge.Add(5);
                outputEdge.Add(0);
                outputEdge.Add(2);
                break;
            case (26):
                stringEnd = "FL_FR_CR";
                outputEdge.Add(5);
                outputEdge.Add(1);
                outputEdge.Add(2);
                break;
            case (27):
                stringEnd = "S_FR_CR";
                outputEdge.Add(0);
                outputEdge.Add(1);
                outputEdge.Add(2);
                break;
            case (28): // quad
                stringEnd = "CL_FL_S_FR";
                outputEdge.Add(4);
                outputEdge.Add(5);
                outputEdge.Add(0);
                outputEdge.Add(1);
                break;
            case (29):
                stringEnd = "CL_FL_S_CR";
                outputEdge.Add(4);
                outputEdge.Add(5);
                outputEdge.Add(0);
                outputEdge.Add(2);
                break;
            case (30):
                stringEnd = "CL_S_FR_CR";
                outputEdge.Add(4);
                outputEdge.Add(0);
                outputEdge.Add(1);
                outputEdge.Add(2);
                break;
            case (31):
                stringEnd = "FL_S_FR_CR";
                outputEdge.Add(5);
                outputEdge.Add(0);
                outputEdge.Add(1);
                outputEdge.Add(2);
                break;
            // Type 32 keeps an empty suffix, so its path ends in "HexFull" and it gets all six
            // edges.
            case (32):  // full
                outputEdge.Add(4);
                outputEdge.Add(5);
                outputEdge.Add(0);
                outputEdge.Add(1);
                outputEdge.Add(2);
                break;
        }
        return stringEnd;
    }

    /// <summary>
    /// returns number of possible directions of a specific hexType
    /// </summary>
    int NumberOfEdges(int _hexType) {
        if (_hexType >= 1 && _hexType < 3) {
            return 1;
        }
        else if (_hexType >= 3 && _hexType < 08) {
            return 2;
        }
        else if (_hexType >= 8 && _hexType < 18) {
            return 3;
        }
        else if (_hexType >= 18 && _hexType < 28) {
            return 4;
        }
        else if (_hexType >= 28 && _hexType < 32) {
            return 5;
        }
        else if (_hexType == 32) {
            return 6;
        }
        else {
            // Unknown types fall back to 2, giving the "Single" prefix with an empty suffix.
            return 2;
        }
    }

    public bool HasOutputOnEdge(int edge) { 
        return outputEdge.Contains(edge);
    }

    /// <summary>
    /// returns neighbor to the given edge, dependent on the boolean isRaised
    ///  this can also be null, if there is no neighbour at the other side of the edge.
    /// </summary>
    /// <param name="edge">edge to search from</param>
    public GameObject ConnectedNeighbor(int edge) {
        // The columns are offset, so the neighbour rows for the diagonal edges depend on isRaised,
        // e.g. edge 1 from a raised hex goes to (x+1, y-1) and from a lowered one to (x+1, y).
        int deltaX = 0;
        int deltaY = 0;

        switch (edge) {
            case (0):
                deltaX = 0;
                deltaY = -1;
                break;
            case (1):
                deltaX = 1;
                if (isRaised) {
                    deltaY = -1;
                }
                else {
                    deltaY = 0;
                }
                break;
            case (2):
                deltaX = 1;
                if (isRaised) {
                    deltaY = 0;
                }
                else {
                    deltaY = 1;
                }
                break;
            case (3):
                deltaX = 0;
                deltaY = 1;
                break;
            case (4):
                deltaX = -1;
                if (isRaised) {
                    deltaY = 0;
                }
                else {
                    deltaY = 1;
                }
                break;
            case (5):
                deltaX = -1;
                if (isRaised) {
                    deltaY = -1;
                }
                else {
                    deltaY = 0;
                }
                break;
        }
        // check if next hex is a negative edge
        if (yPos + deltaY < 0 || xPos + deltaX < 0) {
            return null;
        }
        // check if next hex is an edge > list.count 
        if (yPos + deltaY > GameManager.levelObjects.Count - 1 || xPos + deltaX > (GameManager.levelObjects[yPos + deltaY].Count) - 1) {
            return null;
        }
        try 
        {
            return GameManager.levelObjects[yPos + deltaY][xPos + deltaX];
        }
        catch 
        {
            Debug.LogError("TryCatch was required");
            return null;
        }

    }

    /// <summary>
    /// returns if the neighbour at the given edge has an output at the connected edge
    /// </summary>
    bool NeighborIsConnected(int edge) {
        // The facing edge is on the opposite side, three steps round, e.g. edge 4 meets the
        // neighbour's edge 1.
        int neighbourEdge = edge + 3;
        if (neighbourEdge >= 6) {
            neighbourEdge -= 6;
        }
        GameObject neighbor = ConnectedNeighbor(edge);
        if (neighbor != null && neighbor.GetComponent<ProcessHex>() != null) {
            if (neighbor.GetComponent<ProcessHex>().HasOutputOnEdge(neighbourEdge)) {
                return true;
            }
            else {
                return false;
            }
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// called after new rotation is made
    /// </summary>
    /// <param name="dir">1 clockwise -1 counter</param>
    public void OnRotate(int dir = 1) {
        // change outputs corresponding to rotation
        for (int i = 0; i < outputEdge.Count; i++) {
            // Turning clockwise lowers each edge index by one, wrapping 0 to 5; counter-clockwise
            // raises it, wrapping 5 to 0.
            if (dir == 1) {
                outputEdge[i] -= 1;
            }
            else {
                outputEdge[i] += 1;
            }
            if (outputEdge[i] < 0) {
                outputEdge[i] += 6;
            }
            if (outputEdge[i] >= 6) {
                outputEdge[i] -= 6;
            }
        }
        UpdateAllConnected();
        // update neighbors too, on every side, so one this hex has just turned away from is refreshed
        for (int i = 0; i < 6; i++) {
            GameObject neighbor = ConnectedNeighbor(i);
            if (neighbor != null && neighbor.GetComponent<ProcessHex>() != null) {
                neighbor.GetComponent<ProcessHex>().UpdateAllConnected();
            }
        }
    }

    /// <summary>
    /// allConnected is true only if every output meets a neighbour's output. A hex with an empty
    /// outputEdge list would count as connected.
    /// </summary>
    public void UpdateAllConnected() {
        int csum = 0;
        for (int i = 0; i < outputEdge.Count; i++) {
            if (NeighborIsConnected(outputEdge[i])) {
                csum++;
            }
        }
        allConnected = csum == outputEdge.Count;
    }

    public void ShowPowered(bool show) {
        if (show) {         // is powered 
            transform.GetChild(0).GetComponent<Image>().color = new Color(0.4f, 0.70980394f, 0.78431374f); // light blue
            if (hexType == 2) {
                // poweredTopperBackground is set only in ProcessTopper for types 1 and 2, so this
                // branch relies on ProcessTopper having run first.
                transform.GetChild(1).GetComponent<Image>().sprite = poweredTopperBackground;   // will be called, even if background is deactivated
                transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = poweredTopper;
            }
        }
        else {                // is unpowered
            transform.GetChild(0).GetComponent<Image>().color = Color.white;
            if (hexType == 2) {
                transform.GetChild(1).GetComponent<Image>().sprite = unpoweredTopperBackground; // will be called, even if background is deactivated
                transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = unpoweredTopper;
            }
        }
        // Only this method sets hasPower, so IsPowered shows the last visual state.
        hasPower = show;
    }

    public bool IsPowered() {
        return hasPower;
    }

}
