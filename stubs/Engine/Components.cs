// Stand-in for the Unity engine (UnityEngine): Camera, SpriteRenderer, Sprite, Animator, Canvas.
// Nothing is drawn. The Animator keeps its bools and plays the clip events that the host puts on
// it, since the game's scripts get some calls (hits, shots, removals) only from clip events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera current { get; internal set; }
        public static Camera main
        {
            get
            {
                var o = GameObject.FindGameObjectWithTag("MainCamera");
                return o ? o.GetComponent<Camera>() : null;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / pixelHeight;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, c.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (p.y - c.y) / UnitsPerPixel + pixelHeight / 2f, p.z - c.z);
        }
    }

    public class Sprite : Object
    {
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;
        // A blank sprite: the art is not part of this repository.
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;
    }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        // One event of a clip: once the bool whenTrue turns on (or the object starts, when empty),
        // the function is called on this object (or on the first object tagged receiverTag) after
        // delay seconds.
        [Serializable]
        public class ClipEvent
        {
            public string whenTrue = "";
            public float delay;
            public string function;
            public string receiverTag = "";
        }

        public List<ClipEvent> events = new List<ClipEvent>();
        List<string> on = new List<string>();
        [NonSerialized] List<string> seen = new List<string>();
        [NonSerialized] List<(float due, ClipEvent e)> queued = new List<(float, ClipEvent)>();
        [NonSerialized] bool begun;

        public bool GetBool(string name) => on.Contains(name);
        public void SetBool(string name, bool value)
        {
            if (!value) on.Remove(name);
            else if (!on.Contains(name)) on.Add(name);
        }

        internal void Evaluate()
        {
            foreach (var e in events)
                if (e.whenTrue == "" ? !begun : on.Contains(e.whenTrue) && !seen.Contains(e.whenTrue))
                    queued.Add((Time.time + e.delay, e));
            begun = true;
            seen = new List<string>(on);
            foreach (var q in queued.ToArray())
            {
                if (q.due > Time.time + 1e-5f) continue;
                queued.Remove(q);
                GameObject target = q.e.receiverTag == "" ? gameObject : GameObject.FindGameObjectWithTag(q.e.receiverTag);
                if (target) target.SendMessage(q.e.function, SendMessageOptions.DontRequireReceiver);
                if (destroyed) return;
            }
        }
    }
}
