// Stand-in for the Spine runtime and Spine-Unity (headless): no skeleton data, slots made on lookup, one-second animations.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    /// <summary>
    /// A SkeletonAnimation or SkeletonGraphic builds its Skeleton and AnimationState on first
    /// access, and each frame its Update passes Time.deltaTime to the state. The state advances
    /// each track's time and raises Complete. SkeletonAnimation's AnimationName setter replaces or
    /// clears track 0 only once the state exists; before that it only changes the starting name.
    /// </summary>
    public enum TextureWrap { MirroredRepeat, ClampToEdge, Repeat }

    public class AtlasPage
    {
        public string name;
        public int width, height;
        public TextureWrap uWrap, vWrap;
        public object rendererObject;
    }

    public class AtlasRegion
    {
        public string name;
        public AtlasPage page;
        public int width, height, originalWidth, originalHeight;
        public float u, v, u2, v2;
        public bool rotate;
    }

    public class Atlas
    {
        readonly Dictionary<string, AtlasRegion> regions = new Dictionary<string, AtlasRegion>();
        readonly AtlasPage page;
        internal Atlas(AtlasPage page) { this.page = page; }

        // the stand-in has no .atlas file: a region, spanning its whole page, is made the first time its name is looked up
        public AtlasRegion FindRegion(string name)
        {
            // Spine's Atlas.FindRegion returns null for a name the atlas lacks; this stub never
            // does.
            if (!regions.TryGetValue(name, out var r)) regions[name] = r = new AtlasRegion { name = name, page = page, u2 = 1, v2 = 1 };
            return r;
        }
    }

    public abstract class Attachment
    {
        public string Name { get; }
        protected Attachment(string name) { Name = name; }
        public override string ToString() => Name;
    }

    public class RegionAttachment : Attachment
    {
        public float x, y, rotation, scaleX = 1, scaleY = 1, width, height;
        public float[] offset = new float[8], uvs = new float[8];
        public string Path;
        public object RendererObject;
        public float X { get => x; set => x = value; }
        public float Y { get => y; set => y = value; }
        public float Rotation { get => rotation; set => rotation = value; }
        public float ScaleX { get => scaleX; set => scaleX = value; }
        public float ScaleY { get => scaleY; set => scaleY = value; }
        public float Width { get => width; set => width = value; }
        public float Height { get => height; set => height = value; }
        public RegionAttachment(string name) : base(name) { Path = name; }

        public void SetUVs(float u, float v, float u2, float v2, bool rotate)
        {
            uvs = rotate ? new[] { u2, v, u2, v2, u, v2, u, v } : new[] { u2, v2, u, v2, u, v, u2, v };
        }
    }

    public class MeshAttachment : Attachment
    {
        public int[] Bones, Edges, triangles;
        public float[] Vertices, RegionUVs, UVs;
        public int WorldVerticesLength, HullLength;
        public bool RegionRotate;
        public float RegionU, RegionV, RegionU2, RegionV2;
        public string Path;
        public object RendererObject;
        public int[] Triangles { get => triangles; set => triangles = value; }
        public MeshAttachment(string name) : base(name) { Path = name; }

        public void UpdateUVs()
        {
            float w = RegionU2 - RegionU, h = RegionV2 - RegionV;
            UVs = new float[RegionUVs.Length];
            for (int i = 0; i < UVs.Length; i += 2)
            {
                UVs[i] = RegionU + (RegionRotate ? RegionUVs[i + 1] : RegionUVs[i]) * w;
                UVs[i + 1] = RegionRotate ? RegionV + h - RegionUVs[i] * h : RegionV + RegionUVs[i + 1] * h;
            }
        }
    }

    public class SlotData
    {
        public string Name { get; }
        public SlotData(string name) { Name = name; }
    }

    public class Slot
    {
        public float a = 1;
        public float A { get => a; set => a = value; }
        public SlotData Data { get; }
        public Attachment Attachment;
        public Slot(SlotData data) { Data = data; }
        public override string ToString() => Data.Name;
    }

    public class Skeleton
    {
        public List<Slot> Slots { get; } = new List<Slot>();

        // the stand-in has no skeleton data: a slot, holding a region attachment named after it, is made on first lookup
        public Slot FindSlot(string slotName)
        {
            var slot = Slots.Find(s => s.Data.Name == slotName);
            // Spine's Skeleton.FindSlot returns null for an unknown slot name; this stub never
            // does.
            if (slot == null) Slots.Add(slot = new Slot(new SlotData(slotName)) { Attachment = new RegionAttachment(slotName) });
            return slot;
        }
    }

    public class Animation
    {
        public string Name { get; }
        public float Duration { get; } = 1;
        public Animation(string name) { Name = name; }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop;
        public float TimeScale = 1, TrackTime;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        public float TimeScale = 1;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            // Any name is accepted here, while Spine's SetAnimation throws ArgumentException for
            // an animation missing from the skeleton data.
            return tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop };
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;
        public void ClearTracks() => tracks.Clear();

        // Complete is raised at the end of each pass (a non-looping animation completes once and stays on its last frame)
        public void Update(float delta)
        {
            foreach (var e in tracks.ToArray())
            {
                if (e == null) continue;
                float d = delta * TimeScale * e.TimeScale, before = e.TrackTime, len = e.Animation.Duration;
                e.TrackTime += d;
                int passes = (int)Math.Floor(e.TrackTime / len + 1e-4) - (int)Math.Floor(before / len + 1e-4);
                if (!e.Loop) passes = before < len - 1e-4 && passes > 0 ? 1 : 0;
                for (int i = 0; i < passes && GetCurrent(e.TrackIndex) == e; i++)
                    Complete?.Invoke(e);
            }
        }
    }
}

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
        public Material[] materials;
        Atlas atlas;
        public Atlas GetAtlas() => atlas ??= new Atlas(new AtlasPage { name = name, rendererObject = materials != null && materials.Length > 0 ? materials[0] : null });
    }

    // AnimationName/loop (startingAnimation/startingLoop) are the inspector's starting animation, played when the state is first used.
    public class SkeletonAnimation : MonoBehaviour
    {
        [SerializeField] string _animationName;
        public bool loop;
        Skeleton sk;
        Spine.AnimationState st;

        public Skeleton skeleton => sk ??= new Skeleton();
        public Skeleton Skeleton => skeleton;
        public Spine.AnimationState state => st ??= NewState(_animationName, loop);
        public Spine.AnimationState AnimationState => state;

        public string AnimationName
        {
            get => st == null ? _animationName : st.GetCurrent(0)?.Animation.Name;
            set { _animationName = value; if (st != null) { if (string.IsNullOrEmpty(value)) st.ClearTracks(); else st.SetAnimation(0, value, loop); } }
        }

        internal static Spine.AnimationState NewState(string name, bool loop)
        {
            var s = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(name)) s.SetAnimation(0, name, loop);
            return s;
        }

        void Update() => state.Update(Time.deltaTime);
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        Skeleton sk;
        Spine.AnimationState st;

        public Skeleton Skeleton => sk ??= new Skeleton();
        public Spine.AnimationState AnimationState => st ??= new Spine.AnimationState();

        void Update() => AnimationState.Update(Time.deltaTime);
    }
}
