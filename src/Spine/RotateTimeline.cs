namespace Spine {
	/// <summary>
	/// frames stores [time, angle] pairs per keyframe, with times ascending.
	/// </summary>
	public class RotateTimeline : CurveTimeline {
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

        internal int boneIndex;
		internal float[] frames;

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			// Two floats per key: 3 keys give 6 entries.
			frames = new float[frameCount << 1];
		}

        public int BoneIndex { get { return boneIndex; } set { boneIndex = value; } }
        public float[] Frames { get { return frames; } set { frames = value; } }

		/// <summary>Sets the time and angle of the specified keyframe.</summary>
		public void SetFrame (int frameIndex, float time, float angle) {
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + FRAME_VALUE] = angle;
		}

		/// <summary>Applies the timeline to the skeleton.</summary>
		/// <param name="skeleton">The skeleton to apply the timeline to.</param>
		/// <param name="time">The time in seconds.</param>
		/// <param name="alpha">0 to 1, interpolates between the pose angle and </param>
		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				// Angles are relative to the setup rotation. Wrapping into -180..180 takes the
				// shorter turn: a difference of -340 becomes 20.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				while (amount > 180)
					amount -= 360;
				while (amount < -180)
					amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frame = Animation.binarySearch(frames, time, 2);
			float prevRotation = frames[frame - 1];
			float frameTime = frames[frame];
			// Fraction from the earlier key to the later one: keys at 1.0 and 2.0 with time 1.25
			// give 1 - (-0.75 / -1) = 0.25.
			float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);
			// (frame >> 1) - 1 is the curve index of the earlier key. percent is clamped to 0..1
			// first.
			percent = GetCurvePercent((frame >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			float amount_ = frames[frame + FRAME_VALUE] - prevRotation;
			while (amount_ > 180)
				amount_ -= 360;
			while (amount_ < -180)
				amount_ += 360;
			// The key delta is wrapped first, then the offset from the current pose, so neither
			// step spins the long way round.
			amount_ = bone.data.rotation + (prevRotation + amount_ * percent) - bone.rotation;
			while (amount_ > 180)
				amount_ -= 360;
			while (amount_ < -180)
				amount_ += 360;
			// alpha 1 applies the full change and 0 leaves the current rotation.
			bone.rotation += amount_ * alpha;
		}
	}
}
