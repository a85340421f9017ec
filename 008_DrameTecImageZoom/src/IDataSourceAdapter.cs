using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace DrameTec.ImageZoom
{
	/// <summary>
	/// Database interface.
	/// </summary>
	public interface IDataSourceAdapter
	{
		/// <summary>
		/// Total rows from database
		/// </summary>
		int TotalCount
		{
			get;
		}

		/// <summary>
		/// This may be a DataSet or a strong-typed adapter, and should
		/// return either a DataSet or ICollection instance based on the
		/// paging rules defined by start and end.
		/// </summary>
		object GetPagedData(int start, int end);
	}
}
