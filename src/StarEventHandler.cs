/// <summary>
/// A star of the glyph was reached by the player's trace.
/// </summary>
public delegate void StarEventHandler(Star star);
