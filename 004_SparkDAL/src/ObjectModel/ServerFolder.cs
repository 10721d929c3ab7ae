/*
 * Declares ServerFolder, a Folder subtype that adds no members of its own.
 */
using Spark.Utils.Extensions;

namespace Spark.DAL.ObjectModel
{
	public class ServerFolder : Folder
	{
		public ServerFolder() {}
	}
}
