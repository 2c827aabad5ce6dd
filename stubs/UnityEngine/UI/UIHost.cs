// Stand-in for the Unity engine: the host's side of the UI (not a Unity type). Presses, typing, toggles,
// sliders and dropdowns as a user would work them, and the texts a user would see.
using System.Collections.Generic;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class UIHost
    {
        public struct TextLine
        {
            public string path, text;
            public Component component;
            public override string ToString() => path + ": " + text;
        }

        /// <summary>A full pointer click on the object through the event system (down, up, click), found up
        /// its parents as Unity does. False if the object is inactive, nothing handles the click, or the
        /// control that would handle it is not interactable.</summary>
        public static bool Press(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var es = EventSystem.current;
            var pe = new PointerEventData(es)
            {
                pointerId = PointerInputModule.kMouseLeftId, button = PointerEventData.InputButton.Left, position = ScreenPosition(go),
                eligibleForClick = true, useDragThreshold = true, clickCount = 1, clickTime = Time.unscaledTime,
            };
            pe.pressPosition = pe.position;
            pe.pointerCurrentRaycast = pe.pointerPressRaycast = new RaycastResult { gameObject = go, screenPosition = pe.position };
            // Whether the press lands is judged before the click, which may hide the button.
            var target = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) ?? ExecuteEvents.GetEventHandler<IPointerDownHandler>(go);
            var targetSel = target != null ? target.GetComponent<Selectable>() : null;
            bool lands = target != null && (targetSel == null || (targetSel.IsActive() && targetSel.IsInteractable()));
            UIInput.DeselectIfSelectionChanged(go, pe, es);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, pe, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            pe.pointerPress = pressed; pe.rawPointerPress = go;
            ExecuteEvents.Execute(pressed, pe, ExecuteEvents.pointerUpHandler);
            var clickTarget = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (pressed != null && pressed == clickTarget) ExecuteEvents.Execute(pressed, pe, ExecuteEvents.pointerClickHandler);
            pe.pointerPress = null;
            return lands;
        }

        static T Find<T>(GameObject go) where T : Component
        {
            if (go == null) return null;
            var c = go.GetComponentInParent<T>();
            return c != null ? c : go.GetComponentInChildren<T>();
        }
        static ITextInput FindInput(GameObject go) => (ITextInput)Find<TMP_InputField>(go) ?? Find<InputField>(go);

        /// <summary>Focuses the input field (TMP_InputField or InputField) on or around the object and types the
        /// text as the keyboard would: on a fresh focus the old text is selected and replaced; '\b' deletes;
        /// '\n' submits a single-line field and ends the edit (onSubmit, onEndEdit). Fires onValueChanged.</summary>
        public static bool Type(GameObject go, string text)
        {
            var f = FindInput(go);
            if (f == null || !f.CanEdit) return false;
            if (!f.isFocused)
            {
                var es = EventSystem.current;
                if (es != null && es.isActiveAndEnabled && es.currentSelectedGameObject != f.gameObject) es.SetSelectedGameObject(f.gameObject);
                if (!f.isFocused) f.Focus();
            }
            f.TypeText(text ?? "");
            return true;
        }

        /// <summary>Ends the edit of a focused input field (onEndEdit), as clicking elsewhere does.</summary>
        public static bool EndEdit(GameObject go)
        {
            var f = FindInput(go);
            if (f == null || !f.isFocused) return false;
            var es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject == f.gameObject) es.SetSelectedGameObject(null);
            if (f.isFocused) f.EndEdit();
            return true;
        }

        /// <summary>Clicks the toggle if it is not already in the wanted state; true if it ends in that state.</summary>
        public static bool SetToggle(GameObject go, bool on)
        {
            var t = Find<Toggle>(go);
            if (t == null) return false;
            if (t.isOn != on) Press(t.gameObject);
            return t.isOn == on;
        }

        public static bool SetSlider(GameObject go, float value)
        {
            var s = Find<Slider>(go);
            if (s == null || !s.IsActive() || !s.IsInteractable()) return false;
            s.value = value;
            return true;
        }

        /// <summary>Picks an option of a dropdown as a user would from its list (fires onValueChanged if it changes).</summary>
        public static bool SelectDropdown(GameObject go, int index)
        {
            var d = Find<TMP_Dropdown>(go);
            if (d == null || !d.IsActive() || !d.IsInteractable() || index < 0 || index >= d.options.Count) return false;
            d.value = index;
            d.Hide();
            return true;
        }

        /// <summary>The topmost UI object under a screen point (pixels, y up), or null.</summary>
        public static GameObject ObjectAt(Vector2 screenPoint)
        {
            var hits = UIInput.Raycast(screenPoint);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        /// <summary>The screen point (pixels, y up) at the centre of the object's rect; the mouse position if it has none.</summary>
        public static Vector2 ScreenPosition(GameObject go)
        {
            if (!(go?.transform is RectTransform rt)) return Input.mousePosition;
            var c = new Vector3[4];
            RectTransformUtility.ScreenCorners(rt, RectTransformUtility.CameraFor(rt, null), c);
            return (c[0] + c[2]) / 2f;
        }

        /// <summary>The object's path from its root, names joined by '/'.</summary>
        public static string PathOf(GameObject go)
        {
            if (go == null) return "";
            var s = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent) s = t.name + "/" + s;
            return s;
        }

        /// <summary>The active, enabled, non-empty texts (Text, TMP_Text) a user would see, in hierarchy order:
        /// UI texts on an enabled canvas, not faded out by their colour, cross-fade or a CanvasGroup.</summary>
        public static List<TextLine> VisibleTexts()
        {
            var l = new List<TextLine>();
            foreach (var go in Engine.HierarchyOrder(false))
                foreach (var c in go.components.ToArray())
                {
                    string s;
                    if (c is Text t && t.isActiveAndEnabled) s = t.text;
                    else if (c is TMP_Text tt && tt.isActiveAndEnabled) s = tt.ShownText;
                    else continue;
                    if (string.IsNullOrEmpty(s) || !Visible((Graphic)c)) continue;
                    l.Add(new TextLine { path = PathOf(go), text = s, component = c });
                }
            return l;
        }

        static bool Visible(Graphic g)
        {
            var cr = g.GetComponent<CanvasRenderer>();
            float alpha = g.color.a * (cr != null ? cr.GetAlpha() : 1f);
            bool onCanvas = false, groups = true;
            for (var t = g.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                {
                    if (c is Canvas cv) { if (!cv.enabled) return false; onCanvas = true; }
                    else if (groups && c is CanvasGroup cg && cg.enabled) { alpha *= cg.alpha; if (cg.ignoreParentGroups) groups = false; }
                }
            return alpha > 0.001f && (onCanvas || g is TextMeshPro);
        }
    }
}
