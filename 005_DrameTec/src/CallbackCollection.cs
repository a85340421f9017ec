/*
 * Stores values in a Hashtable keyed by name or an ArrayList by position, as chosen at
 * construction, and sends adding, lookup and enumeration to that store.
 */
using System.Collections;

namespace DrameTec
{
	[System.ComponentModel.TypeConverterAttribute(typeof(CallbackCollectionConverter))]
	public class CallbackCollection 
	{
		private ICollection _collection;
		private bool _isAssociative;
		private int _count = 0;

		public CallbackCollection(bool associative) 
		{
			_isAssociative = associative;

			if( associative )
				_collection = new Hashtable();
			else
				_collection = new ArrayList();
		}

		public bool IsAssociative 
		{
			get 
			{
				return _isAssociative;
			}
		}

		public object Add(object name, object value)
		{
			// Stays null in associative mode; list mode returns the ArrayList position, e.g. 0 for
			// the first value.
			object o = null;
			if( _isAssociative )
				((Hashtable)_collection).Add(name, value); 
			else
				o = ((ArrayList)_collection).Add(value);

			// A duplicate key makes Hashtable.Add throw first, so the count is not bumped.
			_count++; 

			return o; 
		}

		public object Get( object index )
		{
			if( _isAssociative )
				return  ((Hashtable)_collection)[index];
			else
				return ((ArrayList)_collection)[((int)index)];
		}

		public int Count
		{
			get 
			{
				return _count;
			}
		}

		public IEnumerator GetEnumerator()
		{
			// Associative mode yields DictionaryEntry pairs, list mode the bare values.
			if( _isAssociative )
				return  ((Hashtable)_collection).GetEnumerator();
        else
	        return ((ArrayList)_collection).GetEnumerator();
		}
	}
}
