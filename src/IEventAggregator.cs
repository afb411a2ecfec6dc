/// <summary>
/// The messenger: subscribers get every published message they have an IHandle for.
/// </summary>
public interface IEventAggregator
{
    void Subscribe(object subscriber);
    void Unsubscribe(object subscriber);
    void Publish<T>(T message);
}
