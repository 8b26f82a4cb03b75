/// <summary>
/// Events passed between scripts through EventDispatcher's PostEvent and RegisterListener.
/// </summary>
public enum EventID
{
    GuideDone,
    NeedGuide,
}
