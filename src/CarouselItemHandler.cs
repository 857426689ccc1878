/// <summary>
/// A carousel item's click, selection or unselection.
/// </summary>
public delegate void CarouselItemHandler(CarouselItemController item);
