/// <summary>
/// Implemented once per message type a subscriber of the messenger wants; a message reaches only
/// the handlers of its exact type.
/// </summary>
public interface IHandle<T>
{
    void Handle(T message);
}
