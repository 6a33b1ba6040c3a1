namespace Observer.Interfaces
{
    /// <summary>A shared value that can be read.</summary>
    public interface IObserver<T>
    {
        T Value { get; }
    }
}
