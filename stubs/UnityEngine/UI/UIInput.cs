// Stand-in for the Unity engine: the UI's pointer and keyboard processing, as Unity's StandaloneInputModule
// does it each frame when an enabled EventSystem exists: graphics raycast, enter/exit, down/up/click,
// drag, scroll, submit/cancel, and typing into the focused input field.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    /// <summary>An input field (TMP_InputField or InputField) as the engine types into it.</summary>
    internal interface ITextInput
    {
        GameObject gameObject { get; }
        bool isFocused { get; }
        bool CanEdit { get; }
        /// <summary>Takes keyboard focus without the event system (the host's typing).</summary>
        void Focus();
        /// <summary>Types characters as the keyboard would: backspace '\b', Enter ('\n' or '\r') submits a single-line field.</summary>
        void TypeText(string s);
        void EndEdit();
    }

    internal static class UIInput
    {
        static readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();
        /// <summary>The input field that has keyboard focus, if any.</summary>
        internal static ITextInput focused;

        internal static void Reset()
        {
            pointers.Clear();
            focused = null;
            EventSystem.systems.Clear();
        }

        internal static bool IsPointerOver(int pointerId) => pointers.TryGetValue(pointerId, out var pe) && pe.pointerEnter != null;

        internal static void SetFocus(ITextInput f)
        {
            if (focused != null && focused != f && focused.isFocused) focused.EndEdit();
            focused = f;
        }

        internal static void RefreshCanvases()
        {
            foreach (var c in Engine.FindObjects(typeof(Canvas), false)) ((Canvas)c).UpdateRootRect();
        }

        // ---- raycasting ----------------------------------------------------------------------------
        /// <summary>The UI graphics under a screen point, topmost first: overlay canvases above the others,
        /// then by sorting order, then later in the hierarchy above earlier; drawnOnly leaves out the graphics enabled this frame.</summary>
        internal static List<RaycastResult> Raycast(Vector2 p, bool drawnOnly = false)
        {
            var hits = new List<KeyValuePair<long, RaycastResult>>();
            var corners = new Vector3[4];
            int depth = 0;
            foreach (var go in Engine.HierarchyOrder(false))
            {
                depth++;
                foreach (var c in go.components)
                {
                    if (!(c is Graphic g) || g.destroyed || !g.raycastTarget || !g.isActiveAndEnabled) continue;
                    if (drawnOnly && g.enabledFrame == Time.frameCount) continue;
                    if (!Raycastable(g, out var sortCanvas, out var root)) continue;
                    var cam = root.renderMode == RenderMode.WorldSpace ? root.EventCamera : null;
                    if (root.renderMode == RenderMode.WorldSpace && cam == null) continue;
                    RectTransformUtility.ScreenCorners(g.rectTransform, cam, corners);
                    if (cam != null && (corners[0].z < 0 || corners[2].z < 0)) continue;
                    // The hit test here is only the graphic's screen quad, while Unity also asks
                    // the graphic's raycast filters, so masks, RectMask2D clipping and an image's
                    // alpha threshold can reject a hit there.
                    if (!RectTransformUtility.InQuad(p, corners)) continue;
                    var r = new RaycastResult
                    {
                        gameObject = go, module = root.GetComponent<GraphicRaycaster>(), depth = depth,
                        sortingOrder = sortCanvas.sortingOrder, screenPosition = p, worldPosition = g.transform.position,
                        worldNormal = -g.transform.forward, distance = cam != null ? corners[0].z : 0,
                    };
                    long key = ((root.renderMode == RenderMode.ScreenSpaceOverlay ? 1L : 0L) << 62) + ((long)sortCanvas.sortingOrder << 31) + depth;
                    hits.Add(new KeyValuePair<long, RaycastResult>(key, r));
                }
            }
            hits.Sort((a, b) => b.Key.CompareTo(a.Key));
            var l = new List<RaycastResult>();
            for (int i = 0; i < hits.Count; i++) { var r = hits[i].Value; r.index = i; l.Add(r); }
            return l;
        }

        /// <summary>Whether a graphic can be hit: on a canvas whose canvases are enabled, not under a
        /// CanvasGroup that stops raycasts, and not on a canvas whose GraphicRaycaster is disabled.</summary>
        static bool Raycastable(Graphic g, out Canvas sortCanvas, out Canvas root)
        {
            sortCanvas = root = null;
            bool groups = true;
            for (var t = g.transform; t != null; t = t.parent)
            {
                foreach (var c in t.gameObject.components)
                {
                    if (c.destroyed) continue;
                    if (c is Canvas cv)
                    {
                        if (!cv.enabled) return false;
                        root = cv;
                        if (sortCanvas == null && cv.overrideSorting) sortCanvas = cv;
                    }
                    else if (groups && c is CanvasGroup cg && cg.enabled)
                    {
                        if (!cg.blocksRaycasts) return false;
                        if (cg.ignoreParentGroups) groups = false;
                    }
                }
            }
            if (root == null) return false;
            if (sortCanvas == null) sortCanvas = root;
            var gr = root.GetComponent<GraphicRaycaster>();
            return gr == null || gr.enabled;
        }

        // ---- the frame -----------------------------------------------------------------------------
        internal static void Step()
        {
            RefreshCanvases();
            var es = EventSystem.current;
            bool active = es != null && es.isActiveAndEnabled;
            if (active)
            {
                if (!es.firstSelectionDone)
                {
                    es.firstSelectionDone = true;
                    if (es.firstSelectedGameObject != null && es.currentSelectedGameObject == null) es.SetSelectedGameObject(es.firstSelectedGameObject);
                }
                if (es.currentSelectedGameObject != null) ExecuteEvents.Execute(es.currentSelectedGameObject, new BaseEventData(es), ExecuteEvents.updateSelectedHandler);
            }
            if (focused != null && (!focused.isFocused || focused.gameObject == null || !focused.CanEdit)) focused = null;
            bool typed = false;
            if (focused != null && Input.inputString.Length > 0) { focused.TypeText(Input.inputString); typed = true; }
            if (!active)
            {
                foreach (var pe in pointers.Values) HandlePointerExitAndEnter(pe, null);
                pointers.Clear();
                return;
            }
            if (Input.touchCount > 0) ProcessTouches(es); else ProcessMouse(es);
            var sel = es.currentSelectedGameObject;
            // No move events are sent from the arrow keys or axes here, unlike
            // StandaloneInputModule, which sends them to the selected object.
            if (es.sendNavigationEvents && sel != null && !typed && !(focused != null && focused.gameObject == sel))
            {
                if (Input.GetButtonDown("Submit")) ExecuteEvents.Execute(sel, new BaseEventData(es), ExecuteEvents.submitHandler);
                if (Input.GetButtonDown("Cancel")) ExecuteEvents.Execute(es.currentSelectedGameObject, new BaseEventData(es), ExecuteEvents.cancelHandler);
            }
        }

        static PointerEventData Pointer(int id, EventSystem es, Vector2 pos)
        {
            if (!pointers.TryGetValue(id, out var pe)) { pointers[id] = pe = new PointerEventData(es) { pointerId = id, position = pos }; }
            pe.Reset();
            pe.delta = pos - pe.position;
            pe.position = pos;
            // Every pointer is handled as the left button, while Unity's StandaloneInputModule
            // also sends right- and middle-button presses, clicks and drags.
            pe.button = PointerEventData.InputButton.Left;
            var hits = Raycast(pos, true);
            pe.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : default;
            return pe;
        }

        static void ProcessMouse(EventSystem es)
        {
            var pe = Pointer(PointerInputModule.kMouseLeftId, es, Input.mousePosition);
            pe.scrollDelta = Input.mouseScrollDelta;
            var over = pe.pointerCurrentRaycast.gameObject;
            if (Input.GetMouseButtonDown(0)) Press(pe, over, es);
            if (Input.GetMouseButtonUp(0)) Release(pe, over, true);
            HandlePointerExitAndEnter(pe, over);
            ProcessDrag(pe, es);
            if (pe.scrollDelta.sqrMagnitude > 0) ExecuteEvents.ExecuteHierarchy(ExecuteEvents.GetEventHandler<IScrollHandler>(over), pe, ExecuteEvents.scrollHandler);
        }

        static void ProcessTouches(EventSystem es)
        {
            foreach (var touch in Input.touches)
            {
                bool pressed = touch.phase == TouchPhase.Began, released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                var pe = Pointer(touch.fingerId, es, touch.position);
                if (pressed) pe.delta = Vector2.zero;
                var over = pe.pointerCurrentRaycast.gameObject;
                if (pressed)
                {
                    if (pe.pointerEnter != over) HandlePointerExitAndEnter(pe, over);
                    Press(pe, over, es);
                }
                if (released)
                {
                    Release(pe, over, false);
                    HandlePointerExitAndEnter(pe, null);
                    pointers.Remove(touch.fingerId);
                }
                else
                {
                    HandlePointerExitAndEnter(pe, over);
                    ProcessDrag(pe, es);
                }
            }
        }

        internal static void DeselectIfSelectionChanged(GameObject over, BaseEventData pe, EventSystem es)
        {
            if (es == null) return;
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(over) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, pe);
        }

        static void Press(PointerEventData pe, GameObject over, EventSystem es)
        {
            pe.eligibleForClick = true; pe.delta = Vector2.zero; pe.dragging = false; pe.useDragThreshold = true;
            pe.pressPosition = pe.position; pe.pointerPressRaycast = pe.pointerCurrentRaycast;
            DeselectIfSelectionChanged(over, pe, es);
            var newPressed = ExecuteEvents.ExecuteHierarchy(over, pe, ExecuteEvents.pointerDownHandler);
            if (newPressed == null) newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            float time = Time.unscaledTime;
            pe.clickCount = newPressed == pe.lastPress && time - pe.clickTime < 0.3f ? pe.clickCount + 1 : 1;
            pe.pointerPress = newPressed; pe.rawPointerPress = over; pe.clickTime = time;
            pe.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (pe.pointerDrag != null) ExecuteEvents.Execute(pe.pointerDrag, pe, ExecuteEvents.initializePotentialDrag);
        }

        static void Release(PointerEventData pe, GameObject over, bool mouse)
        {
            ExecuteEvents.Execute(pe.pointerPress, pe, ExecuteEvents.pointerUpHandler);
            var upHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (pe.pointerPress != null && pe.pointerPress == upHandler && pe.eligibleForClick) ExecuteEvents.Execute(pe.pointerPress, pe, ExecuteEvents.pointerClickHandler);
            else if (pe.pointerDrag != null && pe.dragging) ExecuteEvents.ExecuteHierarchy(over, pe, ExecuteEvents.dropHandler);
            pe.eligibleForClick = false; pe.pointerPress = null; pe.rawPointerPress = null;
            if (pe.pointerDrag != null && pe.dragging) ExecuteEvents.Execute(pe.pointerDrag, pe, ExecuteEvents.endDragHandler);
            pe.dragging = false; pe.pointerDrag = null;
            if (mouse && over != pe.pointerEnter) { HandlePointerExitAndEnter(pe, null); HandlePointerExitAndEnter(pe, over); }
        }

        static void ProcessDrag(PointerEventData pe, EventSystem es)
        {
            if (!pe.IsPointerMoving() || pe.pointerDrag == null) return;
            if (!pe.dragging && (!pe.useDragThreshold || (pe.pressPosition - pe.position).sqrMagnitude >= es.pixelDragThreshold * es.pixelDragThreshold))
            {
                ExecuteEvents.Execute(pe.pointerDrag, pe, ExecuteEvents.beginDragHandler);
                pe.dragging = true;
            }
            if (!pe.dragging) return;
            if (pe.pointerPress != pe.pointerDrag)
            {
                ExecuteEvents.Execute(pe.pointerPress, pe, ExecuteEvents.pointerUpHandler);
                pe.eligibleForClick = false; pe.pointerPress = null; pe.rawPointerPress = null;
            }
            ExecuteEvents.Execute(pe.pointerDrag, pe, ExecuteEvents.dragHandler);
        }

        static void HandlePointerExitAndEnter(PointerEventData pe, GameObject newEnter)
        {
            if (newEnter == null || pe.pointerEnter == null)
            {
                foreach (var h in pe.hovered.ToArray()) ExecuteEvents.Execute(h, pe, ExecuteEvents.pointerExitHandler);
                pe.hovered.Clear();
                if (newEnter == null) { pe.pointerEnter = null; return; }
            }
            if (pe.pointerEnter == newEnter) return;
            var common = CommonRoot(pe.pointerEnter, newEnter);
            if (pe.pointerEnter != null)
                for (var t = pe.pointerEnter.transform; t != null && (common == null || t != common.transform); t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, pe, ExecuteEvents.pointerExitHandler);
                    pe.hovered.Remove(t.gameObject);
                }
            pe.pointerEnter = newEnter;
            for (var t = newEnter.transform; t != null && (common == null || t != common.transform); t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, pe, ExecuteEvents.pointerEnterHandler);
                pe.hovered.Add(t.gameObject);
            }
        }

        static GameObject CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null) return null;
            for (var t = a.transform; t != null; t = t.parent)
                for (var u = b.transform; u != null; u = u.parent)
                    if (t == u) return t.gameObject;
            return null;
        }
    }

    public static partial class Engine
    {
        static partial void StepUIEvents() => UIInput.Step();
        static partial void ResetUI() { UIInput.Reset(); GUIState.Reset(); }
    }
}
