using UnityEngine;
using HexConnect;

public class ClearPathHandler : MonoBehaviour {

    public InsAndOutsGameManager manager;

    public void OnMouseDown() {
        // Does nothing until a manager is assigned and the game has started.
        if (manager != null && manager.started) {
            manager.ClearPath();
        }

    }
}
