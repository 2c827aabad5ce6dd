// The player's typed commands, one a line; after each it prints what a player would see change.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public class Commands
    {
        public const string Help =
@"Player [SCENE] [--data DIR] [--resources DIR]   (SCENE defaults to Login_Screen)
Commands on standard input, one a line:
  frames N            run N frames (1/60 s each)
  key KEY             tap a key (Space, Escape, A, LeftArrow, Tab, Return...)
  keydown KEY / keyup KEY
  click X Y           click the screen at pixel X Y (origin bottom left, 1920x1080)
  mouse X Y           move the mouse
  touch PATH          click where an object shows
  drag PATH PATH ...  press on the first, move through the others, release on the last
                      (PATH | PATH | ... where a name has spaces)
  dragxy X Y X Y ...  the same with screen points
  press PATH          press a button (or any clickable UI object)
  toggle PATH on|off  set a toggle
  slider PATH V       set a slider
  type PATH TEXT      type into an input field (\n ends the edit)
  select PATH N       pick option N of a dropdown
  load SCENE [GAME]   load a scene; for GameBase, GAME is the game scene the shell hosts (GameBase.sceneToLoad)
  show PATH           an object and its components
  tree                the hierarchy
  texts               every text on screen
  state               the scene, canvases, score, sounds playing and addresses asked for
  quit
PATH is an object's path from a root, or its end (""Panel/Button""); PATH#N is the Nth active one there.";

        readonly Driver d;
        readonly TextWriter o;
        /// <summary>
        /// Starts empty, so the first PrintChanges reports every canvas, text and sound on screen
        /// as new.
        /// </summary>
        Snapshot last = new Snapshot();

        public Commands(Driver driver, TextWriter output) { d = driver; o = output; }

        /// <summary>
        /// Key names match in any case ("space", "Space"); a name that is not a KeyCode throws, and
        /// Run prints the error.
        /// </summary>
        static KeyCode Key(string k) => (KeyCode)Enum.Parse(typeof(KeyCode), k, true);
        /// <summary>
        /// Invariant culture, so "0.5" parses the same under any locale.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        /// <summary>The PATH of "COMMAND PATH VALUE": the words between the command and its last one.</summary>
        static string PathBeforeLast(string[] parts) => string.Join(" ", parts.Skip(1).Take(parts.Length - 2));

        /// <summary>Runs one command line; false when it asks to quit.</summary>
        public bool Run(string line)
        {
            var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string cmd = parts[0].ToLowerInvariant();
            // Everything after the command word with its inner spaces kept, so "touch Panel/My
            // Button" passes one path with a space in it.
            string rest = line.Substring(parts[0].Length).Trim();
            try
            {
                // Each case takes its arguments from parts; a missing word or a bad number throws,
                // and the catch below prints it.
                switch (cmd)
                {
                    case "quit": case "exit": return false;
                    case "frames": d.Frames(int.Parse(parts[1])); break;
                    case "key": d.KeyTap(Key(parts[1])); break;
                    case "keydown": d.KeyDown(Key(parts[1])); break;
                    case "keyup": d.KeyUp(Key(parts[1])); break;
                    case "click": d.Click(new Vector2(F(parts[1]), F(parts[2]))); break;
                    case "mouse": d.MouseTo(new Vector2(F(parts[1]), F(parts[2]))); break;
                    case "touch": d.Touch(rest); break;
                    // A "|" anywhere switches to bar-separated, trimmed paths so names may hold
                    // spaces; otherwise each word is one path.
                    case "drag": d.Drag(rest.Contains("|") ? rest.Split('|').Select(p => p.Trim()).ToArray() : parts.Skip(1).ToArray()); break;
                    case "dragxy":
                        // Words pair up into points and an odd trailing word is dropped: "dragxy
                        // 10 20 30 40 50" drags (10,20) to (30,40).
                        d.Drag(Enumerable.Range(0, (parts.Length - 1) / 2).Select(i => new Vector2(F(parts[1 + 2 * i]), F(parts[2 + 2 * i]))).ToList());
                        break;
                    case "press": if (!d.Press(rest)) o.WriteLine("(nothing to press at " + rest + ")"); break;
                    // Only an exact "on" turns the toggle on; any other last word turns it off.
                    case "toggle": d.Toggle(PathBeforeLast(parts), parts.Last() == "on"); break;
                    case "slider": d.Slider(PathBeforeLast(parts), F(parts.Last())); break;
                    case "select": d.Select(PathBeforeLast(parts), int.Parse(parts.Last())); break;
                    // The path is one word here; the text is the rest of the line after it, with
                    // the two characters \n turned into a newline.
                    case "type": d.Type(parts[1], rest.Substring(parts[1].Length).TrimStart(' ').Replace("\\n", "\n")); break;
                    // GAME is set before the load so that it is already in place when the shell
                    // scene starts.
                    case "load": if (parts.Length > 2) GameBase.sceneToLoad = parts[2]; d.Load(parts[1]); break;
                    case "show": o.Write(d.Show(rest)); break;
                    case "tree": o.Write(d.Tree()); break;
                    case "texts": foreach (var kv in Driver.VisibleTexts()) o.WriteLine("  " + kv.Key + ": " + Quote(kv.Value)); break;
                    case "state": PrintState(); break;
                    case "help": o.WriteLine(Help); break;
                    default: o.WriteLine("unknown command: " + cmd + " (help lists them)"); break;
                }
            }
            catch (Exception ex) { o.WriteLine("error: " + ex.Message); }
            // Runs after errors too, since a command can fail after part of its input took effect.
            PrintChanges();
            return true;
        }

        /// <summary>
        /// Escaping newlines keeps each text on one output line.
        /// </summary>
        static string Quote(string s) => "\"" + s.Replace("\n", "\\n") + "\"";

        void PrintState()
        {
            var s = d.Observe();
            o.WriteLine("scene: " + s.Scenes);
            o.WriteLine("canvases: " + string.Join(", ", s.Canvases));
            if (s.Score != null) o.WriteLine("score: " + s.Score);
            o.WriteLine("sounds: " + string.Join(", ", AudioState.PlayingSources().Where(a => a.clip != null)
                .Select(a => a.clip.name + " (volume " + a.volume.ToString("F2", CultureInfo.InvariantCulture) + ")")));
            o.WriteLine("urls: " + string.Join(" ", Application.OpenedUrls));
            o.WriteLine("frame: " + Time.frameCount + " time: " + Time.time.ToString("F2", CultureInfo.InvariantCulture));
        }

        /// <summary>Prints what changed on screen since the last call.</summary>
        public void PrintChanges()
        {
            var s = d.Observe();
            if (s.Scenes != last.Scenes) o.WriteLine("scene: " + s.Scenes);
            foreach (var c in s.Canvases.Except(last.Canvases)) o.WriteLine("canvas on: " + c);
            foreach (var c in last.Canvases.Except(s.Canvases)) o.WriteLine("canvas off: " + c);
            foreach (var kv in s.Texts)
                if (!last.Texts.TryGetValue(kv.Key, out var old) || old != kv.Value) o.WriteLine("text " + kv.Key + ": " + Quote(kv.Value));
            foreach (var k in last.Texts.Keys.Except(s.Texts.Keys)) o.WriteLine("text gone: " + k);
            foreach (var c in s.Sounds.Except(last.Sounds)) o.WriteLine("sound on: " + c);
            foreach (var c in last.Sounds.Except(s.Sounds)) o.WriteLine("sound off: " + c);
            // A score that turns null prints nothing.
            if (s.Score != last.Score && s.Score != null) o.WriteLine("score: " + s.Score);
            // Urls and Errors are counts, so only the entries added since the last snapshot print.
            for (int i = last.Urls; i < s.Urls; i++) o.WriteLine("url: " + Application.OpenedUrls[i]);
            // The bound on Engine.Errors.Count keeps the index inside the list when it holds fewer
            // entries than the snapshot counted.
            for (int i = last.Errors; i < s.Errors && i < Engine.Errors.Count; i++) o.WriteLine("error in game code: " + Engine.Errors[i].GetType().Name + ": " + Engine.Errors[i].Message);
            // Cursor and quit state are kept in fields beside the snapshot; the cursor is compared
            // by reference.
            if (Cursor.CurrentTexture != lastCursor) o.WriteLine("cursor: " + (Cursor.CurrentTexture != null ? Cursor.CurrentTexture.name : "system"));
            lastCursor = Cursor.CurrentTexture;
            if (Application.QuitRequested && !lastQuit) o.WriteLine("quit asked");
            lastQuit = Application.QuitRequested;
            last = s;
        }
        bool lastQuit;
        Texture2D lastCursor;
    }
}
