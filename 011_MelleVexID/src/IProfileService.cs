using System;
using System.Collections.Generic;

namespace MelleVex.ID
{
    /// <summary>
    /// The item calls of the profile service; signing in is ILoginProvider's.
    /// </summary>
    public interface IProfileService
    {
        IServiceResponse<List<IServiceItem>> Find(string request);
        IServiceResponse<IServiceItem> Get(string request);
        IServiceResponse<List<IServiceItem>> Get(List<string> request);
        IServiceResponse<Object> Delete(IServiceItem request);
        IServiceResponse<object> Put(IServiceItem request);
        bool IsRequestValid(string uri);
    }
}
