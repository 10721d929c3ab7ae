/*
 * A category repository in which each entry pairs a Name with a Type, and the repository adds,
 * removes or clears entries.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
	public interface IAlarmsCategoriesRepositoryCategory
	{
		string Name { get; set; }

		AlarmsCategoriesRepositoryCategoryType Type { get; set; }
	}

	public interface IAlarmsCategoriesRepository : IResource
	{
		IEnumerable<IAlarmsCategoriesRepositoryCategory> Categories { get; }
		
		IAlarmsCategoriesRepositoryCategory AddCategory(string name);
		/// <summary>
		/// A call that passes only name picks the overload above, because C# prefers candidates
		/// that need no defaulted parameters, so such calls never reach this default.
		/// </summary>
		IAlarmsCategoriesRepositoryCategory AddCategory(string name, AlarmsCategoriesRepositoryCategoryType type = AlarmsCategoriesRepositoryCategoryType.System);

		bool ClearCategories();

		bool RemoveCategory(IAlarmsCategoriesRepositoryCategory category);
	}
}
