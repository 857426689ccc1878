/// <summary>
/// Handler of an event raised by a spirit's animation (e.g. the fighter is killed).
/// </summary>
public delegate void AnimationEventHandler(SpiritAnimation animation);
