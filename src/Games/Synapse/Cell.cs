using UnityEngine;
namespace Games.Synapse
{
    /// <summary>
    /// Base class for grid contents. By default a cell can be crossed, and crossing or pickup does
    /// nothing.
    /// </summary>
    public class Cell : MonoBehaviour
    {
        public GameObject obj;
        public Vector2 position;

        public virtual bool IsCrossable(Vector2 position, Vector2 incomingDir)
        {
            return true;
        }

        public virtual void Cross(Vector2 position, Vector2 incomingDir)
        {

        }

        public virtual void PickUp(Vector2 position, Vector2 incomingDir)
        {

        }

        public virtual void Destroy() { }
    }
}
