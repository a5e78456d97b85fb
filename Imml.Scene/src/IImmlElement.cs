using System.ComponentModel;

namespace Imml.Scene
{
    /// <summary>
    /// Elements raise INotifyPropertyChanged, so changes made through Set or through properties can
    /// be observed; Get and Set use string keys to reach the same values by name.
    /// </summary>
    public interface IImmlElement : INotifyPropertyChanged
    {
        /// <summary>
        /// Get nodes virtual value by string key
        /// </summary>
        /// <param name="key">Node key</param>
        /// <returns>Returns node value</returns>
		object Get(string key);



        /// <summary>
        /// Set nodes virtual value by string key
        /// </summary>
        /// <param name="key">Node key</param>
        /// <param name="value">Value</param>
		void Set(string key, object value);

        /// <summary>
        /// Get/Set name. This property is optional
        /// </summary>
        string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Returns all nodes as serialized string
        /// </summary>
        /// <returns>Returns all nodes as serialized string</returns>
		string ToImml();


        /// <summary>
        /// / Sets class fields to values present in string
        /// </summary>
        /// <param name="imml">Imml</param>
		void FromImml(string imml);
	}
}
