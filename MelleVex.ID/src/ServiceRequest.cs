/*
 * Wraps the data sent with a service call; it is set once, when constructed.
 */
namespace MelleVex.ID
{
    public class ServiceRequest<T>
    {
        public T Data { get; private set; }

        public ServiceRequest(T data)
        {
            Data = data;
        }
    }
}
