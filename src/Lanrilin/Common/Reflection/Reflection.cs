using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lanrilin.Common.Reflection
{
	public static class Reflection
	{
		/// <summary>
		/// Gets the types that are derived from a given base class.
		/// </summary>
		/// <typeparam name="T">The base class that derived classes inherit from.</typeparam>
		/// <returns>A list of types that are derived from the base class.</returns>
		public static List<Type> GetInheritedTypes<T>()
		{
			// Searches only the assembly that defines T; derived types in other assemblies are not
			// found.
			var allTypes = typeof(T).Assembly.GetTypes();
			var inheritedTypes = new List<Type>();

			foreach (var type in allTypes)
			{
				// Abstract subclasses are left out so that every returned type can be
				// instantiated.
				if (type.IsSubclassOf(typeof(T)) && !type.IsAbstract)
				{
					inheritedTypes.Add(type);
				}
			}

			return inheritedTypes;
		}

		/// <summary>
		/// Gets a list of all the classes that inherit/derive from a generic abstract class by type.
		/// <para>
		/// In order to find the types that inherit from any generic abstract class - that is, you know the name of the generic abstract class,
		/// but not the specific type of the class being inherited from - you can use this method.
		/// </para>
		/// </summary>
		/// <param name="type">The generic abstract class whose derived classes you want to get information about.</param>
		public static List<Type> GetGenericInheritedTypes(Type type)
		{
			// Looks only at the direct base type in this assembly, so grandchildren of the generic
			// class are not returned. The type passed in must be an open generic definition.
			IEnumerable<Type> types = Assembly.GetExecutingAssembly().GetTypes()
				 .Where(t => t.BaseType != null && t.BaseType.IsGenericType
							 && t.BaseType.GetGenericTypeDefinition() == type);

			List<Type> derivedTypes = new List<Type>();
			foreach (var item in types)
			{
				derivedTypes.Add(item);
			}

			return derivedTypes;
		}
	}
}
