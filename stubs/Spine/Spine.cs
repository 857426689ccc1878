// Stand-in for the Spine runtime (Spine): the skeleton, bones and curve timelines that src/Spine builds on; poses only, no rendering.
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
            {
                Array.Resize(ref Items, Count * 2);
            }
            Items[Count++] = item;
        }
    }

    public class Event
    {
        public string Name;
    }

    public class BoneData
    {
        internal string name;
        internal float x, y, rotation, scaleX = 1, scaleY = 1;

        /// <summary>
        /// This stub keeps a null name as it is, unlike Spine's BoneData constructor, which throws
        /// ArgumentNullException for a null name.
        /// </summary>
        public BoneData(string name) { this.name = name; }

        public string Name { get { return name; } }
        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float Rotation { get { return rotation; } set { rotation = value; } }
        public float ScaleX { get { return scaleX; } set { scaleX = value; } }
        public float ScaleY { get { return scaleY; } set { scaleY = value; } }
    }

    public class Bone
    {
        internal BoneData data;
        internal float x, y, rotation, scaleX, scaleY;

        /// <summary>
        /// Null data fails here only inside SetToSetupPose, with a NullReferenceException, while
        /// Spine's Bone constructor throws ArgumentNullException before doing anything.
        /// </summary>
        public Bone(BoneData data)
        {
            this.data = data;
            SetToSetupPose();
        }

        public BoneData Data { get { return data; } }
        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float Rotation { get { return rotation; } set { rotation = value; } }
        public float ScaleX { get { return scaleX; } set { scaleX = value; } }
        public float ScaleY { get { return scaleY; } set { scaleY = value; } }

        public void SetToSetupPose()
        {
            x = data.x;
            y = data.y;
            rotation = data.rotation;
            scaleX = data.scaleX;
            scaleY = data.scaleY;
        }
    }

    public class SkeletonData
    {
        public string Name;
        public ExposedList<BoneData> Bones = new ExposedList<BoneData>();
    }

    public class Skeleton
    {
        internal ExposedList<Bone> bones = new ExposedList<Bone>();

        /// <summary>
        /// Null data gives a NullReferenceException here when Bones is read, while Spine's Skeleton
        /// constructor throws ArgumentNullException for it.
        /// </summary>
        public Skeleton(SkeletonData data)
        {
            for (int i = 0; i < data.Bones.Count; i++)
            {
                bones.Add(new Bone(data.Bones.Items[i]));
            }
        }

        public ExposedList<Bone> Bones { get { return bones; } }
    }

    public class Animation
    {
        /// <summary>
        /// Index of the first key (of step floats each) whose time is past target; values hold at least two keys.
        /// </summary>
        internal static int binarySearch(float[] values, float target, int step)
        {
            int low = 0;
            int high = values.Length / step - 2;
            if (high == 0)
            {
                return step;
            }
            int current = high >> 1;
            while (true)
            {
                if (values[(current + 1) * step] <= target)
                {
                    low = current + 1;
                }
                else
                {
                    high = current;
                }
                if (low == high)
                {
                    return (low + 1) * step;
                }
                current = (low + high) >> 1;
            }
        }
    }

    public interface Timeline
    {
        void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
    }

    /// <summary>
    /// Per key interval: linear (the default), stepped, or a bezier sampled in 10 points.
    /// </summary>
    public abstract class CurveTimeline : Timeline
    {
        protected const float LINEAR = 0, STEPPED = 1, BEZIER = 2;
        protected const int BEZIER_SEGMENTS = 10, BEZIER_SIZE = BEZIER_SEGMENTS * 2 - 1;

        private readonly float[] curves;

        public CurveTimeline(int frameCount)
        {
            curves = new float[(frameCount - 1) * BEZIER_SIZE];
        }

        public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);

        public void SetStepped(int frameIndex)
        {
            curves[frameIndex * BEZIER_SIZE] = STEPPED;
        }

        /// <summary>
        /// cx1, cy1, cx2, cy2: the two control points of the curve from (0, 0) to (1, 1).
        /// </summary>
        public void SetCurve(int frameIndex, float cx1, float cy1, float cx2, float cy2)
        {
            float subdiv1 = 1f / BEZIER_SEGMENTS, subdiv2 = subdiv1 * subdiv1, subdiv3 = subdiv2 * subdiv1;
            float pre1 = 3 * subdiv1, pre2 = 3 * subdiv2, pre4 = 6 * subdiv2, pre5 = 6 * subdiv3;
            float tmp1x = -cx1 * 2 + cx2, tmp1y = -cy1 * 2 + cy2, tmp2x = (cx1 - cx2) * 3 + 1, tmp2y = (cy1 - cy2) * 3 + 1;
            float dfx = cx1 * pre1 + tmp1x * pre2 + tmp2x * subdiv3, dfy = cy1 * pre1 + tmp1y * pre2 + tmp2y * subdiv3;
            float ddfx = tmp1x * pre4 + tmp2x * pre5, ddfy = tmp1y * pre4 + tmp2y * pre5;
            float dddfx = tmp2x * pre5, dddfy = tmp2y * pre5;

            int i = frameIndex * BEZIER_SIZE;
            curves[i++] = BEZIER;
            float x = dfx, y = dfy;
            for (int n = i + BEZIER_SIZE - 1; i < n; i += 2)
            {
                curves[i] = x;
                curves[i + 1] = y;
                dfx += ddfx;
                dfy += ddfy;
                ddfx += dddfx;
                ddfy += dddfy;
                x += dfx;
                y += dfy;
            }
        }

        public float GetCurvePercent(int frameIndex, float percent)
        {
            int i = frameIndex * BEZIER_SIZE;
            float type = curves[i];
            if (type == LINEAR)
            {
                return percent;
            }
            if (type == STEPPED)
            {
                return 0;
            }
            i++;
            float x = 0;
            for (int start = i, n = i + BEZIER_SIZE - 1; i < n; i += 2)
            {
                x = curves[i];
                if (x >= percent)
                {
                    float prevX = i == start ? 0 : curves[i - 2];
                    float prevY = i == start ? 0 : curves[i - 1];
                    return prevY + (curves[i + 1] - prevY) * (percent - prevX) / (x - prevX);
                }
            }
            float y = curves[i - 1];
            return y + (1 - y) * (percent - x) / (1 - x);
        }
    }

    /// <summary>
    /// frames stores [time, x, y] per key, with times ascending; x and y are added to the setup position.
    /// </summary>
    public class TranslateTimeline : CurveTimeline
    {
        protected const int PREV_FRAME_TIME = -3;
        protected const int FRAME_X = 1;
        protected const int FRAME_Y = 2;

        internal int boneIndex;
        internal float[] frames;

        public TranslateTimeline(int frameCount)
            : base(frameCount)
        {
            frames = new float[frameCount * 3];
        }

        public int BoneIndex { get { return boneIndex; } set { boneIndex = value; } }
        public float[] Frames { get { return frames; } set { frames = value; } }

        public void SetFrame(int frameIndex, float time, float x, float y)
        {
            frameIndex *= 3;
            frames[frameIndex] = time;
            frames[frameIndex + FRAME_X] = x;
            frames[frameIndex + FRAME_Y] = y;
        }

        public override void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
        {
            if (time < frames[0])
            {
                return;
            }
            Bone bone = skeleton.bones.Items[boneIndex];
            if (time >= frames[frames.Length - 3])
            {
                bone.x += (bone.data.x + frames[frames.Length - 2] - bone.x) * alpha;
                bone.y += (bone.data.y + frames[frames.Length - 1] - bone.y) * alpha;
                return;
            }
            int frame = Animation.binarySearch(frames, time, 3);
            float prevX = frames[frame - 2];
            float prevY = frames[frame - 1];
            float frameTime = frames[frame];
            float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);
            percent = GetCurvePercent(frame / 3 - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));
            bone.x += (bone.data.x + prevX + (frames[frame + FRAME_X] - prevX) * percent - bone.x) * alpha;
            bone.y += (bone.data.y + prevY + (frames[frame + FRAME_Y] - prevY) * percent - bone.y) * alpha;
        }
    }
}

namespace Spine
{
    public class Atlas : IDisposable
    {
        /// <summary>
        /// The body is empty in this stub, so nothing is freed; Spine's Atlas.Dispose unloads each
        /// page's texture through its texture loader when it has one.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
