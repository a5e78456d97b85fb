/*
 * A service call's result: its data, or the error reported.
 */
namespace MelleVex.ID
{
    public interface IServiceResponse<T>
    {
        T Data { get; }
        ServiceError Error { get; }
        bool HasError { get; }
    }
}
