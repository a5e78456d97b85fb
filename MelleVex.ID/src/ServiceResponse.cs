namespace MelleVex.ID
{
    /// <summary>
    /// HasError is true when the service sent back an Error.
    /// </summary>
    public class ServiceResponse<T> : IServiceResponse<T>
    {
        #region Properties

        public T Data { get; set; }
        public ServiceError Error { get; set; }
        public bool HasError { get { return Error != null; } }
        #endregion
    }

    public class ServiceError
    {
        public string Description { get; set; }
    }
}
