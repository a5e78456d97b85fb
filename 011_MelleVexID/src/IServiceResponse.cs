namespace MelleVex.ID
{
    public interface IServiceResponse<T>
    {
        T Data { get; }
    }
}
