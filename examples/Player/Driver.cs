// The player's hands and eyes: input as a user gives it (keys, clicks, touches, drags, typing) and what a
// user would see (the scene, the active canvases, the texts on screen, the score, the addresses asked for).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What Observe sees at one moment. Sorted collections keep the printed order stable, and
    /// Commands diffs two snapshots by value with Except.
    /// </summary>
    public class Snapshot
    {
        public string Scenes = "";
        public readonly SortedSet<string> Canvases = new SortedSet<string>();
        public readonly SortedDictionary<string, string> Texts = new SortedDictionary<string, string>();
        public string Score;
        /// <summary>The clips playing now (what a player hears).</summary>
        public readonly SortedSet<string> Sounds = new SortedSet<string>();
        /// <summary>
        /// Counts, not lists: Commands reads the new entries from these indices onward.
        /// </summary>
        public int Urls, Errors;
    }

    public class Driver
    {
        /// <summary>Frames run after each input, so that its effect shows.</summary>
        public int SettleFrames = 2;

        /// <summary>A fresh engine with the app's scenes and prefabs registered, as the host starts it.</summary>
        public static void Boot(string dataPath = null)
        {
            Engine.Reset();
            // The data path is set after Reset and before the scenes and prefabs are registered.
            if (dataPath != null) Engine.DataPath = dataPath;
            Registry.RegisterAll();
        }

        public void Start(string scene)
        {
            Boot();
            if (Engine.HasScene(scene)) Engine.LoadNow(scene);
            else Console.WriteLine("no scene named " + scene + "; scenes: " + string.Join(", ", Engine.SceneNames));
            // The loaded scene runs two frames before the first command is read.
            Frames(2);
        }

        public void Frames(int n) => Engine.Frames(n);

        // ---- finding objects -------------------------------------------------------------------------
        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) parts.Add(t.name);
            parts.Reverse();
            return string.Join("/", parts);
        }

        /// <summary>An object by its path from a root ("Canvas/Panel/Button") or, failing that, by the end of
        /// its path anywhere ("Panel/Button", "Button"); active objects first. "PATH#N" is the Nth active object
        /// there (from 1), for objects that share a name.</summary>
        public GameObject Find(string path)
        {
            var all = Engine.HierarchyOrder(true);
            int hash = path.LastIndexOf('#');
            // A '#' at index 0 is not an index; a non-number after the last '#' falls through to
            // the plain lookup, so names holding '#' still resolve.
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int nth))
            {
                string p = path.Substring(0, hash);
                // The leading "/" on both sides makes the end match whole names: "Button" matches
                // "Panel/Button" but not "Panel/MyButton".
                var same = all.Where(g => g.activeInHierarchy && ("/" + PathOf(g)).EndsWith("/" + p)).ToList();
                // N counts from 1; an N outside the matches gives null, which Get turns into
                // "nothing at PATH".
                return nth >= 1 && nth <= same.Count ? same[nth - 1] : null;
            }
            // Active objects are searched first, then all; within each pass an exact full path
            // wins over an end match.
            foreach (bool active in new[] { true, false })
            {
                foreach (var g in all) if ((!active || g.activeInHierarchy) && PathOf(g) == path) return g;
                foreach (var g in all) if ((!active || g.activeInHierarchy) && ("/" + PathOf(g)).EndsWith("/" + path)) return g;
            }
            return null;
        }

        public GameObject Get(string path) => Find(path) ?? throw new ArgumentException("nothing at " + path);

        /// <summary>Where an object shows on the screen: a UI element's rect centre, else its position through the main camera.</summary>
        public Vector2 ScreenPoint(GameObject go)
        {
            if (go.transform is RectTransform rt)
            {
                var canvas = go.GetComponentInParent<Canvas>();
                var c = new Vector3[4];
                rt.GetWorldCorners(c);
                // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners
                // 0 and 2 are opposite and their midpoint is the centre.
                var mid = (c[0] + c[2]) / 2;
                // Only a world-space root canvas is projected through the main camera; other
                // canvases return the world-space midpoint as is.
                if (canvas != null && canvas.rootCanvas.renderMode == RenderMode.WorldSpace && Camera.main != null) return Camera.main.WorldToScreenPoint(mid);
                return mid;
            }
            var cam = Camera.main;
            Vector3 p = go.transform.position;
            var col2 = go.GetComponent<Collider2D>();
            // A collider's bounds centre replaces the pivot; when both kinds are present the 3D
            // collider wins, since it is checked last.
            if (col2 != null) p = col2.bounds.center;
            var col = go.GetComponent<Collider>();
            if (col != null) p = col.bounds.center;
            // Without a main camera the world position is returned unprojected.
            return cam != null ? (Vector2)cam.WorldToScreenPoint(p) : (Vector2)p;
        }

        // ---- input ---------------------------------------------------------------------------------
        public void KeyTap(KeyCode k) { Input.SimulateKey(k, true); Input.SimulateKey(k, false); Frames(SettleFrames); }
        public void KeyDown(KeyCode k) { Input.SimulateKey(k, true); Frames(1); }
        public void KeyUp(KeyCode k) { Input.SimulateKey(k, false); Frames(1); }
        public void MouseTo(Vector2 p) { Input.SimulateMousePosition(p); Frames(1); }
        public void Click(Vector2 p)
        {
            // The pointer moves and a frame runs before the press, and each button edge gets its
            // own frame, so hover, down and up arrive in separate frames.
            Input.SimulateMousePosition(p);
            Frames(1);
            Input.SimulateMouseButton(0, true);
            Frames(1);
            Input.SimulateMouseButton(0, false);
            Frames(SettleFrames);
        }
        public void Touch(string path) => Click(ScreenPoint(Get(path)));
        /// <summary>Presses at the first point, moves through the others a few frames each, releases at the last.</summary>
        public void Drag(IList<Vector2> points, int framesPerStep = 3)
        {
            // Needs at least one point.
            Input.SimulateMousePosition(points[0]);
            Frames(1);
            Input.SimulateMouseButton(0, true);
            Frames(1);
            for (int i = 1; i < points.Count; i++)
            {
                Vector2 a = points[i - 1], b = points[i];
                // s starts at 1 so no point is sent twice, and the last step lands exactly on b:
                // with 3 frames a step, the fractions are 1/3, 2/3 and 1.
                for (int s = 1; s <= framesPerStep; s++) { Input.SimulateMousePosition(Vector2.Lerp(a, b, s / (float)framesPerStep)); Frames(1); }
            }
            Input.SimulateMouseButton(0, false);
            Frames(SettleFrames);
        }
        public void Drag(params string[] paths) => Drag(paths.Select(p => ScreenPoint(Get(p))).ToList());
        public bool Press(string path) { bool r = UIHost.Press(Get(path)); Frames(SettleFrames); return r; }
        public void Toggle(string path, bool on) { UIHost.SetToggle(Get(path), on); Frames(SettleFrames); }
        public void Type(string path, string text) { UIHost.Type(Get(path), text); Frames(SettleFrames); }
        public void Slider(string path, float v) { UIHost.SetSlider(Get(path), v); Frames(SettleFrames); }
        public void Select(string path, int option) { UIHost.SelectDropdown(Get(path), option); Frames(SettleFrames); }
        public void Load(string scene) { SceneManager.LoadScene(scene); Frames(SettleFrames); }
        public bool Until(Func<bool> condition, int maxFrames = 3600) => Engine.RunUntil(condition, maxFrames);

        // ---- what shows ----------------------------------------------------------------------------
        public static IEnumerable<KeyValuePair<string, string>> VisibleTexts()
        {
            foreach (var g in Engine.HierarchyOrder(false))
            {
                if (!g.activeInHierarchy) continue;
                string s = null;
                var tmp = g.GetComponent<TMP_Text>();
                // Later checks override earlier ones: Text beats TMP_Text, and TextMesh beats
                // both. TextMesh has no enabled flag, so only the object being active counts.
                if (tmp != null && tmp.enabled) s = tmp.text;
                var ut = g.GetComponent<Text>();
                if (ut != null && ut.enabled) s = ut.text;
                var tm = g.GetComponent<TextMesh>();
                if (tm != null) s = tm.text;
                // Empty texts are skipped, so clearing a text reports it as gone.
                if (!string.IsNullOrEmpty(s)) yield return new KeyValuePair<string, string>(PathOf(g), s);
            }
            // IMGUI texts are keyed by their position rounded to whole pixels; in Observe, a later
            // text at the same rounded spot replaces an earlier one.
            foreach (var t in Engine.GUITexts) yield return new KeyValuePair<string, string>("GUI " + t.Key.x.ToString("F0") + "," + t.Key.y.ToString("F0"), t.Value);
        }

        public static string Text(string path)
        {
            // The first match in hierarchy order wins.
            foreach (var kv in VisibleTexts()) if (kv.Key == path || ("/" + kv.Key).EndsWith("/" + path)) return kv.Value;
            return null;
        }

        public static string CurrentScore()
        {
            foreach (var mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                // Only the first active and enabled IGame found gives the score.
                if (!(mb is IGame game) || !mb.isActiveAndEnabled) continue;
                // A GetScore that throws reads as no score instead of failing the whole
                // observation.
                try { return Convert.ToString(game.GetScore()); } catch { return null; }
            }
            return null;
        }

        public Snapshot Observe()
        {
            var s = new Snapshot();
            var names = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++) names.Add(SceneManager.GetSceneAt(i).name);
            s.Scenes = string.Join(", ", names);
            // Only enabled root canvases count, so nested canvases never show as on or off.
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Canvas>()) if (c.enabled && c.isRootCanvas) s.Canvases.Add(PathOf(c.gameObject));
            foreach (var kv in VisibleTexts()) s.Texts[kv.Key] = kv.Value;
            s.Score = CurrentScore();
            foreach (var a in AudioState.PlayingSources()) if (a.clip != null) s.Sounds.Add(a.clip.name);
            s.Urls = Application.OpenedUrls.Count;
            s.Errors = Engine.Errors.Count;
            return s;
        }

        public string Tree()
        {
            var sb = new StringBuilder();
            void Walk(Transform t, int depth)
            {
                sb.Append(new string(' ', depth * 2)).Append(t.name);
                // Marks only objects switched off themselves; a child under an inactive parent
                // shows no mark.
                if (!t.gameObject.activeSelf) sb.Append(" (off)");
                var comps = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name);
                if (comps.Any()) sb.Append(" [").Append(string.Join(", ", comps)).Append("]");
                sb.Append('\n');
                foreach (Transform c in t) Walk(c, depth + 1);
            }
            foreach (var r in Engine.RootObjects()) Walk(r.transform, 0);
            return sb.ToString();
        }

        public string Show(string path)
        {
            var go = Get(path);
            var sb = new StringBuilder();
            sb.Append(PathOf(go)).Append(go.activeInHierarchy ? " (active)" : " (inactive)").Append(" pos ").Append(go.transform.position).Append(" rot ").Append(go.transform.eulerAngles).Append(" screen ").Append(ScreenPoint(go)).Append('\n');
            foreach (var c in go.GetComponents<Component>())
            {
                sb.Append("  ").Append(c.GetType().Name);
                if (c is Behaviour b && !b.enabled) sb.Append(" (disabled)");
                if (c is Selectable sel) sb.Append(" interactable=").Append(sel.interactable);
                if (c is Toggle tg) sb.Append(" isOn=").Append(tg.isOn);
                if (c is Image im) sb.Append(" color=").Append(im.color);
                if (c is Slider sl) sb.Append(" value=").Append(sl.value);
                if (c is TMP_Text tt) sb.Append(" \"").Append(tt.text).Append('"');
                if (c is Text ut) sb.Append(" \"").Append(ut.text).Append('"');
                if (c is TMP_InputField inf) sb.Append(" \"").Append(inf.text).Append('"');
                if (c is RectTransform rt) sb.Append(" local=").Append(rt.localPosition).Append(" size=").Append(rt.rect.size).Append(" scale=").Append(rt.localScale);
                // Image is left out because its colour is printed above.
                if (c is Graphic gr && !(c is Image)) sb.Append(" color=").Append(gr.color);
                if (c is TMP_Text tf) sb.Append(" fontSize=").Append(tf.fontSize).Append(" style=").Append(tf.fontStyle).Append(" font=").Append(tf.font != null ? tf.font.name : "none").Append(" outline=").Append(tf.outlineWidth).Append(' ').Append((Color)tf.outlineColor);
                if (c is Text uf) sb.Append(" fontSize=").Append(uf.fontSize).Append(" style=").Append(uf.fontStyle).Append(" font=").Append(uf.font != null ? uf.font.name : "none");
                if (c is Image ig) sb.Append(" sprite=").Append(ig.sprite != null ? ig.sprite.name : "none").Append(" fill=").Append(ig.fillAmount);
                // Buttons are left out of the colour and sprite-state line.
                if (c is Selectable se && !(c is Button)) sb.Append(" normal=").Append(se.colors.normalColor).Append(" pressed=").Append(se.colors.pressedColor).Append(" highlightSprite=").Append(se.spriteState.highlightedSprite != null ? se.spriteState.highlightedSprite.name : "none");
                if (c is SpriteRenderer sr) sb.Append(" sprite=").Append(sr.sprite != null ? sr.sprite.name : "none");
                if (c is Renderer rd && rd.sharedMaterial != null) sb.Append(" material=").Append(rd.sharedMaterial.name).Append(" texture=").Append(rd.sharedMaterial.mainTexture != null ? rd.sharedMaterial.mainTexture.name : "none").Append(" offset=").Append(rd.sharedMaterial.mainTextureOffset);
                if (c is Camera cm) sb.Append(" rect=").Append(cm.rect);
                if (c is Canvas cv) sb.Append(" camera=").Append(cv.worldCamera != null ? cv.worldCamera.name : "none");
                if (c is CanvasScaler sc) sb.Append(" match=").Append(sc.matchWidthOrHeight);
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
