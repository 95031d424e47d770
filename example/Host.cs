// The host's input and output: typed commands stand in for touches, and `show` prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Host
    {
        /// <summary>Runs one typed command; false when it is not understood.</summary>
        public static bool Run(string line)
        {
            // Splitting with empty entries removed collapses repeated spaces, so "click  Home
            // Button" names "Home Button" once the rest is joined with single spaces.
            var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A blank line is accepted and does nothing, not even settling.
            if (parts.Length == 0) return true;
            switch (parts[0])
            {
                case "click":
                    if (parts.Length < 2) return false;
                    Report(Click(string.Join(" ", parts.Skip(1))), parts);
                    break;
                case "drag":
                    // "drag A to B" splits the rest on " to " into exactly two names; otherwise
                    // the last two words are the pixel offsets and everything between is the name,
                    // e.g. "drag Item 3 40 -20" drags "Item 3" by 40, -20.
                    var onto = string.Join(" ", parts.Skip(1)).Split(new[] { " to " }, StringSplitOptions.None);
                    if (onto.Length == 2) { Report(DragTo(onto[0], onto[1]), parts); break; }
                    if (parts.Length < 4) return false;
                    Report(Drag(string.Join(" ", parts.Skip(1).Take(parts.Length - 3)), Float(parts[parts.Length - 2]), Float(parts[parts.Length - 1])), parts);
                    break;
                case "pinch":
                    if (parts.Length < 3) return false;
                    // The last word is the change in spread in pixels, the words before it the
                    // name.
                    Report(Pinch(string.Join(" ", parts.Skip(1).Take(parts.Length - 2)), Float(parts[parts.Length - 1])), parts);
                    break;
                case "wait":
                    if (parts.Length < 2) return false;
                    Player.Wait(Float(parts[1]));
                    break;
                case "load":
                    if (parts.Length < 2) return false;
                    UnityEngine.SceneManagement.SceneManager.LoadScene(parts[1]);
                    break;
                case "show":
                    Console.Write(Screen());
                    // show returns early and skips the Settle that every other understood command
                    // ends with.
                    return true;
                default:
                    return false;
            }
            // Every command that acted reaches this Settle, including ones that only reported a
            // missing object.
            Player.Settle();
            return true;
        }

        /// <summary>
        /// Parsing with the invariant culture makes "1.5" read the same whatever the machine's
        /// locale.
        /// </summary>
        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static void Report(bool found, string[] parts)
        {
            // The verb is the first word and the object everything after it, e.g. "no active
            // object 'Home' to click".
            if (!found) Console.WriteLine("no active object '" + string.Join(" ", parts.Skip(1)) + "' to " + parts[0]);
        }

        /// <summary>The active object of that name, or whose path ends with it (Parent/Child), or that shows the picture
        /// "[name]"; "name#2" is the second of them.</summary>
        public static GameObject Find(string name)
        {
            // Only a # after the first character with a number behind it selects an index;
            // "name#x" or "#2" stays a whole name and means the first match.
            int index, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
            else index = 1;
            // Matches come in Player.SceneObjects order and the index counts among them, so
            // "Button#2" is the second active match; an index of 0 or below skips nothing and
            // gives the first. A path match needs whole segments, so "Panel/Close" matches
            // "Root/Panel/Close" but "anel/Close" does not.
            return Player.SceneObjects().Where(go => go.activeInHierarchy && (go.name == name || Path(go).EndsWith("/" + name)
                || go.GetComponent<Image>() is Image image && image.sprite != null && "[" + image.sprite.name + "]" == name)).Skip(index - 1).FirstOrDefault();
        }

        static Vector2 ScreenPoint(GameObject go)
        {
            // Without a main camera every object maps to the screen origin, so a drag between two
            // objects then has zero delta.
            return Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(go.transform.position) : Vector2.zero;
        }

        /// <summary>What the pointer is over: the nearest enabled collider of an active object at that screen point.</summary>
        static GameObject Hit(Vector2 position)
        {
            if (Camera.main == null) return null;
            // Only x and y of the world point are compared with each collider's bounds, so z
            // decides which hit wins, not whether it hits.
            var point = Camera.main.ScreenToWorldPoint(position);
            // Among overlapping colliders the one whose bounds centre has the smallest z is
            // returned.
            return Player.SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled)
                .Where(c => { var b = c.bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; })
                .OrderBy(c => c.bounds.center.z).Select(c => c.gameObject).FirstOrDefault();
        }

        /// <summary>The pointer moved: the raycast follows it, and the objects it leaves and enters are told.</summary>
        static void Move(PointerEventData data, Vector2 position)
        {
            // Delta comes from the previous position, so it must be taken before position is
            // overwritten.
            data.delta = position - data.position;
            data.position = position;
            var hit = Hit(position);
            data.pointerCurrentRaycast = new RaycastResult { gameObject = hit, worldPosition = hit != null ? hit.transform.position : Vector3.zero, screenPosition = position };
            // Enter and exit fire only when the object under the pointer changes: exit goes to the
            // old one first, then pointerEnter is updated before enter goes to the new one.
            if (hit == data.pointerEnter) return;
            if (data.pointerEnter != null) ExecuteEvents.ExecuteHierarchy(data.pointerEnter, data, ExecuteEvents.pointerExitHandler);
            data.pointerEnter = hit;
            if (hit != null) ExecuteEvents.ExecuteHierarchy(hit, data, ExecuteEvents.pointerEnterHandler);
        }

        /// <summary>A drag from one object onto another: by the difference of their screen points.</summary>
        public static bool DragTo(string name, string target)
        {
            var from = Find(name);
            var to = Find(target);
            if (from == null || to == null) return false;
            // The drag goes through Drag by name, which finds the source again; e.g. source at
            // (100, 200) and target at (400, 250) gives a drag of (300, 50).
            var delta = ScreenPoint(to) - ScreenPoint(from);
            return Drag(name, delta.x, delta.y);
        }

        /// <summary>Two fingers on the object move apart by the pixels (together when negative).</summary>
        public static bool Pinch(string name, float pixels)
        {
            var target = Find(name);
            if (target == null) return false;
            var centre = ScreenPoint(target);
            const int steps = 6;
            // The two fingers start 100 pixels left and right of the object's screen point, both
            // pressing and dragging the same target.
            var fingers = new[] { -1, 1 }.Select(side => Pointer(target, centre + new Vector2(100f * side, 0f))).ToArray();
            for (int f = 0; f < 2; f++)
            {
                // Distinct pointer ids keep the two fingers apart for handlers that track touches
                // by id.
                fingers[f].pointerId = f;
                ExecuteEvents.ExecuteHierarchy(target, fingers[f], ExecuteEvents.pointerDownHandler);
                ExecuteEvents.ExecuteHierarchy(target, fingers[f], ExecuteEvents.beginDragHandler);
            }
            for (int i = 1; i <= steps; i++)
            {
                for (int f = 0; f < 2; f++)
                {
                    // Finger 0 moves left and finger 1 right by pixels / 2 / steps each step; e.g.
                    // pixels 120 moves each 10 pixels per step, 60 in all, widening the 200-pixel
                    // gap to 320. A negative value moves them inward.
                    Move(fingers[f], fingers[f].position + new Vector2((f == 0 ? -1 : 1) * pixels / 2f / steps, 0f));
                    ExecuteEvents.ExecuteHierarchy(target, fingers[f], ExecuteEvents.dragHandler);
                }
                // A frame runs only after both fingers have moved, so each frame sees one whole
                // step of the pinch.
                Player.RunFrame();
            }
            foreach (var finger in fingers)
            {
                // Each finger ends its drag before it is lifted, finger 0 first.
                ExecuteEvents.ExecuteHierarchy(target, finger, ExecuteEvents.endDragHandler);
                ExecuteEvents.ExecuteHierarchy(target, finger, ExecuteEvents.pointerUpHandler);
            }
            return true;
        }

        static string Path(GameObject go)
        {
            var parent = go.transform.parent;
            // Builds the path from the root down, e.g. Canvas/ClosetButtons/ButtonSave.
            return parent == null ? go.name : Path(parent.gameObject) + "/" + go.name;
        }

        static PointerEventData Pointer(GameObject target, Vector2 position)
        {
            // The pointer is already pressed on and dragging the target, and its raycast reports
            // the target, so handlers that read these fields see it as under the pointer without a
            // real raycast.
            var data = new PointerEventData(EventSystem.current)
            {
                position = position,
                pressPosition = position,
                pointerPress = target,
                pointerDrag = target,
                pointerCurrentRaycast = new RaycastResult { gameObject = target, worldPosition = target.transform.position, screenPosition = position }
            };
            return data;
        }

        /// <summary>A tap: pointer down, up and click on the object (or the nearest parent that handles them).</summary>
        public static bool Click(string name)
        {
            var target = Find(name);
            if (target == null) return false;
            var camera = Camera.main;
            var position = camera != null ? (Vector2)camera.WorldToScreenPoint(target.transform.position) : Vector2.zero;
            // The pressed state goes to Player before pointer down and is released before pointer
            // up, with one frame run between, so per-frame code runs once while the tap is held.
            Player.Pointer(position, true);
            var data = Pointer(target, position);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            Player.RunFrame();
            Player.Pointer(position, false);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            // The click follows the up on the same data, as a real tap would.
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
            return true;
        }

        /// <summary>A drag from the object by (dx, dy) screen pixels over a few frames, then a drop where it ends.</summary>
        public static bool Drag(string name, float dx, float dy)
        {
            var target = Find(name);
            if (target == null) return false;
            var start = ScreenPoint(target);
            const int steps = 6;
            // The offset is split into six equal steps; e.g. (60, -30) moves 10, -5 each frame.
            var step = new Vector2(dx, dy) / steps;
            var data = Pointer(target, start);
            Player.Pointer(start, true);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.initializePotentialDrag);
            data.delta = step;
            // Position and delta are set one step ahead before begin-drag, so begin-drag handlers
            // already see movement.
            data.position = start + step;
            data.dragging = true;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.beginDragHandler);
            for (int i = 1; i <= steps; i++)
            {
                Move(data, start + step * i);
                // At the first step Move finds no change from the position set before begin-drag
                // and gives a zero delta, so the step is put back; later steps equal it anyway.
                data.delta = step;
                Player.Pointer(data.position, true);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dragHandler);
                Player.RunFrame();
            }
            Player.Pointer(data.position, false);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.endDragHandler);
            // dragging is cleared after end-drag and before pointer up, so the up handlers see a
            // finished drag.
            data.dragging = false;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            return true;
        }

        /// <summary>The active objects of the screen, indented by depth, with their texts and pictures.</summary>
        public static string Screen()
        {
            var text = new StringBuilder("== " + Player.ActiveScene + "\n");
            // Only root objects are walked here; Print recurses into their active children.
            foreach (var root in Player.SceneObjects().Where(go => go.transform.parent == null && go.activeInHierarchy))
                Print(root, 0, text);
            return text.ToString();
        }

        /// <summary>Whether the object or an active child shows something: a text, a picture or a button (not under a faded-out group).</summary>
        static bool Visible(GameObject go)
        {
            var group = go.GetComponent<CanvasGroup>();
            // A CanvasGroup faded to zero hides the object and its whole subtree, even children
            // with graphics of their own.
            if (group != null && group.alpha <= 0) return false;
            // Any Graphic or TextMesh counts even when its component is disabled; a SpriteRenderer
            // counts only when enabled.
            if (go.GetComponent<Graphic>() != null || go.GetComponent<TextMesh>() != null || go.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled) return true;
            // Children are tested with activeSelf because the parent has already passed the active
            // check.
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf && Visible(child.gameObject)) return true;
            return false;
        }

        static void Print(GameObject go, int depth, StringBuilder text)
        {
            // An invisible object is skipped with all its children, which matches Visible having
            // already looked through them.
            if (!Visible(go)) return;
            var line = new StringBuilder(new string(' ', depth * 2) + go.name);
            var label = go.GetComponent<Text>();
            // Newlines in UI texts are escaped to keep each object on one line; TextMesh texts are
            // printed as they are.
            if (label != null && label.text.Length > 0) line.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
            var mesh = go.GetComponent<TextMesh>();
            if (mesh != null && mesh.text.Length > 0) line.Append(" \"" + mesh.text + "\"");
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) line.Append(" [" + image.sprite.name + "]");
            var sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.sprite != null) line.Append(" [" + sprite.sprite.name + "]");
            var toggle = go.GetComponent<Toggle>();
            // A toggle always shows (on) or (off); a button shows (disabled) only when it is not
            // interactable.
            if (toggle != null) line.Append(toggle.isOn ? " (on)" : " (off)");
            var button = go.GetComponent<Button>();
            if (button != null && !button.interactable) line.Append(" (disabled)");
            text.Append(line).Append('\n');
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Print(child.gameObject, depth + 1, text);
        }
    }
}
