// Stand-in for Unity's 2D physics (axis-aligned box colliders only): not the engine, just enough for the game's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int v) => new LayerMask { mask = v };
        static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        /// <summary>
        /// Unity also resolves layer names defined in the project settings, but this stub knows
        /// only the built-in names and returns -1 for any other.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(builtin, layerName);
    }

    public struct ContactFilter2D
    {
        /// <summary>
        /// Unity's filter can also test normal angles, depth and an outside-range option, but this
        /// stub checks only trigger use and the layer mask.
        /// </summary>
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
        internal bool Passes(Collider2D c) => (useTriggers || !c.isTrigger) && (!useLayerMask || (layerMask & 1 << c.gameObject.layer) != 0);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public class Rigidbody2D : Component
    {
        [field: NonSerialized] public Vector2 velocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public float gravityScale { get; set; } = 1;
        [NonSerialized] internal bool hasMove;
        [NonSerialized] internal Vector2 moveTarget, moveFrom;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public void MovePosition(Vector2 position) { moveTarget = position; moveFrom = this.position; hasMove = true; }

        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
        {
            var casters = new List<Box>();
            if (simulated && gameObject.activeInHierarchy)
                foreach (var c in GetComponentsInChildren<Collider2D>())
                    if (c.enabled && !c.isTrigger && ReferenceEquals(c.attachedRigidbody, this)) casters.Add(c.WorldBox());
            return Physics2D.Cast(casters, null, this, direction, contactFilter, results, distance);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal abstract Vector2 BoxSize { get; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance) =>
            Physics2D.Cast(new List<Box> { WorldBox() }, this, attachedRigidbody, direction, contactFilter, results, distance);

        /// <summary>
        /// Unity's colliders turn with the transform, but this stub ignores rotation and always
        /// builds an axis-aligned box from position, lossy scale, offset and size.
        /// </summary>
        internal Box WorldBox()
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            var size = BoxSize;
            return new Box { x = p.x + offset.x * s.x, y = p.y + offset.y * s.y, hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2 };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 BoxSize => size;
    }

    // 世界坐标中的轴对齐盒子：中心与半边长（k = 0 为 x 轴，1 为 y 轴）
    internal struct Box
    {
        public float x, y, hx, hy;
        public float Center(int k) => k == 0 ? x : y;
        public float Half(int k) => k == 0 ? hx : hy;
        public float Min(int k) => Center(k) - Half(k);
        public float Max(int k) => Center(k) + Half(k);
        public void Shift(int k, float d) { if (k == 0) x += d; else y += d; }
        public float Overlap(Box b, int k) => Math.Min(Max(k), b.Max(k)) - Math.Max(Min(k), b.Min(k));
        public float Gap(Box b, int k) => Math.Abs(Center(k) - b.Center(k)) - Half(k) - b.Half(k);
    }

    public static class Physics2D
    {
        const float Eps = 0.005f, ContactOffset = 0.02f;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        static readonly int[] masks = new int[32];
        static Dictionary<(Collider2D, Collider2D), Pair> contacts = new Dictionary<(Collider2D, Collider2D), Pair>(new UnorderedPairComparer());

        static Physics2D() => Clear();

        public static int GetLayerCollisionMask(int layer) => masks[layer];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { masks[layer1] &= ~(1 << layer2); masks[layer2] &= ~(1 << layer1); }
            else { masks[layer1] |= 1 << layer2; masks[layer2] |= 1 << layer1; }
        }

        internal static void Clear()
        {
            for (int i = 0; i < masks.Length; i++) masks[i] = -1;
            collidersFrame = -1;
            gravity = new Vector2(0, -9.81f);
            contacts.Clear();
        }

        internal class Shape { public Collider2D col; public Rigidbody2D rb; public Box box; public int layer; }

        // 所有碰撞体组件，同一帧内物体数不变时复用
        static List<Collider2D> colliders = new List<Collider2D>();
        static int collidersFrame = -1, collidersCount = -1;
        static List<Collider2D> Colliders()
        {
            if (collidersFrame == Time.frameCount && collidersCount == GameObject.all.Count) return colliders;
            colliders = new List<Collider2D>();
            foreach (var go in GameObject.all) colliders.AddRange(go.GetComponents<Collider2D>());
            collidersFrame = Time.frameCount;
            collidersCount = GameObject.all.Count;
            return colliders;
        }

        // 参与模拟的碰撞体：物体激活、碰撞体启用、所属刚体（若有）simulated
        internal static List<Shape> Shapes()
        {
            var list = new List<Shape>();
            foreach (var c in Colliders())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                var rb = c.attachedRigidbody;
                if (rb != null && !rb.simulated) continue;
                list.Add(new Shape { col = c, rb = rb, box = c.WorldBox(), layer = c.gameObject.layer });
            }
            return list;
        }

        static bool LayersCollide(int a, int b) => (masks[a] & 1 << b) != 0;

        internal static void Step(float dt)
        {
            var shapes = Shapes();
            var bodies = new List<Rigidbody2D>();
            foreach (var go in GameObject.all.ToArray())
                if (go.activeInHierarchy)
                    foreach (var rb in go.GetComponents<Rigidbody2D>())
                        if (rb.simulated) bodies.Add(rb);
            // 先移动运动学刚体（平台），动态刚体再与它们的新位置求解
            foreach (var rb in bodies) if (rb.bodyType != RigidbodyType2D.Dynamic) Move(rb, shapes, dt);
            foreach (var rb in bodies) if (rb.bodyType == RigidbodyType2D.Dynamic) Move(rb, shapes, dt);
            foreach (var s in shapes) s.box = s.col.WorldBox();
            UpdateContacts(shapes);
        }

        static void Move(Rigidbody2D rb, List<Shape> shapes, float dt)
        {
            if (rb.bodyType == RigidbodyType2D.Static) { rb.hasMove = false; return; }
            Vector2 delta;
            // 移动请求之后又直接设置了位置（瞬移）：瞬移为准，放弃这次移动
            if (rb.hasMove) { rb.hasMove = false; delta = rb.position == rb.moveFrom ? rb.moveTarget - rb.position : Vector2.zero; }
            else
            {
                // A dynamic body here only gains gravity and stops flush against a blocker with
                // that axis of velocity set to zero. There is no bounce, no friction and no drag,
                // unlike Unity.
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += gravity * rb.gravityScale * dt;
                delta = rb.velocity * dt;
            }
            var own = shapes.FindAll(s => ReferenceEquals(s.rb, rb));
            if (rb.bodyType == RigidbodyType2D.Dynamic)
            {
                var solid = own.FindAll(s => !s.col.isTrigger);
                float mx = Math.Abs(delta.x) + 1, my = Math.Abs(delta.y) + 1;
                var near = shapes.FindAll(b => solid.Exists(a => a.box.Gap(b.box, 0) < mx && a.box.Gap(b.box, 1) < my));
                delta.x = Sweep(solid, near, rb, 0, delta.x);
                Shift(own, 0, delta.x);
                delta.y = Sweep(solid, near, rb, 1, delta.y);
                Shift(own, 1, delta.y);
                delta += Depenetrate(solid, own, near, rb);
            }
            else
            {
                Shift(own, 0, delta.x);
                Shift(own, 1, delta.y);
            }
            if (delta.x != 0 || delta.y != 0) rb.position += delta;
        }

        static void Shift(List<Shape> own, int k, float d) { foreach (var s in own) s.box.Shift(k, d); }

        static bool Blocks(Shape a, Shape b, Rigidbody2D rb) => !ReferenceEquals(b.rb, rb) && !b.col.isTrigger && LayersCollide(a.layer, b.layer);

        // 沿 k 轴移动 d：停在移动前位于前方的实心碰撞体表面，被挡住则该轴速度归零
        static float Sweep(List<Shape> solid, List<Shape> shapes, Rigidbody2D rb, int k, float d)
        {
            if (d == 0) return 0;
            float allowed = d;
            foreach (var a in solid)
                foreach (var b in shapes)
                {
                    if (!Blocks(a, b, rb) || a.box.Overlap(b.box, 1 - k) <= Eps) continue;
                    if (d > 0 && a.box.Max(k) <= b.box.Min(k) + Eps) allowed = Math.Min(allowed, b.box.Min(k) - a.box.Max(k));
                    else if (d < 0 && a.box.Min(k) >= b.box.Max(k) - Eps) allowed = Math.Max(allowed, b.box.Max(k) - a.box.Min(k));
                }
            if (d > 0 ? allowed < d : allowed > d)
            {
                var v = rb.velocity;
                if (k == 0) v.x = 0; else v.y = 0;
                rb.velocity = v;
            }
            return allowed;
        }

        // 仍然重叠的（例如被平台推入）沿穿透最浅的轴推出
        static Vector2 Depenetrate(List<Shape> solid, List<Shape> own, List<Shape> shapes, Rigidbody2D rb)
        {
            var total = Vector2.zero;
            foreach (var a in solid)
                foreach (var b in shapes)
                {
                    if (!Blocks(a, b, rb)) continue;
                    float ox = a.box.Overlap(b.box, 0), oy = a.box.Overlap(b.box, 1);
                    if (ox <= Eps || oy <= Eps) continue;
                    int k = ox < oy ? 0 : 1;
                    float push = a.box.Center(k) < b.box.Center(k) ? -Math.Min(ox, oy) : Math.Min(ox, oy);
                    Shift(own, k, push);
                    var v = rb.velocity;
                    if (k == 0) { total.x += push; if (v.x * push < 0) v.x = 0; }
                    else { total.y += push; if (v.y * push < 0) v.y = 0; }
                    rb.velocity = v;
                }
            return total;
        }

        internal static int Cast(List<Box> casters, Collider2D self, Rigidbody2D body, Vector2 direction, ContactFilter2D filter, RaycastHit2D[] results, float distance)
        {
            var d = direction.normalized;
            if (casters.Count == 0 || d == Vector2.zero) return 0;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if (c == null || !c.enabled || ReferenceEquals(c, self) || !filter.Passes(c) || !c.gameObject.activeInHierarchy) continue;
                var box = c.WorldBox();
                RaycastHit2D best = default;
                bool found = false;
                foreach (var a in casters)
                    if (SweepHit(a, box, d, distance, out var h) && (!found || h.distance < best.distance)) { best = h; found = true; }
                if (!found) continue;
                var rb = c.attachedRigidbody;
                if (rb != null && (!rb.simulated || ReferenceEquals(rb, body))) continue;
                best.collider = c;
                hits.Add(best);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        // 盒子 a 沿 d 扫过距离 max，碰到 b 的时刻、法线（b 的表面朝向 a）与接触点
        static bool SweepHit(Box a, Box b, Vector2 d, float max, out RaycastHit2D hit)
        {
            hit = default;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            for (int k = 0; k < 2; k++)
            {
                float dk = k == 0 ? d.x : d.y, rel = b.Center(k) - a.Center(k), h = a.Half(k) + b.Half(k);
                if (Math.Abs(dk) < 1e-6f)
                {
                    if (Math.Abs(rel) >= h - Eps) return false;
                    continue;
                }
                float t1 = (rel - h) / dk, t2 = (rel + h) / dk;
                if (Math.Min(t1, t2) > tEnter) { tEnter = Math.Min(t1, t2); axis = k; }
                tExit = Math.Min(tExit, Math.Max(t1, t2));
            }
            if (tEnter > max || tExit <= Eps || tEnter >= tExit) return false;
            if (tEnter >= -Eps)
            {
                float t = Math.Max(tEnter, 0);
                var moved = a;
                moved.x += d.x * t;
                moved.y += d.y * t;
                float dk = axis == 0 ? d.x : d.y, face = dk > 0 ? b.Min(axis) : b.Max(axis);
                int p = 1 - axis;
                float mid = (Math.Max(moved.Min(p), b.Min(p)) + Math.Min(moved.Max(p), b.Max(p))) / 2;
                hit.distance = t;
                hit.normal = axis == 0 ? new Vector2(-Math.Sign(dk), 0) : new Vector2(0, -Math.Sign(dk));
                hit.point = axis == 0 ? new Vector2(face, mid) : new Vector2(mid, face);
            }
            else
            {
                hit.normal = new Vector2(0 - d.x, 0 - d.y);
                hit.point = new Vector2((Math.Max(a.Min(0), b.Min(0)) + Math.Min(a.Max(0), b.Max(0))) / 2,
                                        (Math.Max(a.Min(1), b.Min(1)) + Math.Min(a.Max(1), b.Max(1))) / 2);
            }
            return true;
        }

        // 接触对的一侧：碰撞体、它的物体、它的刚体物体（消息发给这两个物体）
        struct Side
        {
            public Collider2D col;
            public GameObject go, rbGo;
            public Box box;
            public Side(Shape s) { col = s.col; go = s.col.gameObject; rbGo = s.rb != null ? s.rb.gameObject : null; box = s.box; }
        }

        class Pair { public Side a, b; public bool trigger; }

        class UnorderedPairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) p, (Collider2D, Collider2D) q) =>
                ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2) || ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
            public int GetHashCode((Collider2D, Collider2D) p) =>
                System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
        }

        static void UpdateContacts(List<Shape> shapes)
        {
            var now = new Dictionary<(Collider2D, Collider2D), Pair>(new UnorderedPairComparer());
            var sorted = new List<Shape>(shapes);
            sorted.Sort((p, q) => p.box.Min(0).CompareTo(q.box.Min(0)));
            for (int i = 0; i < sorted.Count; i++)
                for (int j = i + 1; j < sorted.Count && sorted[j].box.Min(0) <= sorted[i].box.Max(0) + ContactOffset; j++)
                {
                    Shape a = sorted[i], b = sorted[j];
                    if (a.rb == null && b.rb == null || ReferenceEquals(a.rb, b.rb) || !LayersCollide(a.layer, b.layer)) continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    bool ok = trigger ? Moves(a.rb) || Moves(b.rb) : Dynamic(a.rb) || Dynamic(b.rb);
                    float gx = a.box.Gap(b.box, 0), gy = a.box.Gap(b.box, 1);
                    if (!ok || gx > ContactOffset || gy > ContactOffset || Math.Min(gx, gy) >= -Eps) continue;
                    now[(a.col, b.col)] = new Pair { a = new Side(a), b = new Side(b), trigger = trigger };
                }

            var messages = new List<(Pair, string)>();
            foreach (var old in contacts)
                if (!now.TryGetValue(old.Key, out var cur) || cur.trigger != old.Value.trigger)
                    messages.Add((old.Value, old.Value.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D"));
            foreach (var cur in now)
            {
                bool had = contacts.TryGetValue(cur.Key, out var old) && old.trigger == cur.Value.trigger;
                // Unity also sends OnCollisionStay2D on each step while two colliders touch, but
                // this stub sends only Enter and Exit for solid contacts.
                if (cur.Value.trigger) messages.Add((cur.Value, had ? "OnTriggerStay2D" : "OnTriggerEnter2D"));
                else if (!had) messages.Add((cur.Value, "OnCollisionEnter2D"));
            }
            contacts = now;
            foreach (var (pair, message) in messages)
            {
                Send(pair.a, pair.b, message, pair.trigger);
                Send(pair.b, pair.a, message, pair.trigger);
            }
        }

        static bool Moves(Rigidbody2D rb) => rb != null && rb.bodyType != RigidbodyType2D.Static;
        static bool Dynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

        static void Send(Side self, Side other, string message, bool trigger)
        {
            object arg = other.col;
            if (!trigger)
                arg = new Collision2D
                {
                    collider = other.col,
                    gameObject = other.rbGo ?? other.go,
                    contacts = message == "OnCollisionEnter2D" ? Contact(self.box, other.box) : new ContactPoint2D[0]
                };
            self.go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (self.rbGo != null && !ReferenceEquals(self.rbGo, self.go)) self.rbGo.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // 接触点在 other 的表面上，法线从 other 指向 self（沿穿透最浅的轴）
        static ContactPoint2D[] Contact(Box self, Box other)
        {
            int k = self.Gap(other, 1) >= self.Gap(other, 0) ? 1 : 0, p = 1 - k;
            float sign = self.Center(k) >= other.Center(k) ? 1 : -1;
            float face = sign > 0 ? other.Max(k) : other.Min(k);
            float mid = (Math.Max(self.Min(p), other.Min(p)) + Math.Min(self.Max(p), other.Max(p))) / 2;
            // Unity may report up to two contact points for touching boxes, but this stub always
            // gives exactly one, at the middle of the shared edge.
            return new[]
            {
                new ContactPoint2D { point = k == 1 ? new Vector2(mid, face) : new Vector2(face, mid), normal = k == 1 ? new Vector2(0, sign) : new Vector2(sign, 0) }
            };
        }
    }
}
