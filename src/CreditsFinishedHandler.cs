/// <summary>
/// A parameterless handler, used by CreditsScroller's CreditsFinishedEvent once the roll ends.
/// </summary>
public delegate void CreditsFinishedHandler();
