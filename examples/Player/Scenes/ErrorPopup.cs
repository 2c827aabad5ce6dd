// The error popup that MCP.CreateErrorPopup puts on a screen's canvas when a server call keeps failing:
// prefab "Prefabs/GUI Elements/ErrorPopup", whose Retry button MCP wires to the failed call.
using UnityEngine;
using static Player.Kit;

namespace Player.Scenes
{
    public static class ErrorPopup
    {
        [Prefab("Prefabs/GUI Elements/ErrorPopup")]
        static GameObject Build()
        {
            var root = Panel("ErrorPopup", null);
            var bg = Image("Background", root, 0, 0, 700, 400).transform;
            Tmp("Title", bg, "Connection problem", 0, 120, 600);
            Tmp("Description", bg, "We could not reach the server. Check your connection and try again.", 0, 20, 600, 120);
            Button("RetryButton", bg, "Retry", 0, -130);
            return root.gameObject;
        }
    }
}
