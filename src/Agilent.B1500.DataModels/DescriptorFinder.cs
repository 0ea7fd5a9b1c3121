namespace Agilent.B1500.DataModels
{
	public static class DescriptorFinder
	{
		// The member of set whose name is name, or null.
		public static IDescriptor Find(string name, IDescriptorSet set)
		{
			for (int i = 0; i < set.Count; i++)
			{
				if (set[i].ToString() == name)
					return set[i];
			}
			return null;
		}
	}
}
