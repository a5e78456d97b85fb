namespace MelleVex.ID
{
    public interface IServiceResponse<T>
    {
    }
}
