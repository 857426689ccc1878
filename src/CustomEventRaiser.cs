using System;

/// <summary>
/// One entry of an AnimationSender's list of custom events.
/// </summary>
[Serializable]
public class CustomEventRaiser
{
}
