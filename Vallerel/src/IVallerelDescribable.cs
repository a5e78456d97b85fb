namespace Vallerel{
/// <summary> 
/// Interface for IVallerelDescribable. 
/// </summary>
    public interface IVallerelDescribable
    {
        /// <summary>
        /// The catalogue entry tied to the implementing object.
        /// </summary>
        Item Item{ get; set; }
    }
}
