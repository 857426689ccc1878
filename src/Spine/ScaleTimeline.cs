namespace Spine {
	/// <summary>
	/// Uses the TranslateTimeline layout of three floats per key [time, x, y]. The values multiply
	/// the setup scale.
	/// </summary>
	public class ScaleTimeline : TranslateTimeline {
		public ScaleTimeline (int frameCount)
			: base(frameCount) {
		}

		/// <summary>Applies the timeline to the skeleton.</summary>
		/// <param name="skeleton">The skeleton to apply the timeline to.</param>
		/// <param name="time">The time in seconds.</param>
		/// <param name="alpha">0-1, interpolates between the pose scale and</param>
		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - 3]) { // Time is after last frame.
				// Past the last key, its factors times the setup scale are the target: setup 2
				// with key 1.5 aims at 3, blended by alpha.
				bone.scaleX += (bone.data.scaleX * frames[frames.Length - 2] - bone.scaleX) * alpha;
				bone.scaleY += (bone.data.scaleY * frames[frames.Length - 1] - bone.scaleY) * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frame = Animation.binarySearch(frames, time, 3);
			float prevX = frames[frame - 2];
			float prevY = frames[frame - 1];
			float frameTime = frames[frame];
			// Same fraction as rotation with a stride of 3. frame / 3 - 1 is the curve index of
			// the earlier key.
			float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);
			percent = GetCurvePercent(frame / 3 - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// Scale is interpolated linearly with no wrapping, then scaled by setup scale and
			// blended toward by alpha.
			bone.scaleX += (bone.data.scaleX * (prevX + (frames[frame + FRAME_X] - prevX) * percent) - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * (prevY + (frames[frame + FRAME_Y] - prevY) * percent) - bone.scaleY) * alpha;
		}
	}
}
