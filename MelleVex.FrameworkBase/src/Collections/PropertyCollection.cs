using System;
using System.Collections;
using System.Collections.Generic;

namespace MelleVex.FrameworkBase.Collections
{
	/// <summary>
	/// A property collection essentially is a replacement for object graph if it is not possible to set every single parameter to a static type.  If you find yourself using this for every class and you are certain that each class is just a type, change it out so that you can take advantage of static-analysis.  Static-analysis makes many aspects of development faster.
	/// </summary>
	public class PropertyCollection : IEnumerable<KeyValuePair<string, object>>
	{
		Dictionary<string, object> _Properties;

		public int Count
		{
			get
			{
				return _Properties.Count;
			}
		}

		public PropertyCollection()
		{
			_Properties = new Dictionary<string, object>();
		}

		/// <summary>
		/// Set the value for a certain supported type.  See AbstractGameAsset for an example
		/// of how to set the property and get the property on the other end. It is suggested that you
		/// put any constants used to find the set and gets in a constant file so that refactoring is not
		/// an incrediby difficult task. Perhaps use preprocessor directives for PropertySet and PropertyGet
		/// for 'release'.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="value"></param>
		public void SetValue<T>( string propertyName, T value )
		{
			// After the add, the indexer below writes the same value again. A new name ends up
			// with the same result as an existing one.
			if( !_Properties.ContainsKey( propertyName ) )
			{
				_Properties.Add( propertyName, value );
			}

			_Properties[propertyName] = value;
		}

		/// <summary>
		/// Throws for an unknown name, and throws InvalidCastException when the stored value is not
		/// a T.
		/// </summary>
		public T GetValue<T>( string propertyName )
		{
			if( !_Properties.ContainsKey( propertyName ) )
			{
				throw new Exception( "Property not found" );
			}
			return (T)_Properties[propertyName];
		}

		public Type GetValueType( string propertyName )
		{
			if( !_Properties.ContainsKey( propertyName ) )
			{
				throw new Exception( "Property not found" );
			}
			if (_Properties[propertyName] == null)
			{
				return null;
			}
			return _Properties[propertyName].GetType();
		}

		public bool ContainsValue( string propertyName )
		{
			return _Properties.ContainsKey( propertyName );
		}

		public List<string> GetProperties()
		{
			return new List<string>( _Properties.Keys );
		}

		/// <summary>
		/// Values are copied by reference. Names missing from properties are left unchanged, and
		/// names present in both are overwritten.
		/// </summary>
		public void SetValues( PropertyCollection properties )
		{
			if( properties == null )
			{
				return;
			}
			List<string> names = properties.GetProperties();
			foreach( var name in names )
			{
				if( !_Properties.ContainsKey( name ) )
				{
					_Properties.Add( name, null );
				}

				_Properties[name] = properties._Properties[name];
			}
		}

		/// <summary>
		/// Both collections must hold the same keys, so extra keys on either side give false.
		/// Values are compared with object.Equals, so equal boxed values match.
		/// </summary>
		public override bool Equals(object obj)
		{
			var collection = obj as PropertyCollection;
			if( collection == null || collection._Properties.Count != _Properties.Count )
			{
				return false;
			}
			var propertiesToCompare = collection._Properties;
			foreach( var property in _Properties.Keys )
			{
				if( !propertiesToCompare.ContainsKey( property ) )
				{
					return false;
				}

				if( !object.Equals( propertiesToCompare[property], _Properties[property] ) )
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Uses the dictionary's identity hash, which does not follow Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return _Properties.GetHashCode();
		}

		#region IEnumerable Implemented Members

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return _Properties.GetEnumerator();
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return _Properties.GetEnumerator();
		}

		#endregion
	}
}
